/*
 * Runs the fourth tutorial stage as flag-driven steps on each Update. First a text freezes all
 * chickens while the spawn manager fills the screen at near-zero delays. Dismissing it releases
 * the chickens and allows foxes. The first time the bomb count drops below three, spawning stops,
 * the screen is cleared and a bomb text is shown. That is followed by a final text whose fade-out
 * loads the menu scene. Update always returns false.
 */
using UnityEngine;

public class TutorialStageFour : BaseTutorialState
{
	public float	fTextTimer = 0.5f;
	
	private ChickenGame Game;
	
	private float 	currentTimer;
	
	// show bomb bool.
	private bool	bShowBomb;
	
	private bool bTooHecticText;
	private bool bTwoFingersText;
	private bool bThreeBombsText;
	private bool bSaveChickensText;
	private bool bBombUsed;
	
	public override void Start()
	{
		base.Start ();

		bTooHecticText = true;
		bTwoFingersText = false;
		bThreeBombsText = false;
		bSaveChickensText = false;

		// Nothing spawns until the first Update sets the chicken cap to 25.
		theSpawnManager.MaxAllowedFoxes = 0.0f;
		theSpawnManager.MaxAllowedChickens = 0.0f;

		theGame.ChickenLives = 10;
		theGame.Score = 0;
		theGame.ChickenPower = 1;
		bBombUsed = false;
		
		Game = Utilities.GetGame ();
	}
	
	public override bool Update()
	{
		if(bTooHecticText)
		{
			if(gTooHecticText.enabled ==  false)
			{
				gTooHecticText.enabled = true;
			}

			// These near-zero rates and delays are reapplied every frame while the first text is
			// up, so chickens fill up to the cap quickly.
			theSpawnManager.MaxAllowedChickens = 25;
			theSpawnManager.TimeToReachMinChickenSpawnRate = 0.01f;
			theSpawnManager.TimeToReachMinChickenSpawnRate = 0.01f;
			theSpawnManager.MinChickenSpawnRate = 0.01f;
			theSpawnManager.MaxChickenSpawnDelay = 0.01f;
			theSpawnManager.MaxChickenSpawnRate = 0.01f;
			theSpawnManager.TimeToReachMaxChickenSpawnCount = 0.01f;
			
			int chickenCount = theSpawnManager.ChickensInPlay.Count;
			
			theSpawnManager.bDontShow = true;
			theSpawnManager.isTutorial = true;
			
			// Freeze the chickens while the text is shown
			for(int i = 0; i < chickenCount; i++)
			{
				// Clearing these flags every frame also freezes chickens that spawned since the
				// last frame.
				theSpawnManager.ChickensInPlay[i].bTimeOutStarted = false;
				theSpawnManager.ChickensInPlay[i].bCanBeGrabbed = false;
			}
			
			if(FadeTextIn(gTooHecticText))
			{
				currentTimer += Time.deltaTime;
				
				// Dismissal needs both fTextTimer seconds of fully shown text and at least 20
				// chickens in play.
				if(currentTimer >= fTextTimer && theSpawnManager.ChickensInPlay.Count > 19)
				{	
					if(gPressToContinue.enabled ==  false)
					{
						gPressToContinue.enabled = true;
					}
					
					FadePressToContinueIn();
					
					PlayerPrefs.SetInt("BlockBomb", 0);
					
					if(Input.GetMouseButtonDown(0) && Game.IsPaused() == false)
					{				
						// Input.mousePosition is measured from the bottom-left, so clicks inside
						// this corner rectangle do not count. Its size is scaled by 480 over the
						// screen width: a 64-high texture on a 960-wide screen gives a width of
						// 32.
						if(!new Rect(0, 0, pauseTextureGodDamnit.height * 480f/ Screen.width, pauseTextureGodDamnit.width * 480f/ Screen.width).Contains(Input.mousePosition))
						{
							bTooHecticText = false;
							currentTimer = 0.0f;
						}
					}	
				}
			}
		}
		else if(!bTooHecticText)//Fade out the gut text when the player presses.
		{
			// This branch acts only while the text still has alpha, and it does its setup on the
			// frame FadeTextOut reports done.
			if(gTooHecticText.material.color.a != 0)
			{
				if(FadeTextOut(gTooHecticText))
				{
					gTooHecticText.enabled = false;
					
					theSpawnManager.MaxAllowedChickens = 25;
					theSpawnManager.TimeToReachMinChickenSpawnRate = 1.0f;
					theSpawnManager.TimeToReachMaxChickenSpawnCount = 3;
					
					theSpawnManager.MaxAllowedFoxes = 3;
					
					gTwoFingersText.enabled = false;
					
					theSpawnManager.bDontShow = false;
					theGame.myHUD.bTutorial = false;
					theSpawnManager.isTutorial = true;
					theSpawnManager.isTutorialFour = true;
					
					// Release the chickens again
					int chickenCount = theSpawnManager.ChickensInPlay.Count;
					for(int i = 0; i < chickenCount; i++)
					{
						theSpawnManager.ChickensInPlay[i].bTimeOutStarted = true;
						theSpawnManager.ChickensInPlay[i].bCanBeGrabbed = true;
					}
				}
			}
		}

		// Any lost life is undone and score and power are reset, so the player cannot fail this
		// stage.
		if(theGame.ChickenLives < 10)
		{
			theGame.ChickenLives = 10;
			
			theGame.Score = 0;
			theGame.ChickenPower = 1;
			
			theGame.myHUD.DrawChickenPower(false);
			theGame.myHUD.DrawChickenLives();
			theGame.myHUD.DrawScoreText(theGame.Score.ToString());
		}
		
		// bBombUsed makes this fire only the first time the bomb count falls below three. Both
		// spawn caps are zeroed so the cleared screen stays empty.
		if(theGame.NumChickenBombs < 3 && bBombUsed == false)
		{
			theSpawnManager.MaxAllowedFoxes = 0;
			theSpawnManager.MaxAllowedChickens = 0;
			theController.ClearScreen();
			
			bThreeBombsText = true;
			
			bBombUsed = true;
			currentTimer = 0.0f;
		}
		
		if(bThreeBombsText)
		{
			if(gThreeBombsText.enabled ==  false)
			{
				gThreeBombsText.enabled = true;
			}
			
			if(FadeTextIn(gThreeBombsText))
			{
				currentTimer += Time.deltaTime;
				
				if(currentTimer >= fTextTimer)
				{	
					if(gPressToContinue.enabled == false)
					{
						gPressToContinue.enabled = true;
					}
					
					FadePressToContinueIn();
					
					if(Input.GetMouseButtonDown(0) && Game.IsPaused() == false)
					{				
						if(!new Rect(0, 0, pauseTextureGodDamnit.height * 480f/ Screen.width, pauseTextureGodDamnit.width * 480f/ Screen.width).Contains(Input.mousePosition))
						{
							bThreeBombsText = false;
							currentTimer = 0.0f;
						}
					}	
				}
			}
		}
		else if(!bThreeBombsText)//Fade out the gut text when the player presses.
		{
			if(gThreeBombsText.material.color.a != 0)
			{
				if(FadeTextOut(gThreeBombsText))
				{
					gThreeBombsText.enabled = false;
					
					// after this text fades out, show the new bomb text.
					bSaveChickensText = true;
				}
			}
		}
		
		if(bSaveChickensText)
		{
			if(gSaveChickensText.enabled ==  false)
			{
				gSaveChickensText.enabled = true;
			}
			
			if(FadeTextIn(gSaveChickensText))
			{
				currentTimer += Time.deltaTime;
				
				if(currentTimer >= fTextTimer)
				{	
					if(gPressToContinue.enabled ==  false)
					{
						gPressToContinue.enabled = true;
					}
					
					FadePressToContinueIn();
					
					if(Input.GetMouseButtonDown(0) && Game.IsPaused() == false)
					{				
						if(!new Rect(0, 0, pauseTextureGodDamnit.height * 480f/ Screen.width, pauseTextureGodDamnit.width * 480f/ Screen.width).Contains(Input.mousePosition))
						{
							bSaveChickensText = false;
							currentTimer = 0.0f;
						}
					}	
				}
			}
		}
		else if(!bSaveChickensText)//Fade out the gut text when the player presses.
		{
			if(gSaveChickensText.material.color.a != 0)
			{
				if(FadeTextOut(gSaveChickensText))
				{
					gSaveChickensText.enabled = false;
					
					// The achievement check in the same frame runs after the scene load has been
					// requested.
					Application.LoadLevel("ChickenMenuScene");
					
					Utilities.GetGame().GetAchievementsManager().CheckToUnlockAchievement(ChickenAchievementsManager.EAchievementCheckSet.EAC_TUTORIAL, 0);
				}
			}
		}

		return false;
	}
}
