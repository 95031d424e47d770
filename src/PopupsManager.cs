/*
 * Shows queued popups one at a time on the manager's own object, used as the canvas. Adding a
 * popup shows it at once only when none is displayed. ShowNextPopup moves the queue head into
 * _currentPopups, adds a dimming ScreenLocker if none exists, parents and centres the popup, and
 * hooks its CallbackClosed. Closing destroys the popup and shows the next one. When the queue is
 * empty, the locker is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopupsManager : Singleton<PopupsManager> 
{
	private GameObject _screenLocker;
	private List < PopupBase> _queue = new List<PopupBase>();

	public void AddPopupToQueue(PopupBase popup)
	{
		_queue.Add(popup);
		if (_currentPopups.Count == 0)
		{
			ShowNextPopup();
		}
	}

	private PopupBase _topPopup;

	private List < PopupBase> _currentPopups = new List<PopupBase>();

	private void ShowNextPopup()
	{
		if (_queue.Count == 0)
		{
			HideScreenLocker();
			return;
		}

		var currentCanvas = GetCurrentCanvasObject();
		if (currentCanvas == null)
		{
			Debug.Log("Can't find canvas object");
			return;
		}
		// The locker is parented before the popup, so the popup becomes the later sibling and
		// draws above the dimming layer.
		ShowScreenLockerOnCanvasObject(currentCanvas);

		_topPopup = _queue[0];
		_currentPopups.Insert(0, _topPopup);
		_queue.RemoveAt(0);

		_topPopup.CallbackClosed = OnPopupClosed;
		var popupTransform = _topPopup.GetComponent<RectTransform>();
		popupTransform.SetParent(currentCanvas.transform);
		popupTransform.localScale = Vector3.one;
		popupTransform.anchoredPosition = Vector3.zero;

	}

	private void OnPopupClosed(PopupBase popup)
	{
		_topPopup = null;
		// Always removes the front entry; this relies on only one popup being shown at a time.
		_currentPopups.RemoveAt(0);
		
		Destroy(popup.gameObject);
		
		ShowNextPopup();
	}

	#region screenLocker

	private void ShowScreenLockerOnCanvasObject(GameObject canvasObject)
	{
		// At most one locker exists at a time, so it is reused across consecutive popups.
		if (_screenLocker != null)
			return;

		_screenLocker = new GameObject();
		_screenLocker.AddComponent<ScreenLocker>();
		var canvas = canvasObject.GetComponent<Canvas>();
		var screenLockerTransform = _screenLocker.GetComponent<RectTransform>();
		if (screenLockerTransform == null)
		{
			screenLockerTransform = _screenLocker.AddComponent<RectTransform>();
		}

		var canvasTransform = canvas.GetComponent<RectTransform>();
		// Sized to the canvas rect and parented without keeping world position, so it covers the
		// canvas.
		screenLockerTransform.sizeDelta = new Vector2(canvasTransform.rect.width, canvasTransform.rect.height);
		screenLockerTransform.SetParent(canvasTransform, false);

	}

	private void HideScreenLocker()
	{
			Destroy(_screenLocker);
			_screenLocker = null;
	}
	#endregion

	private GameObject GetCurrentCanvasObject()
	{
		// The manager's own object serves as the canvas, so it needs a Canvas and a RectTransform
		// for the locker setup.
		return gameObject;
	}

}


/// <summary>
/// Blocks clicks behind popups with a 30% black Image that is a raycast target, plus a CanvasGroup
/// that blocks raycasts.
/// </summary>
public class ScreenLocker : MonoBehaviour
{
	void Start()
	{
		var image = gameObject.AddComponent<Image>();
		var color = Color.black;
		color.a = 0.3f;
		image.color = color;
		image.raycastTarget = true;

		CanvasGroup group = gameObject.AddComponent<CanvasGroup>();
		group.blocksRaycasts = true;
	}
}
