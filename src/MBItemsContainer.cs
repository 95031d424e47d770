/*
 * Shows a fixed number of collection item cells, each an image under ImagesContainer named
 * "image_" plus its index and a light under LightsContainer named "light_" plus the same index.
 * Start dims every cell at once. Other code then sets cell sprites and moves cells between lit and
 * dimmed by fading both the image and its light together.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MBItemsContainer : MonoBehaviour
{
    public Transform ImagesContainer;
    public Transform LightsContainer;

    public List<Image> Images;


    void Start()
    {
        // Dimming with no animation gives every cell a duration of zero, so the grid starts at 0.3
        // alpha at once rather than fading in.
        for(int i=0;i<MBConstants.COLLECTION_ITEMS_COUNT;i++)
        {
            SetItemHighlighted(false, i, false);
        }
    }

    public void DrawSpriteAtIndex(Sprite sprite, int index)
    {
        Image img = ImageWithIndex(index);
        if(img==null)
            return;

        img.preserveAspect = true;
        img.sprite = sprite;
    }

    /// <summary>
    /// Find returns null for a missing child, so .gameObject throws; the catch turns that into a
    /// null result, which DrawSpriteAtIndex treats as nothing to draw.
    /// </summary>
    Image ImageWithIndex(int index)
    {
        try
        {
            GameObject go = ImagesContainer.Find("image_"+index).gameObject;
            return go.GetComponent<Image>();
        }
        catch(Exception)
        {

        }

        return null;
    }

    /// <summary>
    /// Unlike ImageWithIndex, an index with no matching child throws here.
    /// </summary>
    public GameObject GetCellGameObject(int index)
    {
        return ImagesContainer.Find("image_" + index).gameObject;
    }

    public void SetItemHighlighted(bool highlighted, int index, bool animated)
    {
        // For example, highlighted and animated gives alpha 1 over 0.5 s; not highlighted and not
        // animated sets 0.3 at once.
        float alpha = highlighted ? 1f : 0.3f;
        float duration = animated ? 0.5f : 0f;

        GameObject img = ImagesContainer.Find("image_" + index).gameObject;
        GameObject light = LightsContainer.Find("light_" + index).gameObject;

        img.GetComponent<Image>().CrossFadeAlpha(alpha, duration, false);
        light.GetComponent<Image>().CrossFadeAlpha(alpha, duration, false);
    }


}
