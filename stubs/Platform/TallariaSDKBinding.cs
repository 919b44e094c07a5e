// Stands in for the native SDK binding that opens the app store page: records each request, does nothing else.
using System.Collections.Generic;

public class TallariaSDKBinding
{
	public static List<string> OpenedAppStorePages = new List<string>();

	public static void OpenAppStorePage(string sAppId)
	{
		OpenedAppStorePages.Add(sAppId);
	}
}
