/*
 * Lays out the mall list as a recycling vertical grid. WillShow sizes the cells from the container
 * width, configures the grid, registers the cell-created callback and fills the scroll rect with
 * one entry per Store. As cells are reused, each index is mapped back to Stores to load that mall.
 * WillHide clears the cells and needs WillShow to have run first.
 */
using System.Collections.Generic;
using System.Security.Policy;
using Ralleno.Common;
using Ralleno.Common.Enums;
using Ralleno.Entities;
using Ralleno.Managers;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Ralleno.Scenes.Malls
{
    public class MallsContent : MonoBehaviour
    {
        public bool IsVip;
        public List<Mall> Stores;

        private LoopVerticalScrollRect _loopScrollRect;
        private Vector2 _cellSize;

        public void WillShow()
        {
            int cellPerRow = IsVip ? 3 : 4;
            int padding = 50;
            float spacing = 30f;

            float containerWidth = gameObject.GetComponent<RectTransform>().rect.width;
            float borderWidth = padding * 2f;
            // Width left for cells after side padding and the gaps between them. Example, non-VIP
            // in a container 1000 wide: 1000 - 100 - 30*3 = 810, so each of 4 cells is 202.5 wide.
            float itemWidth = (containerWidth - borderWidth) - spacing * (cellPerRow - 1);
            itemWidth /= cellPerRow;

            _cellSize = Vector2.zero;
            _cellSize.x = itemWidth;

            Vector2 gridSpacing = new Vector2(spacing, spacing);

            float designWidth;
            if (IsVip)
            {
                designWidth = 600;
            }
            else
            {
                designWidth = 572;
            }

            float designHeight = 433;
            // Keeps the design aspect ratio: for the example above, 202.5 / (572/433) ≈ 153.3
            // high.
            _cellSize.y = _cellSize.x / (designWidth / designHeight);

            _loopScrollRect = gameObject.GetComponent<LoopVerticalScrollRect>();
            // Assigned before RefillCells, so the cells the refill creates get their size and
            // index callback.
            _loopScrollRect.OnCellCreatedAction = OnCellCreated;

            GridLayoutGroup grid = _loopScrollRect.content.GetComponent<GridLayoutGroup>();
            grid.constraintCount = cellPerRow;
            grid.cellSize = _cellSize;
            grid.spacing = gridSpacing;
            grid.padding.right = padding;
            grid.padding.left = padding;
            grid.padding.top = padding;

            _loopScrollRect = gameObject.GetComponent<LoopVerticalScrollRect>();

            _loopScrollRect.totalCount = Stores.Count;
            _loopScrollRect.RefillCells();
        }

        public void WillHide()
        {
            _loopScrollRect.ClearCells();
        }

        private void OnCellCreated(GameObject cell)
        {
            MallsStoreItem item = cell.GetComponent<MallsStoreItem>();
            item.OnIndexChangedAction = OnIndexChangedAction;

            LayoutElement layout = cell.GetComponent<LayoutElement>();
            layout.preferredWidth = _cellSize.x;
            layout.preferredHeight = _cellSize.y;
        }
        
        private void OnIndexChangedAction(GameObject cell, int index)
        {
            MallsStoreItem mallItem = cell.GetComponent<MallsStoreItem>();
            // index is a position in Stores, so totalCount must match Stores.Count.
            mallItem.LoadStore(Stores[index]);
        }

    }



}
