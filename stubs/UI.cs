// Stand-in for the Unity UI, events and event system API: buttons, texts, sliders, input fields, scroll views, layout.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    // Listeners the scene wires (persistent) are kept apart from those added at run time.
    [Serializable]
    public class UnityEvent
    {
        List<UnityAction> persistent = new List<UnityAction>();
        [NonSerialized] List<UnityAction> calls = new List<UnityAction>();

        public void AddPersistentListener(UnityAction call) { persistent.Add(call); }
        public void AddListener(UnityAction call) { calls.Add(call); }
        public void RemoveAllListeners() { calls.Clear(); }
        public void Invoke()
        {
            foreach (UnityAction call in persistent.ToArray()) call();
            foreach (UnityAction call in calls.ToArray()) call();
        }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        List<UnityAction<T0>> persistent = new List<UnityAction<T0>>();
        [NonSerialized] List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

        public void AddPersistentListener(UnityAction<T0> call) { persistent.Add(call); }
        public void AddListener(UnityAction<T0> call) { calls.Add(call); }
        public void RemoveAllListeners() { calls.Clear(); }
        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in persistent.ToArray()) call(arg0);
            foreach (UnityAction<T0> call in calls.ToArray()) call(arg0);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }
    }

    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current;

        void OnEnable() { current = this; }

        // True while the host's press is on the UI.
        public bool IsPointerOverGameObject() { return Input.overUI; }
        public bool IsPointerOverGameObject(int pointerId) { return Input.overUI; }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    [RequireComponent(typeof(RectTransform))]
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
        public void SetAllDirty() { }
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    [RequireComponent(typeof(RectTransform))]
    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        float min, max = 1f, current;

        public float minValue { get { return min; } set { min = value; Set(current); } }
        public float maxValue { get { return max; } set { max = value; Set(current); } }
        public float value { get { return current; } set { Set(value); } }

        // Clamped; the event fires only when the value changes.
        void Set(float v)
        {
            v = Mathf.Clamp(v, min, max);
            if (v == current) return;
            current = v;
            onValueChanged.Invoke(v);
        }
    }

    public class InputField : Selectable
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public SubmitEvent onEndEdit = new SubmitEvent();
        string current = "";

        public string text
        {
            get { return current; }
            set
            {
                if (value == current) return;
                current = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : MonoBehaviour
    {
        public RectTransform content;
        public Vector2 velocity;

        public Vector2 normalizedPosition
        {
            get
            {
                // Unlike Unity, only the horizontal value is worked out, from the content's
                // anchored x over the width by which it exceeds the view (at least 1); y is fixed
                // at 0.5, and there is no setter.
                float range = Mathf.Max(1f, content.sizeDelta.x - ((RectTransform)transform).sizeDelta.x);
                return new Vector2(0.5f - content.anchoredPosition.x / range, 0.5f);
            }
        }

        // Inertia: the content keeps moving at its velocity, which decays.
        internal void Move()
        {
            if (velocity == Vector2.zero) return;
            // Only the horizontal velocity moves the content, and nothing clamps it or springs it
            // back at the ends, as Unity's elastic and clamped movement types do.
            content.anchoredPosition += new Vector2(velocity.x, 0) * Time.unscaledDeltaTime;
            velocity *= Mathf.Pow(0.135f, Time.unscaledDeltaTime);
            if (velocity.magnitude < 1f) velocity = Vector2.zero;
        }
    }

    [Serializable]
    public class RectOffset
    {
        public int left, right, top, bottom;
    }

    [RequireComponent(typeof(RectTransform))]
    public class HorizontalLayoutGroup : MonoBehaviour
    {
        public float spacing;
        public RectOffset padding = new RectOffset();

        // Active children centred in the inner width, one spacing apart.
        internal void Layout()
        {
            RectTransform rect = (RectTransform)transform;
            List<RectTransform> children = new List<RectTransform>();
            foreach (Transform child in transform)
                if (child.gameObject.activeSelf && child is RectTransform r) children.Add(r);
            float inner = rect.sizeDelta.x - padding.left - padding.right;
            for (int i = 0; i < children.Count; i++)
                children[i].anchoredPosition = new Vector2(padding.left + (inner - (children.Count - 1) * spacing) / 2 + i * spacing, children[i].anchoredPosition.y);
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class LayoutElement : MonoBehaviour { }

    internal static class LayoutRebuilder
    {
        internal static void Layout()
        {
            foreach (ScrollRect s in Object.FindObjectsOfType<ScrollRect>()) s.Move();
            foreach (HorizontalLayoutGroup g in Object.FindObjectsOfType<HorizontalLayoutGroup>()) g.Layout();
        }
    }
}
