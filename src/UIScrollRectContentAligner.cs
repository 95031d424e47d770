using UnityEngine;
using System.Collections;

/// <summary>
/// UIScrollRect content aligner.
/// </summary>
public class UIScrollRectContentAligner : MonoBehaviour
{
    /// <summary>RectTransform.</summary>
    protected RectTransform _rTransform;
    
    /// <summary>Delta height.</summary>
    public float DeltaHeight;
    
    /// <summary>Delta height halved.</summary>
    public float DeltaHeightHalved;
    
    /// <summary>Количество детей.</summary>
    protected float ChildCount;

    /// <summary>
    /// Called when awaked.
    /// </summary>
    protected void Awake()
    {
        _rTransform = GetComponent<RectTransform>();
    }

    /// <summary>
    /// Realigns content.
    /// </summary>
    public void Realign()
    {
        StopAllCoroutines();
        StartCoroutine(AlignContent());
    }

    /// <summary>
    /// Called on each frame after Update.
    /// </summary>
    protected void LateUpdate()
    {
        if (ChildCount != _rTransform.childCount)
        {
            ChildCount = _rTransform.childCount;
            
            Realign();
        }
    }

    /// <summary>
    /// Aligns content.
    /// </summary>
    protected IEnumerator AlignContent()
    {
        yield return null;

        _rTransform.anchoredPosition = new Vector2(_rTransform.anchoredPosition.x, 0);
    }
}
