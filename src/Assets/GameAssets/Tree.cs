/*
 * Runs a tree the player can pay to shake for a tool. Init chooses a state from StateType, sets
 * the sprite, and sets a sun cost that grows with Infinit_Mode.Walk_Distance_. In state 1, Init
 * also spawns a tool object in advance. While the component is enabled, MyUpdate shows and scales
 * an icon when the player is near, and Click charges the cost through GameCenter.BuyTool. A
 * successful purchase plays the state's animation and unsubscribes both handlers, so each tree can
 * be bought only once. Spawn_A_Tool releases the pre-spawned tool, and Spawn_A_Random_Tool creates
 * a new one.
 */
using System.Collections.Generic;
using Animancer;
using TMPro;
using UnityEngine;
using DG.Tweening;
using DarkTonic.MasterAudio;
using UnityEngine.InputSystem;
using UnityEngine.Serialization;
using Random = UnityEngine.Random;

public class Tree : MonoBehaviour
{
    public bool StartBegin;

    [SerializeField] private AnimancerComponent MyAnimancer;

    [SerializeField] private Transform mTransform;

    public Transform FTransform;

    public SpriteRenderer Myspriterender;


    public List<Sprite> States;

    public List<ClipTransition> AllAnimation;

    public GameObject Icon;


    public Transform ToolPos;

    /// <summary>
    /// Index into States, AllAnimation and StateCost. Init only ever sets it to 0 or 1.
    /// </summary>
    private int State;

    public int StateType;

    public List<int> StateCost;

    public TMP_Text Title;

    private int cost;

    public List<ToolsType> ImportantToolList;
    public List<ToolsType> NormalToolList;

    private Vector2 touchpos;

    /// <summary>
    /// Tool spawned in Init when State is 1. Spawn_A_Tool launches it and clears the reference. If
    /// it is still held when the tree is disabled, OnDisable hands it back with PutObject.
    /// </summary>
    private GameObject card;

    /// <summary>
    /// On the first tick in range, this only shows the icon and writes the cost into the title,
    /// then returns, so scaling starts on the next tick. After that, the icon is enlarged to 0.54
    /// while the aim point is within 1 unit of FTransform and kept at 0.44 otherwise.
    /// </summary>
    void MyUpdate()
    {
        if (Vector2.Distance(GameCenter.instance.Player.mTransform.position, mTransform.position) < 4)
        {
            if (!Icon.activeSelf)
            {
                Icon.gameObject.SetActive(true);
                Title.text = "给予" + cost + "阳光";
                return;
            }
            if (Vector2.Distance(GameCenter.instance.Player.AimMousePos, FTransform.position) < 1)
            {
                Icon.transform.localScale = Vector2.one * 0.54f;
                return;
            }
            Icon.transform.localScale = Vector2.one * 0.44f;

            return;
        }

        // Leaving range hides the icon and resets its scale, so it reappears at normal size next
        // time.
        if (Icon.activeSelf)
        {
            Icon.gameObject.SetActive(false);
            Icon.transform.localScale = Vector2.one * 0.44f;
        }

        
    }

    /// <summary>
    /// Needs card to have been spawned by Init in state 1, because it calls Init on that object
    /// directly.
    /// </summary>
    public void Spawn_A_Tool()
    {
        MasterAudio.PlaySound3DAtVector3("chime", GameCenter.instance.Player.mTransform.position);
        card.GetComponent<道具>().Init();
        card = null;
    }

    public void Spawn_A_Random_Tool()
    {
        MasterAudio.PlaySound3DAtVector3("chime", GameCenter.instance.Player.mTransform.position);
        // Random.Range(0, 3) returns 0, 1 or 2. Only 1 picks from NormalToolList, so a normal tool
        // comes one time in three and an important tool two times in three.
        GameCenter.instance.SpawnATool(ToolPos.position,
            Random.Range(0, 3)==1
                ? NormalToolList[Random.Range(0, NormalToolList.Count)]
                : ImportantToolList[Random.Range(0, ImportantToolList.Count)]).GetComponent<道具>().Init();
    }

    void Click(InputAction.CallbackContext context)
    {
        // Converts the pointer's screen position to world space, so the click can be compared with
        // the tree's position in world units.
        touchpos = Camera.main.ScreenToWorldPoint(GameCenter.instance.Player.MyPlayerInput.Daifu.MousePos.ReadValue<Vector2>());

        // Both the click point and the player must be within 4 units of the tree before a purchase
        // is tried.
        if (Vector2.Distance(touchpos, mTransform.position) < 4)
        {
            if (Vector2.Distance(GameCenter.instance.Player.mTransform.position, mTransform.position) < 4)
            {


                // The purchase goes ahead only if BuyTool returns true. On success, both
                // subscriptions are removed here, so later clicks and ticks no longer reach this
                // tree.
                if (GameCenter.instance.BuyTool(cost))
                {
                    MyAnimancer.Play(AllAnimation[State]);
                    GameCenter.instance.GetObject("EndSun", GameCenter.instance.Player.mTransform.position,
                        Quaternion.identity);
                    Icon.transform.localScale = Vector2.one * 0.44f;
                    Icon.gameObject.SetActive(false);
                    GameCenter.instance.MyUpdate -= MyUpdate;
                    GameCenter.instance.Player.MyPlayerInput.Daifu.TouchClick.started -= Click;
                }


            }
        }
    }

    private void OnEnable()
    {
        GameCenter.instance.MyUpdate += MyUpdate;
        GameCenter.instance.Player.MyPlayerInput.Daifu.TouchClick.started += Click;
    }

    private void OnDisable()
    {
        GameCenter.instance.Player.MyPlayerInput.Daifu.TouchClick.started -= Click;
        GameCenter.instance.MyUpdate -= MyUpdate;
        if (card != null)
        {
            GameCenter.instance.PutObject(card);
           
            card = null;
        }
    }

    public void Init(int YourStateType)
    {
        StateType = YourStateType;

        // StateType 0 or 1 fixes the state, and -1 picks 0 or 1 at random, because the integer
        // Random.Range excludes its upper bound. Any other value falls back to 0.
        switch (StateType)
        {
            case 0:
                State = 0;
                break;
            case 1:
                State = 1;
                break;
            case -1:
                {
                    State = Random.Range(0, 2);
                    break;
                }
            default:
                State = 0;
                break;
        }

        if (State == 1)
        {
            var Index = Random.Range(0, NormalToolList.Count);
          card=  GameCenter.instance.SpawnATool(ToolPos.position, NormalToolList[Index]);
        }
       

        // Random.Range(-100, 100) gives -100 to 99, and Walk_Distance_ / 50 is integer division.
        // For example, StateCost[1] = 300, a roll of 50 and a distance of 1000 give 300 + 50 + 20
        // = 370.
        cost = StateCost[State] + Random.Range(-100, 100) + Infinit_Mode.Walk_Distance_ / 50;
        StartBegin = false;
        Myspriterender.sprite = States[State];
    }
}
