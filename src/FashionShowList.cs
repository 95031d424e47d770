/*
 * Sets up a one-column looping vertical scroll list of shows. WillShow sizes the grid cells and
 * refills them for shows.Count. Each new cell gets a handler that loads shows[index] when its
 * index changes, and WillHide clears the cells.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Ralleno.Entities;
using UnityEngine.Events;

public class FashionShowList : MonoBehaviour {

	public List<FashionShow> shows;
	LoopVerticalScrollRect loopScrollRect;
	Vector2 _cellSize;

	public void WillShow()
	{
		int constraintCount = 1;
		int padding = 75;
		// Cells span the panel width minus 75 of padding on each side; a panel 1080 wide gives
		// cells 930 by 620.
		float viewPortWidth = this.gameObject.GetComponent<RectTransform>().rect.width - (padding * 2);
		this._cellSize = Vector2.zero;
		this._cellSize.x = viewPortWidth;
		this._cellSize.y = 620.0f;

		loopScrollRect = this.gameObject.GetComponent<LoopVerticalScrollRect>();
		loopScrollRect.OnCellCreatedAction = OnCellCreated;
		GridLayoutGroup gridLayoutGroup = loopScrollRect.content.GetComponent<GridLayoutGroup>();
		gridLayoutGroup.constraintCount = constraintCount;
		gridLayoutGroup.cellSize = _cellSize;
		gridLayoutGroup.padding.left = gridLayoutGroup.padding.right = padding;

		loopScrollRect = this.gameObject.GetComponent<LoopVerticalScrollRect>();
		loopScrollRect.totalCount = shows.Count;
		loopScrollRect.RefillCells ();
	}

	public void WillHide()
	{
		// WillHide can run before WillShow, so the scroll rect is fetched on demand.
		if(loopScrollRect == null) {
			this.loopScrollRect = this.gameObject.GetComponent<LoopVerticalScrollRect>();
		}
		this.loopScrollRect.ClearCells();
	}

	void OnCellCreated(GameObject cell)
	{
		FashionShowItem itemScript = cell.GetComponent<FashionShowItem>();
		itemScript.onIndexChangedAction = OnIndexChangedAction;

		// The cell's LayoutElement gets the same preferred size as the grid cell.
		LayoutElement layoutElement = cell.GetComponent<LayoutElement>();
		layoutElement.preferredWidth = this._cellSize.x;
		layoutElement.preferredHeight = this._cellSize.y;
	}

	void OnIndexChangedAction(GameObject cell, int index)
	{
		FashionShowItem itemScript = cell.GetComponent<FashionShowItem>();
		itemScript.LoadFashionShow(shows[index]); 
	}
}
