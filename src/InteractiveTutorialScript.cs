/*
 * Runs a four-stage interactive tutorial as a state machine. ChangeState builds the stage object
 * for a step, then gives it its GUIText prompts and the shared game references before initializing
 * and starting it. Update polls the current stage each frame and moves to the next step when that
 * stage reports completion; after the last step it checks the tutorial achievement instead. Start
 * colors and hides every prompt, sets a preference flag that OnDestroy clears, and counts tutorial
 * runs before launching step one.
 */
using UnityEngine;

public class InteractiveTutorialScript : MonoBehaviour 
{
	public ChickenGame theGame;

	public Texture2D pauseTextureGodDamnit;
	void Start()
	{
		// Text color is made fully transparent before it is copied into the materials; failure and
		// continue prompts take their own colors with alpha unchanged.
		textColor.a = 0;
		gTutorial.material.color = textColor;
		gDragText.material.color = textColor;
		gTimoutText.material.color = failColor;
		gSuccessText.material.color = textColor;
		
		gThievingFoxesText.material.color = textColor;
		gLostFoxText.material.color = failColor;
		gBarnedFoxText.material.color = textColor;

		gChickenChainText.material.color = textColor;
		gWrongCoupText.material.color = failColor;
		gCollectAllText.material.color = failColor;
		gWellDoneText.material.color = textColor;

		gTooHecticText.material.color = textColor;
		gTwoFingersText.material.color = textColor;
		gThreeBombsText.material.color = textColor;
		gSaveChickensText.material.color = textColor;

		gPressToContinue.material.color = continueColor;


		// All prompts start hidden; in ChangeState each stage object receives only the ones it
		// uses.
		gTutorial.enabled = false;
		gDragText.enabled = false;
		gTimoutText.enabled = false;
		gSuccessText.enabled = false;
		gThievingFoxesText.enabled = false;
		gLostFoxText.enabled = false;
		gBarnedFoxText.enabled = false;
		
				
		theGame.showBeginPopup = false;

		gChickenChainText.enabled = false;
		gWrongCoupText.enabled = false;
		gCollectAllText.enabled = false;
		gWellDoneText.enabled = false;

		gTooHecticText.enabled = false;
		gTwoFingersText.enabled = false;
		gThreeBombsText.enabled = false;
		gSaveChickensText.enabled = false;

		gPressToContinue.enabled = false;

		
		
		
		// BlockBomb stays 1 while this component exists, and OnDestroy resets it to 0. The
		// tutorial-count key reads as 0 when absent, so the first run stores 1.
		PlayerPrefs.SetInt("BlockBomb", 1);
		int numTutorials = PlayerPrefs.GetInt("nNumberOfTutorials");
		numTutorials += 1;
		PlayerPrefs.SetInt("nNumberOfTutorials", numTutorials);
		


		// eState is still STEP_ONE here, from its initializer.
		ChangeState(eState);
	}	
	void OnDestroy()
	{
		PlayerPrefs.SetInt("BlockBomb", 0);
	}
	
	BaseTutorialState theState;
	/// <summary>
	/// Current step; Update increments it in place.
	/// </summary>
	eTutorialState eState = eTutorialState.STEP_ONE;

	public ChickenPlayerController theController;
	public ChickenSpawnManager theSpawnManager;
	public Dragger theDragger;
	public ChickenMapInfo theMapInfo;
	public ChickenInGameMenus theInGameMenus;
	// Update is called once per frame
	void Update () 
	{
		if(theState.Update())
		{
			// Pre-increment sets eState and passes the new value; STEP_FOUR is the last stage, so
			// its completion goes to the achievement check instead.
			if(eState >= 0 && eState < eTutorialState.STEP_FOUR)
			{
				ChangeState(++eState);
			}
			else
			{
				// Reached once STEP_FOUR is complete, and then on every frame where its Update
				// returns true.
				Utilities.GetGame().GetAchievementsManager().CheckToUnlockAchievement(ChickenAchievementsManager.EAchievementCheckSet.EAC_TUTORIAL, 0);
			}
		}
	}

	public enum eTutorialState
	{
		STEP_ONE = 0,
		STEP_TWO = 1,
		STEP_THREE = 2,
		STEP_FOUR = 3,
		/// <summary>
		/// Takes the value 4, one past the last step.
		/// </summary>
		FINISHED
	}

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

	public Color textColor;
	public Color failColor;
	public Color continueColor;

	/// <summary>
	/// Each case creates a new stage object and assigns only the prompts that stage uses; the pause
	/// texture and continue prompt are set on every stage. Init runs before the game, controller,
	/// spawner, dragger, map and menu references are assigned, and Start runs after, so only Start
	/// can rely on them being set here. Update only ever passes STEP_ONE to STEP_FOUR.
	/// </summary>
	public void ChangeState(eTutorialState newState)
	{
		
		switch(newState)
		{
		case eTutorialState.STEP_ONE:
		{
			theState = new TutorialStageOne();
			theState.gTutorial = gTutorial;
			theState.gDragText = gDragText;
			theState.gTimoutText = gTimoutText;
			theState.gSuccessText = gSuccessText;
		}break;

		case eTutorialState.STEP_TWO:
		{
			theState = new TutorialStageTwo();
			theState.gThievingFoxesText = gThievingFoxesText;
			theState.gLostFoxText = gLostFoxText;
			theState.gBarnedFoxText = gBarnedFoxText;
		}break;

		case eTutorialState.STEP_THREE:
		{
			theState = new TutorialStageThree();
			theState.gChickenChainText = gChickenChainText;
			theState.gWrongCoupText = gWrongCoupText;
			theState.gCollectAllText = gCollectAllText;
			theState.gWellDoneText = gWellDoneText;
		}break;

		case eTutorialState.STEP_FOUR:
		{
			theState = new TutorialStageFour();
			theState.gTooHecticText = gTooHecticText;
			theState.gTwoFingersText = gTwoFingersText;
			theState.gThreeBombsText = gThreeBombsText;
			theState.gSaveChickensText = gSaveChickensText;
		}break;


		}
		theState.pauseTextureGodDamnit = pauseTextureGodDamnit;
		theState.gPressToContinue = gPressToContinue;
		theState.Init();
		
		theState.theGame = theGame;
		theState.theController = theController;
		theState.theSpawnManager = theSpawnManager;
		theState.theDragger = theDragger;
		theState.theMapInfo = theMapInfo;
		theState.theInGameMenus = theInGameMenus;
		theState.Start();
	}
}
