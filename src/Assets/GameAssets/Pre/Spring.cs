/*
 * Lets the player hang from a swinging rope and jump off it. Each tick of GameCenter's MyUpdate
 * draws a line from Point_1 to Point_2. When the player's right hand comes within 4 units of
 * Point_2, the cooldown has run out and the player is not already hooked, the player's body turns
 * static and is pulled toward Point_2, while horizontal input pushes Point_2's rigidbody. A Jump
 * press releases the player, makes the body dynamic, passes on the rope's velocity as a force and
 * starts a 2-second cooldown before the next grab.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using DarkTonic.MasterAudio;

public class Spring : MonoBehaviour
{
    public LineRenderer _LineRenderer;
    public Transform Point_1;
    public Transform Point_2;
    public Rigidbody2D Point_2_rig;
    private bool PlayerHook;

    /// <summary>
    /// Seconds left before another grab is allowed. It is set to 2 on release and counted down in
    /// MyUpdate.
    /// </summary>
    private float connectcd;

    public Vector3 PlayerOffset;
    private void Start()
    {
        GameCenter.instance.MyUpdate += MyUpdate;
        GameCenter.instance.Player.MyPlayerInput.Daifu.Jump.started += OnJumpStarted;
    }
    void MyUpdate()
    {
        _LineRenderer.SetPosition(0, Point_1.position);
       
        if (Vector2.Distance(GameCenter.instance.Player.RightHandPos.position, Point_2.position) < 4 && connectcd<=0 && !PlayerHook)
        {
            GameCenter.instance.Player.Myrigidbody2d.bodyType = RigidbodyType2D.Static;
            GameCenter.instance.Player.Myanimator.Play("HoldSpring", 2);
            Point_2_rig.AddForce(Vector2.right*GameCenter.instance.Player.FaceDirection);
            PlayerHook = true;
        }
        if (PlayerHook==false)
        {
            _LineRenderer.SetPosition(1, Point_2.position);
        }
        else
        {
            _LineRenderer.SetPosition(1, GameCenter.instance.Player.RightHandPos.position);
            // A factor of 0.1 moves the player a tenth of the remaining gap on each tick, so they
            // ease onto the rope end instead of snapping to it.
            GameCenter.instance.Player.mTransform.position = Vector3.Lerp(GameCenter.instance.Player.mTransform.position,Point_2.position+PlayerOffset,0.1f);
            Point_2_rig.AddForce(GameCenter.instance.Player.Get_input_horizontal()*Vector2.right* Time.deltaTime * 0.5f);
        }

        if (connectcd>0)
        {
            connectcd -= Time.deltaTime;
        }
        
    }
    private void OnDrawGizmosSelected()
    {
        _LineRenderer.SetPosition(0, Point_1.position);
        _LineRenderer.SetPosition(1, Point_2.position);
    }

    void OnJumpStarted(InputAction.CallbackContext context)
    {
        if (PlayerHook)
        {
            PlayerHook = false;
            connectcd = 2;
            GameCenter.instance.Player.Myanimator.Play("None", 2);
            GameCenter.instance.Player.Myrigidbody2d.bodyType = RigidbodyType2D.Dynamic;
            // Passes the rope end's velocity as a force, so the player keeps some of the swing's
            // momentum.
            GameCenter.instance.Player.Myrigidbody2d.AddForce(Point_2_rig.velocity);
            // The air-shot counter is reset before Jump, so the player leaves the rope with it at
            // zero.
            GameCenter.instance.Player.SkyShootForceTimes = 0;
            GameCenter.instance.Player.Jump();
        }
    }
}
