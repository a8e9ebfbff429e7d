// Stand-in for the Tapjoy offers plug-in (Android): prints its start-up instead of connecting.
using UnityEngine;

public static class TapjoyAndroid
{
	public static void init(string appId, string secretKey, bool flag) { EngineHost.Print("[Tapjoy] init app " + appId + (flag ? " (flag on)" : "")); }
}
