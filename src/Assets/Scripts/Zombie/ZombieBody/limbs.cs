/*
 * Handles one body part of a skinned zombie through hits, breaking off and reset for reuse. Awake
 * caches the components and hooks Health's attack and death events to GetBulltHit and MyOnDie. A
 * hit spawns a random bullet or melee effect. On death the part leaves its parent, stops skinning
 * and becomes a dynamic rigidbody pushed by the last hit. It also releases every active linked
 * child recursively and reports its BodyType to the owning Zombie. BodyRecovery reverses this: it
 * reparents to the root bone, restores the stored local transform, makes the body static and
 * returns its effects. Init then resets health and layer.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.U2D.Animation;

/// <summary>
/// Snapshot of local position, rotation and scale that BodyRecovery puts back.
/// </summary>
public struct Default_transform
{
    public Vector3 Pos;
    public Quaternion Rot;
    public Vector3 Scale;
    public Default_transform(Vector3 Pos, Quaternion Rot, Vector3 Scale)
    {
        this.Pos = Pos;
        this.Rot = Rot;
        this.Scale = Scale;
    }
}
public class limbs : SpawnBase
{
    //活动区
    public SpriteSkin Skin;
    //子tranfrom
    public Transform mTransform;
    public SpriteRenderer MySprite;
    //默认状态
    public Default_transform Default_LocalTransform;
    //任意运动的速度刚体
    Rigidbody2D Myrigidbody2d;
    //关节铰链
    HingeJoint2D MyHinge2d;
    //自己血量
    Health Myhealth;
    //受击效果
    public List<GameObject> GetHitFxs;
    public List<GameObject> GetHitMeleeFxs;

    /// <summary>
    /// Starts as empty lambdas so Invoke works with no subscribers; subscribers add with +=.
    /// </summary>
    public UnityAction OnDie = () => { };
    public UnityAction OnGetHit=()=> { };
    public UnityAction OnDisconnect = () => { };
    /// <summary>
    /// Break effects parented to this part; BodyRecovery hands them back to GameCenter and clears
    /// the list.
    /// </summary>
    public List<GameObject> Allfx = new List<GameObject>();
    public List<GameObject> BreakBodyFxs;
    public List<SpriteSkin> AllChild;
    /// <summary>
    /// Parts that drop off with this one; DisconnectLimbs walks them recursively.
    /// </summary>
    public List<limbs> ChildLinkBodies;
    /// <summary>
    /// BodyType.Null means losing this part is not reported to ZombieBodyCenter.
    /// </summary>
    public BodyType DisconnectType;
    public Zombie ZombieBodyCenter;
    public Health GetHealth
    {
        get
        {
            return Myhealth;
        }
    }
    public float ThroughProbability;
    public void SetThroughProbability(float value)
    {
        ThroughProbability= value;
    }
    //获取关节
    public HingeJoint2D GetMyHinge2d()
    {
        if (MyHinge2d != null)
        {
            return MyHinge2d;
        }
        return null;
    }
    //获取刚体
    public Rigidbody2D Getrigidbody2d()
    {
        if (Myrigidbody2d != null)
        {
            return Myrigidbody2d;
        }
        return null;
    }
    public bool IsBreak;
    //初始化
    public void Awake()
    {
        // Skin works as an already-initialised flag, so when DisconnectLimbs calls Awake again no
        // listeners are added twice.
        if (Skin == null)
        {
            MySprite = GetComponent<SpriteRenderer>();
            Skin = GetComponent<SpriteSkin>();
            Myrigidbody2d = GetComponent<Rigidbody2D>();
            MyHinge2d = GetComponent<HingeJoint2D>();
            Myhealth = GetComponent<Health>();
            mTransform = GetComponent<Transform>();
            Myhealth.OnGetAttack.AddListener(() => { GetBulltHit(); });
            Myhealth.OnDie.AddListener(() => { MyOnDie(); });
        }
    }    
    //击退
    public void Repel(float force)
    {
        // Only an attached part passes knockback on. Melee adds 2 and other hits 0.6, clamped to
        // 0..100: a force of 5 gives 7 for melee and 5.6 otherwise.
        if (transform.parent != null)
        {
            if (Myhealth.hittype == HitType.Melee)
            {
                ZombieBodyCenter.Repel(Mathf.Clamp( 2 + force,0,100));
            }
            else
            {
                ZombieBodyCenter.Repel(Mathf.Clamp( 0.6f + force,0,100));
            }
        }
    }
    //身体改变位置角度（已经准备好被击）
    public void BodyRecovery()
    {
        // Has to come first so the local values below are relative to the root bone.
        mTransform.parent = Skin.rootBone;

        mTransform.localPosition= Default_LocalTransform.Pos;
        mTransform.localRotation= Default_LocalTransform.Rot;
        mTransform.localScale = Default_LocalTransform.Scale;
        Skin.enabled = true;
        if (MyHinge2d)
        {
            MyHinge2d.enabled= true;
        }
        // Stays static until MyOnDie makes it dynamic again.
        Myrigidbody2d.bodyType = RigidbodyType2D.Static;
        foreach (var item in Allfx)
        {
            GameCenter.instance.PutObject(item,0);
        }
        Allfx.Clear();
        IsAddtoMapLoad = false;
        // Also resets SpawnBase bookkeeping and removes GetFather()'s object from GameCenter's
        // active list.
        GameCenter.instance.RemoveActiveObj(GetFather());
        NoActive=true;
    }
    //身体初始化
    public override void Init()
    {
        Myhealth.Init();
        GetComponent<Tools>()?.Init();
        closeshadow= default_close_shadow;
        // Layer 7 marks an attached body part; MyOnDie reads it before switching to 15.
        gameObject.layer = 7;
        NoActive= false;
        IsBreak = false;
        base.Init();
    }

    //获得击中效果
    public void GetBulltHit()
    {
        //如果有受击效果
        if (GetHitFxs.Count > 0)
        {
            //如果不是被近战
            if (Myhealth.hittype == HitType.Bullet)
            {
                //如果没死亡
                if (Myhealth.CurrentHealth > 0)
                {
                    // Bullet hits on a living part spawn a random effect at the hit point, rotated
                    // to the hit direction.
                    GameObject fx = GameCenter.instance.GetObject(GetHitFxs[UnityEngine.Random.Range(0, GetHitFxs.Count)], Myhealth.EndHitPoint, Quaternion.Euler(0, 0, Vector2.SignedAngle(Vector2.right, Myhealth.EndHitDirection.normalized)));
                    GameCenter.instance.PutObject(fx, 2);
                }
            }
            else if (Myhealth.hittype == HitType.Melee)
            {
                // Range(0, 3) returns 0, 1 or 2, so one melee hit in three spawns an effect.
                if (UnityEngine.Random.Range(0, 3) == 1)
                {
                    GameObject fx = GameCenter.instance.GetObject(GetHitMeleeFxs[UnityEngine.Random.Range(0, GetHitMeleeFxs.Count)], Myhealth.EndHitPoint, Quaternion.Euler(0, 0, Vector2.SignedAngle(Vector2.right, Myhealth.EndHitDirection.normalized)));
                    // Full scale is kept to pass to PutObject after a possible shrink.
                    Vector3 targetPos = fx.transform.localScale;
                    //如果没死亡
                    if (Myhealth.CurrentHealth > 0 && UnityEngine.Random.Range(0f, 1f) < 0.7f)
                    {
                        // While the part is alive, 70% of these effects start at one fifth size.
                        fx.transform.localScale *= 0.2f;
                    }
                    GameCenter.instance.PutObject(fx, 2 ,targetPos);
                }

            }
            MasterAudio.PlaySound3DAtVector3("受击",transform.position);
        }
        // Fires for every hit, including parts with no hit effects.
        OnGetHit.Invoke();
    }

    //当自己死亡(当遭受攻击)
    //断肢效果
    public void MyOnDie()
    {
        // Read before the layer changes: 7 means the part was still attached, not already knocked
        // off through a parent (layer 10).
        bool isBody = gameObject.layer == 7;
        //从层“身体”变为层"被炸飞的肢体"
        gameObject.layer = 15;
        //释放自己
        transform.parent = null;
        //关闭动画
        Skin.enabled = false;
        closeshadow = false;
        IsBreak = true;
        // Listeners run after unparenting but before joints and children are released.
        OnDie.Invoke();
        //取消关节
        if (MyHinge2d)
        {
            MyHinge2d.enabled = false;
        }
        //强制取消子集关节
        foreach (var item in AllChild)
        {
            // Turns off the child skins so they stop deforming with this part's bones.
            item.enabled = false;
        }
        //扫射所有连接部位
        DisconnectLimbs(ChildLinkBodies);
        if (DisconnectType!= BodyType.Null)
        {
            //传递最后一击
            ZombieBodyCenter.hittype = Myhealth.hittype;
            if (Myhealth.hittype == HitType.Melee)
            {
                if (MyHinge2d)
                {
                    if (isBody)//还是身体
                    {
                        // The joint effect appears at the hinge anchor only when this part broke
                        // off while still attached.
                        GameObject fx = GameCenter.instance.GetObject(GetHitMeleeFxs[UnityEngine.Random.Range(0, GetHitMeleeFxs.Count)], (Vector2)transform.position + MyHinge2d.anchor, Quaternion.Euler(0, 0, -Vector2.Angle(Vector2.right, Myhealth.EndHitDirection.normalized)));
                        GameCenter.instance.PutObject(fx, 2);
                    }
                }
                //释放中心点
                ZombieBodyCenter.SetDisconnect( DisconnectType, -Myhealth.EndHitDirection * Mathf.Clamp(Myhealth.EndDamage, -300, 0) * 10);
            }
            else
            {
                if (MyHinge2d)
                {
                    if (isBody)
                    {
                        GameObject fx = GameCenter.instance.GetObject(GetHitFxs[UnityEngine.Random.Range(0, GetHitFxs.Count)], (Vector2)transform.position + MyHinge2d.anchor, Quaternion.Euler(0, 0, -Vector2.Angle(Vector2.right, Myhealth.EndHitDirection.normalized)));
                        GameCenter.instance.PutObject(fx, 2);
                    }
                }
                // EndDamage is clamped to -300..0, so the push points along EndHitDirection: -100
                // damage gives 10 × 100 = 1000 times the direction, and positive damage gives
                // zero.
                ZombieBodyCenter.SetDisconnect(DisconnectType, -Myhealth.EndHitDirection * Mathf.Clamp(Myhealth.EndDamage, -300, 0) * 10);
            }
        }
        //如果有破碎效果
        if (BreakBodyFxs.Count > 0)
        {
            // Parented to the part and tracked in Allfx so BodyRecovery can hand it back.
            GameObject fx = GameCenter.instance.GetObject(BreakBodyFxs[UnityEngine.Random.Range(0, BreakBodyFxs.Count)], gameObject.transform.position, Quaternion.identity);
            fx.transform.parent= gameObject.transform;
            Allfx.Add(fx);
            GameCenter.instance.PutObject(fx, 10);
        }
        // The break sound plays on about one break in five.
        if (UnityEngine.Random.Range(0f, 1) <= 0.2f)
        {
            MasterAudio.PlaySound3DAtVector3("断肢", transform.position);

        }
        // With the joint off and the body dynamic, the part falls freely.
        Myrigidbody2d .bodyType= RigidbodyType2D.Dynamic;
        Myrigidbody2d.constraints = RigidbodyConstraints2D.None;
        if (Myhealth.hittype == HitType.Melee)
        {
            // A push of 20 × the clamped damage: -100 gives 2000 along a unit hit direction. Hits
            // that are neither melee nor bullet use 40×.
            Myrigidbody2d.AddForce(-Myhealth.EndHitDirection * Mathf.Clamp(Myhealth.EndDamage, -300, 0) * 20);
        }
        else if (Myhealth.hittype == HitType.Bullet)
        {
            Myrigidbody2d.AddForce(-Myhealth.EndHitDirection * Mathf.Clamp(Myhealth.EndDamage, -300, 0) * 20);
        }
        else
        {
            Myrigidbody2d.AddForce(-Myhealth.EndHitDirection * Mathf.Clamp(Myhealth.EndDamage, -300, 0) * 40);
        }
    }
    //扫射连接部位
    private void DisconnectLimbs(List<limbs> sons)
    {
        foreach (var item in sons)
        {
            // An inactive child is skipped along with all its descendants.
            if (item.gameObject.activeSelf)
            {
                //先扫射他的子集
                //如果子集存在
                if (item.ChildLinkBodies != null)
                {
                    // Descendants are released before the child itself.
                    DisconnectLimbs(item.ChildLinkBodies);
                }
                //如果有破碎效果
                if (BreakBodyFxs.Count > 0)
                {
                    // Uses this part's BreakBodyFxs, placed at and parented to each child.
                    GameObject fx = GameCenter.instance.GetObject(BreakBodyFxs[UnityEngine.Random.Range(0, BreakBodyFxs.Count)], item.transform.position, Quaternion.identity);
                    fx.transform.parent=item.transform;
                    GameCenter.instance.PutObject(fx, 4);
                }
                item.MySprite.enabled = true;
                //修改层级
                item.gameObject.layer = 10;
                //修改父级
                item.transform.parent = null;
                //强制初始化
                if (item.Skin == null)
                {
                    // A child that never ran Awake has its components cached here before Skin and
                    // the rigidbody are used.
                    item.Awake();
                }
                //弹出自己的动画
                item.Skin.enabled = false;
                //启用刚体
                item.Myrigidbody2d.bodyType = RigidbodyType2D.Dynamic;
                item.Myrigidbody2d.constraints = RigidbodyConstraints2D.None;
            }
        }
    }
}
