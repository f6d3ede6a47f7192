// Stand-in for the analytics plug-in. Not the analytics service: it records the hits of the run.
using System.Collections.Generic;

public class GoogleAnalyticsV4
{
	public static GoogleAnalyticsV4 instance = new GoogleAnalyticsV4();
	public List<string> hits = new List<string>();

	public void StartSession()
	{
		hits.Add("session");
	}

	public void DispatchHits()
	{
	}

	public void LogScreen(string title)
	{
		hits.Add("screen " + title);
	}

	public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
	{
		hits.Add("event " + eventCategory + "/" + eventAction + "/" + eventLabel);
	}
}
