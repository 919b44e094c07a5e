// Stands in for the EZ GUI UI manager: one instance; the keys typed (Input.inputString) go to the focused text field, Enter commits it.
using UnityEngine;

public class UIManager : MonoBehaviour
{
	private static UIManager s_instance;

	public IKeyFocusable FocusObject;

	public static UIManager instance
	{
		get
		{
			if (s_instance == null)
			{
				UIManager[] found = FindObjectsOfType(typeof(UIManager)) as UIManager[];
				s_instance = found.Length > 0 ? found[0] : new GameObject("UIManager").AddComponent<UIManager>();
			}
			return s_instance;
		}
	}

	void Update()
	{
		UITextField field = FocusObject as UITextField;
		if (field == null)
		{
			return;
		}
		foreach (char c in Input.inputString)
		{
			if (c == '\n' || c == '\r')
			{
				field.Commit();
			}
			else if (c == '\b')
			{
				if (field.text.Length > 0)
				{
					field.Text = field.text.Substring(0, field.text.Length - 1);
				}
			}
			else
			{
				field.Text = field.text + c;
			}
		}
	}
}
