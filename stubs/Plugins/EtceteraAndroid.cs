// Stand-in for the Etcetera plug-in (Android native alerts and web views): prints the alert or
// the address. No button is ever pressed, so nothing is bought and no locked level opens.
using UnityEngine;

public static class EtceteraAndroid
{
	public static void showAlert(string title, string message, string positiveButton, string negativeButton)
	{
		EngineHost.Print("[Etcetera] alert: " + title + " - " + message + " [" + positiveButton + "] [" + negativeButton + "]");
	}

	public static void showWebView(string title, string url) { EngineHost.Print("[Etcetera] web view: " + title + " " + url); }
}
