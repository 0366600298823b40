// Stand-ins for Unity's UI (UnityEngine.UI), its events (UnityEngine.Events) and the pointer
// handlers (UnityEngine.EventSystems): they keep what the game sets and draw nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }

        public void Invoke()
        {
            foreach (UnityAction a in listeners.ToArray()) a();
        }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> a in listeners.ToArray()) a(arg0);
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        [NonSerialized] private float fadeFrom = 1f, fadeTo = 1f, fadeStart, fadeTime;

        public RectTransform rectTransform { get { return transform as RectTransform; } }

        // The alpha eases from its value now to the target over the given (scaled or real) time.
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            fadeFrom = canvasAlpha;
            fadeTo = alpha;
            // ignoreTimeScale is ignored: the fade always runs on Time.time, so slowed or paused
            // time slows it too, unlike Unity, which fades on unscaled time when that flag is
            // true.
            fadeStart = Time.time;
            fadeTime = duration;
        }

        public float canvasAlpha
        {
            get { return fadeTime <= 0f ? fadeTo : Mathf.Lerp(fadeFrom, fadeTo, (Time.time - fadeStart) / fadeTime); }
        }
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        private float _fillAmount = 1f;

        public float fillAmount { get { return _fillAmount; } set { _fillAmount = Mathf.Clamp01(value); } }
    }

    public class Selectable : Behaviour
    {
        public Image image { get { return GetComponent<Image>(); } }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        public bool isOn = true;
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }

        private float _value, _min, _max = 1f;
        public SliderEvent onValueChanged = new SliderEvent();

        public float minValue { get { return _min; } set { _min = value; this.value = _value; } }

        public float maxValue { get { return _max; } set { _max = value; this.value = _value; } }

        public float value
        {
            get { return _value; }
            set
            {
                float v = Mathf.Clamp(value, _min, _max);
                if (v == _value) return;
                _value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class Outline : Behaviour { }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }
}
