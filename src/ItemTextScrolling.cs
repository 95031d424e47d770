/*
 * Scrolls a text RectTransform back and forth horizontally when it is wider than the RectFitter
 * that holds it. Update recomputes Scrolling every frame. The setter starts ScrollText only on a
 * false-to-true change, and on true-to-false it stops all coroutines and recentres the text.
 */
using UnityEngine;
using System.Collections;

public class ItemTextScrolling : MonoBehaviour
{
    public RectTransform RectFitter;
    public RectTransform RectText;
    public Material MaterialText;
    public float StartingSpeed = 50.0f;
    public float Spacing = 10.0f;
    public float MaxX;
    public float MinX;
    public float PositionX;
    public float ActualSpeed;
    public bool IsCoroutineRunning;
    [SerializeField]
    private bool _scrolling;

    public bool Scrolling
    {
        get { return _scrolling; }
        set
        {
            if (value && !_scrolling)
            {
                StartCoroutine(ScrollText());
            }
            else if(!value && _scrolling)
            {
                StopAllCoroutines();
                RectText.anchoredPosition = Vector2.zero;
                IsCoroutineRunning = false;
            }
            // Assigned after the checks so that the comparisons above see the previous state.
            _scrolling = value;
        }
    }

    void Update()
    {
        Scrolling = RectFitter.rect.width < RectText.sizeDelta.x;
    }

    void OnDisable()
    {
        Scrolling = false;
    }

    IEnumerator ScrollText()
    {
        // Half the overflow plus Spacing, e.g. text 300 wide in a 200 fitter gives MaxX 60 and
        // MinX -60.
        MaxX = ((RectText.sizeDelta.x - RectFitter.rect.width) / 2) + Spacing;
        MinX = MaxX * -1;
        PositionX = MaxX;

        StartingSpeed = 35f;
        ActualSpeed = StartingSpeed;
        ApplyAxisX(PositionX);

        while (true)
        {
            // Recomputed each frame so that size changes during scrolling move the turning points.
            MaxX = ((RectText.sizeDelta.x - RectFitter.rect.width) / 2) + Spacing;
            MinX = MaxX * -1;

            // Clamping makes a bound compare exactly equal, which triggers the ten-second pause
            // and the direction change.
            PositionX = Mathf.Clamp(PositionX, MinX, MaxX);

            if (PositionX == MaxX)
            {
                yield return new WaitForSeconds(10.0f);
                ActualSpeed = StartingSpeed;
                PositionX = MaxX;
            }
            else if (PositionX == MinX)
            {
                yield return new WaitForSeconds(10.0f);
                ActualSpeed = StartingSpeed * -1.0f;
                PositionX = MinX;
            }

            // Positive speed moves left and negative speed moves right, starting from the text's
            // actual position.
            PositionX = RectText.anchoredPosition.x - ActualSpeed * Time.deltaTime;
            ApplyAxisX(PositionX);
            IsCoroutineRunning = true;

            yield return null;
        }
    }

    private void ApplyAxisX(float x)
    {
        RectText.anchoredPosition = new Vector3(x, RectText.anchoredPosition.y);
    }
}
