using UnityEngine;
using UnityEngine.InputSystem;

public partial class Daifu
{
    //脚下地面的标签（踩草地/踩房顶），用检测地面的两条射线
    public string FootTag
    {
        get
        {
            RaycastHit2D hit = MyTools.CreateOffsetRaycast2D(transform.position, new Vector2(LeftPosOffset - 0.2f, 0.1f),
                 Vector2.down, 0.5f, 1 << 3, Color.blue, Color.magenta);
            if (!hit)
            {
                hit = MyTools.CreateOffsetRaycast2D(transform.position, new Vector2(RightPosOffset + 0.2f, 0.1f),
                     Vector2.down, 0.5f, 1 << 3, Color.blue, Color.magenta);
            }
            return hit ? hit.collider.gameObject.tag : "";
        }
    }

    //按键监听
    private void Click_Input()
    {
        MyPlayerInput.Daifu.Rush.started += fg;
        MyPlayerInput.Daifu.Rush.canceled += fh;
        MyPlayerInput.Daifu.Jump.started += fi;
        MyPlayerInput.Daifu.Jump.canceled += fj;
        MyPlayerInput.Daifu.Reload.started += fk;
        MyPlayerInput.Daifu.Melee.started += fl;
        MyPlayerInput.Daifu.Melee.canceled += fm;
    }
}
