// Stand-in for the Flurry analytics plug-in's FlurryAgent: an analytics service, not rebuilt; prints each event.
using System;
using System.Collections.Generic;
using System.Linq;

public class FlurryAgent
{
	public static readonly FlurryAgent Instance = new FlurryAgent();

	public void logEvent(string eventName)
	{
		Console.WriteLine("Flurry event " + eventName);
	}

	public void logEvent(string eventName, Dictionary<string, string> parameters)
	{
		Console.WriteLine("Flurry event " + eventName + " " + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)));
	}
}
