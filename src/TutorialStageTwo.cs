/*
 * Runs the second tutorial stage, about a single fox, polled through Update, which returns true
 * once the success panel has faded out. While the intro panel shows, chicken spawning is held at
 * zero. After the intro fades out, one fox is allowed. Losing a life resets the stats, stops foxes
 * and shows a lost-fox panel, and fading that panel out allows a fox again. Once a fox has been
 * counted in play and the count then drops to zero, the success panel shows a single time. Birds
 * are never grabbable during this stage.
 */
using UnityEngine;

public class TutorialStageTwo : BaseTutorialState 
{
	ChickenGame Game;
	
	bool showThievingFoxesText = false;
	float currentTimer;

	bool showLostFoxText = false;
	bool showBarnedFoxText = false;
	int chickenLivesNumber;
	public float fTextTimer = 0.5f;

	bool bFoxHasSpawned = false;
	bool bSucceeded = false;

	//Time a fox has to be in play before chicken spawning is held at zero
	float fAllowChickensTime = 4;
	/// <summary>
	/// Grows by deltaTime after a fox appears. Past fAllowChickensTime (4 s, about 240 frames at 60
	/// fps), MaxAllowedChickens is forced to zero every frame.
	/// </summary>
	float fChickenTime = 0;

	public override void Start () 
	{

		base.Start();
		bFoxHasSpawned = false;
		bSucceeded = false;
		showThievingFoxesText = true;
		showLostFoxText = false;
		showBarnedFoxText = false;
		gThievingFoxesText.enabled = false;
		gLostFoxText.enabled = false;
		gBarnedFoxText.enabled = false;
		theGame.myHUD.DrawChickenLives();
		theSpawnManager.MaxAllowedChickens = 0;	//Set chicken spawning to 0 until showThieving foxes text
												//has been shown
		currentTimer = 0;
		Game = Utilities.GetGame();
	}
	
	// Update is called once per frame
	public override bool Update () 
	{
		//Thieving foxes text
		if(showThievingFoxesText)
		{
			if(gThievingFoxesText.enabled == false)
				gThievingFoxesText.enabled = true;

			theGame.myHUD.bTutorial = true;

			if(FadeTextIn(gThievingFoxesText))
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
								showThievingFoxesText = false;
								currentTimer = 0;
							}
						}
					}
				}
			}
			else
			{
				// Keeps chicken spawning off while the intro is still fading in.
				theSpawnManager.MaxAllowedChickens = 0;
			}
		}
		//Fade text out
		else if(showThievingFoxesText == false)
		{
			if(gThievingFoxesText.material.color.a != 0){
				if(FadeTextOut(gThievingFoxesText))
				{
					gThievingFoxesText.enabled = false;
					// After the intro fades out, one fox may be in play at a time, with spawn
					// rates between 1 and 2.
					theSpawnManager.MaxAllowedFoxes = 1;
					theSpawnManager.MinFoxSpawnRate = 1;
					theSpawnManager.MaxFoxSpawnRate = 2;
					theSpawnManager.MaxAllowedChickens = 0;
				}
			}
		}


		// Every frame, every bird is made ungrabbable and its timeout is cleared, so chickens
		// can't be lost except to the fox.
		for(int i = 0; i < theSpawnManager.ChickensInPlay.Count; i++)
		{
			theSpawnManager.ChickensInPlay[i].bTimeOutStarted = false;
			theSpawnManager.ChickensInPlay[i].bCanBeGrabbed = false;
		}


		//Stop any fox spawning after the player loses a chicken
		if(theGame.ChickenLives < 10)
		{
			theSpawnManager.MaxAllowedFoxes = 0;
			showLostFoxText = true;
			gLostFoxText.enabled = true;
			currentTimer = 0;
			// Cleared so that success needs a fox counted in play after the loss. A fox still on
			// screen sets it again at the next check.
			bFoxHasSpawned = false;
			theGame.ChickenLives = 10;
			theGame.Score = 0;
			theGame.ChickenPower = 1;
		}

		//Track whether a fox has spawned. After the fox's time is up, keep chicken spawning off
		if(theSpawnManager.FoxesInPlay.Count > 0)
		{
			bFoxHasSpawned = true;
		}

		if(bFoxHasSpawned)
		{
			if(fChickenTime > fAllowChickensTime)
			{
				theSpawnManager.MaxAllowedChickens = 0;
			}
			else
			{
				fChickenTime += Time.deltaTime;
			}
		}
		
		//Show the barned fox text once the spawned fox has gone, only once
		if(bFoxHasSpawned && theSpawnManager.FoxesInPlay.Count == 0 && !bSucceeded)
		{
			gBarnedFoxText.enabled = true;
			bSucceeded = true;
			showBarnedFoxText = true;
			theSpawnManager.MaxAllowedChickens = 0;
			theSpawnManager.MaxAllowedFoxes = 0;
		}

		//Lost fox text
		if(showLostFoxText)
		{
			if(FadeTextIn(gLostFoxText))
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
								showLostFoxText = false;
								currentTimer = 0;
								// Redraws the HUD lives after they were restored to 10 when the
								// loss was detected.
								theGame.myHUD.DrawChickenLives();
							}
						}
					}
				}
			}
		}
		//Fade text out
		else if(showLostFoxText == false)
		{

			if(gLostFoxText.material.color.a != 0){
				if(FadeTextOut(gLostFoxText))
				{
					gLostFoxText.enabled = false;
					// Re-enables the single fox so the player can try again.
					theSpawnManager.MaxAllowedFoxes = 1;

				}
			}
		}

		//Fox barned text
		if(showBarnedFoxText)
		{
			if(FadeTextIn(gBarnedFoxText))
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
								showBarnedFoxText = false;
								currentTimer = 0;
							}
						}
					}
				}
			}
		}
		//Fade text out
		else if(showBarnedFoxText == false)
		{
			if(gBarnedFoxText.material.color.a != 0){
				// Keeps foxes off on every frame of the success fade-out.
				theSpawnManager.MaxAllowedFoxes = 0;
				if(FadeTextOut(gBarnedFoxText))
				{
					gBarnedFoxText.enabled = false;
					// This is the only return of true, which ends the stage.
					return true;

				}
			}
		}

		return false;
	}


	public override void Init ()
	{
	
	}
	
	public override void Reset ()
	{
	
	}
}
