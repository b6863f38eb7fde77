// Stand-in for TextMesh Pro: a text that prints one line each time the game changes it.
using UnityEngine;

namespace TMPro
{
    public class TMP_Text : UnityEngine.UI.Graphic
    {
        [SerializeField] string m_text = "";
        public string text
        {
            get => m_text;
            set
            {
                if (m_text == value) return;
                // The stub only stores the string, while TextMesh Pro also marks the text for
                // redraw.
                m_text = value;
                if (!EngineHost.loading) EngineHost.Print($"text: {name}: {value}");
            }
        }
    }
}
