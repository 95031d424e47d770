/*
 * A ScrollRect that snaps its content so that the child nearest its horizontal center settles
 * there. Each frame Update picks that child. Assigning a different child to CenterOn enables that
 * child's ButtonAdvaned and disables the rest. While no drag is in progress, the content is eased
 * toward centering that child. Drag begin and end are reported through IsDragging and the two
 * events, and ManualCenterOn can steer the easing to another child until that child becomes the
 * central one.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class ScrollRectAdvanced : ScrollRect 
{
	
	RectTransform _centerOn;
	public RectTransform CenterOn { 
		get
		{
			return _centerOn;
		}
		set
		{
			if( _centerOn != value )
			{
				_centerOn = value;
				OnCenterOnObjectChanged( value );
			}
		}
	}

	public UnityEvent OnDragStart;
	public UnityEvent OnDragEnd = new UnityEvent();

	public float ScaleThreshold = 1024;
	public float ScaleMin = 0.7f;
	public float CenteringStrength = 1;
	
	List<RectTransform> _contentChildren;
	List<ButtonAdvaned> _contentChildrenButtons;

	/// <summary>
	/// The list is built once on first use, so children added to the content later are not tracked.
	/// contentChildrenButtons is built the same way and shares its indices.
	/// </summary>
	List<RectTransform> contentChildren {
		get
		{
			if( _contentChildren == null )
			{
				_contentChildren = new List<RectTransform>();
				for( int i = 0; i < content.childCount; i++ )
				{
					_contentChildren.Add( content.GetChild( i ) as RectTransform );
				}
			}
			return _contentChildren;
		}
	}
	List<ButtonAdvaned> contentChildrenButtons {
		get
		{
			if( _contentChildrenButtons == null )
			{
				_contentChildrenButtons = new List<ButtonAdvaned>();
				for( int i = 0; i < content.childCount; i++ )
				{
					_contentChildrenButtons.Add( content.GetChild( i ).GetComponent<ButtonAdvaned>() );
				}
			}
			return _contentChildrenButtons;
		}
	}



	int centerOnIndex;
	float centerOnPositionX;

	public bool IsDragging;
	public bool AllowsButtonTap = true;

	protected override void Start()
	{
		base.Start();
		OnCenterOnObjectChanged( CenterOn );
	}
	
	void Update()
	{
		CenterOn = GetCentralChild();

		if( !IsDragging )
		{
			CenterOnChild();
		}
	}

	public override void OnBeginDrag( PointerEventData eventData )
	{
		IsDragging = true;
		base.OnBeginDrag( eventData );

		if( OnDragStart != null ) 
			OnDragStart.Invoke ();
	}

	public override void OnEndDrag( PointerEventData eventData )
	{
		IsDragging = false;
		base.OnEndDrag( eventData );

		if( OnDragEnd != null ) 
			OnDragEnd.Invoke();
	}

	RectTransform _manualCenterOn;
	public void ManualCenterOn( RectTransform manualCenterOn )
	{
		_manualCenterOn = manualCenterOn;
	}

	RectTransform GetCentralChild()
	{
		// Only children within 512 units of the center qualify. If none does, the previous index
		// is kept, which starts at 0. Every child's button also receives its current distance.
		centerOnPositionX = 512;
		for( int i = 0; i < contentChildren.Count; i++ )
		{
			var child = contentChildren[i];
			var distance = Mathf.Abs( transform.InverseTransformPoint( child.position ).x );
			contentChildrenButtons[i].Distance = distance;
			if( distance < centerOnPositionX )
			{
				centerOnPositionX = distance;
				centerOnIndex = i;
			}

		}

		return contentChildren[centerOnIndex];
	}

	public void CenterOnChild()
	{
		Canvas.ForceUpdateCanvases();
		var centerOnChild = _manualCenterOn == null? CenterOn : _manualCenterOn;
		// The manual target is dropped once the natural central child reaches it, which hands
		// control back to GetCentralChild.
		if( _manualCenterOn != null && _manualCenterOn == CenterOn )
		{
			_manualCenterOn = null;
		}
		Vector2 targetPosition = (Vector2) transform.InverseTransformPoint( content.position ) 
			- (Vector2) transform.InverseTransformPoint( centerOnChild.position );
		// Vector3.Lerp clamps its fraction, so with strength 1 at 60 fps the content closes about
		// 1.7% of the remaining gap per frame.
		content.anchoredPosition = Vector3.Lerp( content.anchoredPosition, targetPosition, CenteringStrength * Time.deltaTime );
	}

	void OnCenterOnObjectChanged( RectTransform centerOnObject )
	{
		for( int i = 0; i < contentChildren.Count; i++ )
		{
			var child = contentChildren[i];
			child.GetComponent<ButtonAdvaned>().Enabled = child == centerOnObject;
		}
	}
}
