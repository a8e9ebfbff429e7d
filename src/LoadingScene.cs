/*
 * Shows a loading backdrop that fades in over about 0.3 seconds, then loads the menu scene. At
 * start it counts launches in preferences and clears the bomb-indicator setting on the first
 * launch or when reset is set.
 */
using UnityEngine;

public class LoadingScene : MonoBehaviour 
{
	public Texture2D LoadingBG;
	public Texture2D LoadingText;
	public Texture2D LoadingTip;
	float LoadingTextHeightPerc = 0.17f;
	
	public string moviePath;

	private float loadingAlpha = 0f;
	public bool reset = false;
	void Start () 
	{
		loadingAlpha = 0;
		
		if((PlayerPrefs.GetInt("Launches")==0) || reset)
    		PlayerPrefs.SetInt("BombIndicators",0);

		PlayerPrefs.SetInt("Launches", (PlayerPrefs.GetInt("Launches") + 1));
	}
	// Update is called once per frame
	void Update () 
	{
		if(loadingAlpha >= 1)
		{
			Application.LoadLevel("ChickenMenuScene");
		}
		// Alpha gains 3.33 per second, so it reaches 1 after roughly 0.3 s; the scene loads on the
		// first Update after that.
		loadingAlpha += Time.deltaTime*3.33f;
		
	}
	void OnGUI() 
	{
		DrawLoadingText();
	}

	// Draws the loading text on the screen.
	void DrawLoadingText() 
	{	
		float height = Screen.height * LoadingTextHeightPerc;
		float width = height * LoadingText.width / LoadingText.height;
		
		Color prevGuiColor = GUI.color;
		Color curColor = prevGuiColor;
		curColor.a = loadingAlpha;
		GUI.color = curColor;
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), LoadingBG);
		GUI.DrawTexture(new Rect((Screen.width - width) * 0.98f, (Screen.height - height) * 0.98f, width, height), LoadingText);
		GUI.color = prevGuiColor;
	}
}
