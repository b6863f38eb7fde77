/*
 * Builds the level menu. A button is created for each unlocked level, from 1 to MaxLevel clamped
 * to the range 1 to MaxLevel_Limit, and clicking it loads the scene named after its label. A tip
 * element is then added after the buttons. If every level up to the limit is unlocked, the tip is
 * green, clickable and pulses, and it opens an external page. Otherwise the tip is disabled and
 * shows unlock text. Other methods load a scene by name, or wipe saved data and reload the Menu
 * scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.UIElements;
using TMPro;
using Button = UnityEngine.UI.Button;
using Image = UnityEngine.UI.Image;
using Toggle = UnityEngine.UI.Toggle;
using DG.Tweening;

public class LevelSelect : MonoBehaviour
{
    public GameObject UI_LevelButton;
    public GameObject UI_Tip;

    public Transform LevelParent;
    void Start()
    {

        // The clamp keeps at least one button and never more than MaxLevel_Limit. A stored
        // MaxLevel of 20 with a limit of 12 gives 12 buttons.
        int Max = Mathf.Clamp(DataSave.DataSaveCenter.MaxLevel, 1, DataSave.DataSaveCenter.MaxLevel_Limit);

        for (int i = 0; i < Max; i++)
        {
           
            var textobject = Instantiate(UI_LevelButton, LevelParent);
            textobject.transform.GetChild(0).GetComponent<TMP_Text>().text = $"LEVEL_{i + 1}";
            textobject.GetComponent<Button>().onClick.AddListener(() =>
            {
                // The scene name is read back from the label at click time. "LEVEL_3" splits on
                // "_" into ["LEVEL", "3"], which gives "Level_3". Changing the label format would
                // break loading.
                string[] Data = textobject.transform.GetChild(0).GetComponent<TMP_Text>().text.Split("_");
                print("Level_" + Data[1]);
                SceneManager.LoadScene("Level_" + Data[1]);
            });


        }
        if (Max == DataSave.DataSaveCenter.MaxLevel_Limit)
        {
            var textobject = Instantiate(UI_Tip, LevelParent);
            textobject.GetComponent<Button>().enabled = true;
            textobject.GetComponent<Button>().onClick.AddListener(() => { GotoPelbevexSpace(); });
            textobject.GetComponent<Image>().color = Color.green;
            var child = textobject.transform.GetChild(0);
              child.GetComponent<TMP_Text>().text = $"未完待续...点击关注【示例作者!三连一键!】";
            // Grows the text by 0.3 over 0.3 seconds, then shrinks it back over 0.3 seconds.
            // SetLoops(-1) repeats this forever.
            DOTween.Sequence().Append(child.DOScale(child.localScale+Vector3.one*0.3f,0.3f)).Append(child.DOScale(child.localScale,0.3f)).SetLoops(-1);
        }
        else
        {
            var textobject = Instantiate(UI_Tip, LevelParent);
            textobject.GetComponent<Button>().enabled = false;
            var child = textobject.transform.GetChild(0);
            child.GetComponent<TMP_Text>().text = $"过关解锁下一关";
        }

    }


    public void Goto_Level_Name(string Name)
    {
        SceneManager.LoadScene(Name);
    }

    public void GotoPelbevexSpace()
    {
        Application.OpenURL("https://creator.example/space");
    }

    public void ClearAllData()
    {
        DataSave.ClearAllData();
        // Reloads the Menu scene after clearing, so the scene starts again from the default
        // values.
        SceneManager.LoadScene("Menu");
    }
}
