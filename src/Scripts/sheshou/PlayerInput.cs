using System;
using UnityEngine.InputSystem;

//输入动作（Input System 由游戏的输入配置生成的类）：动作表 Daifu
public class PlayerInput : IDisposable
{
    /// <summary>
    /// There is one action map. Enable and Dispose only switch its actions on and off.
    /// </summary>
    public DaifuActions Daifu = new DaifuActions();

    public void Enable()
    {
        Daifu.Enable();
    }

    public void Dispose()
    {
        Daifu.Disable();
    }

    public class DaifuActions
    {
        /// <summary>
        /// Each action has a single binding, so Horizontal reads only the gamepad left stick.
        /// </summary>
        public InputAction Horizontal = new InputAction("Horizontal", InputActionType.Value, "<Gamepad>/leftStick");
        public InputAction Rush = new InputAction("Rush", InputActionType.Button, "<Keyboard>/leftShift");
        public InputAction Fire = new InputAction("Fire", InputActionType.Button, "<Mouse>/leftButton");
        public InputAction Jump = new InputAction("Jump", InputActionType.Button, "<Keyboard>/space");
        public InputAction Reload = new InputAction("Reload", InputActionType.Button, "<Keyboard>/r");
        public InputAction Melee = new InputAction("Melee", InputActionType.Button, "<Mouse>/rightButton");
        public InputAction Pause = new InputAction("Pause", InputActionType.Button, "<Keyboard>/escape");
        /// <summary>
        /// Swap_n gives touch n's movement since the last frame and StartPos_n where that touch
        /// began. Only touches 0 to 2 are read.
        /// </summary>
        public InputAction Swap_0 = new InputAction("Swap_0", InputActionType.Value, "<Touchscreen>/touch0/delta");
        public InputAction StartPos_0 = new InputAction("StartPos_0", InputActionType.Value, "<Touchscreen>/touch0/startPosition");
        public InputAction Swap_1 = new InputAction("Swap_1", InputActionType.Value, "<Touchscreen>/touch1/delta");
        public InputAction StartPos_1 = new InputAction("StartPos_1", InputActionType.Value, "<Touchscreen>/touch1/startPosition");
        public InputAction Swap_2 = new InputAction("Swap_2", InputActionType.Value, "<Touchscreen>/touch2/delta");
        public InputAction StartPos_2 = new InputAction("StartPos_2", InputActionType.Value, "<Touchscreen>/touch2/startPosition");
        public InputAction MousePos = new InputAction("MousePos", InputActionType.Value, "<Pointer>/position");
        public InputAction TouchClick = new InputAction("TouchClick", InputActionType.Button, "<Pointer>/press");

        /// <summary>
        /// This builds a new array on every call. An action left out of it is never enabled or
        /// disabled.
        /// </summary>
        private InputAction[] All
        {
            get { return new[] { Horizontal, Rush, Fire, Jump, Reload, Melee, Pause, Swap_0, StartPos_0, Swap_1, StartPos_1, Swap_2, StartPos_2, MousePos, TouchClick }; }
        }

        public void Enable()
        {
            foreach (var action in All)
            {
                action.Enable();
            }
        }

        public void Disable()
        {
            foreach (var action in All)
            {
                action.Disable();
            }
        }
    }
}
