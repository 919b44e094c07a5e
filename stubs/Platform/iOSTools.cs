// Stands in for the native iOS tools plug-in (activity indicator): records each request, does nothing else.
using System.Collections.Generic;

public class iOSTools
{
	public static List<bool> ActivityIndicatorRequests = new List<bool>();

	public static void ShowActivityIndicator(bool bShow)
	{
		ActivityIndicatorRequests.Add(bShow);
	}
}
