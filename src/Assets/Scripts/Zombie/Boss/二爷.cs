/*
 * Drives a boss zombie through a two-phase state machine held in State. In State 0 it walks slowly
 * toward the player. Once within 5 units horizontally it sets isAttacking and plays "Eat".
 * PaperNone moves it to State 1, where it either charges at speed 10 or leaps toward the player
 * along a Bezier arc in JumptoPlayer. It leaps instead of charging when it is close or blocked.
 * When the leap tween completes it calls AttackeOver, which turns the boss toward the player and
 * clears the attack flags so the next tick can choose again. IsBlankGround runs on every AI tick
 * and zeroes Myself.IsMove at a wall or ledge on the side it faces, which stops the Translate
 * calls.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;
using DarkTonic.MasterAudio;
using Animancer;
public class 二爷 : MonoBehaviour
{
    //赋值
    public Zombie Myself;
    //水平能不能行走？
    private int Horizontal_IsMove = 1;
    /// <summary>
    /// Set to 0 by IsBlankGround when the facing side is blocked; in State 1 a 0 forces a leap
    /// instead of a charge.
    /// </summary>
    private int Vertical_IsMove = 1;

    //攻击动画
    private bool AttackAnimation;

    /// <summary>
    /// 0 is the slow approach phase and 1 the charge/leap phase; only StateAdd raises it and
    /// ExtraInit resets it to 0. Any other value matches neither branch.
    /// </summary>
    private int State;
    //AI控制
    public void 报纸僵尸_AI()
    {
        // The player's position is read through GameCenter, so nothing runs without it or after
        // death.
        if (Myself.isDie == false && GameCenter.instance)
        {
            // Positive when the player is to the right. Movement translates along Vector3.left, so
            // WalkDirection is the negated sign: an offset of +8 gives -1, and -1 moves the boss
            // right.
            float offsethorizontal=GameCenter.instance.Player.mTransform.position.x-Myself.mTransform.position.x;
            //实时检测边界方向
            IsBlankGround();
            //如果没有攻击行为
            if(State==0)
            {
                // Once in range it plays "Eat" and leaves isAttacking true; this branch then does
                // nothing until SetAttacking or AttackeOver clears the flag.
                if (Myself.isAttacking == false&&MyTools.GetAbs(offsethorizontal)> 5)
                {
                    Myself.GetAnimator().Play("Walk");//播放行走动画
                    Myself.WalkDirection = (int)-Mathf.Sign(offsethorizontal);
                    // Flips the sprite through the sign of the x scale and keeps its size.
                    Myself.mTransform.localScale = new Vector3(Myself.WalkDirection * MyTools.GetAbs(Myself.mTransform.localScale.x), Myself.mTransform.localScale.y, Myself.mTransform.localScale.z);
                    Myself.WalkSpeed = 0.5f;
                    // IsMove is 0 or 1 from IsBlankGround, so a blocked side stops the boss while
                    // the walk animation keeps playing.
                    Myself.mTransform.Translate(Vector3.left * Time.deltaTime * Myself.WalkSpeed * Myself.WalkDirection * Myself.IsMove);
                }
                else if (Myself.isAttacking == false)
                {
                    Myself.isAttacking = true;
                    Myself.GetAnimator().Play("Eat");
                }
                return;
            }
            else if(State==1)
            {
                //攻击状态
                if(Myself.isAttacking==false)
                {
                    //如果离玩家较近或检测到左右边界则不进行冲撞
                    if (MyTools.GetAbs(offsethorizontal) <= 15||Vertical_IsMove==0)
                    {
                        // JumptoPlayer sets isAttacking, so this fires once per leap, until the
                        // tween's OnComplete calls AttackeOver.
                        JumptoPlayer();
                    }
                    else
                    {
                        Myself.GetAnimator().Play("Run");//播放奔跑动画
                        Myself.WalkDirection = (int)-Mathf.Sign(offsethorizontal);
                        Myself.mTransform.localScale = new Vector3(Myself.WalkDirection * MyTools.GetAbs(Myself.mTransform.localScale.x), Myself.mTransform.localScale.y, Myself.mTransform.localScale.z);
                        // Charge speed is 10, against 0.5 for the approach in State 0.
                        Myself.WalkSpeed = 10f;
                        Myself.mTransform.Translate(Vector3.left * Time.deltaTime * Myself.WalkSpeed * Myself.WalkDirection * Myself.IsMove);
                    }
                }
            }
        }
        
    }
    //让二爷跳到玩家身旁
    public void JumptoPlayer()
    {
        //强制设定
        Myself.GetAnimator().Play("JumpPre", 0, 0);//飞向玩家（起飞）
        MasterAudio.PlaySound3DAtVector3("挥舞", Myself.Eatpos.position);
        //二爷处于攻击状态
        Myself.isAttacking= true;
        // Tweened from 0 to 1 over one second and used as the Bezier parameter.
        float Timex=0f;
        Vector3 StartPos=Myself.mTransform.position;
        // The control point is the midpoint between boss and player raised 7 units, which sets the
        // height of the arc.
        Vector3 Centerpos=MyTools.GetBetweenPoint(GameCenter.instance.Player.mTransform.position, Myself.mTransform.position, 0.5f) + Vector3.up * 7;
        // Casts 100 units down from the player on layer 3 to find the ground under them.
        RaycastHit2D Hit= MyTools.CreateOffsetRaycast2D(GameCenter.instance.Player.mTransform.position, Vector2.zero, Vector2.down, 100, 1 << 3, Color.blue, Color.magenta);
        // Shifts the landing 3 units along -WalkDirection: with WalkDirection -1 it lands 3 units
        // right of the ground point. Without a hit it falls back to the player's GroundPrePos.
        Vector2 Endpos = Hit ? Hit.point - 3 * Vector2.right * Myself.WalkDirection : GameCenter.instance.Player.GroundPrePos;
        // Raises the landing point 2 units above the ground point.
        Endpos = Endpos + Vector2.up * 2;
        // Stays off for the whole flight and is restored in OnComplete.
        Myself.IsStickGround = false;
        DOTween.To(() => Timex, X => Timex = X, 1, 1).OnUpdate(() =>
        {
            Myself.mTransform.position = MyTools.GetBezierPoint(Timex, StartPos, Centerpos, Endpos);
            // Within 7 units horizontally during the flight, plays "Attack" on animator layer 1,
            // once per leap.
            if (MyTools.GetAbs(GameCenter.instance.Player.mTransform.position.x - Myself.mTransform.position.x) < 7&& AttackAnimation==false)
            {
                Myself.GetAnimator().Play("Attack", 1, 0);
                AttackAnimation = true;
            }
        }).OnComplete(() =>
        {
            //到达后二爷可以站起来了
            Myself.IsStickGround = true;
            // Clearing the flags here is what lets the State 1 branch pick its next move.
            AttackeOver();

        });
        return;
    }
    //天空攻击
    public void SkyAttack()
    {
        Myself.GetAnimator().Play("Attack");
    }

    //播放声音
    public void PlaySound(string Name)
    {
        MasterAudio.PlaySound3DAtVector3(Name, Myself.Eatpos.position);
    }
    //二爷攻击完毕
    public void AttackeOver()
    {
        //转身朝向玩家
        float Dircetion= GameCenter.instance.Player.mTransform.position.x - Myself.mTransform.position.x;
        // Uses the same sign rule as movement, so the boss faces the player after landing.
        Myself.WalkDirection = (int)-Mathf.Sign(Dircetion);
        Myself.mTransform.localScale = new Vector3(Myself.WalkDirection * MyTools.GetAbs(Myself.mTransform.localScale.x), Myself.mTransform.localScale.y, Myself.mTransform.localScale.z);
        Myself.isAttacking=false;
        // Re-arms AttackPlayer, which deals damage only once while Attacked is false.
        Myself.Attacked = false;
        AttackAnimation = false;
    }

    //判断是否在边界
    public void IsBlankGround()
    {
        // Wall probes are 0.5-unit rays on layer 3, cast sideways from body height on each side.
        RaycastHit2D Left_IsWall = MyTools.CreateOffsetRaycast2D(Myself.mTransform.position, new Vector2(Myself.MyOffset.LeftPosOffset, Myself.MyOffset.BodyOffset), Vector2.left, 0.5f, 1 << 3, Color.blue, Color.magenta);
        RaycastHit2D Right_IsWall = MyTools.CreateOffsetRaycast2D(Myself.mTransform.position, new Vector2(Myself.MyOffset.RightPosOffset, Myself.MyOffset.BodyOffset), Vector2.right, 0.5f, 1 << 3, Color.blue, Color.magenta);
        // Ledge probes are 1.5-unit rays cast down from just outside each foot; no hit means no
        // ground there.
        RaycastHit2D Left_IsBlank = MyTools.CreateOffsetRaycast2D(Myself.mTransform.position, new Vector2(Myself.MyOffset.LeftPosOffset - 0.1f, Myself.MyOffset.FootOffset), Vector2.down, 1.5f, 1 << 3, Color.blue, Color.magenta);
        RaycastHit2D Right_IsBlank = MyTools.CreateOffsetRaycast2D(Myself.mTransform.position, new Vector2(Myself.MyOffset.RightPosOffset + 0.1f, Myself.MyOffset.FootOffset), Vector2.down, 1.5f, 1 << 3, Color.blue, Color.magenta);
        // Only the side being walked toward matters. WalkDirection 1 moves left, so a left wall or
        // ledge stops the boss, while a blocked right side doesn't.
        if (Left_IsWall || !Left_IsBlank)
        {
            if (Myself.WalkDirection == 1)
            {
                //撞了左边的墙
                Vertical_IsMove = 0;
                Myself.IsMove = 0;
                return;
            }
        }
        if (Right_IsWall || !Right_IsBlank)
        {
            if (Myself.WalkDirection == -1)
            {
                //撞了右边的墙
                Vertical_IsMove = 0;
                Myself.IsMove = 0;
                return;
            }
        }
        // Reached only when the facing side is clear, so movement is enabled again on every free
        // tick.
        Horizontal_IsMove = 1;
        Vertical_IsMove = 1;
        Myself.IsMove = 1;
    }
    /// <summary>
    /// 当报纸掉落了有人唤起二爷
    /// </summary>
    public void PaperNone()
    {
        // Works only from State 0 or below, so calls after the first have no effect.
        if(State<=0&&Myself.isDie==false)
        {
            // isAttacking stays true through "Angry", which holds back the State 1 branch until
            // SetAttacking or AttackeOver clears it.
            Myself.isAttacking= true;
            StateAdd();
            MasterAudio.PlaySound3DAtVector3("僵尸疑惑", Myself.Eatpos.position,delaySoundTime:0.8f);
            Myself.GetAnimator().Play("Angry");

        }
    }
    /// <summary>
    /// 设定是否能攻击
    /// </summary>
    public void SetAttacking(bool value)
    {
        Myself.isAttacking= value;
    }
    public void StateAdd()
    {
        State++;
    }
    //咬击玩家
    public void AttackPlayer()
    {
        //此时如果吃到玩家
        Collider2D Player=  Physics2D.OverlapBoxAll(Myself.Eatpos.position, Myself.EatRange, 0, 1 << 9).Length > 0 ? Physics2D.OverlapBoxAll(Myself.Eatpos.position, Myself.EatRange, 0, 1 << 9)[0]:null;
        // The 100 damage goes to GameCenter's player health, not to the collider that was found.
        if (Player != null && Myself.Attacked == false&&Myself.isDie==false)
        {
            GameCenter.instance.Player.myhealth.Dodelta(-100);
            Myself.Attacked = true;
            GameCenter.instance.PutObject(GameCenter.instance.GetObject("FightActionFx", Myself.Eatpos.position), 2);
            MasterAudio.PlaySound3DAtVector3("吃", Myself.Eatpos.position);

        }
    }

    private void Start()
    {
        // Every re-initialisation puts the boss back in the approach phase.
        Myself.ExtraInit += () => { State = 0; };
        // On death, sets animator layer 1, the layer the leap's "Attack" plays on, to "None".
        Myself.ondieadditive += () => { Myself.GetAnimator().Play("None", 1); };
    }
}
