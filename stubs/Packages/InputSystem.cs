// Stand-in for Unity's Input System: an InputAction holds the value the host sets, ReadValue<T>, IsPressed,
// and the started/performed/canceled callbacks, which fire only while the action is enabled.
using System;

namespace UnityEngine.InputSystem
{
    public enum InputActionType { Value, Button, PassThrough }
    public enum InputActionPhase { Disabled, Waiting, Started, Performed, Canceled }

    public class InputAction
    {
        public string name;
        public InputActionType type;
        public bool enabled { get; private set; }
        Vector2 value;
        bool pressed;

        public event Action<CallbackContext> started, performed, canceled;

        public InputAction(string name = null, InputActionType type = InputActionType.Value, string binding = null)
        {
            this.name = name;
            this.type = type;
        }

        public void Enable() => enabled = true;
        public void Disable() { enabled = false; value = Vector2.zero; pressed = false; }

        public T ReadValue<T>() where T : struct
        {
            if (!enabled) return default;
            object v = typeof(T) == typeof(float) ? value.x : typeof(T) == typeof(Vector2) ? value : (object)default(T);
            return (T)v;
        }
        public bool IsPressed() => enabled && pressed;

        // the host's side: a key, button or stick pressed with a value, then let go
        public void Press(Vector2 v)
        {
            if (!enabled) return;
            value = v;
            if (!pressed) { pressed = true; started?.Invoke(new CallbackContext { action = this, phase = InputActionPhase.Started }); }
            performed?.Invoke(new CallbackContext { action = this, phase = InputActionPhase.Performed });
        }
        public void Release()
        {
            if (!enabled) return;
            value = Vector2.zero;
            if (!pressed) return;
            pressed = false;
            canceled?.Invoke(new CallbackContext { action = this, phase = InputActionPhase.Canceled });
        }

        public struct CallbackContext
        {
            public InputAction action;
            public InputActionPhase phase;
            public T ReadValue<T>() where T : struct => action.ReadValue<T>();
        }
    }
}
