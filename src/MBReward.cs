/*
 * Holds the image that shows a prize sprite, keeping its aspect ratio.
 */
using UnityEngine;
using UnityEngine.UI;

public class MBReward : MonoBehaviour
{
    public Image Image;

    public void ApplyRewardSprite(Sprite sprite)
    {
        Image.sprite = sprite;
        Image.preserveAspect = true;
    }

    
}
