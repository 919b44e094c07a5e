// Stands in for the EZ GUI control base: data, label, value-changed delegate invoked by OnInput on the whenToInvoke event.
public abstract class ControlBase : SpriteRoot, IUIObject
{
	public object data;
	public bool controlIsEnabled = true;
	public POINTER_INFO.INPUT_EVENT whenToInvoke = POINTER_INFO.INPUT_EVENT.TAP;
	protected EZValueChangedDelegate changeDelegate;

	public SpriteText spriteText
	{
		get { return GetComponentInChildren<SpriteText>(); }
	}

	public virtual string Text
	{
		get { return spriteText != null ? spriteText.Text : null; }
		set { if (spriteText != null) spriteText.Text = value; }
	}

	public void SetValueChangedDelegate(EZValueChangedDelegate del)
	{
		changeDelegate = del;
	}

	public virtual void OnInput(ref POINTER_INFO ptr)
	{
		if (controlIsEnabled && ptr.evt == whenToInvoke && changeDelegate != null)
		{
			changeDelegate(this);
		}
	}
}
