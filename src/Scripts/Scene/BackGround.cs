/*
 * While the player is moving, slides the background sideways by the horizontal input axis times
 * BackGroundMoveSpeed.
 */
using UnityEngine;

public class BackGround : MonoBehaviour
{
    public float BackGroundMoveSpeed;
    void Start()
    {
        // GameCenter.instance must already be set when Start runs.
        GameCenter.instance.MyUpdate += () =>
        {
            if (GameCenter.instance.Player.Moving)
            {

                transform.Translate(new Vector3(Time.deltaTime * BackGroundMoveSpeed * Input.GetAxis("Horizontal"), 0));
            }
        };
    }

}
