/*
 * Sizes the slot container and its three-column grid from the camera aspect each frame, in edit
 * mode too.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class MBSlotsFitter : MonoBehaviour
{
    public RectTransform SlotsContainer;
    public Camera MainCamera;
    public GridLayoutGroup Grid;

    private const float multiplier = 600f;

    void Update()
    {
        // For example, aspect 16:9 gives 1.778 × 600 + 214 ≈ 1280.7 wide, cells ≈ 426.9 wide and ≈
        // 498.2 tall.
        float containerWidth = MainCamera.aspect * multiplier + 214;
        SlotsContainer.sizeDelta = new Vector2(containerWidth, SlotsContainer.sizeDelta.y);

        // fix grid

        float cellWidth = containerWidth / 3f;
        float cellHeight = cellWidth * 1.167f;
        Grid.cellSize = new Vector2(cellWidth, cellHeight);
    }

}
