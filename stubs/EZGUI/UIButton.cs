// Stands in for the EZ GUI buttons (UIButton, UIActionBtn, UIScrollKnob): a pointer event moves the state, a DISABLED button ignores input.
public class UIButton : ControlBase
{
	public enum CONTROL_STATE { NORMAL, OVER, ACTIVE, DISABLED }

	private CONTROL_STATE m_state = CONTROL_STATE.NORMAL;

	public CONTROL_STATE controlState
	{
		get { return m_state; }
	}

	public void SetControlState(CONTROL_STATE s)
	{
		m_state = s;
	}

	public override void OnInput(ref POINTER_INFO ptr)
	{
		if (m_state == CONTROL_STATE.DISABLED)
		{
			return;
		}
		switch (ptr.evt)
		{
			case POINTER_INFO.INPUT_EVENT.PRESS:
			case POINTER_INFO.INPUT_EVENT.DRAG:
				m_state = CONTROL_STATE.ACTIVE;
				break;
			case POINTER_INFO.INPUT_EVENT.MOVE:
				m_state = CONTROL_STATE.OVER;
				break;
			case POINTER_INFO.INPUT_EVENT.RELEASE:
			case POINTER_INFO.INPUT_EVENT.TAP:
			case POINTER_INFO.INPUT_EVENT.MOVE_OFF:
			case POINTER_INFO.INPUT_EVENT.RELEASE_OFF:
				m_state = CONTROL_STATE.NORMAL;
				break;
		}
		base.OnInput(ref ptr);
	}
}

public class UIActionBtn : UIButton
{
}

public class UIScrollKnob : UIButton
{
}
