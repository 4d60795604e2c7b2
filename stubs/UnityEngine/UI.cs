// Stand-in for the Unity engine's UI: images, texts, buttons, toggles, scroll rects, layout, canvases and pointer events.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class UnityEvent
    {
        private Action listeners;
        public void AddListener(Action call) { listeners += call; }
        public void Invoke() { listeners?.Invoke(); }
    }

    public class UnityEvent<T>
    {
        private Action<T> listeners;
        public void AddListener(Action<T> call) { listeners += call; }
        public void RemoveListener(Action<T> call) { listeners -= call; }
        public void Invoke(T value) { listeners?.Invoke(value); }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }
    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }

        public void SetNativeSize()
        {
            if (sprite != null)
                rectTransform.sizeDelta = sprite.rect.size;
        }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public struct SpriteState
    {
        public Sprite pressedSprite { get; set; }
    }

    public class Selectable : Behaviour
    {
        public bool interactable { get; set; } = true;
        public Image image { get; set; }
        public SpriteState spriteState { get; set; }
    }

    public class Button : Selectable
    {
        public UnityEvent onClick { get; } = new UnityEvent();
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        private bool _isOn;
        private ToggleGroup _group;

        public UnityEvent<bool> onValueChanged { get; } = new UnityEvent<bool>();

        public ToggleGroup group
        {
            get { return _group; }
            set { _group = value; value?.RegisterToggle(this); }
        }

        public bool isOn
        {
            get { return _isOn; }
            // Turning off the only toggle that is on is allowed here, and the group is not
            // consulted then; in Unity a toggle in an active group whose allowSwitchOff is false
            // stays on.
            set
            {
                if (_isOn == value)
                    return;
                _isOn = value;
                if (value && _group != null)
                    _group.NotifyToggleOn(this);
                onValueChanged.Invoke(value);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (interactable)
                isOn = !isOn;
        }
    }

    /// <summary>Turning one of its toggles on turns the others off.</summary>
    public class ToggleGroup : Behaviour
    {
        private readonly List<Toggle> toggles = new List<Toggle>();

        public void RegisterToggle(Toggle toggle)
        {
            if (!toggles.Contains(toggle))
                toggles.Add(toggle);
        }

        public void UnregisterToggle(Toggle toggle) { toggles.Remove(toggle); }

        internal void NotifyToggleOn(Toggle on)
        {
            foreach (Toggle toggle in toggles.Where(t => t != on).ToList())
                toggle.isOn = false;
        }
    }

    public class ScrollRect : Behaviour
    {
        public RectTransform content { get; set; }
        public UnityEvent<Vector2> onValueChanged { get; } = new UnityEvent<Vector2>();

        /// <summary>Scrolls as a drag would: 0 shows the content's left end, 1 its right end.</summary>
        public float horizontalNormalizedPosition
        {
            set
            {
                float hidden = content.rect.width - ((RectTransform)transform).rect.width;
                content.anchoredPosition = new Vector2(-Math.Max(hidden, 0f) * value, content.anchoredPosition.y);
                onValueChanged.Invoke(new Vector2(value, 0f));
            }
        }
    }

    public class RectOffset
    {
        public int left { get; set; }
        public int right { get; set; }
    }

    public class HorizontalLayoutGroup : Behaviour
    {
        public RectOffset padding { get; set; } = new RectOffset();
        public float spacing { get; set; }
    }

    public static class LayoutRebuilder
    {
        /// <summary>Lays the active children left to right and sizes the content to fit them.</summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
            // The root is always resized here to fit its children; in Unity a layout group does
            // not change its own size, which takes a ContentSizeFitter.
            HorizontalLayoutGroup group = layoutRoot.GetComponent<HorizontalLayoutGroup>();
            float x = group.padding.left;
            foreach (RectTransform child in layoutRoot.children.Where(c => c.gameObject.activeSelf))
            {
                float width = child.rect.width;
                child.anchorMin = child.anchorMax = new Vector2(0f, 0.5f);
                child.anchoredPosition = new Vector2(x + width * 0.5f, 0f);
                x += width + group.spacing;
            }
            layoutRoot.sizeDelta = new Vector2(x - group.spacing + group.padding.right, layoutRoot.sizeDelta.y);
        }
    }

    public class Canvas : Behaviour
    {
        public Rect pixelRect { get { return new Rect(0f, 0f, Screen.width, Screen.height); } }
    }

    public class CanvasScaler : Behaviour
    {
        public Vector2 referenceResolution { get; set; } = new Vector2(720f, 1280f);
    }

    public class CanvasGroup : Behaviour
    {
        public bool interactable { get; set; } = true;
    }
}
