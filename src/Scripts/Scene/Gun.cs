/*
 * Drives one weapon: firing projectiles by BulletType under a fire cooldown and a magazine,
 * playing MasterAudio sounds, and dealing melee hits. ShootBullet is the firing entry point: it
 * picks a spawn routine from SelectShootType and invokes it, then plays the shot animation and
 * sound, shakes the camera, applies airborne recoil and starts the cooldown. AttackCdReduce,
 * registered on GameCenter.instance.MyUpdate in Start, counts that cooldown down. Projectiles and
 * effects come from GameCenter's pool, and AmmoType decides whether shotgun and RPG weapons emit
 * pellets or explosive rockets. Melee expects PhysicsAttackBegin, then one or more PhysicsAttack
 * calls, then PhysicsAttackOver, sharing the swing start position and the list of targets already
 * struck.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using DarkTonic.MasterAudio;

/// <summary>
/// 武器类——控制武器的功能（以及用了所有武器都要用的属性）
/// </summary>
public class Gun : MonoBehaviour
{
    /// <summary>
    /// 子弹打击前位置
    /// </summary>
    public Vector3 BeforePoint=Vector3.zero;
    /// <summary>
    /// 伤害
    /// </summary>
    public float Damage=-10;
    /// <summary>
    /// 攻击力
    /// </summary>
    public float AttackStrenth=10;
    /// <summary>
    /// 子弹穿透力
    /// </summary>
    public float BulletThrough=0.5f;
    // 动作精灵
    /// <summary>
    /// 动作精灵列表
    /// </summary>
    public List<AllGuns> AllGunSprite;

    #region 子弹
    // 武器动画机
    public Animator MyAnimator;
    // 武器子弹
    public GameObject Bullet;
    //后握把
    public Transform HandHoldPos;
    // 射击位置
    public Transform ShootPos;
    /// <summary>
    /// 物理判定的位置
    /// </summary>
    public Transform PhysicsAttackPos;
    // 子弹类型（混乱/直线/散弹）
    public BulletType bullet_type;
    // 拖尾
    public GameObject TrailFx;

    /// <summary>
    /// 攻击CD（秒）
    /// </summary>
    [Tooltip("攻击CD")]
    public float AttackCD=0.2f;
    /// <summary>
    /// 弹匣
    /// </summary>
    public int BulletCount =2;
    /// <summary>
    /// 子弹速度增加
    /// </summary>
    public float BulletSpeedAdditive;
    #endregion
    #region 内部变量
    /// <summary>
    /// 现在的攻击CD
    /// </summary>
    private float nowattackcd;
    /// <summary>
    /// 现在的子弹数
    /// </summary>
    private int nowbulletcount;
    /// <summary>
    /// 武器没被拿起来时聚气的功能
    /// </summary>
    public float MeleeValue;
    #endregion

    // 子弹方向
    private Vector2 shootdirection;
    // 现在是否在换弹
    public bool Reloading;
    /// <summary>
    /// Multiplier applied to AdditiveMeleeDamage; replaced by any nonzero argument to PhysicsAttack
    /// or by SetMeleeDamageMutiple.
    /// </summary>
    public float MeleeDamgemultiple=1;
    //额外物理攻击伤害（敌人在远处的物理减伤）
    public float AdditiveMeleeDamage=-30;
    // 换弹音效
    private string ReloadSoundName;
    // 射击音效
    private string ShootSoundName;
    /// <summary>
    /// Shared result buffer: PhysicsAttack and every explosion callback reassign it right before
    /// reading it.
    /// </summary>
    Collider2D[] hits;
    /// <summary>
    /// 物理攻击开始时的位置
    /// </summary>
    private Vector3 BeginPhysicsAttackPos;
    /// <summary>
    /// 物理攻击的射线检测结果
    /// </summary>
    private RaycastHit2D hitnow;
    void Start()
    {   
        // Replaces any Animator assigned in the Inspector with the one on this same GameObject,
        // which ShootBullet and PlayAnimation then drive.
        MyAnimator = GetComponent<Animator>();
        // 每帧减CD（用的变帧率，目前不帧率提高会导致射CD变低）
        GameCenter.instance.MyUpdate += AttackCdReduce;
        // The reload clip name is chosen once here; only RPG weapons get a different clip, and
        // every other type, including 直线, uses the shotgun reload name.
        if (bullet_type == BulletType.散弹)
        {
            ReloadSoundName = "霰弹枪换弹";
        }
        else if (bullet_type == BulletType.RPG)
        {
            ReloadSoundName = "火箭弹换弹";
        }
        else
        {
            ReloadSoundName = "霰弹枪换弹";
        }
    }
    /// <summary>
    /// 每帧减CD
    /// </summary>
    public void AttackCdReduce()
    {
        // Runs once per MyUpdate tick; the last tick can leave the value slightly below zero,
        // which still passes the nowattackcd <= 0 test in ShootBullet. Example: AttackCD 0.2 at 60
        // fps (deltaTime about 0.0167) reaches zero after 12 ticks.
        if(nowattackcd > 0)
        {
            nowattackcd -= Time.deltaTime;
        }
    }
    /// <summary>
    /// 设置攻击CD
    /// </summary>
    /// <param name="AttackCD">射CD（秒）</param>
    public void SetAttackCD(float AttackCD)
    {
        // Restarts the countdown that AttackCdReduce decrements; ShootBullet calls this with
        // AttackCD after every successful shot.
        nowattackcd = AttackCD;
    }

    /// <summary>
    /// 展示准备攻击的灯光
    /// </summary>
    public void ShowPrepareLight()
    {
        // Takes a pooled "RepareOk" object at the melee check point and immediately hands it back
        // to PutObject with 3, so this class keeps no reference to it.
        GameObject go = GameCenter.instance.GetObject("RepareOk",PhysicsAttackPos.position,Quaternion.identity);
        GameCenter.instance.PutObject(go,3);
    }
    /// <summary>
    /// 打子弹实现
    /// </summary>
    public void ShootBullet()
    {
        // nowbulletcount counts shots fired since the last reset, not bullets left, so a shot
        // needs fewer than BulletCount shots used (or infinite ammo) and an expired cooldown.
        // Example: BulletCount 2 allows shots while the count is 0 or 1.
        if ((nowbulletcount < BulletCount || isInfinityAmmo) && nowattackcd <= 0)
        {

            // The returned delegate spawns the projectiles and, for shotgun and RPG types, sets
            // ShootSoundName, so it must run before ShootSound below reads that name.
            UnityAction ShootAction = SelectShootType(bullet_type);
            ShootAction.Invoke();
            MyAnimator.SetFloat("AttackCD", AttackCD);
            // Restarts the Shoot state from normalized time 0 so rapid consecutive shots replay it
            // from the beginning.
            MyAnimator.Play("Shoot", 0, 0);
            ShootSound();
            // 镜头震动
            GameCenter.instance.CameraShake.Shake(0);
            // 攻击时停
            GameCenter.instance.Lagframe(0.1f, 0.9f);
            // At most two recoil pushes happen while SkyShootForceTimes stays below 2; the force
            // points opposite shootdirection, the direction last written by a spawn routine.
            if ( GameCenter.instance.Player.IsSky )
            {
                if (GameCenter.instance.Player.SkyShootForceTimes < 2)
                {
                    // 若人物朝向与移动方向相同 不施加后坐力
                    if (GameCenter.instance.Player.MouseDirection != GameCenter.instance.Player.Input_Direction || GameCenter.instance.Player.MyPlayerInput.Daifu.Horizontal.ReadValue<Vector2>().x == 0)
                    {
                        GameCenter.instance.Player.Myrigidbody2d.AddForce(-shootdirection * 2500);
                        // 空中后坐力次数+1
                        GameCenter.instance.Player.SkyShootForceTimes += 1;
                    }
                }

            }
            // 开启无限子弹的武器不会消耗自身持久度（事实上他们没有持久度）
            if (!isInfinityAmmo)
            {
                // 子弹数量+1
                nowbulletcount++;
            }
            // The cooldown starts only on a successful shot, so a blocked attempt never extends
            // it.
            SetAttackCD(AttackCD);
        }
        else
        {
            // 子弹打完后自动换弹
            if (nowbulletcount >= BulletCount)
            {
                // Reached only when the magazine is used up; a shot blocked just by the cooldown
                // does nothing. Nothing here clears the count; SetNowBulletCount resets it.
                Reloading = true;
                PlayAnimation("Reload");
            }
        }
    }
    /// <summary>
    /// 设置换弹状态
    /// </summary>
    /// <param name="value"></param>
    public void SetReloading(bool value)
    {
        Reloading = value;
    }
    /// <summary>
    /// 播放动画
    /// </summary>
    /// <param name="AnimationName"></param>
    public void PlayAnimation(string AnimationName)
    {
        MyAnimator.Play(AnimationName);
    }
    /// <summary>
    /// 设置现在子弹数
    /// </summary>
    /// <param name="i"></param>
    public void SetNowBulletCount(int i)
    {
        // Sets the count of shots fired, so setting 0 makes the full BulletCount available again.
        nowbulletcount = i;
    }
    #region 射击实现
    /// <summary>
    /// 选择发射子弹方式
    /// </summary>
    private UnityAction SelectShootType(BulletType type)
    {
        // Each case returns a closure instead of firing directly; it reads AmmoCount, AmmoType and
        // Damage when invoked, not when created. An unhandled type yields an empty delegate, and
        // ShootBullet still runs its animation, sound and cooldown.
        switch (type)
        {
            case BulletType.直线:
                return delegate
                {
                    GameObject go = GameCenter.instance.GetObject(Bullet, ShootPos.transform.position, ShootPos.transform.rotation);
                    // One bullet along the grip-to-muzzle axis at speed 100 with no penetration,
                    // damage scaled by the player's RunSpeedAdd. Example: Damage -10 and
                    // RunSpeedAdd 5 give -10 + -10 * 5 * 0.1 = -15.
                    go.GetComponent<Bullet>().Init((ShootPos.position - HandHoldPos.position).normalized, 100, Damage + Damage * GameCenter.instance.Player.RunSpeedAdd*0.1f, AttackStrenth, 0, 1);
                };
            case BulletType.散弹:
                return delegate {
                    shootdirection = (ShootPos.position - HandHoldPos.position).normalized;
                    // The fan starts 9 degrees clockwise of the grip-to-muzzle axis and turns
                    // counterclockwise after each pellet.
                    shootdirection = Quaternion.AngleAxis(-9, Vector3.forward) * shootdirection;
                    // With AmmoCount 8, AmmoCount / 4 is 2 by integer division. Indices 0, 1, 2, 6
                    // and 7 are edge pellets that turn 1 degree after firing; 3, 4 and 5 are
                    // centre pellets that turn 3 degrees. This gives angles -9, -8, -7, -6, -3, 0,
                    // 3, 4. With AmmoCount 0 the loop does not run.
                    for (int i = 0; i < AmmoCount; i++)
                    {
                        if(AmmoType == BulletType.散弹)
                        {
                            GameObject go = GameCenter.instance.GetObject(Bullet, ShootPos.transform.position, ShootPos.transform.rotation);


                            // 霰弹枪是围绕一个扇形发射弹药，靠近边缘的弹药飞的更慢但是有额外伤害加成
                            if (i <= AmmoCount / 4 || i >= AmmoCount - AmmoCount / 4)
                            {

                                // Integer Random.Range gives 70 to 89, plus BulletSpeedAdditive,
                                // and these pellets get the run-speed damage bonus.
                                go.GetComponent<Bullet>().Init(shootdirection, Random.Range(70, 90) + BulletSpeedAdditive, Damage + Damage * GameCenter.instance.Player.RunSpeedAdd*0.1f, AttackStrenth, BulletThrough, 0.15f);
                                shootdirection = Quaternion.AngleAxis(16f / AmmoCount / 2f, Vector3.forward) * shootdirection;
                            }
                            else
                            {
                                // Centre pellets fly at 90 to 99 plus BulletSpeedAdditive and
                                // carry plain Damage without the run-speed bonus.
                                go.GetComponent<Bullet>().Init(shootdirection, Random.Range(90, 100) + BulletSpeedAdditive, Damage, AttackStrenth, BulletThrough, 0.15f);
                                shootdirection = Quaternion.AngleAxis(16f / AmmoCount / 2f * 3f, Vector3.forward) * shootdirection;
                            }
                        }
                        else{
                            // Any AmmoType other than 散弹 makes each pellet a pooled "RPG弹药" rocket
                            // at speed 30, following the same edge/centre angle steps with
                            // identical rocket settings in both branches.
                            GameObject go = GameCenter.instance.GetObject("RPG弹药", ShootPos.transform.position, ShootPos.transform.rotation);


                            if (i <= AmmoCount / 4 || i >= AmmoCount - AmmoCount / 4)
                            {

                                go.GetComponent<Bullet>().Init(shootdirection, 30, Damage + Damage * GameCenter.instance.Player.RunSpeedAdd * 0.1f, AttackStrenth, 0, 5,()=> {
                                    // Explosion callback passed to Bullet.Init. Every collider
                                    // within radius 6 on layer mask 1152 gets Dodelta of -2000
                                    // plus Player.HandGun's Damage (e.g. -2000 + -10 = -2010),
                                    // directed away from the blast centre. Two pooled effects are
                                    // then spawned and handed back with 3.
                                    hits = Physics2D.OverlapCircleAll(go.transform.position, 6, 1152);
                                    foreach (var item in hits)
                                    {
                                        item.GetComponent<Health>().Dodelta(-2000 + GameCenter.instance.Player.HandGun.Damage,(item.transform.position-go.transform.position).normalized, go.transform.position, HitType.Boom);

                                    }
                                    GameCenter.instance.PutObject(GameCenter.instance.GetObject("BloodBoom2", go.transform.position, go.transform.rotation),3);
                                    GameCenter.instance.PutObject(GameCenter.instance.GetObject("Boom", go.transform.position, go.transform.rotation), 3);
                                });
                                shootdirection = Quaternion.AngleAxis(16f / AmmoCount / 2f, Vector3.forward) * shootdirection;
                            }
                            else
                            {
                                go.GetComponent<Bullet>().Init(shootdirection, 30, Damage + Damage * GameCenter.instance.Player.RunSpeedAdd * 0.1f, AttackStrenth, 0, 5, () => {
                                    hits = Physics2D.OverlapCircleAll(go.transform.position, 6, 1152);
                                    foreach (var item in hits)
                                    {
                                        item.GetComponent<Health>().Dodelta(-2000 + GameCenter.instance.Player.HandGun.Damage, (item.transform.position - go.transform.position).normalized, go.transform.position, HitType.Boom);

                                    }
                                    GameCenter.instance.PutObject(GameCenter.instance.GetObject("BloodBoom2", go.transform.position, go.transform.rotation), 3);
                                    GameCenter.instance.PutObject(GameCenter.instance.GetObject("Boom", go.transform.position, go.transform.rotation), 3);
                                });
                                shootdirection = Quaternion.AngleAxis(16f / AmmoCount / 2f * 3f, Vector3.forward) * shootdirection;
                            }
                        }
                    }
                    // Set after the loop, so ShootSound in ShootBullet plays the clip matching the
                    // ammo just fired.
                    if (AmmoType == BulletType.散弹)
                    {
                        ShootSoundName = "霰弹枪";
                    }
                    else
                    {
                        ShootSoundName = "火箭弹出弹";
                    }
                };
            case BulletType.RPG:
                return delegate
                {
                    GameObject go;
                    shootdirection = (ShootPos.position - HandHoldPos.position).normalized;
                    // This rotated direction feeds only the recoil in ShootBullet; both branches
                    // below launch along the unrotated grip-to-muzzle axis.
                    shootdirection = Quaternion.AngleAxis(-9, Vector3.forward) * shootdirection;
                    // AmmoType 散弹 on an RPG weapon fires one shotgun-style pellet; any other
                    // AmmoType fires one rocket with the same radius-6 blast as the shotgun
                    // rockets.
                    if (AmmoType == BulletType.散弹)
                    {
                        go = GameCenter.instance.GetObject(Bullet, ShootPos.transform.position, ShootPos.transform.rotation);

                        go.GetComponent<Bullet>().Init((ShootPos.position - HandHoldPos.position).normalized, Random.Range(70, 90) + BulletSpeedAdditive, Damage + Damage * GameCenter.instance.Player.RunSpeedAdd * 0.1f, AttackStrenth, BulletThrough, 0.15f);
                        ShootSoundName = "霰弹枪";
                    }
                    else
                    {
                        go = GameCenter.instance.GetObject("RPG弹药", ShootPos.transform.position, ShootPos.transform.rotation);

                        go.GetComponent<Bullet>().Init((ShootPos.position - HandHoldPos.position).normalized, 30, Damage + Damage * GameCenter.instance.Player.RunSpeedAdd * 0.1f, AttackStrenth, 0, 5,()=> {
                            
                            hits = Physics2D.OverlapCircleAll(go.transform.position, 6, 1152);
                            foreach (var item in hits)
                            {
                                item.GetComponent<Health>().Dodelta(-2000 + GameCenter.instance.Player.HandGun.Damage, (item.transform.position - go.transform.position).normalized, go.transform.position, HitType.Boom);

                            }
                            GameCenter.instance.PutObject(GameCenter.instance.GetObject("BloodBoom2", go.transform.position, go.transform.rotation), 3);
                            GameCenter.instance.PutObject(GameCenter.instance.GetObject("Boom", go.transform.position, go.transform.rotation), 3);
                        });
                        ShootSoundName = "火箭弹出弹";
                    }



                };

            default:
                return delegate { };
        }
    }
    #endregion

    #region 音效播放
    /// <summary>
    /// 播放换弹音效（动画关键帧事件）
    /// </summary>
    public void ReloadSound()
    {
        PlaySound(ReloadSoundName);
    }
    /// <summary>
    /// 播放射击音效(动画关键帧事件)
    /// </summary>
    public void ShootSound()
    {
        PlaySound(ShootSoundName);
    }
    /// <summary>
    /// 播放音效
    /// </summary>
    /// <param name="soundname"></param>
    private void PlaySound(string soundname)
    {

        // Plays at the gun's position at call time; the name comes from Start for reloads or from
        // the last spawn routine for shots.
        MasterAudio.PlaySound3DAtVector3(soundname, transform.position);
    }
    #endregion

    #region 近战
    public void SetMeleeDamageMutiple(float value)
    {
        MeleeDamgemultiple = value;
    }
    /// <summary>
    /// 物理检测的list
    /// </summary>
    List<GameObject> AttackedAimes = new List<GameObject>();
    /// <summary>
    /// 物理结束方法（动画关键帧激活）
    /// </summary>
    public void PhysicsAttackOver()
    {
        // Resets the swing start to the origin, so a PhysicsAttack made before the next
        // PhysicsAttackBegin takes its knockback direction from the world origin.
        BeginPhysicsAttackPos = Vector2.zero;
    }
    /// <summary>
    /// 物理开始方法（动画关键帧激活）
    /// </summary>
    public void PhysicsAttackBegin()
    {
        // Records the swing start for knockback and empties the hit list, so each target is struck
        // at most once across all PhysicsAttack calls until the next begin.
        BeginPhysicsAttackPos = PhysicsAttackPos.position;
        AttackedAimes.Clear();
    }
    /// <summary>
    /// 物理攻击方法
    /// </summary>
    /// <param name="Damagemultiple">物理攻击倍率（攻击系数）</param>
    public void PhysicsAttack(float Damagemultiple = 1)
    {
        // An argument of 0 keeps the current multiplier, for example one set by
        // SetMeleeDamageMutiple; any other value replaces it.
        if(Damagemultiple != 0)
        {
            MeleeDamgemultiple = Damagemultiple;
        }
        // Uses the same 1.1 radius as the OnDrawGizmos sphere, so the gizmo shows the melee reach.
        hits = Physics2D.OverlapCircleAll(PhysicsAttackPos.position, 1.1f, 1152);
        // BeforePoint is seeded with the current point while still zero, and the end of every call
        // moves it to the latest point.
        if(BeforePoint == Vector3.zero)
        {
            BeforePoint = PhysicsAttackPos.position;
        }
        bool IsHit = false;
        for (int i = 0; i < hits.Length; i++)
        {
            // Only colliders carrying Health and not yet struck this swing are processed.
            if (hits[i].GetComponent<Health>() && !AttackedAimes.Contains(hits[i].gameObject))
            {
                Collider2D me = hits[i];
                Vector3 direction = (HandHoldPos.position - ShootPos.position).normalized;

                // Casts 6 units from the muzzle back toward the grip on mask 128. If it hits
                // something with a Tools component, the impact point becomes the damage focus, and
                // while that collider's Health is above 0 it replaces the overlapped target.
                hitnow = MyTools.CreateOffsetRaycast2D(ShootPos.position, Vector2.zero, direction, 6f, 128, Color.red, Color.green);
                //伤害范围
                Vector3 focuspos = PhysicsAttackPos.position;


                if (hitnow.collider?.GetComponent<Tools>() != null)
                {
                    focuspos = hitnow.point;
                    if (hitnow.collider.GetComponent<Health>().CurrentHealth > 0)
                    {
                        me = hitnow.collider;
                    }
                }
                // Checked again because the target may have been swapped for the ray's collider,
                // which can already be in the list.
                if (AttackedAimes.Contains(me.gameObject))
                    continue;
                Vector3 direction2 = (PhysicsAttackPos.position - BeginPhysicsAttackPos).normalized;
                // Damage is AdditiveMeleeDamage times the multiplier, e.g. -30 * 1.5 = -45;
                // knockback follows the swing from its start point to the current check point.
                me.GetComponent<Health>().Dodelta(AdditiveMeleeDamage * MeleeDamgemultiple, direction2, focuspos, HitType.Melee);
                GameObject CloseAttackHit = GameCenter.instance.GetObject(GameCenter.instance.AllPrefabs["FightActionFx"], PhysicsAttackPos.position, Quaternion.identity);
                GameCenter.instance.PutObject(CloseAttackHit, 2);
                // The camera shakes once per call however many targets are hit, while the hit
                // effect spawns once per target.
                if (!IsHit)
                {
                    GameCenter.instance.CameraShake.Shake(0);
                    IsHit = true;
                }
                // Stores the actual target, possibly the ray's collider, so later calls in the
                // same swing skip it.
                AttackedAimes.Add(me.gameObject);
            }
        }
        BeforePoint = PhysicsAttackPos.position;
    }
    #endregion

    void OnDrawGizmos()
    {
        // Draws the melee overlap circle in the Scene view and reads PhysicsAttackPos, so that
        // reference must be assigned.
        Gizmos.DrawWireSphere(PhysicsAttackPos.position, 1.1f);
    }
    //散弹子弹数量
    private int AmmoCount = 8;
    //是否是无限子弹状态
    private bool isInfinityAmmo;
    //子弹类型
    private BulletType AmmoType;
    /// <summary>
    /// 修改子弹数量
    /// </summary>
    /// <param name="count"></param>
    public void SetAmmoCount(int count)
    {
        // Read each time the shotgun closure runs, both as the pellet count and in the 16 /
        // AmmoCount spread step.
        this.AmmoCount = count;
    }

    public void SetIsInfinityAmmo(bool isOpen)
    {
        // While on, ShootBullet ignores the magazine and stops counting shots, so only the
        // cooldown limits fire.
        this.isInfinityAmmo = isOpen;
    }

    public bool GetIsInfinityAmmo()
    {
        return this.isInfinityAmmo;
    }

    public int GetAmmoCount()
    {
        return this.AmmoCount;
    }

    /// <summary>
    /// 设置子弹类型
    /// </summary>
    public void SetAmmoType(BulletType type)
    {
        // Switches shotgun and RPG weapons between pellets (散弹) and explosive rockets (any other
        // value) from their next shot on.
        AmmoType = type;
    }

    /// <summary>
    /// 获取当前子弹类型
    /// </summary>
    public BulletType GetAmmoType()
    {
        return AmmoType;
    }
}
