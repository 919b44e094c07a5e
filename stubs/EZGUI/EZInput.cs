// Stands in for the EZ GUI UI toolkit's input types: control interfaces, delegates and the pointer event.
using UnityEngine;

public interface IUIObject
{
	GameObject gameObject { get; }
}

public interface IKeyFocusable
{
}

public delegate void EZValueChangedDelegate(IUIObject obj);

public delegate void EZKeyboardCommitDelegate(IKeyFocusable control);

public struct POINTER_INFO
{
	public enum INPUT_EVENT { NO_CHANGE, PRESS, DOUBLE_PRESS, DRAG, MOVE, RELEASE, TAP, MOVE_OFF, RELEASE_OFF }

	public INPUT_EVENT evt;
}
