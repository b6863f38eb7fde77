/*
 * Snaps the level strip back into range whenever the pointer is not held down. While it is held,
 * IsMouse stops any correction, so dragging is not fought. Past the left edge (x > 0), the strip
 * moves 80% of the way back to zero on each frame. Past (MaxLevel + 2) × -320, it moves 30% of the
 * way toward MaxLevel × -320. For MaxLevel 3, that means a threshold of -1600 and a target of
 * -960.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class LevelSelectLimit : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    [SerializeField]
    private RectTransform MyTransform;
    public bool IsMouse;

    private void Update()
    {
        if (!IsMouse)
        {
            if (MyTransform.anchoredPosition.x > 0)
            {
                MyTransform.anchoredPosition = Vector2.Lerp(MyTransform.anchoredPosition, Vector2.zero, 0.8f);
                return;
            }

            if (MyTransform.anchoredPosition.x < (DataSave.DataSaveCenter.MaxLevel + 2) * -320f)
            {
                MyTransform.anchoredPosition = Vector2.Lerp(MyTransform.anchoredPosition,
                    Vector2.right * DataSave.DataSaveCenter.MaxLevel * -320f, 0.3f);
                return;
            }
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        IsMouse = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        IsMouse = false;
    }
}
