/*
 * Base class for tutorial steps: it holds references to game objects and GUIText prompts, plus
 * fade helpers that subclasses call once per Update. Each helper changes alpha by a fixed amount
 * per call, not per second, and returns true on the call that completes the fade. Start must run
 * before FadeTextIn so that the text sizes are adjusted to the screen's aspect ratio.
 */
using UnityEngine;
public abstract class BaseTutorialState
{
    public Texture2D pauseTextureGodDamnit;
    //*********************
    //*********************
    public ChickenGame theGame;
    public ChickenPlayerController theController;
    public ChickenSpawnManager theSpawnManager;
    public Dragger theDragger;
    public ChickenMapInfo theMapInfo;
    public ChickenInGameMenus theInGameMenus;

    public GUIText gTutorial;
    public GUIText gDragText;
    public GUIText gTimoutText;
    public GUIText gMismatchText;
    public GUIText gSuccessText;
    public GUIText gChickenPowerText;
    public GUIText gThievingFoxesText;
    public GUIText gLostFoxText;
    public GUIText gBarnedFoxText;
    public GUIText gChickenChainText;
    public GUIText gWrongCoupText;
    public GUIText gCollectAllText;
    public GUIText gWellDoneText;
    public GUIText gTooHecticText;
    public GUIText gTwoFingersText;
    public GUIText gThreeBombsText;
    public GUIText gSaveChickensText;
    public GUIText gPressToContinue;

	/// <summary>
	/// Small and large text scales used by FadeTextIn; Start adjusts the Y values.
	/// </summary>
	public float fScaleRate = 0.4f;
	float textOrigX = 0.070000440000f;
	float textOrigY = 0.1475736950f;
	float textLargeX = 0.1071549060f;
	float textLargeY = 0.2130884380f;
	public float fadeRate = 2.5f;

    public virtual void Start()
    {
        // At aspect 1.7 the Y sizes stay the same; at 16:9 (1.778) the divisor is 0.956, so
        // textOrigY becomes about 0.1543.
        float aspect = (float)Screen.width / Screen.height;
        textOrigY /= (1.7f / aspect);
        textLargeY /= (1.7f / aspect);

    }
	public virtual bool Update()
	{
        return false;
        //All are virtual and you're to return if the sequence is done.  If the sequence is done, upper class will turn off you're GUI and activate the next gui to start.
	}
	
	public virtual void Init()
	{
		//Called the first time when the manger takes over.  
		//Do Initialization here.
	}
	public virtual void Reset()
	{
		//Called after a complete cycle has been executed.
		//Reset your stating positions 
        // and values here.
	}
    protected bool FadeTextIn(GUIText theText)
    {
        Color textColor = theText.material.color;
        // Adds 0.009375 per call, so a fade from 0 takes about 107 calls.
        textColor.a += (0.015f * fadeRate * 0.25f);
        Transform textTransform = theText.transform;
        Vector3 vScale = theText.transform.localScale;
        // Clamped to exactly 1 with the large size, so further calls keep returning true.
        if (textColor.a >= 1.0f)
        {
            vScale = new Vector3(textLargeX, textLargeY, 1.0f);
            theText.transform.localScale = vScale;
            textColor.a = 1.0f;
            theText.material.color = textColor;
            return true;
        }

            // The scale follows alpha directly: at alpha 0.5 the text is halfway between its small
            // and large size.
            vScale = Vector3.Lerp(new Vector3(textOrigX, textOrigY, 1.0f), 
                                                            new Vector3(textLargeX, textLargeY, 1.0f), textColor.a);
            theText.transform.localScale = vScale;

        theText.material.color = textColor;

        return false;
    }

    protected bool FadePressToContinueIn()
    {
        Color textColor = gPressToContinue.material.color;
        // About 23 calls from 0 reach 1.
        textColor.a += 0.045f;

        if (textColor.a >= 1.0f)
        {
            gPressToContinue.material.color = textColor;
            return true;
        }

        gPressToContinue.material.color = textColor;

        return false;
    }

    protected bool FadePressToContinueOut()
    {
        Color textColor = gPressToContinue.material.color;
        // About 14 calls from 1 reach 0.
        textColor.a += (-0.075f);

        if (textColor.a <= 0.0f)
        {
            gPressToContinue.material.color = textColor;
            return true;
        }

        gPressToContinue.material.color = textColor;

        return false;
    }
    protected bool FadeTextOut(GUIText theText)
    {
        Color textColor = theText.material.color;
        // Subtracts 0.02625 per call, about 39 calls from 1; the scale is not changed, so the text
        // stays large while it fades.
        textColor.a += (0.015f * (-fadeRate) * 0.7f);
       

        Color pressText = gPressToContinue.material.color;
        // Each call hides the continue prompt at once, so it has to fade in again before it shows.
        pressText.a = 0.0f;
        gPressToContinue.material.color = pressText;
        gPressToContinue.enabled = false;

        Transform textTransform = theText.transform;
        Vector3 vScale = theText.transform.localScale;

        if (textColor.a <= 0.0f)
        {
            textColor.a = 0.0f;
            theText.material.color = textColor;
            return true;
        }

        theText.material.color = textColor;

        return false;
    }
}
