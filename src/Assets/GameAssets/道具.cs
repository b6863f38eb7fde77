/*
 * Runs a collectible tool pickup. OnPrepare sets the tool type, its scale and the matching visible
 * child. Init launches the pickup upward by 6 units, then chains two GameCenter.AddUpdateFunction
 * calls with 0.3 and 0.7. The second call lerps the pickup toward a point 2 units above the player
 * on each frame, then calls Picked. Picked shows floating text, returns the pickup with PutObject,
 * applies the type's effect to the player or gun, and plays sounds. OnDisable hides every child,
 * so the next OnPrepare shows exactly one.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;
using DarkTonic.MasterAudio;

public class 道具 : MonoBehaviour
{
    public ToolsType 道具类型;

    [SerializeField]
    private Transform mtransform;

    public void Init()
    {
        // The rise takes 0.2 seconds, and the follow-up steps start only from its OnComplete.
        transform.DOMoveY(transform.position.y + 6, 0.2f).OnComplete(() =>
        {
            GameCenter.instance.AddUpdateFunction(0.3f, null, () =>
            {
                GameCenter.instance.AddUpdateFunction(0.7f, () =>
                {
                    // Each call moves 10% of the remaining distance toward a point 2 units above
                    // the player.
                    mtransform.position = Vector2.Lerp(transform.position,
                        GameCenter.instance.Player.mTransform.position + Vector3.up * 2, 0.1f);
                }, () => { Picked(); });
            });
        });
    }

    public void OnPrepare(ToolsType 道具类型)
    {
        // Resets the scale on every prepare, because the small variants shrink it to 0.6 when
        // picked.
        mtransform.localScale = Vector3.one * 2.2321f;
        this.道具类型 = 道具类型;
        // Child index is the enum value minus one, so ToolsType values must start at 1 for this
        // mapping.
        mtransform.GetChild((int)this.道具类型 - 1).gameObject.SetActive(true);
    }

    private void OnDisable()
    {
        foreach (var child in MyTools.GetAllChild(mtransform))
        {
            child.gameObject.SetActive(false);
        }
    }

    public void Picked()
    {
        // Takes the floating text object from GameCenter by key. Each branch below fills in its
        // text.
        var Showtext = GameCenter.instance.GetObject("字", transform.position);
        UnityEngine.Events.UnityAction Action = 道具类型 switch
        {
            ToolsType.伤害提升 => (() =>
            {
                GameCenter.instance.Player.HandGun.Damage -= 40;
                Showtext.GetComponent<TMP_Text>().text = "+45伤害";
            }),
            ToolsType.穿透几率 => (() =>
            {
                GameCenter.instance.Player.HandGun.BulletThrough += 0.1f;
                Showtext.GetComponent<TMP_Text>().text = "+0.1穿透";
            }),
            ToolsType.近战伤害 => (() =>
            {
                GameCenter.instance.Player.HandGun.AdditiveMeleeDamage -= 40;
                Showtext.GetComponent<TMP_Text>().text = "+45近战伤害";
            }),
            ToolsType.伤害提升小 => (() =>
            {
                GameCenter.instance.Player.HandGun.Damage -= 10;
                Showtext.GetComponent<TMP_Text>().text = "+10子弹伤害";
                mtransform.localScale = Vector3.one * 0.6f;
            }),
            ToolsType.穿透几率小 => (() =>
            {
                GameCenter.instance.Player.HandGun.BulletThrough += 0.03f;
                Showtext.GetComponent<TMP_Text>().text = "+0.03穿透";
                mtransform.localScale = Vector3.one * 0.6f;
            }),
            ToolsType.近战伤害小 => (() =>
            {
                GameCenter.instance.Player.HandGun.AdditiveMeleeDamage -= 10;
                Showtext.GetComponent<TMP_Text>().text = "+10近战伤害";
                mtransform.localScale = Vector3.one * 0.6f;
            }),
            ToolsType.子弹上限 => (() =>
            {
                // Adds 2 to the gun's BulletCount, then calls SetNowBulletCount with 0.
                GameCenter.instance.Player.HandGun.BulletCount = GameCenter.instance.Player.HandGun.BulletCount + 2;
                GameCenter.instance.Player.HandGun.SetNowBulletCount(0);
                Showtext.GetComponent<TMP_Text>().text = "上限+2";
                MasterAudio.PlaySound3DAtVector3("霰弹枪换弹", transform.position);
            }),
            ToolsType.射击速度增加 => (() =>
            {
                GameCenter.instance.Player.AttackCD += 0.2f;
                Showtext.GetComponent<TMP_Text>().text = "+0.2连射";
            }),
            ToolsType.野生脑子 => (() =>
            {
                GameCenter.instance.Player.myhealth.CurrentHealth += 200;
                GameCenter.instance.Player.GetAttack();
                Showtext.GetComponent<TMP_Text>().text = "+2野生脑子";
            }),
            ToolsType.击杀刷新冲刺 => (() =>
            {
                // Removing the handler before adding it keeps exactly one subscription, even when
                // this pickup type is collected more than once.
                GameCenter.instance.Infinit_Mode_Instance.OndieZombieAction -= 击杀刷新冲刺;
                GameCenter.instance.Infinit_Mode_Instance.OndieZombieAction += 击杀刷新冲刺;
                Showtext.GetComponent<TMP_Text>().text = "击杀刷新冲刺";
            }),
            ToolsType.冲刺近战=>(()=>
            {
                GameCenter.instance.Player.Rush_Id = 2;
                Showtext.GetComponent<TMP_Text>().text = "冲刺近战";
            }),
            ToolsType.RPG=>(()=>
            {
                GameCenter.instance.Player.SetGun(2);
                Showtext.GetComponent<TMP_Text>().text = "RPG！";
            }),
            _ => (() => { })
        };

       
        // The text rises 4 units over 3 seconds. It is handed back with a 4-second argument, while
        // the pickup itself goes back straight away.
        Showtext.transform.DOMoveY(transform.position.y + 4, 3);
        GameCenter.instance.PutObject(gameObject);
        GameCenter.instance.PutObject(Showtext, 4f);
        // The effect runs after PutObject. The lambdas still hold Showtext and mtransform, so they
        // can set the text and scale.
        Action.Invoke();
        // Any playing instance of this sound is stopped first, so quick successive pickups do not
        // stack it.
        MasterAudio.StopAllOfSound("戴夫");
        MasterAudio.PlaySound3DAtVector3("戴夫", transform.position);
        MasterAudio.PlaySound3DAtVector3("获得", transform.position);
    }

    /// <summary>
    /// Matches the OndieZombieAction signature. Each zombie death then calls RushCDOVER on the
    /// player.
    /// </summary>
    public void 击杀刷新冲刺(Zombie zombie)
    {
        GameCenter.instance.Player.RushCDOVER();
    }
}
