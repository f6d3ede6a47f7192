// Stand-in for the analytics plug-in. Not the analytics service: it sends nothing.
public class GoogleAnalyticsV4
{
	public static GoogleAnalyticsV4 instance = new GoogleAnalyticsV4();

	public void StartSession()
	{
	}

	public void DispatchHits()
	{
	}

	public void LogScreen(string title)
	{
	}

	public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
	{
	}
}
