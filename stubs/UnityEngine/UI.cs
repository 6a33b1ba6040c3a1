// Plain stand-in for the Unity engine: Canvas, CanvasGroup and the UI components; they hold their state and draw nothing.
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
    }

    public class CanvasGroup : Behaviour
    {
        private float _alpha = 1f;

        public float alpha { get => _alpha; set => _alpha = Mathf.Clamp01(value); }
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;

        /// <summary>The object's RectTransform (a plain Transform is replaced by one, as Unity does for UI objects).</summary>
        public RectTransform rectTransform => transform as RectTransform ?? gameObject.AddComponent<RectTransform>();
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class Text : Graphic
    {
        private string _text = "";

        public string text { get => _text; set => _text = value ?? ""; }
    }

    /// <summary>A value kept within 0..1.</summary>
    public class Slider : UIBehaviour
    {
        private float _value;

        public float value { get => _value; set => _value = Mathf.Clamp01(value); }
    }

    public class GridLayoutGroup : UIBehaviour
    {
    }
}
