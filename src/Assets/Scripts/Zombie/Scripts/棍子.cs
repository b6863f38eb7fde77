/*
 * Checks a weapon hit: AttackPlayer looks for layer-9 colliders within AttackArea of AttackPos. It
 * applies Damage once to the first collider's Health and stays disarmed until SetAttacked(false).
 */
using DarkTonic.MasterAudio;
using UnityEngine;

public class 棍子 : MonoBehaviour
{
    public float AttackArea = 1;
    //攻击点（圆心）
    public Transform AttackPos;
    /// <summary>
    /// Negative because Dodelta takes it as a change in health.
    /// </summary>
    public float Damage=-100f;
    public bool Attacked;
    private Collider2D[] find;
    public void AttackPlayer()
    {
        // Once the weapon has no parent, it stops dealing damage.
        if (Attacked == false && transform.parent != null)
        {
            find = Physics2D.OverlapCircleAll(AttackPos.position, AttackArea, 1 << 9);
            if (find.Length != 0)
            {
                find[0].GetComponent<Health>().Dodelta(Damage);
                GameCenter.instance.PutObject(GameCenter.instance.GetObject("FightActionFx", AttackPos.position), 2);
                MasterAudio.PlaySound3DAtVector3("拳打", AttackPos.position);
                Attacked = true;
            }
        }
    }
    public void SetAttacked(bool value)
    {
        Attacked= value;
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(AttackPos.position, AttackArea);
    }
}
