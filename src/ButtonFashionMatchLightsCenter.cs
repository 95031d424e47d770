/*
 * While Enabled, every light's alpha follows a repeating ramp over CycleLength, phase-shifted by
 * its index so the lights brighten one after another.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ButtonFashionMatchLightsCenter : ButtonElementAnimation
{
	public List<Image> Lights;
	public float CycleLength;
	public float Divisions;

	public float MinAlpha;

	private void Awake()
	{
		// Overrides any inspector value, so each light's phase offset is its share of the cycle.
		Divisions = Lights.Count;
	}

	private void Update()
	{
		if(!Enabled)
			return; 
		
		for (int i = 0; i < Lights.Count; i++)
		{
			Color colorLight = Lights[i].color;
			colorLight.a = AlphaFromTime(Time.time, i);
			Lights[i].color = colorLight;
		}
	}

	private float AlphaFromTime(float time, float index)
	{
		// Example: 4 lights, CycleLength 2, time 0.5, index 1: (0.5 + 0.5) % 2 = 1, so alpha is
		// halfway from MinAlpha to 1; at the wrap it drops back to MinAlpha.
		time = (time + CycleLength * (index / Divisions)) % CycleLength;
		return Mathf.Lerp(MinAlpha, 1f, time/CycleLength);
	}

}
