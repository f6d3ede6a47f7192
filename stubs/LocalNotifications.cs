// Stand-in for the device's local notifications. Not a device: it prints what it is asked.
using System;
using UnityEngine;

public static class LocalNotifications
{
	public static void Schedule(int id, TimeSpan delay, string title, string message)
	{
		EngineHost.Print("[notification] scheduled " + id + " in " + delay.TotalHours + " h: " + title + " - " + message);
	}

	public static void Cancel(int id)
	{
		EngineHost.Print("[notification] cancelled " + id);
	}
}
