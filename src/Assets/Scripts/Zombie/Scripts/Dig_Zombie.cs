/*
 * Runs a zombie whose limb sprites stay hidden until the limbs are hit off. Start hides every limb
 * sprite on each ExtraInit. It turns a limb's sprite back on when that limb dies or disconnects,
 * and hides ShowObj whenever additti fires. Each AI tick walks toward the player with "Move" until
 * within 0.5 units horizontally or already attacking; it then sets isAttacking and plays "Show".
 * AttackPlayer deals one 100-point hit per attack and AttackeOver re-arms both flags.
 * IsBlankGround zeroes IsMove when the facing side has a wall or no ground.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;

public class Dig_Zombie : MonoBehaviour
{
    public Zombie Myself;
    public GameObject ShowObj;
    private void Start()
    {
        // Each lambda captures its own body, so a limb's sprite reappears only when that limb
        // breaks or detaches.
        foreach (limbs body in Myself.AllBodies)
        {
            body.OnDie += () => { body.MySprite.enabled = true; };
            body.OnDisconnect += () => { body.MySprite.enabled = true; };
        }
        // Hides ShowObj every time additti is raised.
        Myself.additti.AddListener(() => { ShowObj.SetActive(false); });
        // Runs on every re-initialisation, so a reused zombie starts again with all limb sprites
        // hidden.
        Myself.ExtraInit += () =>
        {
            foreach (limbs body in Myself.AllBodies)
            {
                body.MySprite.enabled= false;
            }
        };
    }
    public void Dig_Zombie_AI()
    {
        if (Myself.isDie == false && GameCenter.instance)
        {
            float offsethorizontal=GameCenter.instance.Player.mTransform.position.x- Myself.mTransform.position.x;
            //如果没有攻击行为
            if (Myself.isAttacking == false&&MyTools.GetAbs(offsethorizontal) > 0.5)
            {
                Myself.GetAnimator().Play("Move");//播放行走动画
                Myself.WalkDirection = (int)-Mathf.Sign(offsethorizontal);
                Myself.mTransform.localScale = new Vector3(Myself.WalkDirection * MyTools.GetAbs(Myself.mTransform.localScale.x), Myself.mTransform.localScale.y, Myself.mTransform.localScale.z);
                // Runs after WalkDirection is updated, so the probes check the new facing side.
                IsBlankGround();
                // IsMove from the probes above is 0 or 1, which stops movement at a wall or ledge.
                Myself.mTransform.Translate(Vector3.left * Time.deltaTime * Myself.WalkSpeed * Myself.WalkDirection* Myself.IsMove);
            }
            else
            {
                Myself.isAttacking = true;
                Myself.GetAnimator().Play("Show");
            }
        }
    }
    //播放声音
    public void PlaySound(string Name)
    {
        MasterAudio.PlaySound3DAtVector3(Name,Myself.Eatpos.position);
    }

    //攻击完毕
    public void AttackeOver()
    {
        Myself.isAttacking= false;
        Myself.Attacked= false;
    }

    //判断是否在边界
    public void IsBlankGround()
    {
        RaycastHit2D Left_IsWall = MyTools.CreateOffsetRaycast2D(Myself.mTransform.position, new Vector2(Myself.MyOffset.LeftPosOffset, Myself.MyOffset.BodyOffset), Vector2.left, 0.5f, 1 << 3, Color.blue, Color.magenta);
        RaycastHit2D Right_IsWall = MyTools.CreateOffsetRaycast2D(Myself.mTransform.position, new Vector2(Myself.MyOffset.RightPosOffset, Myself.MyOffset.BodyOffset), Vector2.right, 0.5f, 1 << 3, Color.blue, Color.magenta);
        // The ledge rays here are 0.5 units long.
        RaycastHit2D Left_IsBlank = MyTools.CreateOffsetRaycast2D(Myself.mTransform.position, new Vector2(Myself.MyOffset.LeftPosOffset - 0.1f, Myself.MyOffset.FootOffset), Vector2.down, 0.5f, 1 << 3, Color.blue, Color.magenta);
        RaycastHit2D Right_IsBlank = MyTools.CreateOffsetRaycast2D(Myself.mTransform.position, new Vector2(Myself.MyOffset.RightPosOffset + 0.1f, Myself.MyOffset.FootOffset), Vector2.down, 0.5f, 1 << 3, Color.blue, Color.magenta);
        // WalkDirection 1 moves left, so only a left wall or missing left ground stops it; the
        // right side works the same way for -1.
        if (Left_IsWall || !Left_IsBlank)
        {
            if (Myself.WalkDirection == 1)
            {
                Myself.IsMove = 0;
                return;
            }
        }
        if (Right_IsWall || !Right_IsBlank)
        {
            if (Myself.WalkDirection == -1)
            {
                Myself.IsMove = 0;
                return;
            }
        }
        // Reached only when the facing side is clear.
        Myself.IsMove = 1;
    }
    //咬击玩家
    public void AttackPlayer()
    {
        //此时如果吃到玩家
        Collider2D Player = Physics2D.OverlapBoxAll(Myself.Eatpos.position, Myself.EatRange, 0, 1 << 9).Length > 0 ? Physics2D.OverlapBoxAll(Myself.Eatpos.position, Myself.EatRange, 0, 1 << 9)[0] : null;
        // Attacked allows one 100-point hit on the player per attack, until AttackeOver resets it.
        if (Player != null && Myself.Attacked == false)
        {
            GameCenter.instance.Player.myhealth.Dodelta(-100);
            Myself.Attacked = true;
            GameCenter.instance.PutObject(GameCenter.instance.GetObject("FightActionFx", Myself.Eatpos.position), 2);
            MasterAudio.PlaySound3DAtVector3("拳打", Myself.Eatpos.position);

        }
    }
}
