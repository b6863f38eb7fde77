/*
 * Acts as the scene's single coordinator for a level, reachable through the static instance. Awake
 * registers prefabs and the per-frame visibility pass, and Update then drives the MyUpdate hooks,
 * combo decay, the end of slow motion and the timed-action list. The object pool relies on that
 * same timed-action list: PutObject schedules each delayed return as an entry whose expiry
 * callback parks the object. Besides this, the class handles sun spending and display, the health
 * icons, pausing, the end-of-level save and scene changes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.Events;
using DG.Tweening;
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine.SceneManagement;
using UnityEngine.InputSystem;
using DarkTonic.MasterAudio;

public class GameCenter : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared before a scene reload, so other scripts should not hold on to it
    /// across scene changes.
    /// </summary>
    static public GameCenter instance;
    public Daifu Player;
    public float Ground_min = -100;
    /// <summary>
    /// Per-frame hooks run by Update; Awake subscribes SetObjShowAndHide here unless infinite mode
    /// is already on.
    /// </summary>
    public UnityAction MyUpdate;
    public ProCamera2DShake CameraShake;
    /// <summary>
    /// Objects handled by the distance-based show/hide pass; nothing is added while infinite mode
    /// is on.
    /// </summary>
    private List<SpawnBase> AllRuntimeGameobj= new List<SpawnBase>();
    /// <summary>
    /// Timed entries processed each frame by RunTimingAction, including delayed pool returns.
    /// </summary>
    private List<TimeAction> AllTimeAction = new List<TimeAction>();
    public GameObject DieUI;
    public ProCamera2D ProCamera2D;
    private void Set_Frame()
    {
        // Caps the frame rate at 50, which sets how often Update and the timed actions run.
        Application.targetFrameRate = 50;
    }

    public void SetCamera(int direction)
    {
        // For example, direction -1 shifts the camera offset to -0.56 and direction 1 shifts it to
        // 0.56.
        ProCamera2D.OffsetX =  0.56f*direction;
    }
    bool Pause=false;
    private bool Infinit_Mode=false;
    public bool Set_Infinit_Mode
    {
        get => Infinit_Mode;
        // Only a true value has any effect: it unsubscribes the visibility pass and stops new
        // registrations, and nothing here turns the mode back off.
        set
        {
            if (value)
            {
                MyUpdate -= SetObjShowAndHide;
                Infinit_Mode = true;
            }
        }

    }
    public Infinit_Mode Infinit_Mode_Instance;
    List<TimeAndAction> willDeletAction=new List<TimeAndAction>();
    private float MomentKillTimeReduceCD;
    int momentkill = 0;
    public int MomentKillExtra = 0;//击杀顺落击杀次数增加值
    int MomentKillAdd = 0;//击杀顺落次数增加
    private void Awake()
    {
        instance = this;
        Set_Frame();
        if (!Set_Infinit_Mode)
        {
            MyUpdate += SetObjShowAndHide;
        }
        foreach (var prefab in PrePrefabs)
        {
            // TryAdd keeps the first prefab when two share a name, so any later duplicate is
            // ignored for name lookups.
            AllPrefabs.TryAdd(prefab.name, prefab);
        }
    }

    private void Start()
    {
        begintime = Time.time;
        // The pause input is bound to UI_Pause through OnPauseInput; Player must already have its
        // input set up by Start.
        Player.MyPlayerInput.Daifu.Pause.started += OnPauseInput;
    }

    public void AddUpdateFunction(float time, UnityAction action, UnityAction Killaction)
    {
        AllTimeAction.Add(new TimeAction(time, action, Killaction));
    }
    public void AddUpdateFunction(TimeAction timeaction)
    {
        AllTimeAction.Add(timeaction);
    }

    public void RunTimingAction()
    {
        // Each entry runs its action every frame until Time.time reaches BeginTime plus
        // DurationTime, then runs its KillAction once and is dropped.
        for (int i = 0; i < AllTimeAction.Count; i++)
        {
            if (Time.time < AllTimeAction[i].BeginTime + AllTimeAction[i].DurationTime) //session还没过期
            {
                AllTimeAction[i].action?.Invoke();
            }
            else
            {
                AllTimeAction[i].KillAction?.Invoke();
                AllTimeAction.RemoveAt(i);
                // Steps back after RemoveAt so the entry that shifted into slot i is not skipped.
                i--;
            }
        }
    }
    bool lagstop = true;
    //实现物体的动态变化
    private void Update()
    {
        
        // The null check is the real guard, because a non-null delegate always has at least one
        // target.
        if (MyUpdate != null && MyUpdate.GetInvocationList().Length > 0)
        {
            MyUpdate();
        }
        
        // Once 0.5 s pass without a kill, the combo drops by one on every frame until it reaches
        // zero, because only the setter pushes the deadline forward.
        if (MomentKill > 0 && Time.time >= MomentKillTimeReduceCD)
        {
            momentkill = Mathf.Clamp(momentkill - 1, 0, 100);
        }
        // Ends slow motion once its game-time deadline passes, but leaves timeScale alone while
        // paused so the pause keeps holding.
        if (Time.time >= lagoktime && !Pause)
        {
            lagstop = true;
            Time.timeScale = 1;
        }

        RunTimingAction();
    }
    public int MomentKill
    {
        get
        {
            return momentkill;
        }
        set
        {
            momentkill=value;
            // Thresholds move up by 3 after each hit. With both offsets at 0, a combo of 3 matches
            // the last branch and Add becomes 3. A combo of 6 then matches 3 + 3, Add becomes 6,
            // and 9 matches the same way. The result is a short slowdown every third kill.
            if (MomentKill == 9 + MomentKillAdd + MomentKillExtra)
            {
                Lagframe(0.2f, 0.2f);              
                MomentKillAdd += 3;
            }
            else if (MomentKill == 6 + MomentKillAdd + MomentKillExtra)
            {
                Lagframe(0.1f, 0.2f);
                MomentKillAdd += 3;
            }
            else if (MomentKill == 3 + MomentKillAdd + MomentKillExtra)
            {
                Lagframe(0.1f, 0.2f);
                MomentKillAdd += 3;
            }
            if (MomentKill > MaxCombo)
            {
                MaxCombo= MomentKill;
            }
            // Each kill pushes the decay deadline 0.5 s ahead.
            MomentKillTimeReduceCD = Time.time + 0.5f;
        }
    }

    float lagoktime;
    public void Lagframe(float time , float frame)
    {
        // Time.time runs at the scaled rate, so Lagframe(0.2f, 0.2f) keeps the game at 0.2 speed
        // for about one real second.
        lagoktime = Time.time + time;
        lagstop = false;
        Time.timeScale = frame;
    }

    private int MaxCombo=0;

    public int 动态调整的物体数量=0;
    public GameObject GameCompleteUI;
    public bool GamePass = false;
    public TMP_Text UI_MaxCombo;
    public TMP_Text UI_CompleteTime;
    public TMP_Text UI_MaxComboHistory;
    public TMP_Text UI_CompleteTimeHistory;
    public TMP_Text UI_SunAmount;
    public GameObject UI_Brain_Prefab;
    public GameObject UI_Brain_Group;
    public GameObject UI_Pause_Prefab;
    Sequence sequence;

    public bool BuyTool(int SunMoney)
    {
        // Succeeds when the balance covers the cost or infinite sun is on. For example, 150 minus
        // 50 leaves 100, and the label counts down from 150 to 100 over 0.8 s.
        if (Player.AllSun - SunMoney >= 0 || isInfinitySun)
        {
            int Nowsun=Player.AllSun;
            if (!isInfinitySun)
            {
                Player.AllSun -= SunMoney;
                DOTween.To(() => Nowsun, X => Nowsun = X, Player.AllSun, 0.8f).OnUpdate(() => {

                    UI_SunAmount.text = $"{Nowsun}";
                });
            }

            else DOTween.To(() => Nowsun, X => Nowsun = X, Player.AllSun, 0.8f).OnUpdate(() => {

                    UI_SunAmount.text = "∞";
                });
                // This return belongs to the outer if, so both the normal and the infinite paths
                // report success, and the infinite path never deducts anything.
                return true;
        }
        return false;
    }

    public GameObject SpawnATool(Vector3 pos, ToolsType toolsType)
    {
        // Relies on a pooled prefab named "Card" that carries the 道具 component.
        var obj = GetObject("Card", pos);
        obj.GetComponent<道具>().OnPrepare(toolsType);
        return obj;
    }

    List<SpawnBase> WillDeleteObj=new List<SpawnBase>();
    public void AddANewActiveObj(SpawnBase spawnBase)
    {
        if (!Infinit_Mode)
        {
            AllRuntimeGameobj.Add(spawnBase);
        }
    }

    public void RemoveActiveObj(SpawnBase spawnBase)
    {
        AllRuntimeGameobj.Remove(spawnBase);
    }

    public void SetObjShowAndHide()
    {
        WillDeleteObj.Clear();
        
        foreach (var i in AllRuntimeGameobj)
        {
            // An object is shown only when it is not flagged NoActive and lies within 40 units of
            // the main camera on the x axis; every other object is deactivated.
            if (!i.NoActive && MyTools.GetAbs(i.Mytransform.position.x - Camera.main.transform.position.x )< 40)
            {
                i.gameObject.SetActive(true);
            }
            else
            {
                i.gameObject.SetActive(false);
            }
            
            if (i.NoParent)
            {
                WillDeleteObj.Add(i);
            }
        }
        动态调整的物体数量 = AllRuntimeGameobj.Count;
    }
    float lagtime;
    public void AddSunAmount(int Amount)
    {
        if (!isInfinitySun)
        {
            // Writes Amount directly as the label text rather than adding it to the current value.
            UI_SunAmount.text = $"{Amount}" ;
        }
        else
        {
            UI_SunAmount.text = "∞";
        }
    }

    public void GotoPelbevexSpace()
    {
        Application.OpenURL("https://space.example/creator");
    }

    public void ShowBrainsAmount(float Health)
    {
        // Each 100 health gives one icon, with the fraction dropped; for example, 250 health shows
        // 2 icons.
        int BrainAmount = (int)Mathf.Clamp((Health / 100),0,100);
        List<Transform> temp = new List<Transform>();
        // Children are collected first and then destroyed, and the icons are rebuilt from scratch
        // each call.
        for(int i=0;i< UI_Brain_Group.transform.childCount; i++)
        {
            temp.Add(UI_Brain_Group.transform.GetChild(i));
        }
        foreach(var i in temp)
        {
            Destroy(i.gameObject);
        }
        for(int i=0;i< BrainAmount; i++)
        {
            Instantiate(UI_Brain_Prefab, UI_Brain_Group.transform);
        }
    }
    
    public void GameComplete()
    {
        
        
        // Must run first, because the combo and time are read back from the labels it fills.
        StatisticsScore();
        
        GameCompleteUI.gameObject.SetActive(true);

        // The level number is the part after the first underscore in the scene name. For "Level_3"
        // it is 3, so MaxLevel becomes 4, capped at MaxLevel_Limit. A name without an underscore
        // throws here.
        int LevelIndex = int.Parse(SceneManager.GetActiveScene().name.Split("_")[1]);

        DataSave.DataSaveCenter.MaxLevel = Mathf.Clamp(LevelIndex + 1, 0, DataSave.DataSaveCenter.MaxLevel_Limit);
        DataSave.DataSaveCenter.GunDamage = instance.Player.HandGun.Damage;
        DataSave.DataSaveCenter.BulletCount = instance.Player.HandGun.BulletCount;
        DataSave.DataSaveCenter.ShootCD = instance.Player.AttackCD;
        DataSave.DataSaveCenter.BulletThrough = instance.Player.HandGun.BulletThrough;
        DataSave.DataSaveCenter.MeleeDamage = instance.Player.HandGun.AdditiveMeleeDamage;
        DataSave.DataSaveCenter.AllSun = instance.Player.AllSun;
        DataSave.DataSaveCenter.Rush_Id = instance.Player.Rush_Id;
        DataSave.DataSaveCenter.WeaponID = instance.Player.WeaponID;



        var HistoryMaxCombo=DataSave.DataSaveCenter.GetLevelMaxCombo(LevelIndex);
        var NewMaxCombo = int.Parse(UI_MaxCombo.text);
        // Keeps the higher combo and the lower completion time as the stored records.
        var TrueMaxcombo = NewMaxCombo > HistoryMaxCombo ? NewMaxCombo : HistoryMaxCombo;
        DataSave.DataSaveCenter.SetLevelMaxCombo(LevelIndex, TrueMaxcombo);
        var HistoryCompleteTime = DataSave.DataSaveCenter.GetLevelMinTime(LevelIndex);
        var NewCompleteTime = float.Parse(UI_CompleteTime.text);
        var TrueCompleteTime = NewCompleteTime < HistoryCompleteTime ? NewCompleteTime : HistoryCompleteTime;
        DataSave.DataSaveCenter.SetLevelMinTime(LevelIndex, TrueCompleteTime);

        UI_MaxComboHistory.text = $"{TrueMaxcombo}";
        UI_CompleteTimeHistory.text = $"{TrueCompleteTime}";
        MasterAudio.PlaySound3DAtVector3("过关", Player.transform.position);
    }
    private bool isInfinitySun = false;
    public void SetIsInfinitySun(bool isOpen)
    {
        // The tween runs from AllSun to AllSun, so it only serves to set the label during its 0.8
        // s.
        int Nowsun = Player.AllSun;

        if (!isOpen)
        {
            DOTween.To(() => Nowsun, X => Nowsun = X, Player.AllSun, 0.8f).OnUpdate(() => {

            UI_SunAmount.text = string.Format("{0}",Nowsun);
        });
        }

        else DOTween.To(() => Nowsun, X => Nowsun = X, Player.AllSun, 0.8f).OnUpdate(() => {

            UI_SunAmount.text = "∞";
        });

        // Set after the label tween starts; BuyTool and AddSunAmount read this flag.
        isInfinitySun = isOpen;
    }
    public bool GetIsInfinitySun()
    {
        return isInfinitySun;
    }
    public void StatisticsScore()
    {
        UI_MaxCombo.text = $"{MaxCombo}" ;
        // Elapsed game time since Start, which is scaled time, so slow motion and pauses stretch
        // it.
        UI_CompleteTime.text = $"{Time.time - begintime}";
    }
    public void NextLevel()
    {
        // Input is disposed before every scene change so the old player's callbacks do not fire
        // after the load.
        Player.MyPlayerInput.Dispose();

        var ActiveScene_Name = SceneManager.GetActiveScene().name;
        var ActiveScene_NameAry = ActiveScene_Name.Split("_");

        instance = null;
        // For example, "Level_3" loads "Level_4"; if that would pass MaxLevel_Limit, it returns to
        // the menu instead.
        int nextLevel = int.Parse(ActiveScene_NameAry[1]) + 1;
        if (nextLevel > DataSave.DataSaveCenter.MaxLevel_Limit)
        {
            GotoMenu();
            return;
        }
        SceneManager.LoadScene($"{ActiveScene_NameAry[0]}_{nextLevel}");

    }

    public void GotoMenu()
    {
        Player.MyPlayerInput.Dispose();
        SceneManager.LoadScene("Menu");
    }
    public void GameRestart()
    {
        Player.MyPlayerInput.Dispose();
        Destroy(instance);
        // Kills running tweens before the reload, including sun-label tweens that still refer to
        // this scene's UI.
        DOTween.KillAll();
        instance = null;

        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void QuitGame()
    {
        Application.Quit();
    }
    public void UI_Continue()
    {
        Time.timeScale = 1f;
        Pause = false;
        UI_Pause_Prefab.gameObject.SetActive(false);
    }
    private void OnPauseInput(InputAction.CallbackContext context)
    {
        UI_Pause();
    }
    public void UI_Pause()
    {
        if (GamePass)
        {
            return;
        }
        
        // A timeScale of 0 is treated as paused and any other value as running, which also cancels
        // an active slowdown. The Pause flag keeps Update from restoring the time scale while the
        // menu is open.
        if (Time.timeScale == 0)
        {
            Time.timeScale = 1;
            Pause = false;        
            UI_Pause_Prefab.gameObject.SetActive(false);
        }
        else
        {
            Time.timeScale = 0;
            Pause = true;  
            UI_Pause_Prefab.gameObject.SetActive(true);
        }
    }
    float begintime;
    struct TimeAndAction
    {

        public float time;
        public int Index;
        public TimeAndAction(float time, int Index)
        {
            this.time = time;
            this.Index = Index;
        }
    }
    /// <summary>
    /// Waits in scaled seconds, so it stalls while paused; the caller has to start it with
    /// StartCoroutine.
    /// </summary>
    public IEnumerator 延迟执行(float time,UnityAction action)
    {
        yield return new WaitForSeconds(time);
        action();
    }
    private delegate GameObject Dele_回收(GameObject go, Time delay);


    //延迟销毁物体
    public void MyDestroy(GameObject obj)
    {
        // Returns the object to the pool after a 2 s delay rather than destroying it.
        PutObject(obj, 2f);
    }

    private Dictionary<string, Queue<GameObject>> pool = new Dictionary<string, Queue<GameObject>>();

    public List<GameObject> PrePrefabs = new List<GameObject>();
    public Dictionary<string,GameObject> AllPrefabs=new Dictionary<string, GameObject>();

    public Transform recovery;
    public int PoolObjMaxCount;
    public GameObject GetObject(string ObjName, Vector3 position)
    {
        // Uses the prefab's own rotation. An unregistered name throws, because the dictionary
        // indexer is used.
        return GetObject(ObjName, position, AllPrefabs[ObjName].transform.rotation);
    }
    public GameObject GetObject(string ObjName, Vector3 position, Quaternion rotation)
    {
        return GetObject(AllPrefabs[ObjName], position, rotation);
    }
    public GameObject GetObject(GameObject go, Vector3 position, Quaternion rotation)
    {
        //当物体未初始化
        if (!pool.ContainsKey(go.name))
        {
            pool.Add(go.name, new Queue<GameObject>());
        }
        if (pool[go.name].Count == 0)
        {
            // An empty queue grows by one fresh instance, so a request never fails for lack of
            // stock.
            Preload(go, 1); //池中物体数量为0，实例化出一个物体加入池中
        }
        GameObject target = pool[go.name].Dequeue();
        target.SetActive(true);
        target.transform.position = position;
        target.transform.rotation = rotation;
        return target;
    }
    public void PutObject(GameObject go) => PutObject(go, 0);
    public void PutObject(GameObject go, float t)
    {
        if (!pool.ContainsKey(go.name))
        {
            pool.Add(go.name, new Queue<GameObject>());
        }
        // Only objects already waiting in the queue count toward the cap. Once the cap is reached,
        // the object is destroyed after t seconds instead of being pooled.
        if (pool[go.name].Count >= PoolObjMaxCount)
        {
            Destroy(go, t);
            Debug.Log("物体大于最大个数");
            return;
        }
        // The return is scheduled as a timed entry with no per-frame action, so the object is
        // parked only when the entry expires.
        AddUpdateFunction(t,null , delegate () { ExecutePut(go,t); });
    }
    void ExecutePut(GameObject go, float t)
    {                                 
        // Skips objects that were deactivated by other means in the meantime, so they are not
        // queued.
        if (go.activeSelf)
        {
            go.transform.SetParent(recovery);
            go.SetActive(false);
            pool[go.name].Enqueue(go);
        }
    }
    public void PutObject(GameObject go, float t, Vector3 LocalScale)
    {
        if (!pool.ContainsKey(go.name))
        {
            pool.Add(go.name, new Queue<GameObject>());
        }
        if (pool[go.name].Count >= PoolObjMaxCount)
        {
            Destroy(go, t);
            Debug.Log("物体大于最大个数");
            return;
        }
        AddUpdateFunction(t, null, delegate () { ExecutePut(go, t, LocalScale); });
    }
    void ExecutePut(GameObject go, float t, Vector3 LocalScale)
    {
        if (go.activeSelf)
        {
            // Resets the scale before parking, so the next GetObject hands out the object at this
            // scale.
            go.transform.localScale = LocalScale;
            go.transform.SetParent(recovery);
            go.SetActive(false);
            pool[go.name].Enqueue(go);
        }
    }
    public void PutObject(GameObject go,float t,UnityAction action)
    {
        if (!pool.ContainsKey(go.name))
        {
            pool.Add(go.name, new Queue<GameObject>());
        }
        if (pool[go.name].Count >= PoolObjMaxCount)
        {
            Destroy(go, t);
            Debug.Log("物体大于最大个数");
            return;
        }
        AddUpdateFunction(t, null, delegate () { ExecutePut(go,t,action); });
    }
    void ExecutePut(GameObject go, float t, UnityAction action)
    {
        if (go.activeSelf)
        {
            // The callback runs while the object is still active and attached to its current
            // parent.
            action();
            go.transform.SetParent(recovery);
            go.SetActive(false);
            pool[go.name].Enqueue(go);
        }
    }
    public void Preload(GameObject go, int number)
    {
        if (!pool.ContainsKey(go.name))
        {
            pool.Add(go.name, new Queue<GameObject>());
        }
        for (int i = 0; i < number; i++)
        {
            GameObject temp = Instantiate(go);

            // Clones take the prefab's name so that later returns find the same queue by go.name.
            temp.name = go.name;
            temp.SetActive(false);
            temp.transform.SetParent(recovery);
            pool[go.name].Enqueue(temp);
        }
    }
}
