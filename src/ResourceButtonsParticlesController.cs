/*
 * Every Interval seconds, turns on emission for one randomly chosen particle system and turns it
 * off for all the others. Awake turns every emitter off and sets TimePassed to Interval, so the
 * first pick happens on the first Update. The same index can be drawn twice in a row.
 */
using UnityEngine;

public class ResourceButtonsParticlesController : MonoBehaviour
{
    public ParticleSystem[] Particles;
    public float Interval;

    public int ParticleIndex;
    public float TimePassed;

    void Awake()
    {
        for (int i = 0; i < Particles.Length; i++)
        {
            var particleEmission = Particles[i].emission;
            particleEmission.enabled = false;
        }

        TimePassed = Interval;
    }

    void Update()
    {
        TimePassed += Time.deltaTime;

        if (TimePassed >= Interval)
        {
            // Subtracting Interval, instead of resetting to zero, carries over the overshoot and
            // keeps the switching cadence steady.
            TimePassed -= Interval;

            // The integer Random.Range excludes its maximum, so the index always lies between 0
            // and Length-1.
            ParticleIndex = UnityEngine.Random.Range(0, Particles.Length);
            for (int i = 0; i < Particles.Length; i++)
            {
                var particleEmission = Particles[i].emission;
                particleEmission.enabled = (i == ParticleIndex) ? true : false;
            }
        }
    }
}
