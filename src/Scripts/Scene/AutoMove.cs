/*
 * Moves its object left along local space by one unit per second, every frame.
 */
using UnityEngine;

public class AutoMove : MonoBehaviour
{
    void Update()
    {
        transform.Translate(Vector2.left * Time.deltaTime);
    }
}
