/*
 * Drives a pooled projectile. Init resets its per-shot state and plays the launch sound and
 * effect. Update then moves it every frame until runtime passes stoptime, where a stoptime of -1
 * means it never expires. Each move raycasts along FlyDirection to find hits, including targets
 * skipped in one large step. HitAim applies damage through Health and halves it after each hit. It
 * may also end the bullet, depending on penetration chance. BulletDestroy hands the object back to
 * GameCenter once, guarded by Die, and then fires the OnDie callback.
 */
using DarkTonic.MasterAudio;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class Bullet : MonoBehaviour
{
    [SerializeField] private string DieFx;
    [SerializeField] private string HitFx = "Spark";
    public string FlySound = "";
    public GameObject ShootFx;
    public Vector2 FlyDirection;
    public float FlySpeed;

    private int FaceDirection;//子弹飞行方向

    private float Damage = -1;//子弹伤害
    private float AttackStrenth = 10;//子弹攻击力度
    private float stoptime;//存在时间
    private float runtime;//存在时长
    private bool IsActive;//若为伤害判定，则为真。只有在第一帧为假。

    private float ThroughProbability;//穿透概率
    private Vector2 Hitpos;//记录每次判定点终点
    private bool Die;//判断是否销毁
    private Vector3 BeforeFremePos = Vector3.zero;//前一帧的子弹位置
    public List<int> NeedLayer;

    private UnityAction OnDie;

    public float dis;
    private Vector3 Nowpos;
    private RaycastHit2D hitnow;
    private RaycastHit2D hitbeforelong;
    private RaycastHit2D hitnowlong;

    //在子弹对象池获得子弹时建议调用此函数。

    /// <summary>
    /// 初始化子弹
    /// </summary>
    /// <param name="diretion">子弹飞行方向</param>
    /// <param name="FlySpeed">子弹飞行速度</param>
    /// <param name="Damage">子弹伤害</param>
    /// <param name="AttackStrenth">子弹攻击力度</param>
    /// <param name="ThroughProbability">子弹穿透率</param>
    /// <param name="StopTime">子弹存在时间</param>
    public void Init(Vector2 diretion, float FlySpeed, float Damage, float AttackStrenth, float ThroughProbability = 0, float StopTime = 1, UnityAction action = null)
    {
        Hitpos = transform.position;
        IsActive = false;//每次调用初始化函数时必须设置子弹判定伤害为0，防止前一子弹伤害问题。

        this.AttackStrenth = AttackStrenth;
        this.ThroughProbability = ThroughProbability;
        this.Damage = Damage;
        // Clearing preaim lets a reused bullet hit the same object that the previous shot last
        // pierced.
        preaim = null;
        runtime = 0;
        FlyDirection = diretion;
        this.FlySpeed = FlySpeed;
        stoptime = StopTime;
        Die = false;
        OnDie = action;
        //子弹发射声音
        if (FlySound.Length > 0)
        {
            MasterAudio.PlaySound3DAtTransform(FlySound, transform);
        }
        //子弹特效
        if (ShootFx)
        {
            // The launch effect is rotated by the signed angle from +X to FlyDirection, so it
            // points along the shot.
            GameCenter.instance.GetObject(ShootFx, transform.position, Quaternion.Euler(0, 0, Vector2.SignedAngle(Vector2.right, FlyDirection)));
        }


        //初始化射线检测
        Nowpos = BeforeFremePos = Vector3.zero;
        // Clears the hit results left over from the previous use of this pooled object.
        hitnow = hitbeforelong = hitnowlong = new RaycastHit2D();
    }

    private void Update()
    {
        // The check is inclusive, so the bullet still moves on the frame where runtime equals
        // stoptime.
        if (stoptime == -1 || runtime <= stoptime)//子弹存在时间
        {
            if (!Die)
                BulletMovement();//子弹移动
        }
        else//子弹销毁
        {
            BulletDestroy();//子弹销毁
        }
        runtime += Time.deltaTime;
    }

    #region Public:子弹移动

    public void BulletMovement()
    {
        Nowpos = transform.position;
        // This is not the stored previous position. It is one step back along FlyDirection,
        // computed with this frame's deltaTime.
        BeforeFremePos = transform.position - (Vector3)FlyDirection * FlySpeed * Time.deltaTime;
        //在图层中叠加Bit标记，选择获取层级叠加图层射线碰撞
        LayerMask i = 0;
        foreach (int t in NeedLayer)
        {
            // Builds a bit mask from the layer numbers, e.g. NeedLayer {3, 8} gives 8 | 256 = 264.
            i |= 1 << t;
        }
        // This short ray spans exactly the distance the bullet will travel this frame.
        hitnow = MyTools.CreateOffsetRaycast2D(Nowpos, Vector2.zero, FlyDirection, FlySpeed * Time.deltaTime, i, new Color(0, 0, 255), new Color(255, 0, 255));
        hitnowlong = MyTools.CreateOffsetRaycast2D(Nowpos, Vector2.zero, FlyDirection, 100 /*long*/, i, new Color(0, 0, 255), new Color(255, 0, 255));
        hitbeforelong = MyTools.CreateOffsetRaycast2D(BeforeFremePos, Vector2.zero, FlyDirection, 100, i, new Color(0, 0, 255), new Color(255, 0, 255));
        //当子弹碰撞器有细长射线撞上碰撞体，但点击射线与细长射线状态不一致时，证明子弹形成隧穿效应。此时将前一帧射线终点作为伤害结算点。
        if (hitnow.collider != null && hitbeforelong.collider != null)
        {
            // A hit counts here only if the short ray hits and the long ray from one step back
            // also hits something.
            HitAim(hitnow);
        }
        else if (hitbeforelong.collider != null && hitnowlong != hitbeforelong)
        {
            // If the long rays from the back point and from the current point disagree, a collider
            // lies between them, so the bullet tunnelled past it this frame.
            HitAim(hitbeforelong);
        }
        // Movement happens after the checks, so the rays use the position from before this frame's
        // step.
        transform.position += (Vector3)FlyDirection *
                              FlySpeed * Time.deltaTime;
    }//子弹移动
    #endregion

    #region Public:子弹销毁
    /// <summary>
    /// 子弹直接销毁
    /// </summary>
    public void BulletDestroy()
    {
        // Die makes destruction run once, even when HitAim and the timeout both call it.
        if (!Die)
        {
            Die = true;
            if (DieFx.Length > 0)
            {
                GameCenter.instance.PutObject(GameCenter.instance.GetObject(DieFx, transform.position, Quaternion.Euler(0, 0, -Vector2.Angle(Vector2.right, FlyDirection.normalized))), 2);
            }
            if (FlySound.Length > 0)
            {
                MasterAudio.StopSoundGroupOfTransform(transform, FlySound);
            }
            GameCenter.instance.PutObject(gameObject, 0);
            // The callback runs after the object has already been handed back to the pool.
            OnDie?.Invoke();
        }
    }//子弹销毁

    #endregion

    #region Private:子弹伤害
    private GameObject preaim;
    //子弹伤害判定
    public void HitAim(RaycastHit2D aim)
    {
        // Skips the object that was hit last, so a pierced target is not damaged again on
        // following frames.
        if (aim.collider.gameObject == preaim) return;
        float s = 0;
        if (aim.collider.GetComponent<limbs>()) s = aim.collider.GetComponent<limbs>().ThroughProbability;
        // With ThroughProbability 0.3 and a limb value of 0.2, the bullet ends when the roll
        // exceeds 0.5. Damage below is still applied on that same hit.
        if (Random.Range(0, 1f) > ThroughProbability + s) BulletDestroy();
        aim.collider.GetComponent<Health>()?.Dodelta(Damage,
            FlyDirection * AttackStrenth, aim.point, HitType.Shoot);
        // Each hit halves damage, e.g. 40, then 20, then 10.
        Damage /= 2;
        // Hits on layer 3 spawn HitFx and are never stored in preaim. Hits on other layers are
        // remembered to block repeat hits.
        if (aim.collider.gameObject.layer == 3)
        {
            if (HitFx.Length > 0)
            {
                //打击特效/音效
                GameObject O = GameCenter.instance?.GetObject(HitFx, aim.point,
                    Quaternion.Euler(0, 0,
                        -Vector2.Angle(Vector2.right,
                            FlyDirection.normalized)));
                GameCenter.instance?.PutObject(O, 2);
            }
        }
        else
        {
            preaim = aim.collider.gameObject;
        }
    }
    #endregion

}
