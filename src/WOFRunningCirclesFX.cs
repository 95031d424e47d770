/*
 * Builds a ring of circle sprites at Awake and changes their transparency every frame so bright
 * bands seem to run around the ring. Each circle starts at a different point on an alpha ramp, and
 * all circles then fall at the same rate. A circle's alpha wraps from -1 back up to 1, and a
 * circle grows as it fades.
 */
using UnityEngine;

public class WOFRunningCirclesFX : MonoBehaviour 
{
    public GameObject Prefab;

    public Transform Parent;

    public SpriteRenderer[] Circles;
    public Transform[] CirclesT;

    public float Radius = 5.75f;
    public float AngleStep = 8;

    private int halfAmount;

    private void Awake()
    {
        InitializeCircles();
    }

    private void InitializeCircles()
    {
        // With AngleStep 8 this makes 45 circles, halfAmount 22 and colorFadeStep 1/22.
        int circleCount = (int)(360 / AngleStep);

        halfAmount = circleCount / 2;

        Circles = new SpriteRenderer[circleCount];
        CirclesT = new Transform[circleCount];

        float angle = 0;
        float alpha = 1;

        float colorFadeStep = 1 / (float)halfAmount;

        for (int i = 0; i < circleCount; i++)
        {
            GameObject circle = Instantiate(Prefab);
            circle.name = i.ToString();
            Transform circleTransform = circle.GetComponent<Transform>();
            circleTransform.SetParent(Parent);
            circleTransform.localScale = Vector3.one;
            circleTransform.localPosition = new Vector3(Radius * Mathf.Cos(angle * Mathf.Deg2Rad), Radius * Mathf.Sin(angle * Mathf.Deg2Rad), 0);

            angle += AngleStep;

            SpriteRenderer circleRenderer = circle.GetComponent<SpriteRenderer>();
            Circles[i] = circleRenderer;
            CirclesT[i] = circleRenderer.transform;

            Color color = circleRenderer.color;
            color.a = alpha;
            circleRenderer.color = color;

            // Alpha falls by 2/22 per circle, so it drops from 1 to about -0.91 by circle 21 and
            // then restarts near 1, which gives two bright-to-dark ramps.
            if (halfAmount == i + 1)
            {
                alpha = 1;
            }

            alpha -= colorFadeStep * 2;
        }
    }

    private void Update()
    {
        for (int i = 0; i < Circles.Length; i++)
        {
            SpriteRenderer circleRenderer = Circles[i];

            Color color = circleRenderer.color;
            color.a -= Time.deltaTime;

            // Alpha cycles through -1..1 every 2 seconds, and the circle is invisible while alpha
            // is below zero.
            if (color.a <= -1)
            {
                color.a += 2;
            }

            circleRenderer.color = color;

            if (color.a > 0)
            {
                // Scale goes from 1 at alpha 1 to 1.5 as alpha nears 0, and circles with negative
                // alpha keep their last scale.
                float targetScale = 1 + (1 - color.a) / 2;

                CirclesT[i].localScale = new Vector3(targetScale, targetScale, 1);
            }
        }
    }
}
