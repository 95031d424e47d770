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
        float defW = MainCamera.aspect * multiplier + 214;
        SlotsContainer.sizeDelta = new Vector2(defW, SlotsContainer.sizeDelta.y);

        // fix grid

        float d = defW / 3f;
        float h = d * 1.167f;
        Grid.cellSize = new Vector2(d, h);
    }

}
