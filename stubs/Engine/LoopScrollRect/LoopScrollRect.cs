// Stand-in for the Loop Scroll Rect plug-in (UnityEngine.UI), with this project's own additions OnCellCreatedAction,
// Available and ResetContentConstraintCount. It makes a cell from its prefab for each index, calls OnCellCreatedAction
// for a new cell, then sends it ScrollCellIndex(i).
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    [Serializable]
    public class LoopScrollPrefabSource
    {
        public string prefabName;

        public virtual GameObject GetObject() { return Object.Instantiate(Resources.Load<GameObject>(prefabName)); }
        public virtual void ReturnObject(Transform go) { Object.Destroy(go.gameObject); }
    }

    public abstract class LoopScrollRect : ScrollRect
    {
        public LoopScrollPrefabSource prefabSource = new LoopScrollPrefabSource();
        public int totalCount;

        /// <summary>This project's addition: called with each cell the list creates, before its index is sent.</summary>
        public UnityAction<GameObject> OnCellCreatedAction;

        /// <summary>This project's addition: true while a drag scrolls the list; a drag across it goes to the cell.</summary>
        public bool Available { get; set; } = true;

        readonly List<GameObject> _cells = new List<GameObject>();

        public void ClearCells()
        {
            foreach (var cell in _cells) if (cell != null) prefabSource.ReturnObject(cell.transform);
            _cells.Clear();
        }

        public void RefillCells(int offset = 0)
        {
            ClearCells();
            for (int i = Math.Max(0, offset); i < totalCount; i++)
            {
                var cell = prefabSource.GetObject();
                cell.transform.SetParent(content, false);
                _cells.Add(cell);
                OnCellCreatedAction?.Invoke(cell);
                cell.SendMessage("ScrollCellIndex", i, SendMessageOptions.DontRequireReceiver);
            }
        }

        /// <summary>This project's addition: the grid's column count follows the list's width again.</summary>
        public void ResetContentConstraintCount()
        {
            var grid = content != null ? content.GetComponent<GridLayoutGroup>() : null;
            if (grid != null && grid.cellSize.x > 0)
                grid.constraintCount = Math.Max(1, (int)(((RectTransform)transform).rect.width / (grid.cellSize.x + grid.spacing.x)));
        }

        public override void OnBeginDrag(PointerEventData eventData)
        {
            Available = Mathf.Abs(eventData.delta.y) >= Mathf.Abs(eventData.delta.x);
            if (Available) base.OnBeginDrag(eventData);
        }
    }

    public class LoopVerticalScrollRect : LoopScrollRect
    {
        public LoopVerticalScrollRect() { horizontal = false; }
    }
}
