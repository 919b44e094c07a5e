// Stands in for the EZ GUI text field: keeps its text (cut to maxLength) and commits to its commit delegates on Enter.
public class UITextField : ControlBase, IKeyFocusable
{
	public int maxLength;
	public bool commitOnLostFocus;
	public string text = "";
	private EZKeyboardCommitDelegate m_commitDelegate;

	public override string Text
	{
		get { return text; }
		set { text = (maxLength > 0 && value.Length > maxLength) ? value.Substring(0, maxLength) : value; }
	}

	public void AddCommitDelegate(EZKeyboardCommitDelegate del)
	{
		m_commitDelegate += del;
	}

	public void Commit()
	{
		if (m_commitDelegate != null)
		{
			m_commitDelegate(this);
		}
	}
}
