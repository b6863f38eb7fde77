using UnityEngine;

public class BoomAttack : MonoBehaviour
{
    Collider2D[] get;
    Transform mtransform;
    void Start()
    {
        mtransform = GetComponent<Transform>();
    }




    private void OnAttack()
    {
    }
}
