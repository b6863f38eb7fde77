/*
 * Runs an endless side-scrolling mode. Awake registers MyUpdate with GameCenter, so each frame the
 * player's x position becomes a whole-number distance that is shown on screen and scales
 * difficulty. Whenever the distance passes the last spawn point by more than 20, 出怪 spawns a
 * random batch plus one pattern from ExpecialZombies, all through AddAZombie, which takes a pooled
 * zombie, raises its health and tint by distance and records it. 生成地图 lays ground pieces 176 units
 * apart ahead of the player, and 怪物和道具回收 returns zombies and trees left far behind to GameCenter's
 * pool.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

public class Infinit_Mode : MonoBehaviour
{
    public delegate void ZombieAction(Zombie zombie);

    public TMP_Text Score;
    public ZombieAction SpawnZombieAction;
    public ZombieAction OndieZombieAction;
    public Transform SpawnPoint;
    public TMP_Text 行走距离;

    public Transform Ground, Wall;
    /// <summary>
    /// Static so Walk_Distance_ can be read without an instance; Awake resets it because static
    /// values outlive a scene.
    /// </summary>
    static int Walk_Distance;
    public static int Walk_Distance_ { get{ return Walk_Distance; } }
    public List<Zombie> AllSpawnZombie = new List<Zombie>();

    /// <summary>
    /// Distance at which the last batch spawned; MyUpdate compares against it.
    /// </summary>
    int Pre_SpawnZombiePos_X;

    public ProCamera2DNumericBoundaries Boundaries;

    /// <summary>
    /// Ground pieces in spawn order, so the one at the front is always the oldest and the first to
    /// recycle.
    /// </summary>
    Queue<Transform> AllMap = new Queue<Transform>();
    int RoadAmount;
    /// <summary>
    /// Next x threshold for laying ground; 生成地图 rounds it down to a multiple of 176 before use.
    /// </summary>
    public int SpawnMapAim;
    private List<Transform> AllTools = new List<Transform>();

    public int MaxZombieType = 12;

    /// <summary>
    /// Only the list at index 0 is ever read, by 出怪.
    /// </summary>
    public List<List<UnityAction>> ExpecialZombies;

    public enum AllZombies
    {
        /// <summary>
        /// Values start at 1 so Random.Range(1, n), whose integer max is exclusive, maps onto
        /// names; with MaxZombieType 12 the highest reachable is 11, 红眼巨人.
        /// </summary>
        普通僵尸_1=1, 普通僵尸_2, 普通僵尸_3, 普通僵尸_4, 普通僵尸_5, 普通僵尸_6, 气球僵尸, 撑杆僵尸, 挖掘僵尸, 报纸僵尸,红眼巨人
    }

    private void Awake()
    {
        Walk_Distance = 0;
        GameCenter.instance.Set_Infinit_Mode = true;
        GameCenter.instance.MyUpdate += MyUpdate;
        GameCenter.instance.Infinit_Mode_Instance = this;
        GameCenter.instance.Player.myhealth.OnDie.AddListener(() =>
        {
            Score.text = string.Format("最远距离:{0}M!",  Walk_Distance);
            DataSave.DataSaveCenter.MaxMiles =  Walk_Distance;
        });
        ExpecialZombies = new List<List<UnityAction>>()
        {
           new List<UnityAction>()
            {
                () => 
                {
                    // At distance 0, MaxType_ is 10, Range(1, 2) gives 1 and the loop spawns one
                    // zombie at offset 34; at 3000, MaxType_ is 12 and up to three spawn, 2 units
                    // apart.
                    int MaxType_ = Mathf.Clamp(10+Walk_Distance/1500,1, MaxZombieType);
                    string NameA = System.Enum.GetName(typeof(AllZombies), UnityEngine.Random.Range(1, MaxType_));
                    for (int i = UnityEngine.Random.Range(1,  MaxType_ - 8); i < MaxType_- 8 ; i++)
                    {
                        AddAZombie(NameA, Vector3.right * (32 + i * 2));
                    }         
                },

                () =>
                {
                    int MaxType_ = Mathf.Clamp(10 + Walk_Distance / 1500, 1, MaxZombieType);
                    string NameA = System.Enum.GetName(typeof(AllZombies), UnityEngine.Random.Range(1, MaxType_));
                    string NameB = System.Enum.GetName(typeof(AllZombies), UnityEngine.Random.Range(1, MaxType_));
                    // Always exactly two passes, one even and one odd i, so one NameA and one
                    // NameB zombie.
                    for (int i = MaxType_ - 9; i < MaxType_ - 7; i++)
                    {
                        if (i % 2 == 0)
                        {
                            AddAZombie(NameA, Vector3.right * (32 + i * 2));
                        }
                        else
                        {
                            AddAZombie(NameB, Vector3.right * (32 + i * 2));
                        }
                    }
                },
                () =>
                {
                    int MaxType_ = Mathf.Clamp(10+Walk_Distance/1500,1, MaxZombieType);
                    // Balloon zombies spawn 15 units up and 3 apart; at distance 0 the loop makes
                    // two.
                    for (int i = UnityEngine.Random.Range(1, MaxType_ - 8); i < MaxType_ - 7; i++)
                    {
                        AddAZombie(AllZombies.气球僵尸.ToString(), Vector3.right * (10 + i * 3) + Vector3.up * 15);
                    }
                },
                () =>
                {
                    int MaxType_ = Mathf.Clamp(10 + Walk_Distance / 1500, 1, MaxZombieType);
                        string NameA = System.Enum.GetName(typeof(AllZombies), UnityEngine.Random.Range(1, MaxType_ - 1));
                        // NameB draws only from type 5 upward, one placed in front of the NameA
                        // row.
                        string NameB = System.Enum.GetName(typeof(AllZombies), UnityEngine.Random.Range(5, MaxType_));
                    AddAZombie(NameB, Vector3.right * 32);
                   for (int i = UnityEngine.Random.Range(1, MaxType_ - 8); i < MaxType_ - 7; i++)
                   {
                        AddAZombie(NameA, Vector3.right * (34 + i * 3));
                   }
                }
            },
        };

    }
    void MyUpdate()
    {
        Walk_Distance = (int) GameCenter.instance.Player.Mytransform.position.x;

        行走距离.text = string.Format("{0}米",Walk_Distance);
        // Lower clamp bound is Ground's own x and the upper bound is always past the player, so
        // Ground follows the player forward but never moves back.
        Ground.position = new Vector3(Mathf.Clamp(GameCenter.instance.Player.Mytransform.position.x,
            Ground.position.x, GameCenter.instance.Player.Mytransform.position.x+1000), Ground.position.y, Ground.position.z);
        Boundaries.LeftBoundary = Wall.position.x;
        if(Walk_Distance-Pre_SpawnZombiePos_X>20)
        {
            出怪();
            Pre_SpawnZombiePos_X = Walk_Distance;
        }
        // Integer division: stays 0 until 1000, then rises by 1 per 1000.
        GameCenter.instance.MomentKillExtra = Walk_Distance / 1000;

        生成地图();
        怪物和道具回收();
    }

    void 出怪()
    {
        int MaxType = Mathf.Clamp(10 + Walk_Distance / 1500, 1, MaxZombieType);
        // Range max is exclusive: at distance 0 the limit is 4, giving 1 to 3 zombies; at 6500 it
        // is 13, giving 1 to 12.
        int Amount = UnityEngine.Random.Range(1, 3 + Mathf.Clamp(Walk_Distance / 650, 1, 100));
        for (int i = 0; i < Amount; i++)
        {
            // MaxType - 2 keeps the two highest unlocked types out of ordinary spawns; at MaxType
            // 10 only types 1 to 7 appear.
            string NameA = System.Enum.GetName(typeof(AllZombies), UnityEngine.Random.Range(1, MaxType - 2));
            AddAZombie(NameA);
        }
        ExpecialZombies[0][UnityEngine.Random.Range(0, ExpecialZombies[0].Count)]();

    }
    public void AddAZombie(string zombiename, Vector3 OffsetPos)
    {
        Zombie zombie = GameCenter.instance.GetObject(zombiename, GameCenter.instance.Player.Mytransform.position + OffsetPos).GetComponent<Zombie>();
        // On death the zombie is stopped and passed on to whoever subscribed to OndieZombieAction.
        zombie.ondieadditive += () =>
        {
            zombie.Stop = true;
            OndieZombieAction?.Invoke(zombie);

        };
        if (zombie.Spawned) 
        {
            zombie.Init(); //必须在分发前初始化
        }
        SpawnZombieAction?.Invoke(zombie);
       foreach (limbs limb in zombie.AllBodies)
        {
            // Bonus is distance over clamp(5 - distance/8000, 0.1, 10): at 4000 it is 4000/5 =
            // 800; at 16000 the divisor is 3, about 5333; from 40000 the divisor is clamped to
            // 0.1, so bonus is ten times the distance.
            if (limb.GetHealth)limb.GetHealth.CurrentHealth += Walk_Distance / Mathf.Clamp(5 - Walk_Distance / 8000, 0.1f, 10);
           // Green and blue fall linearly, reaching 0.5 at 15000, so tougher zombies look redder.
           if(limb.MySprite) limb.MySprite.color = new Color(1, 1-Walk_Distance/30000.0f ,1-Walk_Distance / 30000.0f, 1);
       }
       AllSpawnZombie.Add(zombie);
    }

    public void AddAZombie(string zombiename)
    {
        AddAZombie(zombiename, Vector3.right * UnityEngine.Random.Range(30, 100.0f));
    }
    List<Zombie> Removezombie = new List<Zombie>();
    List<Transform> RemoveTool =  new List<Transform>();

    public void 生成地图()
    {
        // With SpawnMapAim 176 this fires at distance 88, places a piece at x 418 and moves the
        // aim to 352.
        if (Walk_Distance>= (176 * (SpawnMapAim / 176)) - 88)
        {
            string StartGround = string.Format("草坪_{0}", UnityEngine.Random.Range(1, 6));
            // Range(1, 3) gives 1 or 2, so 土地 replaces the lawn half the time past 1800; 蘑菇林 is
            // only tried when that fails, a quarter of the time past 3000.
            if (Walk_Distance > 1800 && UnityEngine.Random.Range(1, 3) == 1) StartGround = string.Format("土地_{0}", UnityEngine.Random.Range(1, 3));
            else if (Walk_Distance > 3000 && UnityEngine.Random.Range(1, 3) == 1) StartGround = string.Format("蘑菇林_{0}", UnityEngine.Random.Range(1, 3));
            AllMap.Enqueue(GameCenter.instance.GetObject(StartGround, new Vector2(242, -5.34f) + Vector2.right * 176 * (SpawnMapAim / 176)).transform);
            SpawnMapAim = 176 + (176 * (SpawnMapAim / 176));

            // Values 0 to 3, three of which pass, so a tree appears with three in four chance, 88
            // units ahead of the player.
            if (UnityEngine.Random.Range(0, 4) <= 2)
            {
                Transform tree = GameCenter.instance.GetObject("智慧树", Vector3.right * GameCenter.instance.Player.mTransform.position.x+ Vector3.right *88 + Vector3.up * -6.030046f).GetComponent<Transform>();
                if(UnityEngine.Random.Range(0,4) == 1)tree.GetComponent<Tree>().Init(0);
                else tree.GetComponent<Tree>().Init(1);
                AllTools.Add(tree);
            }

            
        }
        // At most one ground piece is recycled per frame, once it lies more than 242 behind the
        // player.
        if (AllMap.Peek().position.x < GameCenter.instance.Player.mTransform.position.x - 242)
        {
            GameCenter.instance.PutObject(AllMap.Dequeue().gameObject, 0);
        }    
    }
    private void 怪物和道具回收()
    {
        // Removals are gathered in Removezombie and applied afterwards, since removing from
        // AllSpawnZombie inside its own foreach would throw.
        foreach (Zombie zombie in AllSpawnZombie)
        {
            if (zombie.Mytransform && zombie.Mytransform.position.x < Wall.position.x-20)
            {
                // BodyRecovery is handed to PutObject as a callback rather than called here.
                GameCenter.instance.PutObject(zombie.gameObject, 0, () => 
                {
                    zombie.BodyRecovery();
                });
                Removezombie.Add(zombie);
            }

        }
        foreach (Zombie zombie in Removezombie)
        {
            AllSpawnZombie.Remove(zombie);
        }
        Removezombie.Clear();
        foreach (Transform transform in AllTools)
        {
            // Trees are judged against the player's position, 170 behind, while zombies above are
            // judged against Wall.
            if (transform.position.x < GameCenter.instance.Player.mTransform.position.x-170)
            {
                GameCenter.instance.PutObject(transform.gameObject, 0);
                RemoveTool.Add(transform);
            }
        }
        foreach (Transform transform in RemoveTool)
        {
            AllTools.Remove(transform);
        }


      



        RemoveTool.Clear();
    }



    #region ArchiveRelatively
    public void QuitGame()
    {


    }
    #endregion
}
