using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;

/// <summary>
/// Контроллер для вращения color picker'a.
/// </summary>
public class UIColorPickerRotation : MonoBehaviour, 
    IDragHandler, IBeginDragHandler, IEndDragHandler
{
    /// <summary>Угол.</summary>
    public float Angle;
    
    /// <summary>Точка A.</summary>
    public Vector2 PointA = Vector3.zero;
    
    /// <summary>Точка B.</summary>
    public Vector2 PointB = Vector3.zero;
    
    /// <summary>Шаг.</summary>
    public float Step = 30;
    
    /// <summary>RectTransform.</summary>
    public RectTransform RTransform;
    
    /// <summary>Тащим?.</summary>
    public bool IsDrag;
    
    /// <summary>Дельта угла.</summary>
    public float DeltaAngle;
    
    /// <summary>Инерция.</summary>
    public float Inertia;
    
    /// <summary>Угол прокрутки.</summary>
    public float AngleScrolling;
    
    /// <summary>First scroll item.</summary>
    [SerializeField]
    protected GameObject scrollItemFirst;

    /// <summary>Last scroll item.</summary>
    [SerializeField]
    protected GameObject scrollItemLast;
    
    /// <summary>Items that are active.</summary>
    public List<GameObject> ItemsActive = new List<GameObject>();
    
    /// <summary>Items that are all.</summary>
    public List<GameObject> ItemsAll = new List<GameObject>();

    /// <summary>First scroll item index.</summary>
    [SerializeField]
    protected int _scrollIndexFirst;

    /// <summary>Last scroll item index.</summary>
    [SerializeField]
    protected int _scrollIndexLast;

    /// <summary>
    /// Gets or sets the first scroll index.
    /// </summary>
    /// <value>The first scroll index.</value>
    protected int scrollIndexFirst
    {
        get
        {
            return _scrollIndexFirst;
        }
        set
        {
            if (value < 0)
            {
                value += 12;
            }
            _scrollIndexFirst = value % 12;
        }
    }
    
    /// <summary>
    /// Gets or sets the last scroll index.
    /// </summary>
    /// <value>The last scroll index.</value>
    protected int scrollIndexLast
    {
        get
        {
            return _scrollIndexLast;
        }
        set
        {
            if (value < 0)
            {
                value += 12;
            }
            _scrollIndexLast = value % 12;
        }
    }

    /// <summary>
    /// Handler for drag.
    /// </summary>
    /// <param name="eventData">Event data.</param>
    public void OnDrag(PointerEventData eventData)
    {
        if (PointA == Vector2.zero)
        {
            PointA = eventData.position;
        }
        
        PointB = eventData.position;
        
        DeltaAngle = (AngleFrom3PointsInDegrees(PointB.x, PointB.y, 0, 0, PointA.x, PointA.y) - 180) % 30;
        
        OnDeltaChanged(DeltaAngle);
        
        Angle += DeltaAngle;
        
        RTransform.localEulerAngles = new Vector3(0, 0, RTransform.localEulerAngles.z + DeltaAngle);
        
        PointA = PointB;
    }

    /// <summary>
    /// Handler for BeginDrag.
    /// </summary>
    /// <param name="eventData">Event data.</param>
    public void OnBeginDrag(PointerEventData eventData)
    {
        IsDrag = true;
        Inertia = 0;
    }

    /// <summary>
    /// Handler for EndDrag.
    /// </summary>
    /// <param name="eventData">Event data.</param>
    public void OnEndDrag(PointerEventData eventData)
    {
        IsDrag = false;
        
        PointB = eventData.position;
        PointA = Vector2.zero;
    }

    /// <summary>
    /// Resets the rotation.
    /// </summary>
    public void ResetRotation()
    {
        RTransform.localEulerAngles = Vector3.zero;
        Angle = 0;
        AngleScrolling = 0;
    }

    /// <summary>
    /// Set items.
    /// </summary>
    /// <param name="items">Items.</param>
    public void SetItems(List<GameObject> items)
    {
        Debug.Log("Items set: " + items.Count);
        ResetRotation();
        SetAllItemsState(false);
        ItemsActive = null;
        ItemsAll = new List<GameObject>();
        foreach (GameObject x in items)
        {
            ItemsAll.Add(x);
        }
        scrollIndexFirst = 0;
        if (ItemsAll.Count == 0)
        {
            return;
        }
        scrollItemFirst = ItemsAll[ItemsAll.Count - 1];
        SetItemPositionByIndex(scrollItemFirst, scrollIndexFirst);
        scrollItemFirst.SetActive(true);
        scrollIndexLast = scrollIndexFirst;
        int lastItemIndex = 0;
        for (int i = 0; i < 3; i++)
        {
            scrollIndexLast++;
            if (lastItemIndex > ItemsAll.Count - 1)
            {
                lastItemIndex = 0;
            }
            scrollItemLast = ItemsAll[lastItemIndex];
            SetItemPositionByIndex(scrollItemLast, scrollIndexLast);
            scrollItemLast.SetActive(true);
            lastItemIndex++;
        }
    }
    
    /// <summary>
    /// Raises the delta changed event.
    /// </summary>
    /// <param name="delta">Delta.</param>
    protected void OnDeltaChanged(float delta)
    {
        AngleScrolling += delta;
        
        if (AngleScrolling < 0)
        {
            AngleScrolling += 30;
            // Add new item to begin of the list
            AddEndlessItem(-1);
        }
        else if (AngleScrolling > 30)
        {
            AngleScrolling -= 30;
            // Add new item to end of the list
            AddEndlessItem(1);
        }
    }
    
    /// <summary>
    /// Sets the state of the all items.
    /// </summary>
    /// <param name="state">State.</param>
    protected void SetAllItemsState(bool state)
    {
        foreach (var x in ItemsAll)
        {
            x.SetActive(state);
        }
    }
    
    /// <summary>
    /// Sets the item position by index.
    /// </summary>
    /// <param name="item">Item.</param>
    /// <param name="index">Index.</param>
    protected void SetItemPositionByIndex(GameObject item, int index)
    {
        var rTransform = item.GetComponent<RectTransform>();
        rTransform.anchoredPosition = AngleToVector(GetAngleFromIndex(index));
    }
    
    /// <summary>
    /// Gets the angle from index.
    /// </summary>
    /// <returns>The angle from index.</returns>
    /// <param name="index">Index.</param>
    protected float GetAngleFromIndex(int index)
    {
        return - (index * 30) + 60;
    }
    
    /// <summary>
    /// Adds the endless item.
    /// </summary>
    /// <param name="side">Side.</param>
    protected void AddEndlessItem(int side)
    {
        if (side > 0)
        {
            scrollItemFirst.SetActive(false);
            int lastItemIndex = ItemsAll.IndexOf(scrollItemLast);
            lastItemIndex++;
            int firstItemIndex = ItemsAll.IndexOf(scrollItemFirst);
            firstItemIndex++;
            if (lastItemIndex > ItemsAll.Count - 1)
            {
                lastItemIndex = 0;
            }
            if (firstItemIndex > ItemsAll.Count - 1)
            {
                firstItemIndex = 0;
            }
            
            scrollItemLast = ItemsAll[lastItemIndex];
            scrollItemFirst = ItemsAll[firstItemIndex];
            
            scrollIndexFirst++;
            scrollIndexLast++;
            SetItemPositionByIndex(scrollItemLast, scrollIndexLast);
            scrollItemLast.SetActive(true);
        }
        else if (side < 0)
        {
            scrollItemLast.SetActive(false);
            int firstItemIndex = ItemsAll.IndexOf(scrollItemFirst);
            firstItemIndex--;
            int lastItemindex = ItemsAll.IndexOf(scrollItemLast);
            lastItemindex--;
            if (firstItemIndex < 0)
            {
                firstItemIndex = ItemsAll.Count - 1;
            }
            if (lastItemindex < 0)
            {
                lastItemindex = ItemsAll.Count - 1;
            }
            scrollItemFirst = ItemsAll[firstItemIndex];
            scrollItemLast = ItemsAll[lastItemindex];
            
            scrollIndexFirst--;
            scrollIndexLast--;
            SetItemPositionByIndex(scrollItemFirst, scrollIndexFirst);
            scrollItemFirst.SetActive(true);
        }
    }
    
    /// <summary>
    /// Angles to vector.
    /// </summary>
    /// <returns>The to vector.</returns>
    /// <param name="angle">Angle.</param>
    /// <param name="distance">Distance.</param>
    protected Vector3 AngleToVector(float angle, float distance = 290)
    {
        var rad = Mathf.PI / 180 * angle;
        return new Vector3(Mathf.Cos(rad), Mathf.Sin(rad), 0) * distance;
    }
    
    /// <summary>
    /// Angles from 3 points in degrees.
    /// </summary>
    /// <returns>The from3 points in degrees.</returns>
    /// <param name="x1">X1.</param>
    /// <param name="y1">Y1.</param>
    /// <param name="x2">X2.</param>
    /// <param name="y2">Y2.</param>
    /// <param name="x3">X3.</param>
    /// <param name="y3">Y3.</param>
    protected float AngleFrom3PointsInDegrees(float x1, float y1, float x2, float y2, float x3, float y3)
    {
        float a = x2 - x1;
        float b = y2 - y1;
        float c = x3 - x2;
        float d = y3 - y2;
        float atanA = Mathf.Atan2(a, b);
        float atanB = Mathf.Atan2(c, d);
        return (atanA - atanB) * -57.29578f;
    }
}
