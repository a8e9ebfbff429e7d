/*
 * Runs the third tutorial stage as a state machine polled each frame through Update, which returns
 * true only when the stage is finished. An intro panel shows while the spawn manager fills the
 * field. Birds become grabbable once at least six chickens and six roosters exist. A nonzero score
 * other than 20 that is at most 50, or any lost life, resets score, lives and power and shows a
 * retry panel. A score of 60 shows the final panel. Each panel fades in, waits fTextTimer seconds,
 * then waits for a click outside the pause button before fading out.
 */
using UnityEngine;

public class TutorialStageThree : BaseTutorialState 
{

	private ChickenGame Game;

	bool bFinished = false;
	/// <summary>
	/// Shared by every panel: it counts from when a panel has fully faded in, and it goes back to
	/// zero when a panel is dismissed or a life is lost.
	/// </summary>
	float currentTimer;

	bool bShowChickenChainText = false;
	bool bShowWrongCoupText = false;
	bool bCollectAllText = false;
	bool bWellDoneText = false;

	/// <summary>
	/// While true, every bird in play is kept ungrabbable.
	/// </summary>
	bool bSpawining = true;
	/// <summary>
	/// Starts true so that the first Update clears the screen once; it is set again after the retry
	/// panels and after the finish.
	/// </summary>
	bool bClearScreen = true;

	/// <summary>
	/// Seconds a panel stays up after fading in before the press-to-continue prompt and clicks are
	/// accepted.
	/// </summary>
	float fTextTimer = 0.5f;


	// Use this for initialization
	public override void Start () 
	{

		base.Start();

		// The first Update sets this back to true while the intro panel is shown.
		bSpawining = false;

		bShowChickenChainText = true;
		theGame.Score = 0;
		bFinished = false;
		theGame.ChickenLives = 10;
		theGame.Score = 0;
		theGame.ChickenPower = 1;
		// Cached so that each panel can check IsPaused before it accepts a click.
		Game = Utilities.GetGame();
	}
	
	// Update is called once per frame
	public override bool Update () 
	{

		if(bClearScreen)
		{
			theController.ClearScreen();
			bClearScreen = false;
		}

		if(bShowChickenChainText)
		{
			if(gChickenChainText.enabled == false)
				gChickenChainText.enabled = true;

			theGame.myHUD.bTutorial = true;

			theSpawnManager.MaxAllowedChickens = 12f;
			theSpawnManager.TimeToReachMinChickenSpawnRate = 1;
			theSpawnManager.TimeToReachMaxChickenSpawnCount = 3;
			theSpawnManager.bStageThreeTutorial = true;
			bSpawining = true;

			if(FadeTextIn(gChickenChainText))
			{
				currentTimer += Time.deltaTime;

				// The intro can only be dismissed while exactly twelve birds are in play, so the
				// player waits for the spawn manager to reach that count.
				if(currentTimer >= fTextTimer && theSpawnManager.ChickensInPlay.Count == 12)
				{
					if(gPressToContinue.enabled == false)
						gPressToContinue.enabled = true;

					FadePressToContinueIn();

					if(Input.GetMouseButtonDown (0))
					{
						if(!Game.IsPaused())
						{
							// Clicks inside a rectangle at the bottom-left origin, sized from the
							// pause texture scaled by 480/Screen.width, are ignored. For example,
							// a 64x64 texture on a 960-wide screen gives 64*480/960 = 32, so a
							// 32x32 corner is ignored.
							if(!new Rect(0, 0, pauseTextureGodDamnit.height * 480f / Screen.width, pauseTextureGodDamnit.width * 480f / Screen.width).Contains(Input.mousePosition))
							{
								bShowChickenChainText = false;
								currentTimer = 0;
							}
						}
					}
				}
			}
		}
		//Fade text out
		else if(bShowChickenChainText == false)
		{
			// Once alpha reaches zero, this branch does nothing on later frames.
			if(gChickenChainText.material.color.a != 0){
				if(FadeTextOut(gChickenChainText))
				{
					gChickenChainText.enabled = false;
					
				}
			}
		}

		if(bSpawining)
		{

			// The spawning phase ends once there are six chickens and six roosters.
			if(theSpawnManager.nNumberOfChickens >= 6 && theSpawnManager.nNumberOfRoosters >= 6)
			{
				bSpawining = false;
			}

			for(int i = 0; i < theSpawnManager.ChickensInPlay.Count; i++)
			{
				theSpawnManager.ChickensInPlay[i].bCanBeGrabbed = false;
				theSpawnManager.ChickensInPlay[i].bTimeOutStarted = false;
			}

		}
		else
		{
			// Holding the chicken cap at zero every frame stops further spawning while the player
			// sorts the birds.
			theSpawnManager.MaxAllowedChickens = 0;

			for(int i = 0; i < theSpawnManager.ChickensInPlay.Count; i++)
			{
				theSpawnManager.ChickensInPlay[i].bCanBeGrabbed = true;
				theSpawnManager.ChickensInPlay[i].bTimeOutStarted = false;
			}
		}

		// Scores of 0 and 20 are left alone. Any other score up to 50 resets the run: a score of
		// 10 resets it, 20 keeps it, and 60 reaches the finish check below.
		if (theGame.Score != 0 && theGame.Score != 20)
		{
			if(theGame.Score <= 50)
			{
				bCollectAllText = true;
				theGame.ChickenLives = 10;
				theGame.Score = 0;
				theGame.ChickenPower = 1;
				theGame.myHUD.DrawScoreText(theGame.Score.ToString());
				theGame.myHUD.DrawChickenPower(false);
			}
		}

		if (bCollectAllText) 
		{
			if(gCollectAllText.enabled == false)
				gCollectAllText.enabled = true;


			if(FadeTextIn(gCollectAllText))
			{
				currentTimer += Time.deltaTime;
				
				if(currentTimer >= fTextTimer)
				{
					if(gPressToContinue.enabled == false)
						gPressToContinue.enabled = true;
					
					FadePressToContinueIn();
					
					if(Input.GetMouseButtonDown (0))
					{
						if(!Game.IsPaused())
						{
							if(!new Rect(0, 0, pauseTextureGodDamnit.height * 480f / Screen.width, pauseTextureGodDamnit.width * 480f / Screen.width).Contains(Input.mousePosition))
							{
								bCollectAllText = false;
								currentTimer = 0;
								bClearScreen = true;
							}
						}
					}
				}
				
			}
		}
		//Fade text out
		else if(bCollectAllText == false)
		{
			if(gCollectAllText.material.color.a != 0){
				if(FadeTextOut(gCollectAllText))
				{
					gCollectAllText.enabled = false;
					// When the retry panel finishes fading out, spawning restarts with a slower
					// ramp than the intro (2 and 6 instead of 1 and 3).
					theSpawnManager.MaxAllowedChickens = 12f;
					theSpawnManager.TimeToReachMinChickenSpawnRate = 2;
					theSpawnManager.TimeToReachMaxChickenSpawnCount = 6;
					theSpawnManager.bStageThreeTutorial = true;
					bSpawining = true;
				}
			}
		}

		// Any lost life shows the wrong-pen panel. This also zeroes currentTimer, even if another
		// panel is counting.
		if(theGame.ChickenLives < 10)
		{
			bShowWrongCoupText = true;
			gWrongCoupText.enabled = true;

			currentTimer = 0;

			theGame.ChickenLives = 10;
			theGame.Score = 0;
			theGame.ChickenPower = 1;
			theGame.myHUD.DrawChickenPower(false);
			theGame.myHUD.DrawChickenLives();
			theGame.myHUD.DrawScoreText(theGame.Score.ToString());
		}

		if(bShowWrongCoupText)
		{
			if(gWrongCoupText.enabled == false)
				gWrongCoupText.enabled = true;

			if(FadeTextIn(gWrongCoupText))
			{
				currentTimer += Time.deltaTime;
				
				if(currentTimer >= fTextTimer)
				{
					if(gPressToContinue.enabled == false)
						gPressToContinue.enabled = true;
					
					FadePressToContinueIn();
					
					if(Input.GetMouseButtonDown (0))
					{
						if(!Game.IsPaused())
						{
							if(!new Rect(0, 0, pauseTextureGodDamnit.height * 480f / Screen.width, pauseTextureGodDamnit.width * 480f / Screen.width).Contains(Input.mousePosition))
							{
								bShowWrongCoupText = false;
								currentTimer = 0;
								bClearScreen = true;
							}
						}
					}
				}
				

			}
		}
		//Fade text out
		else if(bShowWrongCoupText == false)
		{
			if(gWrongCoupText.material.color.a != 0){
				if(FadeTextOut(gWrongCoupText))
				{
					gWrongCoupText.enabled = false;
					theSpawnManager.MaxAllowedChickens = 12f;
					theSpawnManager.TimeToReachMinChickenSpawnRate = 2;
					theSpawnManager.TimeToReachMaxChickenSpawnCount = 6;
					theSpawnManager.bStageThreeTutorial = true;
					bSpawining = true;
				}
			}
		}


		// bFinished keeps the well-done panel from being triggered again on later frames.
		if(theGame.Score >= 60 && bFinished == false)
		{

			bClearScreen = true;
			bFinished = true;

			bWellDoneText = true;
			gWellDoneText.enabled = true;
		}


		if(bWellDoneText)
		{
			if(gWellDoneText.enabled == false)
				gWellDoneText.enabled = true;


			if(FadeTextIn(gWellDoneText))
			{
				currentTimer += Time.deltaTime;

				if(currentTimer >= fTextTimer)
				{
					if(gPressToContinue.enabled == false)
						gPressToContinue.enabled = true;

					FadePressToContinueIn();

					if(Input.GetMouseButtonDown (0))
					{
						if(!Game.IsPaused())
						{
							if(!new Rect(0, 0, pauseTextureGodDamnit.height * 480f / Screen.width, pauseTextureGodDamnit.width * 480f / Screen.width).Contains(Input.mousePosition))
							{
								bWellDoneText = false;
								currentTimer = 0;
							}
						}
					}
				}

			}
		}
		//Fade text out
		else if(bWellDoneText == false)
		{
			if(gWellDoneText.material.color.a != 0){
				if(FadeTextOut(gWellDoneText))
				{
					// This is the only path that returns true. It stops all spawning, clears the
					// screen and restores the starting stats and HUD before handing control back.
					theSpawnManager.bStageThreeTutorial = false;
					theSpawnManager.MaxAllowedFoxes = 0;
					theSpawnManager.MaxAllowedChickens = 0;
					theController.ClearScreen();

					gWellDoneText.enabled = false;

					theGame.ChickenLives = 10;
					theGame.Score = 0;
					theGame.ChickenPower = 1;
					theGame.myHUD.DrawScoreText(theGame.Score.ToString());
					theGame.myHUD.DrawChickenPower(false);
					theGame.myHUD.DrawChickenLives();

					return true;
				}
			}
		}

		return false;

	}

	void DestroyAllOnScreen()
	{

	}
}
