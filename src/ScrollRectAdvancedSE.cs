/*
 * A standalone horizontal carousel that reads the mouse or the first touch directly instead of
 * using ScrollRect. Each Update runs in a fixed order. CheckDragState starts or stops a drag, then
 * UpdateDrag moves the content by the pointer's movement since the last frame. GetCentralChild
 * then picks the child nearest the center, and when not dragging, the content is eased toward
 * centering it. The CenterOn setter enables only the central child's ButtonAdvaned, and
 * AllowsButtonTap reports whether the content has nearly settled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class ScrollRectAdvancedSE : MonoBehaviour 
{
	public UnityEvent OnDragStart;
	public UnityEvent OnDragEnd = new UnityEvent();
	
	public float ScaleThreshold = 1024;
	public float ScaleMin = 0.4f;
	float _dragMultiplier = 3f;
	public bool AllowsButtonTap
	{
		get
		{
			// Taps count only once the content is within 30 units of its centered position.
			return CurrentMagnetVelocity() < 30;
		}
	}

	public bool IsDragging;

	float CenteringStrength = 5;
	RectTransform _centerOn;
	float _dragStartX;
	float _dragVelocityX;
	public RectTransform content;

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


	List<RectTransform> _contentChildren;
	List<ButtonAdvaned> _contentChildrenButtons;
	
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
	
	
	
	void Start()
	{
		OnCenterOnObjectChanged( CenterOn );
	}	
	
	void Update()
	{
		CheckDragState();
		UpdateDrag();
		CenterOn = GetCentralChild();
		
		if( !IsDragging )
		{
			CenterOnChild();
		}
	}

	void CheckDragState()
	{
		if (Input.touchSupported)
		{
			// With no touches nothing changes, so a drag started earlier lasts until a touch
			// reports Ended or Canceled.
			if( Input.touchCount == 0 )
				return;

			var touch = Input.GetTouch(0);

			if( touch.phase == TouchPhase.Began )
			{
				// Recording the start x here makes the first UpdateDrag in the same frame yield
				// zero movement.
				StartDragOnPositionX( touch.position.x );
			}

			if( touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled )
			{
				StopDrag();
			}
		}
		else
		{
			if( Input.GetKeyDown( KeyCode.Mouse0 ) )
			{
				StartDragOnPositionX( Input.mousePosition.x );
			}

			if( Input.GetKeyUp( KeyCode.Mouse0 ) )
			{
				StopDrag();
			}
		}
	}

	void StartDragOnPositionX( float positionX )
	{
		IsDragging = true;
		_dragStartX = positionX;

		if( OnDragStart != null )
		{
			OnDragStart.Invoke();
		}
	}

	void StopDrag()
	{
		IsDragging = false;

		if( OnDragEnd != null )
		{
			OnDragEnd.Invoke();
		}
	}

	void UpdateDrag()
	{
		// Stopping a drag ends movement at once, and the last velocity is not carried on as
		// inertia.
		if( !IsDragging )
		{
			return;
		}
		
		if (Input.touchSupported)
		{
			if( Input.touchCount > 0 )
			{
				var touch = Input.GetTouch(0);
				UpdateDragByXPosition( touch.position.x );
			}
		}
		else
		{
			UpdateDragByXPosition( Input.mousePosition.x );
		}

		ScrollContent();
	}

	void UpdateDragByXPosition( float dragPositionX)
	{
		// Measures per-frame pointer movement, reversed and tripled. Moving from x 100 to 110
		// gives -30, and ScrollContent then adds 30 to the content's x, so the content follows the
		// pointer at three times its speed.
		_dragVelocityX = _dragStartX - dragPositionX;
		_dragVelocityX *= _dragMultiplier;
		_dragStartX = dragPositionX;
	}
	
	void ScrollContent()
	{
		Vector3 position = content.anchoredPosition;
		position = new Vector3( position.x - _dragVelocityX, position.y, position.z );
		content.anchoredPosition = position;
	}

	public void ManualCenterOn( RectTransform manualCenterOn )
	{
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
		var centerOnChild = CenterOn;
		Vector2 targetPosition = (Vector2) transform.InverseTransformPoint( content.position ) 
			- (Vector2) transform.InverseTransformPoint( centerOnChild.position );
		// With strength 5, about 8% of the remaining gap is closed per frame at 60 fps.
		content.anchoredPosition = Vector3.Lerp( content.anchoredPosition, targetPosition, CenteringStrength * Time.deltaTime );
	}

	float CurrentMagnetVelocity()
	{
		if( CenterOn )
		{
			Vector2 targetPosition = (Vector2) transform.InverseTransformPoint( content.position ) 
				- (Vector2) transform.InverseTransformPoint( CenterOn.position );
			// The horizontal gap between where the content is and where centering would place it.
			// It is 0 when no child is centered.
			return Mathf.Abs(targetPosition.x - content.anchoredPosition.x);
		}
		return 0;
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
