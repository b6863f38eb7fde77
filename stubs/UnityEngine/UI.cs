// Stand-ins for Unity's UI namespaces: UnityEngine.UI (Button with onClick, Image, Toggle), UnityEngine.EventSystems
// (pointer handlers), UnityEngine.UIElements, UnityEngine.Serialization and UnityEngine.U2D.Animation (SpriteSkin).
// No art: they keep their values; the host clicks a Button by invoking its onClick.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Selectable : MonoBehaviour { }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : Selectable { }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
    }
    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
}

namespace UnityEngine.UIElements
{
    // UI Toolkit is not used by the scripts beyond their using directive
    public class VisualElement { }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName) { }
    }
}

namespace UnityEngine.U2D.Animation
{
    // skins a sprite to its bones; here it only keeps its root bone and its enabled state
    public class SpriteSkin : Behaviour
    {
        public Transform rootBone;
    }
}
