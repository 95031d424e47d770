/*
 * Fades each dot continuously, staggered by its index, so the loading indicator looks like a
 * moving pulse.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Common
{
    public class LoadingDots : MonoBehaviour
    {
        public GameObject LoadingIndicator;
        public Image[] Dots;

        public void Start()
        {
            for (var i = 0; i < Dots.Length; i++)
            {
                var tmpColor = Dots[i].color;
                // With four dots the starting alphas are 1, 0.75, 0.5 and 0.25.
                tmpColor.a = 1f - (float) i/Dots.Length;
                Dots[i].color = tmpColor;
            }
        }

        private void Update()
        {
            foreach (var dot in Dots)
            {
                var tmpColor = dot.color;
                // Alpha falls by 0.5 per second and wraps up by 1 at zero, so each dot cycles
                // every two seconds.
                tmpColor.a -= Time.deltaTime*0.5f;
                if (tmpColor.a <= 0f)
                    tmpColor.a += 1.0f;
                dot.color = tmpColor;
            }
        }
    }
}
