// Stand-in for the Mobclix ads plug-in (Android): prints that an ad was asked for; no ad is shown.
using UnityEngine;

public static class MobclixAndroid
{
	public static void requestAndDisplayFullScreenAd() { EngineHost.Print("[Mobclix] full-screen ad requested"); }
}
