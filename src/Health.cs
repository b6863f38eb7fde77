/*
 * Tracks a Unity object's health and reports hits and death. Start and Init reset health to the
 * maximum and clear the death flag. Both Dodelta overloads add a scaled amount through
 * CurrentHealth, so a negative argument lowers health. The setter raises OnDie and plays the death
 * sound once, when health first reaches zero.
 */
using UnityEngine.Events;
using UnityEngine;
using DarkTonic.MasterAudio;

public class Health : MonoBehaviour
{
    [SoundGroup]
    public string DieSound;
    [SoundGroup]
    public string GetAttackSound;

    [SerializeField]
    private float maxhealth = 1;
    [Header("基础数据")]
    [SerializeField]
    private float currenthealth;
    [SerializeField]
    private bool isdie;
    public bool God;
    public bool 免疫子弹;

    //受攻击点攻击方向
    public Vector2 EndHitDirection;
    public Vector2 EndHitPoint;
    public float EndDamage;
    /// <summary>
    /// Every amount passed to Dodelta is multiplied by this before it is applied.
    /// </summary>
    private float DamageScale = 1.1f;
    //受攻击点的击中类型
    public HitType hittype;
    public float GetMaxHealth
    {
        get
        {
            return maxhealth;
        }

    }
    public float CurrentHealth
    {
        get
        {
            return currenthealth;
        }

        set
        {
            currenthealth = value;
            // The isdie guard stops repeated death events while health stays at or below zero,
            // until Start or Init clears it.
            if (currenthealth <= 0 && isdie == false)
            {
                isdie = true;
                //播放死亡音效
                OnDie.Invoke();
                MasterAudio.PlaySound(DieSound);
            }
        }
    }
    public bool Die()
    {
        return currenthealth <= 0;
    }

    public bool Alive()
    {
        return currenthealth > 0;
    }


    [Header("回调函数")]
    //触发死亡函数
    public UnityEvent OnDie = new UnityEvent();


    public UnityEvent OnGetAttack = new UnityEvent();


    //将此方法作为Unity的构造函数 
    public UnityAction OnStart = () => { };

    //本方法只能被执行一次
    public UnityAction OnStartOnce = () => { };


    void Start()
    {
        currenthealth = maxhealth;

        isdie = false;

        OnStart();

    }

    /// <summary>
    /// Reruns Start, which restores full health, clears isdie and calls OnStart again.
    /// </summary>
    public void Init()
    {
        Start();
    }

    public float Dodelta(float Damage, Vector2 direction, Vector2 HitPoint, HitType hitType = HitType.Shoot)
    {
        if (!God)
        {
            //如果是敌人则需要的数据
            EndHitPoint = HitPoint;
            EndHitDirection = direction;
            hittype = hitType;
            EndDamage = Damage * DamageScale;
            // Example: Damage -10 with health 20 adds -11, leaving 9.
            CurrentHealth += Damage * DamageScale;
            OnGetAttack.Invoke();
            MasterAudio.PlaySound(GetAttackSound);
        }

        // When God is set, health is returned unchanged and no events fire.
        return CurrentHealth;
    }
    /// <summary>
    /// Unlike the other overload, this leaves the hit point, direction, type and EndDamage from the
    /// previous hit in place.
    /// </summary>
    public float Dodelta(float Damage)
    {
        if (!God)
        {
            CurrentHealth += Damage * DamageScale;
            OnGetAttack.Invoke();
            MasterAudio.PlaySound(GetAttackSound);
        }
        return CurrentHealth;
    }
}
