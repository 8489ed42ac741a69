// Stand-in for the engine's UI and event types (UnityEngine.UI, UnityEngine.Events): only the
// members that src/ calls. A click is onClick.Invoke().
namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private UnityAction listeners;
        public void AddListener(UnityAction call) => listeners += call;
        public void Invoke() => listeners?.Invoke();
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : Component
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text;
    }

    public class Image : Graphic
    {
    }

    public class Button : Component
    {
        public UnityEvent onClick = new UnityEvent();
    }
}
