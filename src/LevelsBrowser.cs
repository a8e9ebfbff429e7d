/*
 * Draws the level-select screen as a horizontal carousel of level previews that the player swipes
 * or taps, using the base class's two fading channels. Channel 0 holds the backdrop, logo, upper
 * buttons and carousel; channel 1 shows a loading overlay once a level is chosen. DrawOffset,
 * velocity, midSwipe and the touch fields carry the carousel's motion between frames, and
 * selectedLevelIndex wraps around the preview list.
 */
using UnityEngine;
using System;
using System.Collections;

public class LevelsBrowser : MenuScreenObject
{
	/// <summary>
	/// Horizontal pixel shift of the carousel; 0 centres the selected preview, and half a screen
	/// width is one slot.
	/// </summary>
	public float DrawOffset;
	private float lastX;
	private float firstX;
	private bool wasTouched;
	/// <summary>
	/// Set by a swipe or side tap; while it is true, touches are ignored and the offset keeps
	/// easing until it is under a quarter screen width.
	/// </summary>
	private bool midSwipe;
	
	//textures
	public float GameLogoHeightPerc = 0.385f;
	public float GameLogoStartYPerc = 0.08f;
	
	public Texture2D LoadingText;
	public Texture2D LoadingBG;
	
	float LoadingTextHeightPerc = 0.17f;
	float PreviewWindowHeightPerc = 0.75f;
	float PreviewWindowVPadPerc = -0.07f;
	float BrowsingButtonVPadPerc = 0.185f;
	float StarHeightPerc = 0.08f;
	float StarHorizSpacingPerc = 0.76f;
	float StarStartXPerc = 0.551f;
	float StarStartYPerc = 0.807f;
	
	float HighScoreFontSizePerc = 0.1f;
	float HighScoreTextVPadPerc = 0.007f;
	float HighScoreTextHDistFromCenterPerc= 0f;

	/// <summary>
	/// Set when a level is chosen; makes channel 1 draw the loading overlay.
	/// </summary>
	bool IsWaitingToLoadMap = false;
	public Texture MainMenuButton;
	public Texture2D NextLevelButton;
	public Texture2D PrevLevelButton;
	public Texture2D[] LevelsPreviews;
	public Texture2D LevelLock;
	public int selectedLevelIndex;

	//stars
	public Texture2D PlatStar,  FullStar, HalfStar, EmptyStar;
	public Texture2D LoadingTip;
	
	//levels browsing
	private float velocity = 0;
	
	static float openTime = 0;
	public BitmapFont font;

	public bool unlockAll = false;
	protected override void Initialize()
	{
		selectedLevelIndex = 0;
	}
	
	void DrawLoadingText()
	{
		float height = Screen.height * LoadingTextHeightPerc;
		float width = height * LoadingText.width / LoadingText.height;
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), LoadingBG);
		GUI.DrawTexture(new Rect((Screen.width - width) * 0.98f, (Screen.height - height) * 0.98f, width, height), LoadingText);

		float height2 = Screen.height * LoadingTextHeightPerc * 1.65f;
		float width2 = height2 * LoadingTip.width / LoadingTip.height;
		GUI.DrawTexture(new Rect((Screen.width - width2) * 0.5f, (Screen.height - height2) * 0.5f, width2, height2), LoadingTip);
	}
	
	/// <summary>
	/// Channel 0 is the browser itself; channel 1 only draws the loading overlay, which
	/// ShowLoadingMessage fades in.
	/// </summary>
	protected override void DrawChannel (int index)
	{	
		if(index == 0)
		{
			chickenMenu.DrawFillScreen();
			chickenMenu.DrawGameLogo(GameLogoHeightPerc, GameLogoStartYPerc);
			
			DrawUpperButtons();
			
			DrawLevelBrowsingPanel();
		}
		else if(index == 1)
		{
			if(IsWaitingToLoadMap)
				DrawLoadingText();
		}
	}
	
	/// <summary>
	/// Draws only during Repaint with a font set. The score is raised by font height times 1 + 1.8
	/// × (1 − scaling), so at scaling 0.8 that factor is 1.36.
	/// </summary>
	private void DrawHighScore(int levelIndex, float offset, float scaling)
	{
		if ((Event.current.type != EventType.Repaint) || (font == null))
			return;

		float TextVPad = HighScoreTextVPadPerc * Screen.height;
		float TextHPad = HighScoreTextHDistFromCenterPerc * Screen.width;
		
		float fontSize = HighScoreFontSizePerc * Screen.height;

		//Color the Text
		font.Color = new Color(0.58f, 0.98f, 0.58f, curOpacity[0]);
		
		//Draw the score
		string levelScore = ChickenHighScore.GetInstance().HighScore[levelIndex].ToString();
			
		Vector2 FontSize = font.CalculateSize(levelScore, fontSize);
			
		font.Render(new Vector2(Screen.width*0.5f + TextHPad * scaling + offset, Screen.height - TextVPad - FontSize.y*(1+1.8f*(1-scaling))),levelScore, fontSize*scaling, BitmapFont.TextAnchor.UpperCenter);
	}
	
	/// <summary>
	/// Converts the stored egg count to a star value and passes layout to the shared HUD star
	/// drawer.
	/// </summary>
	private void DrawStars(int levelIndex, float offset, float scaling)
	{
		int stars = ChickenHighScore.GetInstance().EggsEarned[levelIndex];
		float gameStars = ChickenGame.IndexToStars(stars);
		ChickenHud.DrawStars(gameStars, EmptyStar, HalfStar, FullStar, PlatStar, StarStartXPerc, StarStartYPerc, StarHeightPerc, StarHorizSpacingPerc, offset, 0, scaling);
	}
	
	
	private void DrawUpperButtons()
	{
		float height = Screen.height * chickenMenu.TutorialButtonHeightPerc;
		float width = height * MainMenuButton.width / MainMenuButton.height;
		float TutorialButtonVPad= Screen.height * chickenMenu.TutorialButtonVPadPerc;
		float TutorialButtonHPad= Screen.width * chickenMenu.TutorialButtonHPadPerc;
		
		
		GUIStyle Buttonskin= new GUIStyle();
	
		//Tutorial Button
		Buttonskin.normal.background = (Texture2D)chickenMenu.TutorialButton;
		// A tap counts only when channel 0 is fully opaque and more than the fade duration plus
		// half a second has passed since Show.
		if(GUI.Button(new Rect((Screen.width- width-TutorialButtonHPad), TutorialButtonVPad, width, height), "", Buttonskin) && curOpacity[0]==1 && Time.timeSinceLevelLoad - LastShowTime > chickenMenu.FadingDuration+0.5f)
		{
			StartCoroutine("End");
			chickenMenu.ShowTutorialAndReturnBackTo(ChickenMenu.MenuScreen.LevelsBrowser);
		}
		
		Buttonskin.normal.background = (Texture2D)MainMenuButton;
		if(GUI.Button(new Rect((TutorialButtonHPad), TutorialButtonVPad, width, height), "", Buttonskin) && curOpacity[0]==1 && Time.timeSinceLevelLoad - LastShowTime > chickenMenu.FadingDuration+0.5f)
		{
			EscapeBrowser();
		}

		if(Input.GetKeyDown(KeyCode.Escape))
		{
			EscapeBrowser();
		}
	}
	
	/// <summary>
	/// Ignored while the GUI is translucent or the screen has been shown for under a second;
	/// resetting shownTime drops repeated presses within that second.
	/// </summary>
	private void EscapeBrowser()
	{
		if(GUI.color.a < 1 || shownTime < 1)
			return;
		shownTime = 0;
		FlurryBinding.logEvent("Main Menu - Close Level Select");
		PlayerPrefs.SetInt("LevelBrowser", 0);
		chickenMenu.lastScreen = ChickenMenu.MenuScreen.MainMenu;
		StartCoroutine("End");
	}
	
	/// <summary>
	/// All previews share the size computed from the selected preview's aspect ratio.
	/// </summary>
	void DrawLevelBrowsingPanel()
	{	
		float height = Screen.height * PreviewWindowHeightPerc;
		float width = height * LevelsPreviews[selectedLevelIndex].width / LevelsPreviews[selectedLevelIndex].height;
		float PreviewWindowVPad= Screen.height * PreviewWindowVPadPerc;

		int i = 0;
		bool Enabled = false;
		GUIStyle Buttonskin= new GUIStyle();

		float DeltaX = 0;

		DrawOffset += velocity;
		

		//change by touch
		if(Input.touchCount > 0 && !midSwipe)
		{
			float curX = Input.touches[0].position.x;
			
			if(!wasTouched)
			{
				wasTouched = true;
				lastX = curX;
			}
			
			DeltaX = curX - lastX;
			// A drag of more than 10% of screen width in one frame, either way, counts as a swipe.
			if(Mathf.Abs(DeltaX) > Screen.width*0.1)
			{
				// The offset jumps half a screen against the drag, and the index steps by the new
				// offset's sign. Example on a 1000 px screen: a 150 px rightward drag takes the
				// offset from 0 to −500, so the index drops by one, and an index of 0 wraps to the
				// last preview.
				midSwipe = true;
				DrawOffset += -Mathf.Sign(DeltaX) * Screen.width*0.5f;
				selectedLevelIndex = (int)(selectedLevelIndex + Mathf.Sign(DrawOffset));
				if(selectedLevelIndex < 0)
					selectedLevelIndex += LevelsPreviews.Length;
				selectedLevelIndex %= LevelsPreviews.Length;
			}
			else
			{
				// A slow drag adds momentum instead. Each time the offset passes a quarter screen,
				// it is pulled back by half a screen and the index is stepped: on a 1000 px
				// screen, 300 becomes −200 and the index drops by one.
				velocity += DeltaX/10f;
				while(Mathf.Abs(DrawOffset) > Screen.width*0.25f)
				{
					DrawOffset += Mathf.Sign(-DrawOffset) * Screen.width*0.5f;
					selectedLevelIndex = (int)(selectedLevelIndex + Mathf.Sign(DrawOffset));
					if(selectedLevelIndex < 0)
						selectedLevelIndex += LevelsPreviews.Length;
					selectedLevelIndex %= LevelsPreviews.Length;
				}
			}
			lastX = curX;
		}
		else
		{
			wasTouched = false;
			
			//slide in animation
			if(Mathf.Abs(DrawOffset) > 0 && velocity < 1)
			{
				DrawOffset = Mathf.Lerp(DrawOffset, 0, Time.deltaTime*2);
				if(Mathf.Abs(DrawOffset) < Screen.width*0.25f)
				{
					midSwipe = false;
				}
				if(Mathf.Abs(DrawOffset) < 1)
				{
					DrawOffset = 0;
				}
			}
		}

		velocity = Mathf.Lerp(velocity, 0, Time.deltaTime*2);
		

		//draw preview, show extra 2 above and below for smooth effects

		int Half = 3;
		float scaling = 0;
		float relativeX = 0;
		// Draws two slots more than there are previews. Slot Half (3) lands at the screen centre,
		// and slot 0 sits a full screen width to the left, off screen.
		for(i = 0 ; i < LevelsPreviews.Length+2; ++i)
		{
			// Adding the count before the modulo keeps negative ids in range: with 5 previews and
			// selection 0, slot 0 gives −3, then 2.
			int curId = selectedLevelIndex-Half+i;
			if(curId < LevelsPreviews.Length)
				curId += LevelsPreviews.Length;
			curId %= LevelsPreviews.Length;
			Enabled = IsLevelEnabled(curId);

			if(unlockAll)
				Enabled = true;
			
			relativeX = Screen.width*(i*0.5f-1)+DrawOffset;
			// Scale is 1 at the centre and drops by 0.4 per screen width of distance, so a
			// neighbour half a screen away draws at 0.8.
			scaling = 1 - Mathf.Abs(relativeX - Screen.width*0.5f)/Screen.width*0.4f;
			
			Buttonskin.normal.background = LevelsPreviews[curId];
			
			// A tap counts only if the finger moved under 1 px this frame. A side preview becomes
			// the selection and starts half a screen off centre on its side, then eases in. The
			// centre preview opens only when its offset is under 5 px and it is not the last
			// preview.
			if(GUI.Button(new Rect(relativeX-width*0.5f*scaling, Screen.height - height*(0.5f+0.5f*scaling) - PreviewWindowVPad, width*scaling, height*scaling), "", Buttonskin) && curOpacity[0] == 1 && Mathf.Abs(DeltaX) < 1)
			{
				if(i < Half)
				{
					midSwipe = true;
					DrawOffset = -Screen.width*0.5f;
					selectedLevelIndex = curId;
				}
				else if(i > Half)
				{
					midSwipe = true;
					DrawOffset = Screen.width*0.5f;
					selectedLevelIndex = curId;
				}
				else if(Mathf.Abs(DrawOffset) < 5)
				{
					DrawOffset = 0;
					if(curId < LevelsPreviews.Length - 1)
						OnLevelPreviewClicked();
				}
			}

			// The last preview gets no lock, score or stars; every other preview except level 0
			// shows a lock unless unlockAll is set.
			if(curId < LevelsPreviews.Length - 1)
			{
				//draw high score
				if(!Enabled)
				{
					Buttonskin.normal.background = LevelLock;
					GUI.Button(new Rect(relativeX-width*0.5f*scaling*0.5f, Screen.height - height*(0.5f+0.24f*scaling) - PreviewWindowVPad, width*scaling*0.5f, height*scaling*0.5f), "", Buttonskin);
				}
				
				DrawHighScore(curId, DrawOffset - height*0.05f + Screen.width * (i*0.5f-1.5f), scaling);
				
				//star
				DrawStars(curId, DrawOffset + height*0.09f + Screen.width * (i*0.5f-1.5f), scaling);
			}
		}
	}
	
	bool IsSelectedLevelEnabled()
	{
		return selectedLevelIndex==0 || ChickenHighScore.GetInstance().CompletedLevel[selectedLevelIndex-1];
	}
	
	bool IsLevelEnabled(int index)
	{
		return index == 0;
	}
	
	/// <summary>
	/// Any level other than 0 shows a native alert and returns. Level 0 fades channel 0 out and
	/// starts the loading sequence.
	/// </summary>
	void OnLevelPreviewClicked()
	{
		if(selectedLevelIndex!=0)
		{
		
			Debug.Log("Show more levels message");
			EtceteraAndroid.showAlert ("More Levels!", "There are more chickens to save! To access more levels, check out the Full Version! More levels coming every month!", "Full version!", "Maybe later");

			return;
		}
		
		IsWaitingToLoadMap = true;
		StartCoroutine("FadeOut", 0);
		StartCoroutine("ShowLoadingMessage");
	}
	
	/// <summary>
	/// Waits for the overlay fade-in, pauses audio, logs an analytics event with the level index
	/// and requests a full-screen ad. It then waits 3 seconds and loads scene level index + 3.
	/// </summary>
	IEnumerator ShowLoadingMessage()
	{
		yield return StartCoroutine("FadeIn", 1);
		
		AudioListener.pause = true;
		
		System.Collections.Generic.Dictionary<string, string> parameters = new System.Collections.Generic.Dictionary<string, string>();
		parameters.Add("Level", selectedLevelIndex.ToString());
		FlurryBinding.logEventWithParameters("Play Level", parameters, false);
		
		// Request Ad
		MobclixAndroid.requestAndDisplayFullScreenAd();
		
		yield return new WaitForSeconds(3);
		
		Application.LoadLevel(selectedLevelIndex+3);
	}
}
