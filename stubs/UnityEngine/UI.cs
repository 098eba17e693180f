// Stand-in for Unity's UI: text, images, buttons, toggles, sliders, canvas groups and UnityEvents.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public abstract class UnityEventBase
    {
        internal abstract UnityEventBase Copy();
    }

    public class UnityEvent : UnityEventBase
    {
        List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveAllListeners() { listeners.Clear(); }
        public void Invoke() { foreach (var l in listeners.ToArray()) l(); }
        internal override UnityEventBase Copy()
        {
            var e = (UnityEvent)MemberwiseClone();
            e.listeners = new List<UnityAction>(listeners);
            return e;
        }
    }

    public class UnityEvent<T> : UnityEventBase
    {
        List<UnityAction<T>> listeners = new List<UnityAction<T>>();
        public void AddListener(UnityAction<T> call) { listeners.Add(call); }
        public void RemoveAllListeners() { listeners.Clear(); }
        public void Invoke(T arg) { foreach (var l in listeners.ToArray()) l(arg); }
        internal override UnityEventBase Copy()
        {
            var e = (UnityEvent<T>)MemberwiseClone();
            e.listeners = new List<UnityAction<T>>(listeners);
            return e;
        }
    }

    public delegate void UnityAction();
    public delegate void UnityAction<T>(T arg);
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public class Text : Graphic
    {
        public string text = "";
        public Font font;
        public int fontSize = 14;
        public float lineSpacing = 1;
        public HorizontalWrapMode horizontalOverflow;
    }

    public enum HorizontalWrapMode { Wrap, Overflow }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
        public Image image;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        private bool _isOn;
        public bool isOn
        {
            get { return _isOn; }
            set { if (_isOn != value) { _isOn = value; onValueChanged.Invoke(value); } }
        }
    }

    public class Slider : Selectable
    {
        /// <summary>
        /// A plain field: this stub has no minValue and never clamps value into range, unlike
        /// Unity's Slider.
        /// </summary>
        public float value, maxValue = 1;
    }

    public class CanvasGroup : Behaviour
    {
        /// <summary>
        /// alpha and interactable are plain fields here; they neither fade nor block the children
        /// as Unity's CanvasGroup does.
        /// </summary>
        public float alpha = 1;
        public bool interactable = true;
    }
}
