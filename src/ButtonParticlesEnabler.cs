/*
 * Turning the state on enables emission and starts playback; turning it off disables emission and
 * clears the particles already alive.
 */
using UnityEngine;

public class ButtonParticlesEnabler : ButtonElementAnimation
{
	public ParticleSystem Particles;
	private ParticleSystem.EmissionModule Emission;
	private void Awake()
	{
		// Cached module struct; setting its enabled property still writes through to the particle
		// system.
		Emission = Particles.emission;
		OnStateChanged(false);
	}

	private void OnEnable()
	{
		OnStateChangedEvent.AddListener(OnStateChanged);
	}

	private void OnDisable()
	{
		OnStateChangedEvent.RemoveListener(OnStateChanged);
	}

	private void OnStateChanged(bool state)
	{
		Emission.enabled = state;
		if(state)
			Particles.Play();
		else
			Particles.SetParticles(null, 0); 
	}
}
