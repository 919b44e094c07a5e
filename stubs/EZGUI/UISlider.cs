// Stands in for the EZ GUI slider: Value (0..1) calls the value-changed delegate; the knob is a child UIScrollKnob.
using UnityEngine;

public class UISlider : ControlBase
{
	private float m_fValue;

	public float Value
	{
		get { return m_fValue; }
		set
		{
			m_fValue = Mathf.Clamp01(value);
			if (changeDelegate != null)
			{
				changeDelegate(this);
			}
		}
	}

	public UIScrollKnob GetKnob()
	{
		return GetComponentInChildren<UIScrollKnob>();
	}
}
