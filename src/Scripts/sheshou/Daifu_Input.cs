using UnityEngine;
using UnityEngine.InputSystem;

public partial class Daifu
{
    //脚下地面的标签（踩草地/踩房顶），用检测地面的两条射线
    public string FootTag
    {
        get
        {
            // The left ray is tried first, 0.2 outside the left offset. 1 << 3 masks layer 3 only.
            RaycastHit2D hit = MyTools.CreateOffsetRaycast2D(transform.position, new Vector2(LeftPosOffset - 0.2f, 0.1f),
                 Vector2.down, 0.5f, 1 << 3, Color.blue, Color.magenta);
            if (!hit)
            {
                // This ray is tried only when the left one misses, so a foot over either edge
                // still finds ground.
                hit = MyTools.CreateOffsetRaycast2D(transform.position, new Vector2(RightPosOffset + 0.2f, 0.1f),
                     Vector2.down, 0.5f, 1 << 3, Color.blue, Color.magenta);
            }
            // When neither ray hits, this gives an empty string, never null.
            return hit ? hit.collider.gameObject.tag : "";
        }
    }

    //按键监听
    private void Click_Input()
    {
        MyPlayerInput.Daifu.Rush.started += OnRushStarted;
        MyPlayerInput.Daifu.Rush.canceled += OnRushCanceled;
        MyPlayerInput.Daifu.Jump.started += OnJumpStarted;
        MyPlayerInput.Daifu.Jump.canceled += OnJumpCanceled;
        MyPlayerInput.Daifu.Reload.started += OnReloadStarted;
        MyPlayerInput.Daifu.Melee.started += OnMeleeStarted;
        MyPlayerInput.Daifu.Melee.canceled += OnMeleeCanceled;
    }
}
