// Stand-in for the Unity engine: Canvas, CanvasGroup, the UI components (UnityEngine.UI) and the EventSystems pieces.
// They keep their values; the host's input reaches the handlers.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    /// <summary>
    /// Canvas and UI state is held in plain properties. Pointer events reach handlers through
    /// ExecuteEvents, which walks up the parents to the first object with an enabled handler. The
    /// only layout work is done in the LateUpdate methods of RectMask2D and ContentSizeFitter, and
    /// ScrollRect moves its content directly from drag positions.
    /// </summary>
    public sealed class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
        public Rect pixelRect { get { return new Rect(0, 0, Screen.width, Screen.height); } }
        /// <summary>
        /// This does nothing here, whereas Unity brings every canvas's layout and geometry up to
        /// date.
        /// </summary>
        public static void ForceUpdateCanvases() { }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IInitializePotentialDragHandler : IEventSystemHandler { void OnInitializePotentialDrag(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IScrollHandler : IEventSystemHandler { void OnScroll(PointerEventData eventData); }

    public class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
        public Vector3 worldPosition { get; set; }
        public Vector2 screenPosition { get; set; }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        public int pointerId { get; set; }
        public bool dragging { get; set; }
        public GameObject pointerPress { get; set; }
        public GameObject pointerDrag { get; set; }
        public GameObject pointerEnter { get; set; }
        public RaycastResult pointerCurrentRaycast { get; set; }
        public bool IsPointerMoving() { return delta.sqrMagnitude > 0f; }
    }

    public class EventSystem : UIBehaviour
    {
        static EventSystem _current;

        public static EventSystem current
        {
            get { return _current != null ? _current : (_current = FindObjectOfType<EventSystem>()); }
            set { _current = value; }
        }
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static EventFunction<IPointerClickHandler> pointerClickHandler { get; } = (h, e) => h.OnPointerClick((PointerEventData)e);
        public static EventFunction<IPointerDownHandler> pointerDownHandler { get; } = (h, e) => h.OnPointerDown((PointerEventData)e);
        public static EventFunction<IPointerUpHandler> pointerUpHandler { get; } = (h, e) => h.OnPointerUp((PointerEventData)e);
        public static EventFunction<IPointerEnterHandler> pointerEnterHandler { get; } = (h, e) => h.OnPointerEnter((PointerEventData)e);
        public static EventFunction<IPointerExitHandler> pointerExitHandler { get; } = (h, e) => h.OnPointerExit((PointerEventData)e);
        public static EventFunction<IInitializePotentialDragHandler> initializePotentialDrag { get; } = (h, e) => h.OnInitializePotentialDrag((PointerEventData)e);
        public static EventFunction<IBeginDragHandler> beginDragHandler { get; } = (h, e) => h.OnBeginDrag((PointerEventData)e);
        public static EventFunction<IDragHandler> dragHandler { get; } = (h, e) => h.OnDrag((PointerEventData)e);
        public static EventFunction<IEndDragHandler> endDragHandler { get; } = (h, e) => h.OnEndDrag((PointerEventData)e);

        /// <summary>Sends the event to every enabled component of the object that handles it.</summary>
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            if (target == null || !target.activeInHierarchy) return false;
            bool handled = false;
            foreach (var c in target.GetComponents<T>().ToList())
            {
                if (c is Behaviour b && !b.enabled) continue;
                try { functor(c, eventData); }
                catch (Exception e) { Debug.LogException(e); }
                handled = true;
            }
            return handled;
        }

        public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
        {
            var handler = GetEventHandler<T>(root);
            if (handler != null) Execute(handler, eventData, callbackFunction);
            return handler;
        }

        public static bool CanHandleEvent<T>(GameObject go) where T : IEventSystemHandler
        {
            return go != null && go.GetComponents<T>().Any(c => !(c is Behaviour b) || b.enabled);
        }

        public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
        {
            for (var t = root != null ? root.transform : null; t != null; t = t.parent)
                if (CanHandleEvent<T>(t.gameObject)) return t.gameObject;
            return null;
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
        public RectTransform rectTransform { get { return (RectTransform)transform; } }

        /// <summary>The stand-in fades at once: the alpha lands on its target.</summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            var c = color;
            c.a = alpha;
            color = c;
        }

        public virtual void SetNativeSize() { }
    }

    public class MaskableGraphic : Graphic
    {
        [Serializable]
        public class CullStateChangedEvent : UnityEvent<bool> { }

        public bool maskable { get; set; } = true;
        public CullStateChangedEvent onCullStateChanged { get; set; } = new CullStateChangedEvent();
        public bool culled { get; private set; }

        /// <summary>Culled when the clip rectangle is not valid; a RectMask2D above it clips with a valid one.</summary>
        public virtual void Cull(Rect clipRect, bool validRect)
        {
            bool cull = !validRect || !clipRect.Overlaps(new Rect(transform.position.x + rectTransform.rect.x, transform.position.y + rectTransform.rect.y, rectTransform.rect.width, rectTransform.rect.height));
            if (cull == culled) return;
            culled = cull;
            onCullStateChanged.Invoke(cull);
        }
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }

        public Sprite sprite { get; set; }
        public Type type { get; set; }
        public float fillAmount { get; set; } = 1f;
        public bool preserveAspect { get; set; }

        public override void SetNativeSize()
        {
            // The sprite's pixel size is used as it is, while Unity first divides it by the
            // sprite's pixels per unit over the canvas's reference pixels per unit.
            if (sprite != null) rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
        }
    }

    public class Text : MaskableGraphic
    {
        string _text = "";
        public virtual string text { get { return _text; } set { _text = value ?? ""; } }
        public int fontSize { get; set; } = 14;
        /// <summary>The stand-in measures text as 0.6 of the font size a character.</summary>
        public float preferredWidth { get { return text.Length * fontSize * 0.6f; } }
        /// <summary>
        /// One line's height is always returned, however long the text, while Unity measures the
        /// text with its font and wrapping.
        /// </summary>
        public float preferredHeight { get { return fontSize * 1.2f; } }
    }

    public struct ColorBlock
    {
        public Color normalColor;
        public static ColorBlock defaultColorBlock { get { return new ColorBlock { normalColor = Color.white }; } }
    }

    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
    {
        public bool interactable { get; set; } = true;
        public Graphic targetGraphic { get; set; }
        public ColorBlock colors { get; set; } = ColorBlock.defaultColorBlock;
        public Image image { get { return targetGraphic as Image; } set { targetGraphic = value; } }

        public virtual bool IsInteractable()
        {
            if (!interactable) return false;
            for (var t = transform; t != null; t = t.parent)
            {
                var group = t.GetComponent<CanvasGroup>();
                if (group != null && !group.interactable) return false;
                if (group != null && group.ignoreParentGroups) break;
            }
            return true;
        }

        /// <summary>
        /// These pointer handlers do nothing here, while Unity's Selectable uses them to switch its
        /// transition state, such as the tint taken from colors.
        /// </summary>
        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }
        public virtual void OnPointerEnter(PointerEventData eventData) { }
        public virtual void OnPointerExit(PointerEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        /// <summary>
        /// Any pointer button clicks here, whereas Unity handles a click only for the left button.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable()) onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        bool _isOn;
        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
        public Graphic graphic { get; set; }

        public bool isOn
        {
            get { return _isOn; }
            set
            {
                if (_isOn == value) return;
                _isOn = value;
                // The checkmark is shown or hidden by activating its GameObject, whereas Unity
                // fades the graphic's alpha and leaves it active; unlike Unity, clicks here are
                // also not limited to the left button.
                if (graphic != null) graphic.gameObject.SetActive(value);
                onValueChanged.Invoke(value);
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (!IsActive() || !IsInteractable()) return;
            isOn = !isOn;
        }
    }

    /// <summary>Clips its maskable graphics to its rectangle once a frame (after LateUpdate in Unity; here in it).</summary>
    public class RectMask2D : UIBehaviour
    {
        void LateUpdate()
        {
            var rt = (RectTransform)transform;
            var clip = new Rect(rt.position.x + rt.rect.x, rt.position.y + rt.rect.y, rt.rect.width, rt.rect.height);
            foreach (var graphic in GetComponentsInChildren<MaskableGraphic>())
                if (graphic.maskable) graphic.Cull(clip, true);
        }
    }

    public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler
    {
        public enum MovementType { Unrestricted, Elastic }

        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        Vector2 _dragStart, _contentStart;
        bool _dragging;

        public RectTransform content { get; set; }
        public RectTransform viewport { get; set; }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        public MovementType movementType { get; set; } = MovementType.Elastic;
        public bool inertia { get; set; } = true;
        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();

        protected RectTransform viewRect { get { return viewport != null ? viewport : (RectTransform)transform; } }

        /// <summary>0 at the start (left, bottom) of the content, 1 at its end.</summary>
        public Vector2 normalizedPosition
        {
            get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
            set { horizontalNormalizedPosition = value.x; verticalNormalizedPosition = value.y; }
        }

        float Hidden(int axis)
        {
            if (content == null) return 0f;
            return content.rect.size[axis] - viewRect.rect.size[axis];
        }

        public float horizontalNormalizedPosition
        {
            get { float h = Hidden(0); return h <= 0 || content == null ? 0f : -content.anchoredPosition.x / h; }
            set { SetNormalized(0, value); }
        }

        public float verticalNormalizedPosition
        {
            get { float h = Hidden(1); return h <= 0 || content == null ? 0f : 1f - content.anchoredPosition.y / h; }
            set { SetNormalized(1, value); }
        }

        void SetNormalized(int axis, float value)
        {
            if (content == null) return;
            float h = Mathf.Max(0f, Hidden(axis));
            var p = content.anchoredPosition;
            if (axis == 0) p.x = -value * h; else p.y = (1f - value) * h;
            SetContentAnchoredPosition(p);
        }

        protected virtual void SetContentAnchoredPosition(Vector2 position)
        {
            if (!horizontal) position.x = content.anchoredPosition.x;
            if (!vertical) position.y = content.anchoredPosition.y;
            if (position != content.anchoredPosition)
            {
                content.anchoredPosition = position;
                onValueChanged.Invoke(normalizedPosition);
            }
        }

        public virtual void OnInitializePotentialDrag(PointerEventData eventData) { }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (content == null) return;
            _dragging = true;
            _dragStart = eventData.position;
            _contentStart = content.anchoredPosition;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!_dragging || content == null) return;
            // The raw screen delta is added to the content's start position, whereas Unity first
            // converts pointer positions into the viewport's local space.
            SetContentAnchoredPosition(_contentStart + (eventData.position - _dragStart));
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            _dragging = false;
            // The content snaps into range at once and inertia is ignored, whereas Unity's Elastic
            // mode eases it back over several frames.
            if (content == null || movementType == MovementType.Unrestricted) return;
            var p = content.anchoredPosition;
            p.x = Mathf.Clamp(p.x, -Mathf.Max(0f, Hidden(0)), 0f);
            p.y = Mathf.Clamp(p.y, 0f, Mathf.Max(0f, Hidden(1)));
            SetContentAnchoredPosition(p);
        }

        /// <summary>
        /// Scroll-wheel input is ignored here, while Unity moves the content by the scroll delta.
        /// </summary>
        public virtual void OnScroll(PointerEventData data) { }
    }

    public class RectOffset
    {
        public int left, right, top;
        public RectOffset() { }
    }

    /// <summary>
    /// Layout groups only hold their settings and never place children, unlike Unity, which
    /// arranges them on each layout rebuild.
    /// </summary>
    public abstract class LayoutGroup : UIBehaviour
    {
        public RectOffset padding { get; set; } = new RectOffset();
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing { get; set; }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    public class GridLayoutGroup : LayoutGroup
    {
        public enum Constraint { Flexible, FixedColumnCount }

        public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);
        public Vector2 spacing { get; set; }
        public Constraint constraint { get; set; }
        public int constraintCount { get; set; } = 2;
    }

    public class LayoutElement : UIBehaviour
    {
        public float preferredWidth { get; set; } = -1f;
        public float preferredHeight { get; set; } = -1f;
    }

    public class ContentSizeFitter : UIBehaviour
    {
        public enum FitMode { Unconstrained, MinSize, PreferredSize }
        public FitMode horizontalFit { get; set; }
        public FitMode verticalFit { get; set; }

        /// <summary>The stand-in's layout pass, after the scripts' Update: a Text on the object gets its preferred size.</summary>
        void LateUpdate()
        {
            var text = GetComponent<Text>();
            if (text == null) return;
            var rt = (RectTransform)transform;
            // MinSize is treated like Unconstrained here, whereas Unity sizes the object to its
            // minimum size.
            rt.sizeDelta = new Vector2(horizontalFit == FitMode.PreferredSize ? text.preferredWidth : rt.sizeDelta.x,
                verticalFit == FitMode.PreferredSize ? text.preferredHeight : rt.sizeDelta.y);
        }
    }

    public class AspectRatioFitter : UIBehaviour
    {
        public float aspectRatio { get; set; } = 1f;
    }
}
