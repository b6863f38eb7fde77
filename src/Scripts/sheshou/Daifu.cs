/*
 * Drives a side-scrolling player character: each tick it reads input through a generated
 * PlayerInput map, smooths horizontal movement, casts rays for walls and ground, and tracks jump
 * and fall progress in JudgeState, isjump and a latch flag. Awake loads saved gun stats, creates
 * and enables the input map, and registers MyUpdate followed by HoldPress_Input on MyBaseUpdate so
 * both run every tick in that order. Aim comes from touch swipes that set MouseDirection and a
 * vertical offset, which together place AimMousePos; facing and the body bone's rotation follow
 * that point. Shooting, melee and rush movement are handed to the Gun or triggered by animation
 * events calling the public methods. OnGUI draws a debug panel that edits fire cooldown, ammo,
 * weapon and several toggles while the game runs.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine.InputSystem;
using TMPro;
using DarkTonic.MasterAudio;
using UnityEngine.Events;
using UnityEngine.UI;
using Animancer;
public partial class Daifu : SpawnBase
{  
     public bool CanControl = true;
     /// <summary>
     /// The values written in this class are "Ground", "Jump_Up" and "Sky_Fall". The IsGround
     /// setter resets jump state only when this contains "Sky_Fall", so a landing that happens
     /// while it still holds another value leaves isjump unchanged.
     /// </summary>
     private string JudgeState = "Ground";//判断中逻辑 Ground跳跃上升 Ground起跳 滞空 掉落 落地 
     public string NowAnimationName = "";//当前老头播放动画，受到伤害时更新Animator.Play可能出问题就更新一下
       
     public int WeaponID = 1;//当前老头武装
     public int MaxJumpCount = 1;//最大跳跃次数
     public bool Debug_MODE;

     public PlayerInput MyPlayerInput;
     public Rigidbody2D Myrigidbody2d;
     public CapsuleCollider2D MyCollider2D;
     public Animator Myanimator;
     public Transform HeadPos;
     public Transform RightHandPos;
     public Transform mTransform;
     public Transform BodyAttackPos;//近战攻击点
     public float LeftPosOffset;
     public float RightPosOffset;
     public GameObject ColliderObj;
      private float size = 1;//调整老头大小
     private bool stop;
    
     public float Player_Move_Speed = 6;
      public float Move_Speed = 6;//当前移动速度
     private bool CantTurn;  
     private bool Attacking;
     public float RunSpeedAdd = 0;

     public float AttackCD = 1;
     public float RushCD = 10;//冲刺CD
     /// <summary>
     /// Latch so that JudgeIsFall enters Sky_Fall only once per airborne period; it is cleared on
     /// landing or when air jump is switched on.
     /// </summary>
     private bool FallSpeedSettoZero = false;

     public bool isground;
     private bool isgournd__Judge = false;

     /// <summary>
     /// Newest-first history of vertical velocity, one entry per controllable tick and capped at
     /// 100 entries; JudgeIsFall reads only its first six.
     /// </summary>
     public List<float> prevelocity = new List<float>();
     public List<bool> IsGrounds = new List<bool>();
   
     [Tooltip("面朝方向")]
     public int FaceDirection = 1;
     public int Input_Direction = 1;
     public int runDirection = 1;
     [Tooltip("鼠标指向")]
     public int MouseDirection = 1;
     public bool Shoot;

     [Tooltip("跳跃强度")]
     public Vector2 JumpStrenth = new Vector2(0, 100);
     public Transform GunPos;
    
     public Transform BodyBone;
     private float MouseAngle = 90;
     private Vector2 beforeRotateDirection = Vector2.up;
     public Gun HandGun;
     private Vector2 Main_hand_Delta;
     public int AllSun = 0;
     public int SkyShootForceTimes = 0;
     /// <summary>
     /// OnJumpStarted compares this against MaxJumpCount. With MaxJumpCount 1, a ground jump raises
     /// it to 1 and a second press is refused because 1 &lt; 1 is false.
     /// </summary>
     public int isjump = 0;//当老头在空中时值为1，起跳和降落瞬间值为1 落地值为0，如果为1跳起时值为2（实现二段跳）以此类推
     public Health myhealth;

     private float input_horizontal;
     [Tooltip("移动速度")]
     private float NowMoveSpeed;
     [Tooltip("身体大小")]
     [SerializeField]
     private List<Vector3> MyBodySize;

     private float nowrushpcd;
     private bool Isrun;

     private bool Isrush;
     public bool Moving;

     private bool jumpkey = false;

      /// <summary>
      /// Holds swipe deltas gathered in one HoldPress_Input call; it is cleared at the end of that
      /// call.
      /// </summary>
      private List<Vector2> Deltapos = new List<Vector2>();
     public int Rush_Id = 2;
     private int rushdirection = 1;

     private List<GameObject> AttackedAimes = new List<GameObject>();

     private Vector2 Hand_Delta_0;
     private Vector2 Start_point_0;
     private Vector2 Hand_Delta_1;
     private Vector2 Start_point_1;

     private Vector2 Hand_Delta_2;
     private Vector2 Start_point_2;
     private Vector2 Hand_Swap_Direction;
     public Vector3 AimMousePos;

     /// <summary>
     /// Vertical aim offset built up from swipe y deltas times 2 and clamped to ±800.
     /// </summary>
     private float Android_Swap_Hight;
     private void GetMousePostionAndDirection()
     {
          // The horizontal reach shrinks as the vertical offset grows, so the aim point moves
          // along a diamond shape. Example: offset 300 with MouseDirection -1 gives 510 units left
          // and 300 up; at ±800 the horizontal part is only 10.
          AimMousePos = BodyBone.position + MouseDirection * Vector3.right * (810 - MyTools.GetAbs(Android_Swap_Hight)) + Vector3.up * Android_Swap_Hight ;
     }
     public bool IsGround
     {
         get { return isground; }
         set
         {
                // Landing is processed only when coming out of Sky_Fall: jump and sky-shot
                // counters reset, velocity is zeroed, the landing animation plays and the fall
                // latch clears.
                if (value && JudgeState.Contains("Sky_Fall"))
                {
                    isjump = 0;
                    SkyShootForceTimes = 0;
                    Myrigidbody2d.velocity = Vector2.zero;
                    Myanimator.Play("Jump_fall_down");
                    JudgeState = "Ground";
                    FallSpeedSettoZero = false;
                }
                isground = value;
         }
     }

     public void AddSunAmount(int Amount)
     {
          // GameCenter receives the running total, not the amount just added.
          AllSun += Amount;
          GameCenter.instance.AddSunAmount(AllSun);
     }
     private float uiSize = 3f;
     /// <summary>
     /// Debug panel drawn on every GUI event. Sizes are multiples of uiSize, and row n sits at y =
     /// 10 + 20·uiSize·n. The AttackCD value set here reaches the animator as the "AttackCD" float
     /// whenever fire is held.
     /// </summary>
     private void OnGUI()
     {
          GUI.Box(new Rect(160, 10, 200 * uiSize, 140 * uiSize), "作弊菜单");
          // 定义四个功能的状态
          string ammoState = "无限子弹[关]";
          string healthState = "上帝模式[关]";
          string sunState = "无限阳光[关]";
          string jumpState = "无限跳跃[关]";

          // The weapon ID and bullet type are captured before any button is handled, so labels and
          // toggles in this pass use the state from the start of the call.
          int NowWeaponID = WeaponID;
          BulletType BulletType = HandGun.GetAmmoType();

          // 检查子弹状态
          if (HandGun.GetIsInfinityAmmo())
          {
               ammoState = "无限子弹[开]";
          }
          if (myhealth.God)
          {
               healthState = "上帝模式[开]";
          }

          string nowweaponName;
          if (NowWeaponID == 2)
               nowweaponName = "RPG";
          else
               nowweaponName = "霰弹枪";
          string bulletTypeName;
          if (BulletType == BulletType.RPG)
               bulletTypeName = "RPG火箭弹";
          else
               bulletTypeName = "散弹";
          // 检查阳光状态
          if (GameCenter.instance.GetIsInfinitySun())
          {
               sunState = "无限阳光[开]";
          }

          // 检查跳跃状态
          if (isAirJump)
          {
               jumpState = "无限跳跃[开]";
          }
          if (GUI.Button(new Rect(160, 10 + 20 * uiSize, 30 * uiSize, 20 * uiSize), "<-"))
          {
               // Steps the cooldown down by 0.1 and stops at 0. The label button resets it to 0.1,
               // and MAX sets it to 1e10.
               AttackCD -= 0.1f;
               if (AttackCD < 0f)
                    AttackCD = 0f;
          }
          if (GUI.Button(new Rect(160 + 30 * uiSize, 10 + 20 * uiSize, 90 * uiSize, 20 * uiSize), "射速:" + AttackCD.ToString()))
          {
               AttackCD = 0.1f;
          }
          if (GUI.Button(new Rect(160 + 30 * uiSize + 90 * uiSize, 10 + 20 * uiSize, 30 * uiSize, 20 * uiSize), "->"))
          {
               if (AttackCD < float.MaxValue)
                    AttackCD += 0.1f;
          }
          if (GUI.Button(new Rect(160 + 30 * uiSize + 90 * uiSize + 30 * uiSize, 10 + 20 * uiSize, 50 * uiSize, 20 * uiSize), "MAX"))
          {
               AttackCD = 1e10f;
          }

          if (GUI.Button(new Rect(160, 10 + 20 * uiSize * 2, 50 * uiSize, 20 * uiSize), "<-"))
          {
               // Decrements first, then clamps, so the count never stays below zero.
               HandGun.SetAmmoCount(HandGun.GetAmmoCount() - 1);
               if (HandGun.GetAmmoCount() < 0)
                    HandGun.SetAmmoCount(0);
          }
          if (GUI.Button(new Rect(160 + 50 * uiSize, 10 + 20 * uiSize * 2, 100 * uiSize, 20 * uiSize), "射子弹数:" + HandGun.GetAmmoCount().ToString()))
          {
               HandGun.SetAmmoCount(8);
          }
          if (GUI.Button(new Rect(160 + 50 * uiSize + 100 * uiSize, 10 + 20 * uiSize * 2, 50 * uiSize, 20 * uiSize), "->"))
          {
               if (HandGun.GetAmmoCount() <= int.MaxValue)
                    HandGun.SetAmmoCount(HandGun.GetAmmoCount() + 1);
          }
         if (GUI.Button(new Rect(160, 10 + 20 * uiSize*3, 100 * uiSize, 20 * uiSize), ammoState))
         {
              HandGun.SetIsInfinityAmmo(!HandGun.GetIsInfinityAmmo());
         }
           if (GUI.Button(new Rect(160 + 100 * uiSize, 10 + 20 * uiSize * 3, 100 * uiSize, 20 * uiSize), healthState))
           {
              myhealth.God = !myhealth.God;
           }
          if (GUI.Button(new Rect(160, 10 + 20 * uiSize * 4, 200 * uiSize, 20 * uiSize), "武器类型:" + nowweaponName))
          {
               // Toggles between weapon 1 and 2; any ID other than 2 switches to 2.
               if (NowWeaponID == 2)
                    SetGun(1);
               else
                    SetGun(2);
          }
          if (GUI.Button(new Rect(160, 10 + 20 * uiSize * 5, 200 * uiSize, 20 * uiSize), "发射子弹类型:" + bulletTypeName))
          {
               if (BulletType == BulletType.RPG)
               {
                    HandGun.SetAmmoType(BulletType.散弹);
                    return;
               }
               HandGun.SetAmmoType(BulletType.RPG);
          }
          if (GUI.Button(new Rect(160, 10 + 20 * uiSize * 6, 100 * uiSize, 20 * uiSize), sunState))
          {
               GameCenter.instance.SetIsInfinitySun(!GameCenter.instance.GetIsInfinitySun());
          }
          if (GUI.Button(new Rect(160 + 100 * uiSize, 10 + 20 * uiSize * 6, 100 * uiSize, 20 * uiSize), jumpState))
          {
               isAirJump = !isAirJump;
               // Turning air jump on also forces a grounded state (counters zeroed, velocity
               // cleared, JudgeState "Ground") so no leftover fall or jump count carries over.
               // While it is on, Jump neither counts jumps nor sets "Jump_Up".
               if (isAirJump)
                       {
                            CancelJump();
                            isjump = 0;
                            SkyShootForceTimes = 0;
                            Myanimator.Play("Jump_fall_down");
                            Myrigidbody2d.velocity = Vector2.zero;
                            JudgeState = "Ground";
                            FallSpeedSettoZero = false;
                       }
          }
     }
     private void Awake()
     {
          // Runs first so WeaponID and gun stats are set, and SetGun is applied, before movement
          // speeds are copied and input is enabled.
          ReadPlayerData();
          HandGun.transform.parent = GunPos.transform;
          HandGun.transform.localPosition = Vector3.zero;
          Move_Speed = Player_Move_Speed;
          NowMoveSpeed = Move_Speed;
          MyCollider2D = GetComponent<CapsuleCollider2D>();
          mTransform = GetComponent<Transform>();
          MyPlayerInput = new PlayerInput();
          // The input map must be enabled before Click_Input and before the update listener starts
          // reading values from it.
          MyPlayerInput.Enable();
          Click_Input();
          MyBaseUpdate.AddListener(() => { MyUpdate(); HoldPress_Input(); });
     }

     private void ReadPlayerData()
     {
        // Both handlers run on myhealth.OnStart: one applies knockback and refreshes the health
        // display, the other loads the saved sun total and pushes it to GameCenter.
        myhealth.OnStart += GetAttack;
        myhealth.OnStart += delegate { AllSun = DataSave.DataSaveCenter.AllSun; GameCenter.instance.AddSunAmount(AllSun); };
        // Three cases. Normal play copies saved stats. Infinite mode without debug writes fixed
        // values through GameCenter's player. Debug mode keeps the values set in the inspector.
        // SetGun runs in every case.
        if (!GameCenter.instance.Set_Infinit_Mode && !Debug_MODE)
          {
            HandGun.Damage = DataSave.DataSaveCenter.GunDamage;
            HandGun.BulletCount = DataSave.DataSaveCenter.BulletCount;
            HandGun.BulletThrough = DataSave.DataSaveCenter.BulletThrough;
            HandGun.AdditiveMeleeDamage = DataSave.DataSaveCenter.MeleeDamage;
            Rush_Id = DataSave.DataSaveCenter.Rush_Id;
            WeaponID = DataSave.DataSaveCenter.WeaponID;
          }
        else if(!Debug_MODE)
          {
               GameCenter.instance.Player.HandGun.Damage = -20;//玩家枪械伤害
               GameCenter.instance.Player.HandGun.BulletCount = 2;//玩家子弹数量
               GameCenter.instance.Player.HandGun.BulletThrough = 0;//子弹穿透数量
               GameCenter.instance.Player.HandGun.AdditiveMeleeDamage = -30;//近战武器额外伤害
          }
          SetGun(WeaponID);
     }

     /// <summary>
     /// ID is 1-based. It indexes AllGunSprite at ID-1 and is also cast to BulletType. Example:
     /// SetGun(2) shows the sprites of AllGunSprite[1] and sets bullet type (BulletType)2. An ID of
     /// 0, or one above the list size, throws an index error.
     /// </summary>
     public void SetGun(int ID)
     {
          // Every weapon's sprites are hidden first, so only the chosen set stays visible.
          foreach (var gun in GameCenter.instance.Player.HandGun.AllGunSprite)
          {
               foreach (var sprite in gun.spirte)
               {
                    sprite.SetActive(false);
               }
          }
          foreach (var sprite in GameCenter.instance.Player.HandGun.AllGunSprite[ID - 1].spirte)
          {
               sprite.SetActive(true);
          }
          GameCenter.instance.Player.HandGun.bullet_type = (BulletType)ID;
          WeaponID = ID;
          HandGun.SetAmmoType((BulletType)ID);
     }

     //停止移动
     public bool Stop
     {
          get
          {
               return stop;
          }
          set
          {
               stop = value;
          }
     }

     //调整老头高度
     public float Size
     {
          get { return size; }
          // Any value outside 1–2 is clamped into that range.
          set { size = Mathf.Clamp( value, 1, 2); }
     }

     //是否在空中
     public bool IsSky
     {
          get { return isjump > 0; }
     }

     //改变正在执行动画的名字 NowAnimationName 为了在Animator中Play动画时更新当前名字
     public void SetNowAnimation(string animationname)
     {
          NowAnimationName = animationname;
     }
     // 角色移动控制
     private void MyUpdate()
     {
          // The raw axis drives Stop and Input_Direction, while the smoothed value drives movement
          // and animation.
          float Dir = MyPlayerInput.Daifu.Horizontal.ReadValue<Vector2>().x;
          // Moves 6 units per second toward the raw input. At 60 fps that is 0.1 per frame, so
          // going from 0 to 1 takes about 10 frames.
          input_horizontal = Mathf.MoveTowards(input_horizontal, Dir, Time.deltaTime * 6);
          input_horizontal = Mathf.Clamp(input_horizontal, -1, 1);
          // Mathf.Sign returns 1 for zero, so no input counts as facing right here.
          Input_Direction = (int)Mathf.Sign(Dir);
          // Translation stops the moment the stick is released, even while the smoothed value is
          // still decaying.
          Stop = Dir == 0;
          if (Dir != 0)
          {
               // The bonus grows 4 per second and is capped at 10 after 2.5 seconds of holding;
               // releasing resets it to 0.
               RunSpeedAdd = Mathf.Clamp(RunSpeedAdd + Time.deltaTime*4, 0, 10f);
          }
          else
          {
               RunSpeedAdd = 0;
          }
          Myanimator.SetFloat("RunSpeedAdd", RunSpeedAdd);
          // With control off, movement, facing, fall checks, ground rays, both histories, the rush
          // cooldown and the floor clamp all freeze.
          if (CanControl)
          {
               Move();
               // AutoFace runs before AdjustBodyDirection, so it uses the MouseAngle computed on
               // the previous tick.
               AutoFace();
               JudgeIsFall();
               AdjustBodyDirection();
               // 检查角色是否在地面
               RaycastHit2D m_ray_groundleft = MyTools.CreateOffsetRaycast2D(transform.position, new Vector2(LeftPosOffset - 0.2f, 0.1f),
                    Vector2.down, 0.5f, 1 << 3, Color.blue, Color.magenta);
               RaycastHit2D m_ray_groundright = MyTools.CreateOffsetRaycast2D(transform.position, new Vector2(RightPosOffset + 0.2f, 0.1f), 
                    Vector2.down, 0.5f, 1 << 3, Color.blue, Color.magenta);
               if (m_ray_groundleft || m_ray_groundright)
               {
                    IsGround = true;
               }
               else if (IsGround)
               {
                    IsGround = false;
               }
               // 更新垂直速度历史
               prevelocity.Insert(0, Myrigidbody2d.velocity.y);
               if (prevelocity.Count > 100)
               {
                    // Inserting at index 0 and removing index 100 keeps exactly the 100 newest
                    // samples.
                    prevelocity.RemoveAt(100);
               }

               // 更新地面状态历史
               IsGrounds.Insert(0, IsGround);
               if (IsGrounds.Count > 100)
               {
                    IsGrounds.RemoveAt(100);
               }
               if (nowrushpcd > 0)
               {
                    // The rush cooldown counts down only while the character is controllable.
                    nowrushpcd -= Time.deltaTime;
               }
               if (mTransform.position.y < GameCenter.instance.Ground_min)
               {
                    // Keeps the character from dropping below GameCenter's minimum ground height.
                    mTransform.position = new Vector3(mTransform.position.x, GameCenter.instance.Ground_min, mTransform.position.z);
               }
          }
     }

     public void RushCDOVER()
     {
          nowrushpcd = 0;
     }
     public float Get_input_horizontal()
     {
          return input_horizontal;
     }
     /// <summary>
     /// Sets the bone's up axis to point from the aim point toward the bone. A zero-length result
     /// reuses the last direction so the rotation never becomes undefined. MouseAngle, between 0
     /// and 180, measures that axis against the facing direction and is read by AutoFace.
     /// </summary>
     private void AdjustBodyDirection()
     {
          Vector2 n = (BodyBone.position- AimMousePos).normalized;
          if (n == Vector2.zero)
          {
               n = beforeRotateDirection;
          }
          BodyBone.up = n;
          Vector2 prevDir = Vector2.right * FaceDirection;
          MouseAngle = Vector2.Angle(prevDir, n);
          beforeRotateDirection = n; 
     }
     //角色移动
    public void Move()
     {
          // Wall rays start 3 units up from each side offset, are 1 unit long, and test layers 3
          // and 14. A hit zeroes smoothed input only toward the blocked side, so the character can
          // still walk away from the wall.
          RaycastHit2D hit_left = MyTools.CreateOffsetRaycast2D(transform.position, new Vector2(LeftPosOffset, 3f), Vector2.left, 1f,  (1 << 3) | (1 << 14), Color.blue, Color.magenta);
          RaycastHit2D hit_right = MyTools.CreateOffsetRaycast2D(transform.position, new Vector2(RightPosOffset, 3f), Vector2.right, 1f, (1 << 3) | (1 << 14), Color.blue, Color.magenta);
          if (hit_left || hit_right)
          {
               if(hit_left)
               {
                    if (input_horizontal < 0)
                         input_horizontal = 0;
               }
               if(hit_right)
               {
                    if (input_horizontal > 0)
                         input_horizontal = 0;
               }
               // Moving also gates RushMove, so a wall hit stops rush movement too. When Stop is
               // true and no wall is hit, Moving keeps its previous value.
               Moving = false;//撞墙停止移动计时器
          }

          if (!Stop)
          {
               // Speed is base plus run bonus. Example: input 1, NowMoveSpeed 6, RunSpeedAdd 10
               // gives 16 units per second.
               transform.Translate(
                     input_horizontal * Time.deltaTime * (NowMoveSpeed + RunSpeedAdd)
                    ,0, 0);
               Moving = true;//没撞墙开始移动
          }
          Myanimator.SetFloat("Move", input_horizontal);
     }
     public void PlayAudio_Daifu(string AudioName)
     {

          // Names without the footstep substring play as given. Footstep calls play only while the
          // smoothed input is nonzero, and FootTag chooses between the two surface sounds.
          if (!AudioName.Contains("踩草地"))
          {
               MasterAudio.PlaySound3DAtVector3(AudioName, transform.position);
          }
          else
          {
               if (AudioName.Contains("踩草地") && input_horizontal != 0)
               {

                    string AudioToPlay = "踩草地";
                    if (FootTag.Contains("瓦片"))
                         AudioToPlay = "踩房顶";
                    MasterAudio.PlaySound3DAtVector3(AudioToPlay, transform.position);
               }
          }

     }

     //近战开始
     public void MeleeBeginAttack()
     {
          HandGun.PhysicsAttackBegin();
     }

     //展示蓄力光效
     public void MeleePrepare()
     {
          HandGun.ShowPrepareLight();
     }

     //增加近战蓄力时间
     public void AddMeleePower()
     {
          // Accumulates charge in seconds; OnMeleeCanceled turns this into a damage multiplier.
          HandGun.MeleeValue += Time.deltaTime;
     }

     //重置近战蓄力时间
     public void SetMeleeZero()
     {
          HandGun.MeleeValue = 0;
     }

     //长按监听
     private void HoldPress_Input()
     {
          // && binds tighter than ||. A run starts when not rushing, not running and the rush
          // input is fully held, or restarts when already running and the input direction differs
          // from runDirection, which re-reads the facing.
          if (!Isrush && !Isrun && MyPlayerInput.Daifu.Rush.ReadValue<float>() == 1f || Isrun && Input_Direction != runDirection)
          {
               BeginRun();
          }

          if(!HandGun.Reloading)
          {
               // Fire is polled every tick, not taken from an event, and the shoot state on layer
               // 1 is replayed with the current cooldown for as long as it is held.
               if (MyPlayerInput.Daifu.Fire.ReadValue<float>() == 1)
               {
                    Myanimator.SetFloat("AttackCD", AttackCD);
                    Myanimator.Play("ShotGun_Shoot", 1);
               }
          }
          Hand_Delta_0 = MyPlayerInput.Daifu.Swap_0.ReadValue<Vector2>();
          Start_point_0 = MyPlayerInput.Daifu.StartPos_0.ReadValue<Vector2>();
          Hand_Delta_1 = MyPlayerInput.Daifu.Swap_1.ReadValue<Vector2>();
          Start_point_1 = MyPlayerInput.Daifu.StartPos_1.ReadValue<Vector2>();

          Hand_Delta_2 = MyPlayerInput.Daifu.Swap_2.ReadValue<Vector2>();
          Start_point_2 = MyPlayerInput.Daifu.StartPos_2.ReadValue<Vector2>();

          Hand_Swap_Direction = Vector2.zero;

          // Only touches that start beyond x 1200 pixels steer the aim. Later touch slots
          // overwrite earlier ones, so the highest-numbered active touch wins.
          if (Start_point_0.x > 1200)
          {
               Hand_Swap_Direction = Hand_Delta_0;
               Deltapos.Add(Hand_Delta_0);
          }
         
          if (Start_point_1.x > 1200 )
          {
               Hand_Swap_Direction = Hand_Delta_1;
               Deltapos.Add(Hand_Delta_1);
          }

          if (Start_point_2.x > 1200)
          {
               Hand_Swap_Direction = Hand_Delta_2;
               Deltapos.Add(Hand_Delta_2);
          }
          foreach (var v in Deltapos)
          {
               // A mostly horizontal swipe (|x| > 80, |y| < 50) sets the aim side. Example: delta
               // (100, 20) sets MouseDirection to 1 and also raises the aim height by 40.
               if (MyTools.GetAbs(Hand_Swap_Direction.x) > 80 && MyTools.GetAbs(Hand_Swap_Direction.y) < 50)
               {
                    MouseDirection = (int)Mathf.Sign(Hand_Swap_Direction.x);
               }
          }
          Android_Swap_Hight = Mathf.Clamp(Android_Swap_Hight + Hand_Swap_Direction.y * 2f,-800, 800);
          Deltapos.Clear();
     }

     //设置不可转向
     public void SetCantTurn(bool value)
     {
          CantTurn = value;
     }
     //冲刺
     private void Rush()
     {
          // The character sits on layer 8 for the whole rush, and RushOver returns it to layer 9.
          // The run bonus gains 6 (capped at 10), and rushdirection is fixed at the start so
          // RushMove keeps its direction even if facing changes.
          Isrush = true;
          Myanimator.Play($"Rush_{Rush_Id}");
          gameObject.layer = 8;
          RunSpeedAdd = Mathf.Clamp(RunSpeedAdd + 6, 0, 10f);
          rushdirection = FaceDirection;
     }
     private void RushBack()
     {
          Isrush = true;
          // Unlike Rush, the backward variant adds no speed bonus.
          Myanimator.Play($"RushBack_{Rush_Id}");
          gameObject.layer = 8;
          rushdirection = FaceDirection;
     }

     public void BeginRun()
     {
          Myanimator.SetBool("Run", true);
          Isrun = true;
          // runDirection is set from facing rather than from input, and HoldPress_Input compares
          // it with Input_Direction to restart the run.
          runDirection = FaceDirection;
     }

     public void StopRun()
     {
          RunSpeedAdd = 0;
          Myanimator.SetBool("Run", false);
          Isrun = false;
     }

     public void RushOver()
     {          
          Isrush = false;
          gameObject.layer = 9;
     }

     public void RushMove(int Speed)
     {
          // Moves only while Moving is true, using the flag last set by Move.
          if (Moving)
          {
               transform.Translate(rushdirection * Vector2.right * Speed * Time.deltaTime);
          }
     }

     //重击武器攻击判定结束
     public void WaveGunOver()
     {
          HandGun.PhysicsAttackOver();
          HandGun.TrailFx.gameObject.SetActive(false);
     }
     //改变角色朝向
     public void AutoFace()
     {
          GetMousePostionAndDirection();

          NowMoveSpeed = Move_Speed;
          // Facing flips only when MouseAngle is under 60 or over 90; inside the 60–90 band the
          // current facing is kept. Example: MouseDirection -1 with MouseAngle 75 leaves facing
          // unchanged.
          if (MouseDirection< 0 && (Mathf.Abs(MouseAngle) > 90 || Mathf.Abs(MouseAngle) < 60))
          {
               FaceDirection = -1;
               transform.localScale = new Vector3(-Mathf.Abs(transform.localScale.x), transform.localScale.y, transform.localScale.z);
          }
          else if (MouseDirection > 0 && (Mathf.Abs(MouseAngle) > 90 || Mathf.Abs(MouseAngle) < 60))
          {
               FaceDirection = 1;
               transform.localScale = new Vector3(Mathf.Abs(transform.localScale.x), transform.localScale.y, transform.localScale.z);
          }
          // Moving against the aim side while grounded plays the backpedal animation and cuts
          // speed by 1.5, so 6 becomes 4. NowMoveSpeed is restored at the top of each call.
          if(input_horizontal < 0 && MouseDirection > 0 || input_horizontal > 0 && MouseDirection < 0)
          {
               if(isjump <= 0)
               {
                    Myanimator.SetBool("Back", true);
                    NowMoveSpeed = Move_Speed/1.5f;
                  
               }
          }
          if(Mathf.Sign(MouseDirection) == Mathf.Sign(input_horizontal) || input_horizontal == 0)
          {
               Myanimator.SetBool("Back", false);
          }
          GameCenter.instance.SetCamera(FaceDirection);
     }

     //近战攻击判定结束了
     public void BodyPhysicsAttackOver()
     {
          // A zero vector marks that no swing is active.
          BeginBodyAttackPos = Vector2.zero;
     }

     //近战攻击判定开始了
     public void BodyPhysicsAttackBegin()
     {
          // Records where the swing began, so hit direction can be derived, and clears the hit
          // list so each target is hit once per swing.
          BeginBodyAttackPos = BodyAttackPos.position;
          AttackedAimes.Clear();
     }

     Vector3 BeginBodyAttackPos;
     private Vector3 BeforePoint;
     private Collider2D[] overlapHits;
     private RaycastHit2D hitnow;
     //近战攻击钩子函数
     public void BodyAttack()
     {
          // Each not-yet-hit collider with Health is checked with a 6-unit ray along the
          // bone-to-attack-point direction on layer 7. If that ray finds a Tools object, the
          // effect spawns at the ray's hit point, and the damage goes to that object while its
          // health is above zero.
          Collider2D[] hits = Physics2D.OverlapCircleAll(BodyAttackPos.position, 1.1f, 1152);
          if (BeforePoint == Vector3.zero)
          {
               BeforePoint = BodyAttackPos.position;
          }
          bool IsHit = false;
          foreach (var hit in hits)
          {
               if (hit.GetComponent<Health>() && !AttackedAimes.Contains(hit.gameObject))
               {
                    Collider2D iHit = hit;
                    Vector3 hitPoint = BodyAttackPos.position;
                    Vector3 n = (BodyAttackPos.position - BodyBone.position).normalized;
                    // 射线检测
                    hitnow = MyTools.CreateOffsetRaycast2D(BodyBone.position, Vector2.zero, n, 6f,
                         1 << 7, Color.blue, Color.magenta);
                    if (hitnow.collider != null && hitnow.collider.GetComponent<Tools>() != null)
                    {                 
                         hitPoint = hitnow.point;
                         if (hitnow.collider.GetComponent<Health>().CurrentHealth > 0)
                              iHit = hitnow.collider;
                    }
                    if (AttackedAimes.Contains(iHit.gameObject))
                         continue;
                    // Knockback direction runs from the swing's start point to the current attack
                    // point.
                    Vector3 hitDir = (BodyAttackPos.position - BeginBodyAttackPos).normalized;
                    iHit.GetComponent<Health>().Dodelta(HandGun.AdditiveMeleeDamage, hitDir, hitPoint, HitType.Melee);
                    GameObject actionfx = GameCenter.instance.GetObject(GameCenter.instance.AllPrefabs["FightActionFx"], BodyAttackPos.position, Quaternion.identity);
                    GameCenter.instance.PutObject(actionfx, 2);
                    if (!IsHit)
                    {
                         // The camera shakes at most once per call, however many targets are hit.
                         GameCenter.instance.CameraShake.Shake(0);
                         IsHit = true;
                    }
                    AttackedAimes.Add(iHit.gameObject);
               }
          }
          BeforePoint = BodyAttackPos.position;
     }

     // 角色射击（动画功能）
     public void ShootBullet()
     {
           if (HandGun != null)
                HandGun.ShootBullet();
     }
     //设置角色移动速度（动画功能）
     public void SetWalkSpeed(float speed)
     {
    
     }
     //物理攻击（动画功能）
     public void PhysicsAttack(float Damagemultiple = 1)
     {
          // The run bonus adds 10% of the base per point. Example: Damagemultiple 1 with
          // RunSpeedAdd 10 gives 2.
          HandGun.PhysicsAttack(Damagemultiple + Damagemultiple * RunSpeedAdd * 0.1f);
     }

     //角色跳跃
     public void Jump()
     {
          if (!isAirJump)
          {
               JudgeState = "Jump_Up";
          }
          
          Myanimator.SetBool("Back", false);
          Myanimator.Play("Jump", 0, 0);
          // Clearing velocity before the impulse gives every jump the same height, whether the
          // character is falling or rising.
          Myrigidbody2d.velocity = Vector2.zero;//重置刚体速度
          if(!isAirJump)
          {
               isjump++;
          }

          // Default JumpStrenth is (0, 100) as a force, not a velocity.
          Myrigidbody2d.AddForce(JumpStrenth);
     }
     //角色下落
     public void JudgeIsFall()
     {
          // A fall is declared when none of the six newest velocity samples is positive, or the
          // history has six or fewer entries, the character is not grounded, and the latch is
          // clear. The samples come from earlier ticks because MyUpdate records velocity after
          // this call.
          bool shouldTriggerFall = true;
          if (prevelocity.Count > 6)
          {
               for (int i = 0; i < 6; i++)
               {
                    if (prevelocity[i] > 0)
                    {
                         shouldTriggerFall = false;
                         break;
                    }
               }
          }
          if (shouldTriggerFall && !IsGround && !FallSpeedSettoZero)
          {
               JudgeState = "Sky_Fall";
               FallSpeedSettoZero = true;
               CancelJump();
          }
     }
     //取消跳跃
     public void CancelJump()
     {
          Myanimator.Play("Jump_fall");
          jumpkey = false;
          // Only upward motion is cut; a falling body keeps its velocity.
          if (Myrigidbody2d.velocity.y > 0)
               Myrigidbody2d.velocity = Vector3.zero;//重置刚体速度
     }
     //角色死亡
     public void PlayerOnDie()
     {
          // Disposing the input map stops further input callbacks and polling after death.
          MyPlayerInput.Dispose();
          CanControl = false;
          Stop = true;
          Myanimator.Play("Die");
          MasterAudio.PlaySound3DAtVector3("吃掉脑子", transform.position);

          // The death screen appears after 2 seconds through a coroutine on this component.
          StartCoroutine(GameCenter.instance.延迟执行(2f, delegate
          {
               GameCenter.instance.DieUI.SetActive(true);
          }));
          if (GameCenter.instance.Set_Infinit_Mode)
          {
               // In infinite mode, death wipes the saved sun total.
               DataSave.DataSaveCenter.AllSun = 0;
          }
     
     }

     //收到攻击
     public void GetAttack()
     {
          // Knockback pushes along the last hit direction scaled by 20, applied as a force.
          Myrigidbody2d.AddForce(myhealth.EndHitDirection * 20);
          if (GameCenter.instance != null)
               GameCenter.instance.ShowBrainsAmount(myhealth.CurrentHealth);

     }

     private void OnTriggerStay2D(Collider2D other)
     {
          // 如果角色碰撞到终点
          if (other.gameObject.CompareTag("Exit") && !GameCenter.instance.GamePass)
          {
               GameCenter.instance.GameComplete();
               // 禁止角色控制
               CanControl = false;
               myhealth.God = true;
               GameCenter.instance.GamePass = true;
          }
     }

     // 绘制检查半径
     private void OnDrawGizmosSelected()
     {
          Gizmos.color = Color.red;
          // 绘制头顶检查半径
          Gizmos.DrawWireSphere(HeadPos.position, 0.05f);
          // 绘制右侧射线起点
          Gizmos.DrawWireSphere(transform.position + Vector3.right * RightPosOffset, 0.05f);
          // 绘制左侧射线起点
          Gizmos.DrawWireSphere(transform.position + Vector3.right * LeftPosOffset, 0.05f);
     }
     private bool isAirJump = false;
     private void OnRushStarted(InputAction.CallbackContext context)
     {
          // Rush is allowed only on the ground and once the cooldown has run out; RushCDOVER can
          // clear the cooldown early. Because Input_Direction is 1 with no input, facing left
          // while idle picks the backward rush.
          if (nowrushpcd <= 0 && isjump <= 0)
          {
               if (FaceDirection != Input_Direction)
               {
                    RushBack();
                    MasterAudio.PlaySound3DAtVector3("瞬移", transform.position);
                    nowrushpcd = RushCD;
               }
               else
               {
                    Rush();
                    MasterAudio.PlaySound3DAtVector3("瞬移", transform.position);
                    nowrushpcd = RushCD;
               }
          }
     }
     private void OnRushCanceled(InputAction.CallbackContext context)
     {
          // Releasing rush ends a run unless a rush is in progress, or in any case when the run
          // direction no longer matches the input.
          if ((!Isrush && Isrun) || (Isrun && Input_Direction != runDirection))
          {
               StopRun();
          }
     }
     private void OnJumpStarted(InputAction.CallbackContext context)
     {
          // In air jump mode jumps are unlimited and uncounted, and jumpkey is left unchanged.
          if (isjump < MaxJumpCount || isAirJump)
          {
               if(!isAirJump)
               jumpkey = true;
               Jump();
          }
     }
     private void OnJumpCanceled(InputAction.CallbackContext context)
     {
          // 取消跳跃
          if (isjump > 0 && SkyShootForceTimes <= 0)
          {
               CancelJump();
          }
          // 进入空中状态
          JudgeState = "Sky_Fall";
     }
     private void OnReloadStarted(InputAction.CallbackContext context) 
     {
          Myanimator.Play("Reload");
          // Reload plays on both the character's animator and the gun.
          HandGun.PlayAnimation("Reload");
     }
     private void OnMeleeStarted(InputAction.CallbackContext context) 
     {
          Myanimator.Play("WaveGunPre", 1);
     }
     private void OnMeleeCanceled(InputAction.CallbackContext context)
     {
          Myanimator.Play("WaveGun", 1);
          // Charges over 0.425 s become heavy swings with multiplier clamp(charge·2.4, 0, 3) plus
          // charge·RunSpeedAdd·0.1. Example: 1 s of charge with RunSpeedAdd 5 gives 2.4 + 0.5 =
          // 2.9. The clamp is reached at 1.25 s; shorter charges take the WaveGun2 swing.
          if (HandGun.MeleeValue > 0.425f)
          {
               Myanimator.Play("WaveGun", 1);
               HandGun.SetMeleeDamageMutiple(Mathf.Clamp(HandGun.MeleeValue * 2.4f, 0, 3f) + HandGun.MeleeValue * RunSpeedAdd * 0.1f);
               Myanimator.SetFloat("WaveGunSpeed", 1);
          }
          else
          {
               Myanimator.Play("WaveGun2", 1);
          }
     }
}
