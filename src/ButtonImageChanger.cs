/*
 * Cross-fades two graphics. The state handler only records a target of 1 or 0, and Update eases
 * StateLerp toward it each frame, giving the enabled graphic that alpha and the disabled graphic
 * its complement.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonImageChanger : ButtonElementAnimation
{
	public MaskableGraphic GraphicEnabled;
	public MaskableGraphic GraphicDisabled;

	public float Speed;
	
	public float TargetValue;
	private float targetValue;
	
	public float StateLerp = 1;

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
		OnStateChanged(false);
	}

	private void Update()
	{
		if(GraphicEnabled.color.a == targetValue)
			return; 

		// Each frame closes a Speed*deltaTime fraction of the remaining gap, so the fade slows as
		// it nears the target.
		StateLerp = Mathf.Lerp(StateLerp, targetValue, Speed * Time.deltaTime);
        
		ChangeAlpha(GraphicEnabled, StateLerp);
		ChangeAlpha(GraphicDisabled, 1 - StateLerp);
	}
	

	private void OnStateChanged(bool state)
	{
		targetValue = GetTargetValue();
	}

	private float GetTargetValue()
	{
		return Enabled ? 1 : 0;
	}


	private void ChangeAlpha(MaskableGraphic graphic, float alpha)
	{
		Color color = graphic.color;
		color.a = alpha;
		graphic.color = color;
	}
}
