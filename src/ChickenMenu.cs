/*
 * Runs the main menu. OnGUI draws the logo, the top-right social and store buttons and a bottom
 * bar of Play, Leaderboard and Credits buttons, all tinted by curMenuOpacity, and draws nothing
 * once curScreen leaves MainMenu. A button acts only when that opacity is exactly 1, and the
 * bottom bar also waits until FadingDuration plus half a second has passed since LastShowTime.
 * Opening another screen shows its MenuScreenObject and fades the menu out before curScreen
 * changes; OnScreenEnd restores lastScreen and fades back in. Update keeps the display in a
 * landscape orientation and advances the pending OpenFeint login.
 */
using UnityEngine;
using System.Collections;

public class ChickenMenu : MonoBehaviour {
    public enum MenuScreen {
        MainMenu = 0,
        Tutorial = 1,
        LevelsBrowser = 2,
        Credits = 3,
    }

    public Texture2D WhiteTexture;
    public Texture2D MoreGamesButton;
    public Texture2D fullGamesButton;
    private float loadingAlpha = 0f;
    
    /// <summary>
    /// Raises curMenuOpacity linearly from 0 to 1 over FadingDuration seconds of level time,
    /// clamping at 1. loadingAlpha is set from the previous pass's opacity, so it trails by one
    /// step: with a duration of 1 and 0.25 s elapsed, opacity becomes 0.25 and the next pass sets
    /// loadingAlpha to 0.75. It ends at 0 once the loop exits.
    /// </summary>
    IEnumerator FadeIn()
    {
        float startTime = Time.timeSinceLevelLoad;
        while (curMenuOpacity < 1f)
        {
            loadingAlpha = 1f - curMenuOpacity;

            float t = (Time.timeSinceLevelLoad - startTime) / FadingDuration;
            curMenuOpacity = t;
            if (curMenuOpacity > 1f) { curMenuOpacity = 1f; }
            
            yield return new WaitForSeconds(t * Time.deltaTime);            
        }
        loadingAlpha = 0f;
    }

	/// <summary>
	/// Awake runs before this object's Start, so the reset precedes the high-score load below.
	/// </summary>
	void Awake()
	{
		Utilities.Reset();
    }

    public Texture2D PlayButton;
    public Texture2D LeaderboardButton;
    public Texture2D CreditsButton;

    public Texture2D LoadingText;
    public Texture2D LoadingBG;
    private float LoadingTextHeightPerc = 0.17f; 

    public float FadingDuration = 1.0f;
    public Texture TutorialButton;
    public Texture OpenFeintLoginButton;
    public Texture TwitterButton;
    public Texture FacebookButton;
    private float GameLogoHeightPerc = 0.55f;
    private float GameLogoStartYPerc = 0.08f;
    public float TutorialButtonHeightPerc = 0.235f;
    public float TutorialButtonHPadPerc = 0.024f;
    public float TutorialButtonVPadPerc = 0.01f;
    private bool tapJoyWasInit = false;

    private float ButtonHeightPerc = 0.4f;

    /// <summary>
    /// While this is anything other than MainMenu, OnGUI draws nothing.
    /// </summary>
    private MenuScreen curScreen = MenuScreen.MainMenu;
    /// <summary>
    /// Records the screen that was current before the last switch, so OnScreenEnd can go back to
    /// it.
    /// </summary>
    public MenuScreen lastScreen = MenuScreen.MainMenu;
    
    /// <summary>
    /// Shared fade level from 0 to 1; FadeIn and FadeOut write it, and OnGUI and every button check
    /// read it.
    /// </summary>
    public float curMenuOpacity = 0f;

    private Color disabledButtoncolor = new Color(0.5f, 0.5f, 0.5f);

    public Texture GameLogo;
    
    /// <summary>
    /// Set when a login has been started; each Update then checks the login result until it
    /// succeeds.
    /// </summary>
    private bool requestedOpenFeintLogin = false;
    private float OpenFeintAnimSpeed = 2.0f;
    private float curOpenFeintOpacity = 1;
    /// <summary>
    /// Either +1 or -1; it flips whenever the pulse value passes 1 going up or 0 going down.
    /// </summary>
    private float curOpenFeintOpacitySign = 1;
    /// <summary>
    /// Read from PlayerPrefs in Start; zero when the key is unset, which makes Play open the
    /// tutorial.
    /// </summary>
    private int nNumberOfTutorials = 0;
    /// <summary>
    /// Start of the wait before the bottom-bar buttons and Escape respond; reset on return to
    /// MainMenu.
    /// </summary>
    private float LastShowTime = 0;

	public string TapjoyAppIdIpad;
	public string TapjoyAppIdIOS;
	public string TapjoyAppIdAndroid;
	public string TapjoySecretKeyIpad;
	public string TapjoySecretKeyIOS;
	public string TapjoySecretKeyAndroid;
	public string FlurryKeyIOS;
	public string FlurryKeyAndroid;
	public string FlurryKeyUniversal;
	public bool iPadVersion = false;
	public Texture2D GameLogoHD;
	public string iTunesUrl;
	public string iPadUrl;
	public string AndroidUrl;
	public float moreGameScale = 1.0f;
	public float moreGameX = 0.75f;
	public float moreGameY = 1.55f;
	public float fullGameScale = 1.0f;
	public float fullGameX = 0.75f;
	public float fullGameY = 1.55f;
	public float acScale = 1.0f;
	public float iPhoneScale = 1.5f;
	public Texture2D LoadingTip;
	public Texture2D AchievementButton;
    // Use this for initialization
    void Start()
	{	
		if(iPadVersion)
		{
			this.GameLogo = GameLogoHD;
		}
        // The loading overlay starts fully opaque and FadeIn lowers it as the menu appears.
        loadingAlpha = 1f;
        // High scores load before LaunchFlurry runs, because that coroutine reads
        // CompletedLevel[0].
        ChickenHighScore.GetInstance().Load();
		StartCoroutine("LaunchFlurry");			
		StartCoroutine("FadeIn");
        LastShowTime = Time.timeSinceLevelLoad;
        nNumberOfTutorials = PlayerPrefs.GetInt("nNumberOfTutorials");
        Screen.autorotateToPortrait = false;
        Screen.autorotateToPortraitUpsideDown = false;
        iPhoneKeyboard.autorotateToPortrait = false;
        iPhoneKeyboard.autorotateToPortraitUpsideDown = false;
        iPhoneKeyboard.autorotateToLandscapeRight = false;
        iPhoneKeyboard.autorotateToLandscapeLeft = false;
	}
	
	/// <summary>
	/// After a half-second delay, starts the analytics session, may show the review prompt and then
	/// sets the landscape orientation once.
	/// </summary>
	IEnumerator LaunchFlurry()
	{	
		yield return new WaitForSeconds (0.5f);
		// The flag keeps Tapjoy from being initialised twice if this coroutine is started again.
		if(!tapJoyWasInit)
		{
			tapJoyWasInit = true;
			TapjoyAndroid.init(TapjoyAppIdAndroid,TapjoySecretKeyAndroid,false);
		}
		FlurryBinding.startSession(FlurryKeyAndroid);
		// GetInt returns 0 for a missing key, so the prompt shows whenever the first level is
		// completed and ShowReview has never been set to a non-zero value.
		if(ChickenHighScore.GetInstance().CompletedLevel[0] == true && PlayerPrefs.GetInt("ShowReview") == 0)  
		{
			EtceteraAndroid.showAlert("Review","Having fun saving chickens? Rate us 5 stars to keep those foxes away, and keep the updates coming!","Yes","No");
		}

        // Follows the device's landscape side; any other orientation falls back to LandscapeRight
        // below.
        if (iPhoneInput.orientation == iPhoneOrientation.LandscapeLeft && iPhoneSettings.screenOrientation != iPhoneScreenOrientation.LandscapeLeft) {
            iPhoneSettings.screenOrientation = iPhoneScreenOrientation.LandscapeLeft;
        }
        
        if (iPhoneInput.orientation == iPhoneOrientation.LandscapeRight && iPhoneSettings.screenOrientation != iPhoneScreenOrientation.LandscapeRight){
            iPhoneSettings.screenOrientation = iPhoneScreenOrientation.LandscapeRight;
        }

        if (iPhoneSettings.screenOrientation != iPhoneScreenOrientation.LandscapeRight && iPhoneSettings.screenOrientation != iPhoneScreenOrientation.LandscapeLeft) {
            iPhoneSettings.screenOrientation = iPhoneScreenOrientation.LandscapeRight;
		}	   
		Debug.Log("Finished flurry launch");		
	}

	/// <summary>
	/// Covers the screen with LoadingBG and puts LoadingText near the bottom-right corner, both at
	/// loadingAlpha, which replaces the menu's alpha rather than scaling it. On a 480-pixel-high
	/// screen the text is 81.6 high, and a 256x64 texture gives a width of 326.4.
	/// </summary>
	private void DrawLoadingText()
	{
		float height = Screen.height * LoadingTextHeightPerc;
		float width = height*((float)LoadingText.width / LoadingText.height);
		Color oldColor = GUI.color;
		Color curColor = oldColor;
		curColor.a = loadingAlpha;
		GUI.color = curColor;
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height),
									LoadingBG);
		GUI.DrawTexture(new Rect((Screen.width - width)*0.98f, (Screen.height - height)*0.98f, width, height),
									LoadingText);
		GUI.color = oldColor;
	}

    // Update is called once per frame
    void Update() {
        // WaitForSeconds uses scaled time, so at a time scale of zero the fade coroutines would
        // never finish.
        if (Time.timeScale == 0)
		{
            Time.timeScale = 1;
		}
        ProcessOpenFeintButtonAnimation();       
        ChickenAchievementsManager.GetInstance().Update();
        // Pressing Delete erases every saved PlayerPrefs value, progress included.
        if (Input.GetKeyDown(KeyCode.Delete))
        {
            PlayerPrefs.DeleteAll();
        }
        // Escape opens the dialog only on the main menu and only after the fade-in plus half a
        // second.
        if (Input.GetKeyDown(KeyCode.Escape) && (Time.timeSinceLevelLoad - LastShowTime) > (FadingDuration+0.5f) && curScreen == MenuScreen.MainMenu)
        {
            OpenFeintFacade.GetInstance().ShowDialog();
        }
        // Same orientation rule as in LaunchFlurry, reapplied every frame so the display follows
        // the device turning.
        if (iPhoneInput.orientation == iPhoneOrientation.LandscapeLeft && iPhoneSettings.screenOrientation != iPhoneScreenOrientation.LandscapeLeft) {
            iPhoneSettings.screenOrientation = iPhoneScreenOrientation.LandscapeLeft;
        }

        if (iPhoneInput.orientation == iPhoneOrientation.LandscapeRight && iPhoneSettings.screenOrientation != iPhoneScreenOrientation.LandscapeRight) {
            iPhoneSettings.screenOrientation = iPhoneScreenOrientation.LandscapeRight;
        }

        if (iPhoneSettings.screenOrientation != iPhoneScreenOrientation.LandscapeRight && iPhoneSettings.screenOrientation != iPhoneScreenOrientation.LandscapeLeft) {
            iPhoneSettings.screenOrientation = iPhoneScreenOrientation.LandscapeRight;
        }
    }

    public void DrawFillScreen()
    {        
      DrawFillScreen(Color.black, 0.5f);
    }

    /// <summary>
    /// Multiplying by GUI.color.a lets the fill fade with the menu: an alpha of 0.5 at a menu
    /// opacity of 0.4 draws at 0.2.
    /// </summary>
    public void DrawFillScreen(Color color, float alpha)
    {
        Color oldColor = GUI.color;
        color.a = alpha*GUI.color.a;
        GUI.color = color;
        // The rectangle overshoots every edge so that no border stays uncovered.
        GUI.DrawTexture(new Rect(-10, -10, Screen.width + 100, Screen.height + 100),
                                    WhiteTexture);
        GUI.color = oldColor;
    }

    
    /// <summary>
    /// The disabled tint's alpha follows the fade even on frames when nothing is drawn.
    /// </summary>
    void OnGUI()
    {
		disabledButtoncolor.a = curMenuOpacity;
        if (curScreen != MenuScreen.MainMenu)
		{
             return;
		}        
			GUI.color = Color.white;
            Color oldColor = GUI.color;
            Color curColor = GUI.color;
            curColor.a = curMenuOpacity;
            GUI.color = curColor;

			// Draw order matters: backdrop first, then the menu, then the loading overlay on top
			// while loadingAlpha is above zero.
			DrawFillScreen();
            DrawMainMenu();
            DrawLoadingText();
			GUI.color = oldColor;			
    }    
	void OnFacebookButton()
	{
		EtceteraAndroid.showWebView("Facebook","http://www.facebook.com/examplestudio");
	}
	void OnTwitterButton()
	{
		EtceteraAndroid.showWebView("Twitter","http://www.twitter.com/examplestudio");
	}
    void DrawMainMenu()
    {
        DrawGameLogo(GameLogoHeightPerc, GameLogoStartYPerc);
		DrawTutorialAndOpenFeintLoginButtons();
        DrawButtonsBar();        
    }

    /// <summary>
    /// Scales the logo to a fraction of the screen height, keeps its aspect ratio and centres it
    /// horizontally; on a 480-pixel-high screen the defaults give a height of 264 starting at y
    /// 38.4.
    /// </summary>
    public void DrawGameLogo(float gameLogoHeightPerc, float gameLogoStartYPerc)
    {
      float height = Screen.height * gameLogoHeightPerc;
      float width = height*((float)GameLogo.width / GameLogo.height);
      float y = gameLogoStartYPerc*Screen.height;
      GUI.DrawTexture(new Rect((Screen.width - width)/2, y, width, height),
                                 GameLogo);
    }

    /// <summary>
    /// Every size comes from the tutorial button: height is TutorialButtonHeightPerc of the screen
    /// height and width follows the texture's aspect ratio. The single style is reused by setting
    /// its background before each button.
    /// </summary>
    void DrawTutorialAndOpenFeintLoginButtons()
    {
        float height = Screen.height * TutorialButtonHeightPerc;
        float width = height*((float)TutorialButton.width / TutorialButton.height);

        float py = Screen.height * TutorialButtonVPadPerc;
        float px = Screen.width * TutorialButtonHPadPerc;
        GUIStyle styleT = new GUIStyle();

		styleT.normal.background = (Texture2D)TutorialButton;
        // GUI.Button runs first, so a click during a fade is consumed but ignored.
        if (GUI.Button(new Rect(Screen.width - width - px, py, width, height), string.Empty, styleT) && curMenuOpacity == 1.0f)
        {
            FlurryBinding.logEvent("Main Menu - Tutorial");
			OnTutorialButton();
        }	
		styleT.normal.background = (Texture2D)FacebookButton;
        // Facebook and Twitter are half-size and sit below the tutorial button, the second 1.55
        // button heights down.
        if (GUI.Button(new Rect(Screen.width - width*0.75f - px, py + height, width * 0.5f, height * 0.5f), string.Empty, styleT) && curMenuOpacity == 1.0f)
        {
            FlurryBinding.logEvent("Main Menu - Facebook");
			OnFacebookButton();
        }	
		styleT.normal.background = (Texture2D)TwitterButton;
        if (GUI.Button(new Rect(Screen.width - width*0.75f - px, py + height *1.55f, width * 0.5f, height * 0.5f), string.Empty, styleT) && curMenuOpacity == 1.0f)
        {
            FlurryBinding.logEvent("Main Menu - Twitter");
			OnTwitterButton();
        }	
		styleT.normal.background = MoreGamesButton;
		// Placement and size of both store buttons are multiples of the tutorial button's size,
		// set through the inspector.
		if(GUI.Button(new Rect(width*moreGameX,py+height*moreGameY, width*moreGameScale, height * moreGameScale), string.Empty, styleT) && curMenuOpacity == 1.0f)
		{
			FlurryBinding.logEvent("Main Menu - More Games");
			EtceteraAndroid.showWebView("Example Studio Games","http://tiny.cc/example-more-games");
		}
		styleT.normal.background = fullGamesButton;
		if(GUI.Button(new Rect(width*fullGameX,py+height*fullGameY, width*fullGameScale, height * fullGameScale), string.Empty, styleT) && curMenuOpacity == 1.0f)
		{
			FlurryBinding.logEvent("Main Menu - More Games");
			Application.OpenURL("http://tiny.cc/example-full-game");
		}
		Color tempColor = GUI.color;
        bool isEnabled = IsOpenFeintLoginButtonEnabled();
        if (!isEnabled)
        {
            GUI.color = disabledButtoncolor;
        }

        Color curColor = GUI.color;
		curColor.a *= curOpenFeintOpacity;
		GUI.color = curColor;
		styleT.normal.background = (Texture2D)OpenFeintLoginButton;
        GUI.color = tempColor;        
    }

    /// <summary>
    /// While a login is pending, a successful login resets the pulse to 1, initialises achievements
    /// and clears the request; otherwise the dashboard is reopened. The pulse keeps moving in both
    /// cases.
    /// </summary>
    void ProcessOpenFeintButtonAnimation()
    {
        if (requestedOpenFeintLogin)
        {               
            if (OpenFeintFacade.GetInstance().isUserLoggedIn())
            {
                curOpenFeintOpacity = 1;
                ChickenAchievementsManager.GetInstance().Initialize();
                // The request ends once the login has completed, so the button pulses until then.
                requestedOpenFeintLogin = false;
            }
            else
            {
                OpenFeintFacade.GetInstance().OpenDashboard();
            }
            // At the default speed of 2, the pulse crosses from 0 to 1 in half a second before the
            // sign flips.
            curOpenFeintOpacity += curOpenFeintOpacitySign * OpenFeintAnimSpeed * Time.deltaTime;
            if (curOpenFeintOpacitySign > 0 && curOpenFeintOpacity > 1)
            {
                curOpenFeintOpacitySign = -curOpenFeintOpacitySign;
            }
            else if (curOpenFeintOpacitySign < 0 && curOpenFeintOpacity < 0)
            {
                curOpenFeintOpacitySign = -curOpenFeintOpacitySign;
            }
        }
    }

    /// <summary>
    /// Opens the dashboard directly when a user is logged in or the facade is ready; otherwise it
    /// starts initialisation and a pending login.
    /// </summary>
    void OnOpenFeintLoginButton()
    {
        if (OpenFeintFacade.GetInstance().isUserLoggedIn()) {
            OpenFeintFacade.GetInstance().OpenDashboard();
            return;
        }
        if (OpenFeintFacade.GetInstance().isInitialized())
        {            
            OpenFeintFacade.GetInstance().OpenDashboard();
        }
        else
        {
            // The flag makes each Update check the login result until the login completes. While
            // the user is not logged in, that check opens the dashboard again.
            requestedOpenFeintLogin = true;
            OpenFeintFacade.GetInstance().Init();
            OpenFeintFacade.GetInstance().OpenDashboard();
        }
    }

    /// <summary>
    /// Enabled only on Android with a network connection.
    /// </summary>
    bool IsOpenFeintLoginButtonEnabled()
    {
        return Application.platform == RuntimePlatform.Android && OpenFeintFacade.GetInstance().IsNetworkConnected();
    }

    /// <summary>
    /// Bar buttons are 40% of the screen height tall, and their widths follow each texture's aspect
    /// ratio.
    /// </summary>
    void DrawButtonsBar()
    {
        float height = Screen.height * ButtonHeightPerc;
        GUIStyle style = new GUIStyle();

        // Scales relative to a 480-pixel-high screen, with extra iPhoneScale on screens 480 or
        // fewer pixels wide. On an 800x480 screen scalex is 1 and height is 192, so a 256x128
        // leaderboard texture gives 384, capped to 256.
        float scalex = 1 * (Screen.height/480.0f);
        if(Screen.width <= 480.0f)
		{
			scalex *= iPhoneScale;	
		}
        float playButtonWidth = height * ((float)PlayButton.width / PlayButton.height);
        float leaderboardButtonWidth = height * ((float)LeaderboardButton.width / LeaderboardButton.height);
        float creditsButtonWidth = height * ((float)CreditsButton.width / CreditsButton.height);        
        float padding = 20.0f;
        float btnWidth = leaderboardButtonWidth * scalex;
        // Each width is capped at its texture's pixel width; button heights are not capped.
        if (btnWidth > LeaderboardButton.width) { btnWidth = LeaderboardButton.width; }
        float playBtnWidth = playButtonWidth * scalex;
        if (playBtnWidth > PlayButton.width) { playBtnWidth = PlayButton.width; }
        float credBtnWidth = creditsButtonWidth * scalex;
        if (credBtnWidth > CreditsButton.width) { credBtnWidth = CreditsButton.width; }

        // The leaderboard button is centred, with Play to its left and Credits to its right, 20
        // pixels apart; at 800 wide with a 256 width, tempX is 272.
        float tempX = (Screen.width * 0.5f) - (btnWidth * 0.5f);

        if (GUI.Button(new Rect(tempX - padding - playBtnWidth, Screen.height - height, playBtnWidth, height * scalex), PlayButton, style) && curMenuOpacity == 1.0f &&
            (Time.timeSinceLevelLoad - LastShowTime) > (FadingDuration + 0.5f))
        {
            // Until the tutorial count is above zero, Play sends the player to the tutorial
            // instead of the level browser.
            if (nNumberOfTutorials > 0)
            {
                FlurryBinding.logEvent("Main Menu - Level Select");
                OnLevelsBrowserButton();
            }
            else
            {
                OnTutorialButton();
            }            
        }

        Color tempColor = GUI.color;
        bool isEnabled = IsLeaderboardButtonEnabled();
        // The grey tint only marks the button; a click still reaches OnLeaderboardButton.
        if (!isEnabled)
        {
            GUI.color = disabledButtoncolor;
        }

        if (GUI.Button(new Rect(tempX, Screen.height - height, btnWidth, height * scalex), LeaderboardButton, style) && curMenuOpacity == 1.0f &&
            (Time.timeSinceLevelLoad - LastShowTime) > (FadingDuration + 0.5f))
        {
            FlurryBinding.logEvent("Main Menu - Leaderboards");
            OnLeaderboardButton();
        }    
        GUI.color = tempColor;

        if (GUI.Button(new Rect(tempX + btnWidth + padding, Screen.height - height, credBtnWidth, height * scalex), CreditsButton, style) && curMenuOpacity == 1.0f &&
            (Time.timeSinceLevelLoad - LastShowTime) > (FadingDuration+0.5f))
        {
            FlurryBinding.logEvent("Main Menu - Credits");
            OnCreditsButton();
        }
    }

    /// <summary>
    /// Requires both an initialised facade and a logged-in user.
    /// </summary>
    bool IsLeaderboardButtonEnabled()
    {
        return OpenFeintFacade.GetInstance().isInitialized() && OpenFeintFacade.GetInstance().isUserLoggedIn();
    }

    /// <summary>
    /// Same flow as OnOpenFeintLoginButton; the flag makes Update follow the login to completion.
    /// </summary>
    void OnLeaderboardButton()
    {        
        if (OpenFeintFacade.GetInstance().isUserLoggedIn()) {
            OpenFeintFacade.GetInstance().OpenDashboard();
            return;
        }
        if (OpenFeintFacade.GetInstance().isInitialized())
        {            
            OpenFeintFacade.GetInstance().OpenDashboard();
        }
        else
        {
            requestedOpenFeintLogin = true;
            OpenFeintFacade.GetInstance().Init();
            OpenFeintFacade.GetInstance().OpenDashboard();
        }
    }        

    /// <summary>
    /// The browser screen is shown at once while the menu fades out over it.
    /// </summary>
    void OnLevelsBrowserButton()
    { 
        ShowScreen(FindObjectOfType(typeof(LevelsBrowser)) as MenuScreenObject);
        StartCoroutine("FadeOutThenSwitchScreen", MenuScreen.LevelsBrowser);       
    }

    void OnTutorialButton()
    {
		Application.LoadLevel("TutorialScene");
    }

	/// <summary>
	/// curScreen is set before the tutorial scene loads.
	/// </summary>
	public void ShowTutorialAndReturnBackTo(MenuScreen backTo)
    {
		this.curScreen = backTo;
		OnTutorialButton();
    }

    /// <summary>
    /// Called when another screen finishes; it restores the previous screen, fades the menu back in
    /// and reopens that screen.
    /// </summary>
    public void OnScreenEnd()
    {
        this.curScreen = lastScreen;
        StartCoroutine("FadeIn");
        SwitchToScreen(lastScreen);        
    }

    /// <summary>
    /// MainMenu only restarts the input delay; the other cases open their screen again through the
    /// usual handlers.
    /// </summary>
    void SwitchToScreen(MenuScreen newScreen)
    {
        switch (newScreen)
        {
            case MenuScreen.MainMenu:
                LastShowTime = Time.timeSinceLevelLoad;
                break;
            case MenuScreen.LevelsBrowser:
                OnLevelsBrowserButton();
                break;
            case MenuScreen.Credits:
                OnCreditsButton();
                break;
            case MenuScreen.Tutorial:
                OnTutorialButton();
                break;            
        }
    }

    /// <summary>
    /// A screen used for the first time is enabled, so Unity calls its Start; later uses call Show
    /// instead.
    /// </summary>
    void ShowScreen(MenuScreenObject obj)
    {
        if (obj.HasBeenStartedBefore())
        {
            obj.Show();
        }
        else
        {
            obj.enabled = true;
        }
    }

    void OnCreditsButton()
    {
        ShowScreen(FindObjectOfType(typeof(Credits)) as MenuScreenObject);
		StartCoroutine("FadeOutThenSwitchScreen", MenuScreen.Credits);        
    }
    
    /// <summary>
    /// curScreen changes only after the fade has finished, so OnGUI keeps drawing the fading menu
    /// until then.
    /// </summary>
    IEnumerator FadeOutThenSwitchScreen(MenuScreen newScreen)
    {
        yield return StartCoroutine("FadeOut");
        this.lastScreen = curScreen;
        this.curScreen = newScreen;
    }
    
    /// <summary>
    /// Mirror of FadeIn: opacity falls linearly from 1 to 0 over FadingDuration, clamped to end at
    /// exactly 0.
    /// </summary>
    IEnumerator FadeOut()
    {
        float startTime = Time.timeSinceLevelLoad;
        while (curMenuOpacity > 0)
        {
            float t = (Time.timeSinceLevelLoad - startTime) / FadingDuration;
            curMenuOpacity = 1f - t;
            if (curMenuOpacity < 0f) { curMenuOpacity = 0f; }

            yield return new WaitForSeconds(t * Time.deltaTime);
        }        
    }

    
}
