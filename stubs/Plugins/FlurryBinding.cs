// Stand-in for the Flurry analytics plug-in's binding: prints each session start and event (with
// its parameters) instead of sending it. Written from the callers in src/.
using System.Collections.Generic;
using UnityEngine;

public static class FlurryBinding
{
	public static void startSession(string apiKey) { EngineHost.Print("[Flurry] session started (key " + apiKey + ")"); }

	public static void logEvent(string eventName) { EngineHost.Print("[Flurry] " + eventName); }

	public static void logEventWithParameters(string eventName, Dictionary<string, string> parameters, bool isTimed)
	{
		List<string> parts = new List<string>();
		if (parameters != null) foreach (KeyValuePair<string, string> p in parameters) parts.Add(p.Key + "=" + p.Value);
		EngineHost.Print("[Flurry] " + eventName + " {" + string.Join(", ", parts) + "}" + (isTimed ? " (timed)" : ""));
	}
}
