/*
 * Pans and pinch-zooms an orthographic camera from pointer drags on a background collider, and
 * keeps the camera inside limits taken from that collider. The drag callbacks add, update and
 * remove PointerInfo entries in Pointers. OnDrag pans when exactly one pointer is tracked and
 * zooms when two or more are tracked, and each step ends with Clamp against CameraBounds.
 * CameraBounds is rebuilt from ScreenBounds and the current orthographic size at Start and after
 * every zoom change. The static Instance lets the floor selector and the stockroom draggable reach
 * the one live component.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class MWHomeCameraDrag : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerDownHandler, IPointerClickHandler
{
    #region Instance

    /// <summary>
    /// Set in Awake by the first instance; any later duplicate destroys its own GameObject.
    /// </summary>
    public static MWHomeCameraDrag Instance { get; private set; }

    #endregion
    #region Types

    [Serializable]
    public class PointerInfo
    {
        /// <summary>
        /// Both positions start equal, so a newly added pointer yields a zero delta until it moves.
        /// </summary>
        public PointerInfo(int pointerId, Vector2 position)
        {
            ID = pointerId;
            Position = position;
            PreviousPosition = position;
        }

        public int ID;
        [SerializeField]
        Vector2 _position;
        public Vector2 PreviousPosition;

        public Vector2 Position
        {
            get
            {
                return _position;
            }
            set
            {
                // Every assignment shifts the old value into PreviousPosition, so one step of
                // history is always kept for CalculateDelta and Zoom.
                PreviousPosition = _position;
                _position = value;
            }
        }

        /// <summary>
        /// Returns previous minus current in world space, so the camera moves opposite to the
        /// finger and the scene appears to follow it; a finger moving one world unit right gives an
        /// x delta of -1.
        /// </summary>
        public Vector3 CalculateDelta(Camera _camera)
        {
            var current = _camera.ScreenToWorldPoint(Position);
            var previous = _camera.ScreenToWorldPoint(PreviousPosition);

            return previous - current;
        }
    }

    #region Public Fields & Properties

    public UnityEvent OnBackgroundInteraction = new UnityEvent();

    public Camera MainCamera;
    public Transform TransformCamera;

    public Collider BoundsCollider;
    /// <summary>
    /// Captured once in Awake from the collider's world bounds.
    /// </summary>
    public Bounds ScreenBounds;
    /// <summary>
    /// Range the camera centre may occupy: ScreenBounds shrunk by the visible view size.
    /// </summary>
    public Bounds CameraBounds;

    public float OrthoSizeMax;
    public float OrthoSizeMin;

    /// <summary>
    /// Order matters, because Move reads entry 0 and Zoom reads entries 0 and 1.
    /// </summary>
    public List<PointerInfo> Pointers;

    public bool DragHappened;
    public bool AllowZoom = true;

    #endregion

    #endregion
    #region Unity API

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;

        Pointers = new List<PointerInfo>();

        ScreenBounds = BoundsCollider.bounds;
    }

    private void Start()
    {
        if (MWStore.Instance.IsMallStore)
            MainCamera.orthographicSize = OrthoSizeMax;

        // Builds bounds that match the starting zoom, including the mall-store size set just
        // above, before any Clamp runs.
        RecalculateCameraBounds();
    }

    private void Update()
    {

    }

    public void OnPointerClick(PointerEventData eventData)
    {
        MWGrid.DeselectStoreItem();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (OnBackgroundInteraction != null)
            OnBackgroundInteraction.Invoke();
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        DragHappened = true;

        AddPointerInfo(eventData);

        if (OnBackgroundInteraction != null)
            OnBackgroundInteraction.Invoke();

        MWGrid.DeselectStoreItem();
    }

    public void OnDrag(PointerEventData eventData)
    {
        UpdatePointersInfo(eventData);

        // With one pointer the camera pans; with two or more, only the first two drive zoom and
        // there is no panning.
        if (Pointers.Count == 1)
        {
            Move();
            Clamp();
            return;
        }

        if (Pointers.Count > 1)
        {
            Zoom();
            Clamp();
            return;
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        DragHappened = false;

        RemovePointerInfo(eventData);
    }

    #endregion
    #region Implementation

    private void Zoom()
    {
        if (!AllowZoom)
            return;

        var point_current = Pointers[0];
        var point_other = Pointers[1];

        var distance_current = Vector3.Distance(point_current.Position, point_other.Position);
        var distance_previous = Vector3.Distance(point_current.PreviousPosition, point_other.PreviousPosition);
        // Positive when the fingers move closer. For example, 300 px apart before and 260 px now
        // gives +40, which enlarges the orthographic size and zooms out.
        var distance_delta = distance_previous - distance_current;

        SetOrthographicSize(distance_delta);
    }

    private void SetOrthographicSize(float delta)
    {
        if (delta != 0)
        {
            // Half the pixel delta is added, so the +40 example raises the size by 20 before it is
            // clamped to [OrthoSizeMin, OrthoSizeMax].
            MainCamera.orthographicSize = Mathf.Clamp(MainCamera.orthographicSize + delta / 2, OrthoSizeMin, OrthoSizeMax);

            // A new size changes the visible area, so the clamp range must be rebuilt before the
            // Clamp that follows in OnDrag.
            RecalculateCameraBounds();
        }
    }

    /// <summary>
    /// Scaling by Time.deltaTime makes speed a per-second rate; the stockroom draggable calls this
    /// for edge scrolling.
    /// </summary>
    public void ManualMove(Vector3 delta, float speed)
    {
        TransformCamera.position += delta * speed * Time.deltaTime;
        Clamp();
    }
    private void Move()
    {
        TransformCamera.position += Pointers[0].CalculateDelta(MainCamera);
    }

    private void Clamp()
    {
        // Only x and y are limited; z is kept as it is.
        TransformCamera.position = new Vector3(
            Mathf.Clamp(TransformCamera.position.x, CameraBounds.min.x, CameraBounds.max.x),
            Mathf.Clamp(TransformCamera.position.y, CameraBounds.min.y, CameraBounds.max.y),
            TransformCamera.position.z);
    }

    /// <summary>
    /// Example: size 5 and aspect 1.5 give a view 10 tall and 15 wide, so ScreenBounds of 40x30
    /// becomes CameraBounds of 25x20 around the same centre, keeping the view edges inside the
    /// collider.
    /// </summary>
    private void RecalculateCameraBounds()
    {
        var vertical_size = 2 * MainCamera.orthographicSize;
        var horizontal_size = vertical_size * MainCamera.aspect;

        Vector3 new_size = new Vector3(
            ScreenBounds.size.x - horizontal_size,
            ScreenBounds.size.y - vertical_size,
            ScreenBounds.size.z);

        CameraBounds = new Bounds(ScreenBounds.center, new_size);
    }

    public void AddPointerInfo(PointerEventData eventData)
    {
        // Stores the raycast screen position rather than eventData.position.
        var info = new PointerInfo(eventData.pointerId, eventData.pointerCurrentRaycast.screenPosition);

        Pointers.Add(info);
    }

    public void UpdatePointersInfo(PointerEventData eventData)
    {
        // Only the matching pointer's entry is updated, and only while it moves; unknown pointer
        // ids are ignored.
        if (eventData.IsPointerMoving())
        {
            var info = Pointers.FirstOrDefault(x => x.ID == eventData.pointerId);

            if (info != null)
                info.Position = eventData.pointerCurrentRaycast.screenPosition;
        }
    }

    public void RemovePointerInfo(PointerEventData eventData)
    {
        // With no touches, as with mouse input, the whole list is cleared; otherwise only the
        // ending pointer is removed.
        if (Input.touches.Count() == 0)
        {
            Pointers.Clear();
        }
        else
        {
            var info = Pointers.FirstOrDefault(x => x.ID == eventData.pointerId);

            if (info != null)
                Pointers.Remove(info);
        }
    }

    public void CenterOnAvatar()
    {
        Vector3 center = TransformCamera.position;
        // Places the camera at a fixed offset from the avatar, then Clamp keeps that position
        // inside CameraBounds.
        center.x = MWStore.Instance.AvatarDressing.transform.position.x + 96;
        center.y = MWStore.Instance.AvatarDressing.transform.position.y - 104;

        TransformCamera.position = center;

        Clamp();
    }

    #endregion

}
