/*
 * Base for button visual effects: a serialized on/off flag whose setter raises a boolean
 * UnityEvent, which subclasses listen to in order to react. ButtonElementFader is one such
 * subclass: each time the flag turns on, it fades a graphic in, holds it, then fades it out.
 */
using UnityEngine;
using UnityEngine.Events;

public class ButtonElementAnimation : MonoBehaviour
{
	[SerializeField]
	private bool _enabled = false;
	
	public UnityEventBoolean OnStateChangedEvent = new UnityEventBoolean();

	public bool Enabled
	{
		get { return _enabled; }
		set
		{
			// Assigning the current value does nothing, so listeners fire once per real change.
			if (_enabled != value)
			{
				_enabled = value;
				
				if(OnStateChangedEvent != null)
					OnStateChangedEvent.Invoke(value);
			}
		}
	}
}


public class UnityEventBoolean : UnityEvent<bool>
{
}

public class ButtonElementFader : ButtonElementAnimation
{
	public UnityEngine.UI.MaskableGraphic Graphic;

	public float FadeInDuration = 0.2f;
	public float FadeOutDuration = 0.4f;
	
	private void OnEnable()
	{
		OnStateChangedEvent.AddListener(OnStateChanged);
	}

	private void OnDisable()
	{
		OnStateChangedEvent.RemoveListener(OnStateChanged);
	}

	private void Awake()
	{
		// Starts hidden at alpha 0, whatever Enabled value the scene loaded.
		OnStateChanged(false);
	}
	
	private void OnStateChanged(bool state)
	{
		// Cancels any fade in progress, so each new state starts its sequence from the beginning.
		StopAllCoroutines();
		if (state){
			StartCoroutine(Fade());
		}else{
			SetAlpha(0);
		}
	}


	private System.Collections.IEnumerator Fade()
	{
		// time counts down from the duration, so time/duration goes from 1 to 0 and Lerp(1,0,t)
		// raises alpha from 0 to 1; Lerp clamps t, so a last step past zero still lands on exactly
		// 1.
		float time = FadeInDuration;
		while(time > 0)
		{
			time = time - Time.deltaTime;
			SetAlpha(Mathf.Lerp(1, 0, time/FadeInDuration));
			yield return null;
		}
		yield return new WaitForSeconds(1);
		time = FadeOutDuration;
		while (time > 0)
		{
			time = time - Time.deltaTime;
			SetAlpha(Mathf.Lerp(0, 1, time / FadeOutDuration));
			yield return null;
		}
	}

	private void SetAlpha(float a)
	{
		Color color = Graphic.color;
		color.a = a;
		Graphic.color = color;
	}
}
