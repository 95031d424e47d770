/*
 * An item of the snapping carousel (a content child of ScrollRectAdvanced or ScrollRectAdvancedSE). The carousel writes
 * its distance from the centre, which shrinks it towards the carousel's ScaleMin over ScaleThreshold, and whether it is
 * the centred item, which switches the ButtonElementAnimation effects on it and its children. A tap on the centred item
 * clicks it; a tap on a side item centres it; a tap while the carousel is dragged or still snapping does nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ButtonAdvaned : Button
{
	bool _enabled;

	public float Distance
	{
		set
		{
			var scroll = GetComponentInParent<ScrollRectAdvanced>();
			var scrollSE = GetComponentInParent<ScrollRectAdvancedSE>();
			float threshold = scroll != null ? scroll.ScaleThreshold : scrollSE.ScaleThreshold;
			float min = scroll != null ? scroll.ScaleMin : scrollSE.ScaleMin;
			transform.localScale = Vector3.one * Mathf.Lerp(1f, min, value / threshold);
		}
	}

	public bool Enabled
	{
		get { return _enabled; }
		set
		{
			_enabled = value;
			foreach (var effect in GetComponentsInChildren<ButtonElementAnimation>(true))
				effect.Enabled = value;
		}
	}

	public override void OnPointerClick(PointerEventData eventData)
	{
		var scroll = GetComponentInParent<ScrollRectAdvanced>();
		var scrollSE = GetComponentInParent<ScrollRectAdvancedSE>();
		bool allowed = scroll != null ? scroll.AllowsButtonTap && !scroll.IsDragging : scrollSE.AllowsButtonTap && !scrollSE.IsDragging;
		if (!allowed)
			return;

		if (Enabled)
			base.OnPointerClick(eventData);
		else if (scroll != null)
			scroll.ManualCenterOn((RectTransform)transform);
		else
			scrollSE.ManualCenterOn((RectTransform)transform);
	}
}
