/*
 * Animates a row of loading dots. Awake staggers their opacity: with four dots, the alphas are 1,
 * 0.75, 0.5 and 0.25. Update lowers every alpha by the frame time and adds 1 when it reaches zero.
 * Each dot therefore fades over about one second, and the fade appears to travel along the row.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Ralleno.Scenes.Login
{
    public class Indicator : MonoBehaviour
    {
        public Image[] Dots;
        public float Alpha;
        public float Max;
        public float Min;

        void Awake()
        {
            for (int i = 0; i < Dots.Length; i++)
            {
                Color color = Dots[i].color;
                color.a = 1f - (float)i / Dots.Length;
                Dots[i].color = color;
            }
        }

        void Update()
        {
            foreach (var dot in Dots)
            {
                var color = dot.color;
                color.a -= Time.deltaTime;
                if (color.a <= 0)
                {
                    color.a += 1;
                }
                dot.color = color;
            }
        }        
    }
}
