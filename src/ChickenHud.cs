/*
 * Runs the in-game HUD. It shows the opening fade over a loading screen, the white flash, the
 * pause menu, and the victory and game-over screens with their animated star rating and score.
 * Each Update it fades in the end screen, copies the star count onto the scene's GUITexture stars,
 * and checks for a pause tap or a two-finger spread that triggers a bomb. DrawHUD and
 * UpdateOnGUIMenus read the same flags in the same priority: IsWaitingToLoadMap,
 * blackScreenOpactiy, bGameOver, WhiteOpacity and the pause state. That keeps the
 * ChickenInGameMenus component enabled exactly while DrawHUD has something to draw. Leaving a
 * level runs a coroutine chain: unpause, fade out the pause menu into the loading screen, call
 * requestAndDisplayFullScreenAd, wait three seconds, then load.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


// This class handles whatever needs to be shown on the screen, 
// that includes the current score and chicken power
// and the victory and defeat screens
public class ChickenHud : MonoBehaviour
{

    /// <summary>
    /// Game and Cont are only assigned in Start, so every method that uses them assumes Start has
    /// already run.
    /// </summary>
    ChickenGame Game;
    ChickenPlayerController Cont;
    public Texture2D WhiteTexture;

    public Texture2D FullStar;
    public Texture2D HalfStar;
    public Texture2D EmptyStar;
    public Texture2D PlatStar;

    public Texture2D PlayButton;
    public Texture2D ReplayButton;
    public Texture2D MainMenuButton;
	public Texture2D PauseButton;
	public Texture2D PausedText;
    public Texture2D LoadingText;
    /// <summary>
    /// Alpha of the loading screen. FadeInScreen brings it down to 0 and FadeOutPausedMenu raises
    /// it toward 1. CheckPauseBtnTouch only reacts while it is exactly 0.
    /// </summary>
    private float loadingAlpha;

    public GUIText Score;
    public GUIText Lives;
    public GUIText ChickenPower;

    public Texture GameOverText;
    public Texture VictoryText;
    public Texture LeaderboardButton;
    public Texture LevelGoBackButton;

    public List<GUITexture> StarsTextures;
    public GUITexture PauseButtonTexture;
    public GUITexture ChickenTexture;


    public Texture2D LoadingBG;
    public Texture2D GameOverFatFox;

    public ChickenHUDScript bombArray;

    public bool bTutorial;

    public GUIStyle BombStyle;
    public Texture2D BombTexture;
    public Texture2D PauseTexture;

    /// <summary>
    /// Fields ending in Perc are fractions of Screen.height or Screen.width, so the layout scales
    /// with resolution. For example, PauseButtonStartXPerc 0.03 on a 1280-pixel-wide screen is 38.4
    /// pixels.
    /// </summary>
    float PauseButtonHeightPerc = 0.115f;
    float PauseButtonStartXPerc = 0.03f;
    float PauseButtonStartYPerc = 0.84f;

    float PausedTextHeightPerc = 0.22f;
    Color PausedTextTintColor = new Color(1.0f, 1.0f, 0.8f);
    float PausedMenuBackgroundOpacity = 0.5f;
    /// <summary>
    /// Both values are animated by FadeOutPausedMenu. DrawPausedMenu, DrawVictory, DrawGameOver and
    /// DrawEndGameButtonsBar multiply or set their alpha from curPausedMenuOpacity.
    /// </summary>
    float curPausedMenuBackgroundOpacity = 0.5f;
    float curPausedMenuOpacity = 1.0f;

    float StarVictoryHeightPerc = 0.22f;
    float StarsVictoryStartYPerc = 0.33f;

    float GameOverScoreHighScoreStartYPerc = 0.72f;
    float GameOverHighScoreHorizPadPerc = 0.07f;

    float EndGameTextHeightPerc = 0.4f;
    float EndGameStartYPerc = 0.08f;

    float EndGameTargetScoreStartYPerc = 0.515f;

    float EndGameButtonsStartYPerc = 0.985f;

    float GameOverFadingInSpeed = 0.6f;

    float LoadingTextHeightPerc = 0.17f;
    float WhiteOpacity;

    float PausedMenuFadingOutDuration = 1.00f;

    public bool bChickenPowerDec;

    public bool bGameOver;

    float StarInGameHeightPerc = 0.07f;
    float StarInGameHorizSpacingPerc = 0.76f;
	
    float firstTouch = 0.0f; //Checks for the first tap of the two finger touch

    /// <summary>
    /// Holds the squared distance between the two touches, while firstTouch holds a plain distance
    /// in pixels.
    /// </summary>
    float currentTouch;
	
    /// <summary>
    /// Six score thresholds filled by SetScoreTiers. DrawScoreHighScorePanels turns them into
    /// half-star steps: half of index 0 gives 0.5 stars, indices 0 to 4 give 1 to 3 stars, and
    /// index 5 gives 4 (platinum).
    /// </summary>
    int[] scoreTiers = new int[6];

    float fStarScale = 1.0f;
    float fStarCountRate = 1.5f;
    /// <summary>
    /// Signed growth speed of fStarScale per second. It is positive while a star pulse grows,
    /// negative while it shrinks, and 0 when idle (see PulseStars).
    /// </summary>
    float fStarScaleRate;

    public float FontSize = 50;

    private int currentScore;
    public float iPhoneReposition = 1.05f;

    public BitmapFont Font;
    float scoreTimeStep;
    /// <summary>
    /// Star count for the in-game GUITexture stars, set by UpdateStars. fFinalStars is a separate,
    /// stepwise-animated count used only on the victory screen.
    /// </summary>
    float NumberOfFullStars;
	
    float currentStarTime;
    float fFinalStars;
    float fStarTime = 0.0f;
    float fLambdaTime = 0.0f;

    bool bScoreTicker = false;
	
    public int FontOutlineSize;
    public float ChickenBombIconSize = 74;
	
    bool isPlatinum;
    ChickenInGameMenus onGUIMenus;
    private bool IsPausingMenuFadingOut;
    public Texture2D LoadingTip;
    private bool IsWaitingToLoadMap;

    /// <summary>
    /// Starts at 1, is lowered to 0 by FadeInScreen, and is then set to -1 by DrawHUD. Any value of
    /// 0 or more means the opening fade has not finished.
    /// </summary>
    private float blackScreenOpactiy = 1f;

    public float GameStartFadeDuration = 1.0f;

    private float curGameOverOpacity;

    bool bCanBomb;

    private float ScoreTextStartXPerc = 0.108f;
    private float ScoreTextStartYPerc = 0.01f;

    public Color ChickenColor = new Color(1, 0, 0);

    public float iPadTextScale = 0.75f;
    public float iPadScale = 0.75f;
    void Awake()
    {
        // With useGUILayout off, Unity skips the layout pass for OnGUI on this component. The
        // onGUIMenus component fetched below is the one UpdateOnGUIMenus switches on and off.
        useGUILayout = false;
        onGUIMenus = gameObject.GetComponent<ChickenInGameMenus>();
    }

    // Use this for initialization
    void Start()
    {
        firstTouch = 0.0f;
        Game = Utilities.GetGame();
        Cont = Game.GetPlayerController();

        // FadeInScreen sets IsWaitingToLoadMap for its whole run, so the loading screen covers the
        // first frames and fades out.
        StartCoroutine(FadeInScreen(GameStartFadeDuration));

        // FontSize is scaled by the shorter screen side. On 1280x720, 50 * 720 / 480 = 75. In
        // portrait it is scaled against 800 instead.
        if (Screen.height < Screen.width)
        {
            FontSize *= Screen.height / 480.0f;
        }
        else
        {
            FontSize *= Screen.width / 800.0f;
        }

        currentScore = 0;
        fFinalStars = 0.0f;
        currentStarTime = 0.0f;
        fStarTime = 0.0f;
        bScoreTicker = false;
        fLambdaTime = 0.0f;
        scoreTimeStep = 0.0f;
        fStarScale = 1.0f;
        loadingAlpha = 1.0f;

        // On screens 480 pixels wide or less, the first three entries of bombArray.theBombs and
        // the object named Bomb1 are scaled outward by iPhoneReposition and shifted slightly. This
        // needs at least three bombs and a scene object with that exact name.
        if (Screen.width <= 480)
        {
            for (int i = 0; i < 3; i++)
            {
                bombArray.theBombs[i].transform.position *= iPhoneReposition;
                bombArray.theBombs[i].transform.position += new Vector3(0.03f, -0.01f, 0.0f);
            }
            GameObject.Find("Bomb1").transform.position *= iPhoneReposition;
            GameObject.Find("Bomb1").transform.position += new Vector3(0.03f, -0.01f, 0.0f);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // The end-screen alpha advances here, once per frame, rather than in DrawHUD.
        if (bGameOver)
        {
            ProcessGameOverFadingIn();
        }
        DrawGUIStars(NumberOfFullStars, EmptyStar, HalfStar, FullStar, PlatStar);
        CheckBombTouch();
        CheckPauseBtnTouch();

        UpdateOnGUIMenus();
    }

    void UpdateOnGUIMenus()
    {
        // Checks run in the same order as DrawHUD. The menus component is enabled while anything
        // is drawn (loading screen, opening fade, end screen, white flash, paused menu) and
        // disabled only in normal play.
        if (IsWaitingToLoadMap)
        {
            if (!onGUIMenus.enabled)
                onGUIMenus.enabled = true;
        }
        else
        {
            if (blackScreenOpactiy >= 0)
            {
                if (!onGUIMenus.enabled)
                {
                    onGUIMenus.enabled = true;
                }
            }
            else
            {
                if (bGameOver)
                {
                    if (!onGUIMenus.enabled)
                    {
                        // Disable all HUD components
                        EnableGUIElements(false);
                        onGUIMenus.enabled = true;
                    }
                }
                else
                {
                    if (WhiteOpacity > 0)
                    {
                        if (!onGUIMenus.enabled)
                        {
                            onGUIMenus.enabled = true;
                        }
                    }
                    else
                    {
                        if (IsPausingMenuFadingOut || Game.IsPaused())
                        {
                            if (!onGUIMenus.enabled)
                            {
                                onGUIMenus.enabled = true;
                            }
                        }
                        else
                        {
                            // In normal play the component is turned off, so it only draws when
                            // one of the overlays above is active.
                            if (onGUIMenus.enabled)
                            {
                                onGUIMenus.enabled = false;
                            }
                        }
                    }
                }
            }
        }
    }

    void DrawLoadingText()
    {
        // The game gets paused from the fading out, we need to unlock the game here
        if (Time.timeScale == 0.0f)
            Time.timeScale = 1.0f;
        // Loading text height is 17% of screen height; at 720 pixels that is 122.4. Its width
        // keeps the texture's aspect ratio, and the multiply by 0.98 places it near the
        // bottom-right corner.
        float height = Screen.height * LoadingTextHeightPerc;
        float width = height * LoadingText.width / LoadingText.height;
        Color startColor = GUI.color;
        Color newColor = startColor;
        newColor.a = loadingAlpha;
        GUI.color = newColor;
       
        GUI.DrawTexture(new Rect(-00, -00, Screen.width + 00, Screen.height + 00), LoadingBG);
        GUI.DrawTexture(new Rect((Screen.width - width) * 0.98f, (Screen.height - height) * 0.98f, width, height), LoadingText);
        // The tip is 1.65 times the loading text height (about 202 pixels at 720) and is centred
        // on screen.
        float tipSize = Screen.height * LoadingTextHeightPerc * 1.65f;
        float tipWidth = tipSize * LoadingTip.width / LoadingTip.height;
        GUI.DrawTexture(new Rect((Screen.width - tipWidth) * 0.5f, (Screen.height - tipSize) * 0.5f, tipWidth, tipSize), LoadingTip);

        GUI.color = startColor;
    }

    void DrawFillScreen(Color color, float alpha)
    {
        Color startColor = GUI.color;
        color.a = alpha;
        GUI.color = color;

        // The rectangle overshoots the screen on every side so no edge is left uncovered.
        // WhiteTexture is tinted by GUI.color to give any colour and alpha.
        GUI.DrawTexture(new Rect(-10, -10, Screen.width + 100, Screen.height + 100), WhiteTexture);

        GUI.color = startColor;
    }

    void EnableGUIElements(bool bEnable)
    {
        // Collects all active GUIText and GUITexture objects in the scene, not only those owned by
        // this HUD.
        GUIElement[] GUIElements = FindObjectsOfType(typeof(GUIElement)) as GUIElement[];

        foreach (GUIElement curElement in GUIElements)
        {
            curElement.enabled = bEnable;
        }

    }

    public void DrawScoreText(string ScoreText)
    {
        Score.GetComponent<TextControl>().UpdateText(ScoreText);
    }

    void DrawText()
    {
    }

    public void DrawChickenLives()
    {
        // Lives are shown as "x" plus the count, with the chicken icon linked to the text.
        Lives.GetComponent<TextControl>().LinkedTexture = ChickenTexture;
        Lives.GetComponent<TextControl>().UpdateText("x" + Game.ChickenLives.ToString());
    }

    public void EscapeGame()
    {
        StartCoroutine(ReturnToLevelSelect());    
    }

    IEnumerator ReturnToLevelSelect()
    {
        PlayerPrefs.SetInt("BlockBomb", 0); // This is for when the player escapes a tutorial level meaning that it will fail to reset the bool.
        // Setting this first makes DrawHUD draw the loading screen and makes FadeOutPausedMenu
        // raise loadingAlpha as the menu fades.
        IsWaitingToLoadMap = true;
        yield return StartCoroutine("MarkGamePausedAndFadoutPausedMenu");
        MobclixAndroid.requestAndDisplayFullScreenAd();
        yield return new WaitForSeconds(3f);
        // Scene index 0 is loaded after the three-second wait.
        Application.LoadLevel(0);
    }

    public void DrawChickenPower(bool PowerGain)
    {
        // Both branches show the same text. Only the flash colour differs: green on gain, red on
        // loss.
        if (PowerGain)
        {
            ChickenPower.GetComponent<TextControl>().SwapingColor = Color.green;
            ChickenPower.GetComponent<TextControl>().LinkedTexture = null;
            ChickenPower.GetComponent<TextControl>().UpdateText("Chicken Power: " + Game.ChickenPower.ToString());
        }
        else
        {

            ChickenPower.GetComponent<TextControl>().SwapingColor = Color.red;
            ChickenPower.GetComponent<TextControl>().LinkedTexture = null;
            ChickenPower.GetComponent<TextControl>().UpdateText("Chicken Power: " + Game.ChickenPower.ToString());
        }
    }

    void CheckPauseBtnTouch()
    {
        if (!Game.IsPaused())
        {
            // The touch must be held and must have started within 0.1 seconds of the controller's
            // LastTouchTime. This way only a fresh tap counts, not a finger dragged onto the
            // button.
            if (Input.GetMouseButton(0) && (Time.timeSinceLevelLoad - Game.GetPlayerController().LastTouchTime) < 0.1f)
            {
                // Input.mousePosition and GUITexture.GetScreenRect both use screen pixels with the
                // origin at the bottom-left, so Contains compares like with like.
                if (PauseButtonTexture.GetScreenRect().Contains(Input.mousePosition) && loadingAlpha == 0.0f)
                {   
                    FlurryBinding.logEvent("Paused Game");                            
                    Game.PauseGame();
                }
            }
        }
    }

    void DrawPausedMenu()
    {
        GUI.color = Color.white;
        DrawFillScreen(Color.black, curPausedMenuBackgroundOpacity);
        Color startColor = GUI.color;
        float pausedTextHeight = Screen.height * PausedTextHeightPerc;
        float pauseWidth = pausedTextHeight * PausedText.width / PausedText.height;
        // The tint keeps its colour and takes its alpha from the fade, so the text disappears
        // together with the buttons.
        PausedTextTintColor.a = curPausedMenuOpacity;
        GUI.color = PausedTextTintColor;
        GUI.DrawTexture(new Rect((Screen.width - pauseWidth) / 2.0f, (Screen.height / 2.0f) - pausedTextHeight, pauseWidth, pausedTextHeight), PausedText);
        Color newColor = startColor;
        newColor.a = curPausedMenuOpacity;
        GUI.color = newColor;
        GUIStyle buttonStyle = new GUIStyle();
        float btnWidth = pausedTextHeight * ReplayButton.width / ReplayButton.height;
        // The three buttons share a width taken from ReplayButton's aspect ratio and sit side by
        // side just below the screen centre. Their left edges are at centre minus 1.5, centre
        // minus 0.5 and centre plus 0.5 button widths. The empty GUIStyle draws only the texture.
        if (GUI.Button(new Rect((Screen.width - btnWidth) / 2.0f - btnWidth, Screen.height / 2.0f, btnWidth, pausedTextHeight), PlayButton, buttonStyle))
        {
            Game.UnPauseGame();
        }
        if (GUI.Button(new Rect((Screen.width - btnWidth) / 2.0f, Screen.height / 2.0f, btnWidth, pausedTextHeight), ReplayButton, buttonStyle))
        {
            // The Replay button sets IsWaitingToLoadMap before its coroutine starts, so the
            // loading screen begins on the same frame.
            IsWaitingToLoadMap = true;
            FlurryBinding.logEvent("Pause Menu - Resume");
            StartCoroutine("RestartLevelFromPausedMenu");
        }
        if (GUI.Button(new Rect((Screen.width + btnWidth) / 2.0f, Screen.height / 2.0f, btnWidth, pausedTextHeight), MainMenuButton, buttonStyle))
        {
            PlayerPrefs.SetInt("BlockBomb", 0);
            IsWaitingToLoadMap = true;
            FlurryBinding.logEvent("Pause Menu - Main Menu");
            StartCoroutine("LoadMenuFromPausedMenu");
        }

        GUI.color = startColor;
    }

    IEnumerator RestartLevelFromPausedMenu()
    {
        IsWaitingToLoadMap = true;
        yield return StartCoroutine("MarkGamePausedAndFadoutPausedMenu");
        MobclixAndroid.requestAndDisplayFullScreenAd();
        yield return new WaitForSeconds(3f);
        Game.RestartLevel();
    }

    IEnumerator NextLevelFromPausedMenu()
    {

        // Audio is paused before the fade. The level then loads scene 0, the same as
        // ReturnToLevelSelect.
        AudioListener.pause = true;
        IsWaitingToLoadMap = true;
        yield return StartCoroutine("MarkGamePausedAndFadoutPausedMenu");
        MobclixAndroid.requestAndDisplayFullScreenAd();
        yield return new WaitForSeconds(3f);
        Application.LoadLevel(0);
    }

    IEnumerator LoadMenuFromPausedMenu()
    {
        yield return StartCoroutine("MarkGamePausedAndFadoutPausedMenu");
        MobclixAndroid.requestAndDisplayFullScreenAd();
        yield return new WaitForSeconds(3f);
        Game.LoadMenu();
    }

    IEnumerator ShowLeaderboardFromPausedMenu()
    {
        yield return StartCoroutine("MarkGamePausedAndFadoutPausedMenu");
        // The leaderboard for the current campaign index opens only after the pause menu has faded
        // out.
        OpenFeintFacade.GetInstance().OpenLeaderboard(Utilities.GetGame().GetCampaignIndex());
    }

    public void OpenLeaderboard()
    {
        OpenFeintFacade.GetInstance().OpenLeaderboard(Utilities.GetGame().GetCampaignIndex());
    }

    IEnumerator MarkGamePausedAndFadoutPausedMenu()
    {
        IsPausingMenuFadingOut = true;
        // The pause is lifted before fading, because the fade is timed with
        // Time.timeSinceLevelLoad, which does not advance while Time.timeScale is 0.
        Game.UnPauseGame();
        yield return StartCoroutine("FadeOutPausedMenu");
        IsWaitingToLoadMap = true;
    }

    IEnumerator FadeOutPausedMenu()
    {
        float startTime = Time.timeSinceLevelLoad;
        while (curPausedMenuOpacity > 0)
        {
            if (IsWaitingToLoadMap)
            {
                loadingAlpha = 1.0f - curPausedMenuOpacity;
            }
            // Opacity falls linearly over PausedMenuFadingOutDuration. With 1 second, 0.4 seconds
            // after start it is 0.6, and loadingAlpha follows one step behind as 1 minus the
            // previous opacity.
            float newOpacity = 1.0f - (Time.timeSinceLevelLoad - startTime) / PausedMenuFadingOutDuration;
            curPausedMenuOpacity = newOpacity;
            if (curPausedMenuOpacity < 0.0f)
            {
                curPausedMenuOpacity = 0.0f;
                loadingAlpha = 1.0f;
            }
            // The backdrop alpha is passed to Utilities.MapValue with 1 to 0 and
            // PausedMenuBackgroundOpacity to 1 as the two ranges, so it moves from the menu's 0.5
            // toward full black.
            curPausedMenuBackgroundOpacity = Utilities.MapValue(curPausedMenuOpacity, 1.0f, 0.0f, PausedMenuBackgroundOpacity, 1.0f);
            yield return new WaitForSeconds(Time.deltaTime);
        }
        // The backdrop is reset for the next pause. curPausedMenuOpacity stays at 0 here.
        curPausedMenuBackgroundOpacity = PausedMenuBackgroundOpacity;
        IsPausingMenuFadingOut = false;
    }

    void DrawScore( float DrawScale )
    {
        DrawStars( 0.0f, 0, StarInGameHeightPerc, StarInGameHorizSpacingPerc );
    }

    public static void DrawOutline( Rect position, string text, GUIStyle style, Color outColor, Color inColor )
    {
        // The text is drawn four times in outColor, shifted one pixel left, right, up and down,
        // and then once in inColor at the original position. GUIStyle is a class, so the caller's
        // style keeps inColor afterwards.
        GUIStyle backupStyle = style;
        style.normal.textColor = outColor;
        position.x--;
        GUI.Label(position, text, style);
        position.x += 2;
        GUI.Label(position, text, style);
        position.x--;
        position.y--;
        GUI.Label(position, text, style);
        position.y += 2;
        GUI.Label(position, text, style);
        position.y--;
        style.normal.textColor = inColor;
        GUI.Label(position, text, style);
        style = backupStyle;
    }

    void DrawBomb( float DrawScale )
    {
        DrawScale /= 1.5f;
        float Bsize = (0.083f) * Screen.width; ;
        float Bsize2 = (0.083f ) * Screen.width; ;

        Rect BombRect2 = new Rect(0.0111f * Screen.width, 0.0713f * Screen.height, Bsize, Bsize2);
    }

    void FixedUpdate()
    {
        // The screen follows the device between the two landscape orientations. Any other
        // orientation is forced to LandscapeRight.
        if (iPhoneInput.orientation == iPhoneOrientation.LandscapeLeft && iPhoneSettings.screenOrientation != iPhoneScreenOrientation.LandscapeLeft)
        {
            iPhoneSettings.screenOrientation = iPhoneScreenOrientation.LandscapeLeft;
        }
        if (iPhoneInput.orientation == iPhoneOrientation.LandscapeRight && iPhoneSettings.screenOrientation != iPhoneScreenOrientation.LandscapeRight)
        {
            iPhoneSettings.screenOrientation = iPhoneScreenOrientation.LandscapeRight;
        }
        if (iPhoneSettings.screenOrientation != iPhoneScreenOrientation.LandscapeRight &&
                iPhoneSettings.screenOrientation != iPhoneScreenOrientation.LandscapeLeft)
        {
            iPhoneSettings.screenOrientation = iPhoneScreenOrientation.LandscapeRight;
        }
    }

    //Accepts 2 fingers pinching at the same time, gets the current distance between the
    //fingers and compares it to the distance between them at the first touch. If they have
    //grown apart it is considered valid and a bomb is used
    public void CheckBombTouch()
    {
        // During a tutorial the gesture is ignored while the BlockBomb preference is 1.
        // ReturnToLevelSelect and the main-menu button reset that preference to 0.
        if (PlayerPrefs.GetInt("BlockBomb") == 1 && Game.IsTutorial())
        {
            return;
        }
        if (Input.touchCount > 1)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                if (Input.GetTouch(1).phase == TouchPhase.Moved)
                {
                    // The starting finger distance is measured on the first frame both touches
                    // move, with 0 meaning not yet measured.
                    if (firstTouch == 0.0f)
                    {
                        float distanceX = Input.GetTouch(0).position.x - Input.GetTouch(1).position.x;
                        float distanceY = Input.GetTouch(0).position.y - Input.GetTouch(1).position.y;
                        firstTouch = Mathf.Sqrt(distanceX * distanceX + distanceY * distanceY);
                    }

                    float deltaX = Input.GetTouch(0).position.x - Input.GetTouch(1).position.x;
                    float deltaY = Input.GetTouch(0).position.y - Input.GetTouch(1).position.y;
                    currentTouch = deltaX * deltaX + deltaY * deltaY;

                    // The gesture fires when the fingers spread at least 49 pixels beyond their
                    // starting distance. Fingers starting 100 pixels apart trigger once they are
                    // 149 apart; the squared test passes earlier, so the root test decides.
                    if (currentTouch >= firstTouch + 49.0f
                         && bCanBomb == true && Mathf.Sqrt(currentTouch) >= firstTouch + 49.0f)
                    {
                        // bCanBomb allows only one bomb per gesture. When bTutorial is set, the
                        // gesture is used up but no bomb is thrown.
                        bCanBomb = false;
                        if (!bTutorial)
                        {
                            FlurryBinding.logEvent("Used bomb");
                            Cont.ChickenBomb(this);
                        }
                    }
                    return;
                }
            }
        }
        // Any frame without two moving touches resets the measurement and allows a new bomb.
        firstTouch = 0.0f;
        bCanBomb = true;
    }

    public void FlashWhite()
    {
        // DrawHUD lowers this by Time.deltaTime each time it draws, so a flash lasts about one
        // second of draws.
        WhiteOpacity = 1.0f;
    }

    public void UpdateStars( float curStarsNumber )
    {
        // The count is applied to the on-screen stars by the next Update through DrawGUIStars.
        NumberOfFullStars = curStarsNumber;
        // With more than 3 stars (platinum) and all lives left, check for the achievement
        if (NumberOfFullStars > 3 && Game.GetLives() == 10)
        {
            Game.GetAchievementsManager().CheckToUnlockAchievement(ChickenAchievementsManager.EAchievementCheckSet.EAC_CHICKEN_DEATH, 1);
        }
    }
	
    //Scaling nudger :)
    float GetNudgedScaleTo768()
    {	
        // This returns the square root of height divided by 768. At 480 pixels high, 0.625 becomes
        // about 0.79, so the scaling is softened toward 1.
        float nudge = 0.5f;
        float yRes = Screen.height;
        float scale = yRes/768.0f;
        return (Mathf.Pow(scale,nudge));
    }

    public void HandleGameOver()
    {
        bGameOver = true;
        // The end screen starts fully transparent. Update then raises curGameOverOpacity at 0.6
        // per second, reaching full after about 1.67 seconds.
        curGameOverOpacity = 0;
    }

    private void DrawEndScreen()
    {
        Color startColor = GUI.color;
        Color newColor = GUI.color;
        // GUI.color's alpha carries the end-screen fade into every element drawn below it.
        newColor.a = curGameOverOpacity;
        GUI.color = newColor;

        if (Game.bVictory)
            DrawVictory();
        else
            DrawGameOver();

        GUI.color = startColor;
    }

    void DrawVictory()
    {
        // Both end screens set the ShowLost preference to 1 the first time they draw.
        if (PlayerPrefs.GetInt("ShowLost") == 0)
        {
            PlayerPrefs.SetInt("ShowLost", 1);
        }
        DrawFillScreen(Color.black, PausedMenuBackgroundOpacity);
        Color startColor = GUI.color;

        Color newColor = GUI.color;
        newColor.a *= curPausedMenuOpacity;
        GUI.color = newColor;
        // Stars are centred horizontally (negative X). Their height is 0.22 * 1.8 of the screen,
        // multiplied by the pulse scale from PulseStars.
        DrawStars(-1.0f, StarsVictoryStartYPerc, StarVictoryHeightPerc * 1.8f * fStarScale, 0.7f);

        // This achievement check runs on every draw while the victory screen shows a platinum
        // count.
        if (fFinalStars > 3)
        {
            Game.GetAchievementsManager().CheckToUnlockAchievement(ChickenAchievementsManager.EAchievementCheckSet.EAC_PLATINUM, Game.GetCampaignIndex());
        }
        DrawEndGameText(VictoryText);
        DrawScoreHighScorePanels();
        DrawEndGameButtonsBar();

        GUI.color = startColor;
    }

    void DrawStars(float startXPerc, float startYPerc, float starHeightPerc, float starHorizSpacingPerc)
    {
        float ystarOff = 0;

        if (fStarScale != 1.0f)
        {
            // During a pulse, the stars are shifted so they grow about their position. With
            // startYPerc 0.33 and scale 1.125, the offset is 0.33 * -0.125 * 300, about -12.4
            // pixels.
            ystarOff = startYPerc * (1.0f - fStarScale) * 300;
        }

        DrawStars(fFinalStars, EmptyStar, HalfStar, FullStar, PlatStar, startXPerc, startYPerc, starHeightPerc, starHorizSpacingPerc, 0.0f, ystarOff, 1.0f);
    }

    public static void DrawStars(float numStars, Texture2D emptyStar, Texture2D halfStar, Texture2D fullStar, Texture2D platStar,
                float startXPerc, float startYPerc, float starHeightPerc, float starHorizSpacingPerc, float xOffset, float yOffset, float scaling)
    {

        //Star Size
        float starHeight = starHeightPerc * Screen.height * scaling;
        // Star width follows emptyStar's aspect ratio, and spacing is a fraction of that width.
        // With scaling 1, every (1 - scaling) term below is zero.
        float StarWidth = starHeight * emptyStar.width / emptyStar.height;
        float xSpacing = starHorizSpacingPerc * (StarWidth);

        //Center screen if parameters are negative
        float startX = (startXPerc < 0) ? (((Screen.width) - 2.35f * StarWidth) / 2.0f) : (startXPerc * Screen.width * 0.985f) + xOffset;

        // When startYPerc is negative, the row is centred using emptyStar's raw pixel height
        // rather than the scaled starHeight.
        float startY = (startYPerc < 0) ? (Screen.height - emptyStar.height) / 2.0f : (startYPerc * Screen.height) - (starHeight * 2 * (1.0f - scaling)) + yOffset;

        startX -= (1.0f - scaling) * (3.0f * xSpacing);
        for (int i = 0; i < 3; i++)
        {
            float starNum = i;

            // numericStars is i + 0.5, the threshold for a half star at position i. For a count of
            // 1.5: star 0 is full, star 1 is half, and star 2 is empty.
            float numericStars = (i + 1 + starNum) / 2.0f;

            Rect StarRect = new Rect(startX + (i * xSpacing), startY, starHeight, starHeight);

            Texture starTexture = null;

            // Any count above 3 turns all three stars platinum.
            if (numStars > 3)
            {
                starTexture = platStar;
            }
            else if (numStars >= (i + 1))
            {
                starTexture = fullStar;
            }
            else if (numStars < (i + 1) && numStars >= numericStars)
            {
                starTexture = halfStar;
            }
            else
            {
                starTexture = emptyStar;
            }

            GUI.DrawTexture(StarRect, starTexture);
        }
    }

    void DrawGUIStars(float numStars, Texture2D emptyStar, Texture2D halfStar, Texture2D fullStar, Texture2D platStar)
    {
        // This uses the same full, half, empty and platinum rules as the static DrawStars, but
        // assigns the textures to the scene's GUITexture stars instead of drawing them.
        for (int i = 0; i < StarsTextures.Count; i++)
        {
            float starNum = i;

            float numericStars = (i + 1 + starNum) / 2.0f;

            Texture starTexture = null;

            if (numStars > 3)
            {
                starTexture = platStar;
            }
            else if (numStars >= (i + 1))
            {
                starTexture = fullStar;
            }
            else if (numStars < (i + 1) && numStars >= numericStars)
            {
                starTexture = halfStar;
            }
            else
            {
                starTexture = emptyStar;
            }

            StarsTextures[i].texture = starTexture;
        }

    }
	
    void DrawGameOver()
    {
        if (PlayerPrefs.GetInt("ShowLost") == 0)
        {
            PlayerPrefs.SetInt("ShowLost", 1);
        }
        DrawFillScreen(Color.black, PausedMenuBackgroundOpacity);
        Color startColor = GUI.color;
        Color newColor = GUI.color;
        newColor.a *= curPausedMenuOpacity;
        GUI.color = newColor;
		
        DrawEndGameText(GameOverText);
        DrawGameOverTargetScore();
        DrawEndGameButtonsBar();
        DrawFatFox();

        GUI.color = startColor;
    }

    void DrawScoreHighScorePanels()
    {
        float yPos = GameOverScoreHighScoreStartYPerc * Screen.height;
        float leftPadForHighScore = GameOverHighScoreHorizPadPerc * Screen.width;
        float oldStars = fFinalStars;
        float oldFontSize = FontSize;
        // The animation advances 0.015 per call, not per second, so its pace depends on how often
        // the end screen is drawn. A 0.9 step takes 60 calls.
        currentStarTime += 0.015f;

        string displayText = "SCORE: " + (currentScore);

        Color tempCol = new Color(0.4f, 0.95f, 0.54f, GUI.color.a);
        // Steps only happen once the end screen's alpha has reached 0.6.
        if (currentStarTime >= scoreTimeStep && tempCol.a >= 0.6f)
        {
            // Checks run from the highest tier to the lowest. A step made by a lower check cannot
            // satisfy a higher one in the same pass, so fFinalStars rises at most half a star per
            // step.
            if (Game.Score >= scoreTiers[5] && fFinalStars == 3)
            {
                fFinalStars = 4;
            }

            if (Game.Score >= scoreTiers[4] && fFinalStars == 2.5f)
            {
                fFinalStars = 3;
            }

            if (Game.Score >= scoreTiers[3] && fFinalStars == 2)
            {
                fFinalStars = 2.5f;
            }

            if (Game.Score >= scoreTiers[2] && fFinalStars == 1.5f)
            {
                fFinalStars = 2;
            }

            if (Game.Score >= scoreTiers[1] && fFinalStars == 1)
            {
                fFinalStars = 1.5f;
            }

            if (Game.Score >= scoreTiers[0] && fFinalStars == 0.5f)
            {
                fFinalStars = 1;
            }

            // With tiers starting at 100 and 200, a score of 250 goes 0 to 0.5 (at least 50), then
            // 1, then 1.5 over three steps, and stops there.
            if (Game.Score >= scoreTiers[0] / 2.0f && fFinalStars == 0)
            {
                fFinalStars = 0.5f;
            }

            // fStarTime becomes 0.9 seconds times the number of tiers reached, which is how long
            // the score counter runs. For the score of 250 above it is 1.8.
            if (Game.Score >= scoreTiers[5])
            {
                scoreTimeStep = 0.9f;
                fStarTime = scoreTimeStep * 6;
            }
            else if (Game.Score >= scoreTiers[4])
            {
                scoreTimeStep = 0.9f;
                fStarTime = scoreTimeStep * 5;
            }
            else if (Game.Score >= scoreTiers[3])
            {
                scoreTimeStep = 0.9f;
                fStarTime = scoreTimeStep * 4;
            }
            else if (Game.Score >= scoreTiers[2])
            {
                scoreTimeStep = 0.9f;
                fStarTime = scoreTimeStep * 3;
            }
            else if (Game.Score >= scoreTiers[1])
            {
                scoreTimeStep = 0.9f;
                fStarTime = scoreTimeStep * 2;
            }
            else if (Game.Score >= scoreTiers[0])
            {
                scoreTimeStep = 0.9f;
                fStarTime = scoreTimeStep;
            }

            bScoreTicker = true;

            currentStarTime = 0;
        }

        // Each new half star starts a pulse in PulseStars.
        if (oldStars != fFinalStars)
        {
            fStarScaleRate = 0.6f;
        }

        PulseStars();

        if (bScoreTicker)
        {
            // The displayed score climbs linearly toward Game.Score over fStarTime, then snaps to
            // the exact value once fLambdaTime passes it.
            currentScore = (int)(Game.Score * fLambdaTime / fStarTime);
            fLambdaTime += 0.015f;
            if (fLambdaTime > fStarTime)
            {
                bScoreTicker = false;
                currentScore = Game.Score;
                fLambdaTime = fStarTime;
            }
        }

        float scale = 1f;
        // Narrower screens, such as 4:3 at about 1.33, use the smaller text scale.
        if((float)Screen.width / Screen.height < 1.5f)
        {
            scale = iPadTextScale;
        }
        // SCORE TEXT
        string displayText1 = "Score: ";

        Vector2 size = Font.CalculateSize(displayText, FontSize * scale);
        tempCol = new Color(0.4f, 0.95f, 0.54f, GUI.color.a);
        Font.Color = tempCol;
        // The green label and the white number are drawn at the same point, centred on the width
        // of the full "SCORE: n" string. The ten leading spaces push the number past the label.
        Font.Render(new Vector2(Screen.width * 0.5f - 0.5f * size.x, yPos), displayText1, FontSize * scale, FontOutlineSize);
        tempCol.r = 0.95f;
        tempCol.g = 0.95f;
        tempCol.b = 0.95f;
        Font.Color = tempCol;
        string displayText2 = "          " + currentScore;
        Font.Render(new Vector2(Screen.width * 0.5f - 0.5f * size.x, yPos), displayText2, FontSize * scale, FontOutlineSize);

        // HIGH SCORE TEXT

        tempCol.r = 0.95f;
        tempCol.g = 0.35f;
        tempCol.b = 0.35f;
        Font.Color = tempCol;
        leftPadForHighScore = GameOverHighScoreHorizPadPerc * Screen.width;

        displayText = "HIGH SCORE: " + ChickenHighScore.GetInstance().HighScore[Game.GetCampaignIndex()];
        Vector2 sizeHigh = Font.CalculateSize(displayText, FontSize * scale);
        // The high-score line uses 85% of the font size, and on narrow screens it also moves up by
        // 10%.
        oldFontSize *= 0.85f; // Just to make it a little bit smaller
        string displayText3 = "HIGH SCORE: ";
        if (scale < 1.0f)
        {
            yPos *= 0.9f;
        }
        // At 720 pixels high and full scale, the score row is at 518.4 and the high-score row at
        // 518.4 * 1.19, about 617.
        Font.Render(new Vector2(Screen.width * 0.5f - 0.43f * sizeHigh.x, yPos * 1.19f), displayText3, oldFontSize * scale, FontOutlineSize);
        tempCol.r = 0.95f;
        tempCol.g = 0.95f;
        tempCol.b = 0.95f;
        Font.Color = tempCol;
        string displayText4 = "                  " + ChickenHighScore.GetInstance().HighScore[Game.GetCampaignIndex()];
        Font.Render(new Vector2(Screen.width * 0.5f - 0.43f * sizeHigh.x, yPos * 1.19f), displayText4, oldFontSize * scale, FontOutlineSize);
    }

    void DrawEndGameText(Texture text)
    {
        // The title keeps the texture's aspect ratio, is 40% of screen height, and starts 8% from
        // the top.
        float height = Screen.height * EndGameTextHeightPerc;
        float width = height * text.width / text.height;
        float yPos = EndGameStartYPerc * Screen.height;
        GUI.DrawTexture(new Rect((Screen.width - width) / 2.0f, yPos, width, height), text);
    }

    void DrawFatFox()
    {	

        float height = Screen.height * 0.43f;
        float width = height * GameOverFatFox.width / GameOverFatFox.height;
        float yPos = 0.56f * Screen.height;
        // On narrow screens the image shrinks by iPadScale and moves down. With 0.75, yPos is
        // multiplied by 1.125, so 430 becomes about 484 on a 768-pixel-high screen.
        if ((float)Screen.width / Screen.height < 1.5)
        {
            width *= iPadScale;
            height *= iPadScale;
            yPos *= 1f + (1.0f - iPadScale) * 0.5f;
        }
        GUI.DrawTexture(new Rect((Screen.width - width) / 2.0f, yPos, width, height), GameOverFatFox);

        // If we did not got any score, then unlock the chicken death achievement
        if (Game.Score == 0)
        {
            Game.GetAchievementsManager().CheckToUnlockAchievement(ChickenAchievementsManager.EAchievementCheckSet.EAC_CHICKEN_DEATH, 0);
        }
    }

    void DrawGameOverTargetScore()
    {

        float yPos = EndGameTargetScoreStartYPerc * Screen.height;
        // The target shown is the first entry of the level's EggScores.
        string text = "REACH A SCORE OF " + Game.GetChickenInfo().EggScores[0] + " TO DEFEAT THE FOXES!";
        Color targetColor = Color.white;
        targetColor.a = GUI.color.a;
        Font.Color = targetColor;
        float fontSize = FontSize * 0.65f;
        Vector2 size = Font.CalculateSize(text, fontSize);
        Font.Render(new Vector2((Screen.width - size.x) / 2.0f, yPos), text, fontSize, FontOutlineSize);
    }

    void DrawEndGameButtonsBar()
    {
        Color disabledColor = new Color(0.5f, 0.5f, 0.5f);
        disabledColor.a = curPausedMenuOpacity;
        // The buttons are squares whose side is 22% of screen height, with their bottom edge at
        // 98.5% of the height.
        float height = Screen.height * PausedTextHeightPerc;
        float width = height;
        float yPos = EndGameButtonsStartYPerc * Screen.height;
        GUIStyle buttonStyle = new GUIStyle();
        // Replay and main menu sit at the left edge, overlapping by 5% of a button. Leaderboard
        // and next level sit at the right edge.
        if (GUI.Button(new Rect((Screen.width * PauseButtonStartXPerc / 2.0f), yPos - height, width, height), ReplayButton, buttonStyle))
        {
            StartCoroutine("RestartLevelFromPausedMenu");
        }
        if (GUI.Button(new Rect((Screen.width * PauseButtonStartXPerc / 2.0f) + (width * 0.95f), yPos - height, width, height), MainMenuButton, buttonStyle))
        {
            StartCoroutine("LoadMenuFromPausedMenu");
        }
        // When the user is not logged in, the leaderboard button is greyed out but still opens the
        // leaderboard when clicked.
        if (!OpenFeintFacade.GetInstance().isUserLoggedIn())
        {
            Color cur = GUI.color;
            GUI.color = disabledColor;
            if (GUI.Button(new Rect((Screen.width * (1 - PauseButtonStartXPerc) - width * 1.95f), yPos - height, width, height), LeaderboardButton, buttonStyle))
            {
                OpenLeaderboard();
            }
            GUI.color = cur;
        }
        else
        {
            if (GUI.Button(new Rect((Screen.width * (1 - PauseButtonStartXPerc) - width * 1.95f), yPos - height, width, height), LeaderboardButton, buttonStyle))
            {
                OpenLeaderboard();
            }
        }

        // The next-level button works only when CompletedLevel is set for this campaign index.
        // Otherwise it is drawn grey and its click is ignored.
        if (ChickenHighScore.GetInstance().CompletedLevel[Game.GetCampaignIndex()])
        {
            if (GUI.Button(new Rect((Screen.width * (1 - PauseButtonStartXPerc) - width), yPos - height, width, height), PlayButton, buttonStyle))
            {
                StartCoroutine("NextLevelFromPausedMenu");
            }
        }
        else
        {
            Color cur = GUI.color;
            GUI.color = disabledColor;
            GUI.Button(new Rect((Screen.width * (1 - PauseButtonStartXPerc) - width), yPos - height, width, height), PlayButton, buttonStyle);
            GUI.color = cur;
        }
    }


    void ProcessGameOverFadingIn()
    {
        if (curGameOverOpacity < 1.0f)
        {
            // At 0.6 per second the end screen takes about 1.67 seconds to become fully opaque.
            curGameOverOpacity += Time.deltaTime * GameOverFadingInSpeed;
            if (curGameOverOpacity > 1.0f)
            {
                curGameOverOpacity = 1.0f;
            }
        }
    }

    void DrawFloatingText()
    {
        float fScale = Screen.height / Utilities.GetGame().DefaultY;

        for (int i = 0; i < Game.FloatingDamageEntries.Count; i++)
        {
            float fAlpha;
            float lifespan = Game.FloatingDamageEntries[i].LifeSpan / 0.75f;
            if ((Time.timeSinceLevelLoad - Game.FloatingDamageEntries[i].StartTime) > 0.3f)
            {
                fAlpha = Mathf.Clamp(lifespan, 0, 1);
            }
            else
            {
                // Each entry fades in over its first third of a second. After 0.3 seconds its
                // alpha is LifeSpan / 0.75 clamped to 0..1, so it fades out as LifeSpan shrinks.
                fAlpha = (Time.timeSinceLevelLoad - Game.FloatingDamageEntries[i].StartTime) / 0.33f;
            }

            Color textColor = Game.FloatingDamageEntries[i].Obj.material.color;
            textColor.a = 1.0f * fAlpha;
            // The alpha is written straight into the material colour of the entry's object.
            Game.FloatingDamageEntries[i].Obj.material.color = textColor;

        }
    }

    public void DrawHUD()
    {
        // Draw priority: loading screen, then end screen, then opening black fade, then white
        // flash and paused menu. UpdateOnGUIMenus must keep the same order.
        if (IsWaitingToLoadMap)
        {
            DrawLoadingText();
        }
        else
        {
            if (bGameOver)
            {
                DrawEndScreen();
            }
            else
            {
                if (blackScreenOpactiy >= 0) // Make the screen black at the start of the game.
                {
                    DrawFillScreen(Color.black, blackScreenOpactiy);
                    // One final frame is drawn at zero alpha before the marker moves to -1, which
                    // ends the fade branch.
                    if ( blackScreenOpactiy == 0 )
                        blackScreenOpactiy = -1;
                }
                else
                {
                    float fScale = Game.DefaultY / Screen.height;

                    GUI.color = Color.white;
                    if (WhiteOpacity > 0)
                    {
                        DrawFillScreen(Color.white, WhiteOpacity);
                        // Each draw lowers the flash alpha by the frame time.
                        WhiteOpacity -= Time.deltaTime;
                    }
                    if (IsPausingMenuFadingOut || Game.IsPaused())
                    {
                        DrawPausedMenu();
                    }
                }
            }
        }
    }


    IEnumerator FadeInScreen(float Duration)
    {
        float startTime = Time.timeSinceLevelLoad;
        // The loading screen covers the fade. Its alpha tracks blackScreenOpactiy and reaches 0
        // when the fade ends.
        IsWaitingToLoadMap = true;
        while (blackScreenOpactiy > 0)
        {
            loadingAlpha = blackScreenOpactiy;
            // Opacity is elapsed time over Duration. With Duration 1, at 0.25 seconds the black
            // level is 0.75.
            float opacity = (Time.timeSinceLevelLoad - startTime) / (Duration);
            blackScreenOpactiy = 1 - opacity;
            if (blackScreenOpactiy < 0.0f)
            {
                blackScreenOpactiy = 0.0f;
                loadingAlpha = 0f;
            }
            // The wait grows with progress. The first pass waits zero seconds because opacity is
            // still 0.
            yield return new WaitForSeconds(opacity * Time.deltaTime);
        }
        IsWaitingToLoadMap = false;
    }

    public void SetScoreTiers(int[] tiers)
    {
        // An empty array leaves the current tiers unchanged.
        if (tiers.Length == 0)
            return;
        if (Game) // Prevents the nullreferenceexceptions
        {
            // Prevents the greediness tutorial from having a reward that would make you have platinum.
            if (Game.IsTutorial())
            {
                // In tutorial levels the tiers are left as they are. This check is skipped when
                // Game is not set yet, such as before Start.
                return;
            }
        }
        // Up to six values are copied. Extra entries are ignored, and a shorter array leaves the
        // remaining tiers unchanged.
        for (int i = 0; i < 6; i++)
        {
            if (i < tiers.Length)
                scoreTiers[i] = tiers[i];
        }
    }

    public void PulseStars()
    {
        // A pulse grows at 0.6 per second up to 1.125, taking about 0.21 seconds. The rate then
        // flips, the scale shrinks back, and it stops exactly at 1.
        if (fStarScaleRate > 0.0f)
        {
            fStarScale += fStarScaleRate * Time.deltaTime;
            if (fStarScale > 1.0f + 0.125f)
            {
                fStarScaleRate = -fStarScaleRate;
                fStarScale = 1.0f + 0.125f;
            }
        }
        else if (fStarScaleRate < 0.0f)
        {
            fStarScale += fStarScaleRate * Time.deltaTime;

            if (fStarScale < 1.0f)
            {
                fStarScaleRate = 0.0f;
                fStarScale = 1.0f;
            }
        }
    }
}
