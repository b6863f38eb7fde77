/*
 * Looks up and stores the object's own Transform when the component starts.
 */
using UnityEngine;

public class BoomAttack : MonoBehaviour
{
    Collider2D[] hits;
    Transform mtransform;
    void Start()
    {
        mtransform = GetComponent<Transform>();
    }




    private void OnAttack()
    {
    }
}
