/*
 * Toggles the closet item grid between a default width and a wider one that fills most of the
 * canvas, animating the width and the expand arrow with iTween. Clicks are ignored while a width
 * tween runs: _isAnimating is set when it starts and cleared in its completion callback. That
 * callback restores the save button, resets the grid's column count and turns scroll inertia back
 * on after a short delay. The save button is hidden while expanded. Column count is the width
 * divided by the 388 default width, set at once on collapse but only after the tween ends on
 * expand.
 */
using Ralleno.Managers;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Expands and collapses the closet item list
/// </summary>
public class ClosetItemsExpander : MonoBehaviour
{
    public RectTransform ButtonExpand;
    public LoopVerticalScrollRect LoopScrollRect;
    public GameObject ButtonSave;
    public GameObject ButtonHome;
    public GameObject Background;
    public RectTransform CanvasRectTransform;
    public RectTransform ButtonHomeRectTransform;
    
    private bool _isExpanded;
    private bool _isAnimating;
    /// <summary>
    /// Set by ExpandItems so the column count is taken from the final width once the tween
    /// completes.
    /// </summary>
    private bool _shouldChangeConstraintCount;
    /// <summary>
    /// Seconds, shared by the rotation and the width tweens.
    /// </summary>
    private float _animationTime = 0.2f;

    public void OnButtonExpandItemsClicked()
    {
        // The click sound plays even when the click is then ignored during an animation.
        SoundManager.Instance.PlaySingle(SoundManager.Instance.ClickSound);
        if (_isAnimating) return;
        if (_isExpanded) CollapseItems();
        else ExpandItems();
    }

    public void CollapseItems()
    {
        if (!_isExpanded)
            return;
        _isExpanded = false;
        // Opposite signs on expand and collapse cancel out, returning the arrow to its starting
        // rotation.
        RotateExpandButtonBy(0.5f);
        ChangeItemsRectWidth(DefaultItemsWidth());
        // Collapsing sets columns at once: 388 / 388 gives 1.
        ChangeConstraintCountForWidth(DefaultItemsWidth());
    }

    private void ExpandItems()
    {
        if (_isExpanded)
            return;
        _isExpanded = true;
        ChangeItemsRectWidth(ExpandedItemsWidth());
        RotateExpandButtonBy(-0.5f);
        // The save button hides as expanding starts and reappears only when a collapse tween
        // completes.
        EnableSaveButton(false);
        _shouldChangeConstraintCount = true;
    }

    private void RotateExpandButtonBy(float degrees)
    {
        Hashtable hash = new Hashtable();
        hash.Add("z", degrees);
        hash.Add("time", _animationTime);

        iTween.RotateBy(ButtonExpand.gameObject, hash);
    }

    private void ChangeItemsRectWidth(float width)
    {
        // Blocks clicks until OnItemsRectWidthChanged runs; inertia stays off until shortly after
        // the tween ends.
        _isAnimating = true;
        var lsr = LoopScrollRect.GetComponent<LoopVerticalScrollRect>();
        lsr.inertia = false;

        var rectTransform = LoopScrollRect.GetComponent<RectTransform>();
        Hashtable hash = new Hashtable();
        hash.Add("from", rectTransform.sizeDelta.x);
        hash.Add("to", width);
        hash.Add("time", _animationTime);
        // iTween calls these methods by name on this object, so they must keep these names.
        hash.Add("onupdate", "OnItemsRectWidthChanging");
        hash.Add("oncomplete", "OnItemsRectWidthChanged");
        hash.Add("oncompletetarget", this.gameObject);

        iTween.ValueTo(gameObject, hash);
    }

    private void OnItemsRectWidthChanging(float width)
    {
        var rectTransform = LoopScrollRect.GetComponent<RectTransform>();
        rectTransform.sizeDelta = new Vector2(width, rectTransform.sizeDelta.y);
    }

    private void OnItemsRectWidthChanged()
    {
        _isAnimating = false;
        EnableSaveButton(!_isExpanded);

        var lsr = LoopScrollRect.GetComponent<LoopVerticalScrollRect>();
        lsr.ResetContentConstraintCount();

        if (_shouldChangeConstraintCount)
        {
            _shouldChangeConstraintCount = false;
            ChangeConstraintCountForWidth(LoopScrollRect.GetComponent<RectTransform>().sizeDelta.x);
        }

		// Inertia returns 0.2 seconds after the tween ends.
		StartCoroutine(EnableInertia());
    }

	private IEnumerator EnableInertia()
    {
        yield return new WaitForSeconds(0.2f);

        var lsr = LoopScrollRect.GetComponent<LoopVerticalScrollRect>();
		lsr.inertia = true;
    }

	private void ChangeConstraintCountForWidth(float width)
    {
        var gridLayoutGroup = LoopScrollRect.content.gameObject.GetComponent<GridLayoutGroup>();
        // The cast drops the fraction: a width of 1000 gives 1000 / 388 ≈ 2.58, so 2 columns.
        gridLayoutGroup.constraintCount = (int)(width / DefaultItemsWidth());
    }

	private void EnableSaveButton(bool enable)
    {
        if (ButtonSave != null)
        {
            // Hidden by alpha and made non-interactive rather than deactivated; a null ButtonSave
            // is skipped.
            ButtonSave.GetComponent<CanvasGroup>().alpha = enable ? 1 : 0;
            ButtonSave.GetComponent<Button>().interactable = enable;
        }
    }

    private float DefaultItemsWidth()
    {
        return 388f;
    }

	private float ExpandedItemsWidth()
    {
        Debug.Log("Canvas width: " + CanvasRectTransform.sizeDelta.x + ". Loop rect width: " + LoopScrollRect.GetComponent<RectTransform>().anchoredPosition.x);
        Debug.Log("Home btn size: " + ButtonHomeRectTransform.sizeDelta.x);

        // Canvas width plus the list's x offset, minus one and a half home-button widths; e.g.
        // 1920 + 40 − 150 = 1810, which gives 4 columns.
        return CanvasRectTransform.sizeDelta.x + LoopScrollRect.GetComponent<RectTransform>().anchoredPosition.x - ButtonHomeRectTransform.sizeDelta.x * 1.5f;
    }
}
