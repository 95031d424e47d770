/*
 * Holds a reward's icon and lights. Its object is destroyed when AnimationComplete is called, and
 * HideLights fades the lights image out.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class WOFRewardView : MonoBehaviour
{
    public Image ItemIcon;
    public Image Lights;

    public void AnimationComplete()
    {
        Destroy(gameObject);
    }

    public void HideLights()
    {
        StartCoroutine(HideLightsCoroutine());
    }

    private IEnumerator HideLightsCoroutine()
    {
        float alpha = 1;

        while (alpha > 0)
        {
            // Alpha falls by 5 per second, so the lights fade from 1 to 0 in about 0.2 seconds.
            alpha -= Time.deltaTime * 5;
            alpha = Mathf.Clamp(alpha, 0, 1);

            var color = Lights.color;
            color.a = alpha;
            Lights.color = color;

            yield return null;
        }
    }
}
