/*
 * Shows full-screen tutorial images one at a time. A click moves to the next image. A click on the
 * last image, or Escape, ends the screen. Input is taken only when channel 0 is fully opaque and
 * more than FadingDuration + 0.5 seconds have passed since the last show.
 */
using UnityEngine;

public class Tutorial : MenuScreenObject
{
	public Texture[] TutorialImages;
	public int curImage;
	
	protected override void Update()
	{
		 base.Update();
		
		// When the player has done that
		if (Input.GetMouseButtonDown (0) && curOpacity[0] == 1.0f && Time.timeSinceLevelLoad - LastShowTime > chickenMenu.FadingDuration + 0.5f)
		{
			if(curImage == TutorialImages.Length - 1)
			{
				StartCoroutine("End");
				chickenMenu.OnScreenEnd();
			}
			else
			{
				// Resetting LastShowTime makes the same delay apply before the next image can be
				// skipped.
				LastShowTime = Time.timeSinceLevelLoad;
				curImage += 1;
			}
		}
		
		if(Input.GetKeyDown(KeyCode.Escape) && curOpacity[0] == 1.0f && Time.timeSinceLevelLoad - LastShowTime > chickenMenu.FadingDuration + 0.5f)
		{
			StartCoroutine("End");
			chickenMenu.OnScreenEnd();
		}
	}
	
	protected override void OnFadingOutComplete()
	{
		base.OnFadingOutComplete();
		
		// Fading out rewinds the screen to the first image for the next showing.
		curImage = 0;
	}
	
	protected override void DrawChannel (int index)
	{
		if (index == 0)
		{  
			GUI.DrawTexture (new Rect (0, 0, Screen.width, Screen.height), TutorialImages[curImage]);
		}
	}
}
