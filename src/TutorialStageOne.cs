/*
 * Runs the first tutorial stage frame by frame. An intro text and then a drag instruction are each
 * faded in, held, and dismissed by a click. After that one chicken at a time may spawn. Losing a
 * life stops spawning, restores the stats and shows a timeout text. Reaching chicken power 6 shows
 * a success text, and Update returns true once that text has faded out.
 */
using UnityEngine;

public class TutorialStageOne : BaseTutorialState
{
	public float	fTextTimer = 0.5f;
	
	private ChickenGame Game;
	
	private bool 	dragTextDone;
	private float 	currentTimer;
	
	private bool	showLostChickenText;
	private bool	showSuccessText;
	private bool 	showTutorialText = true;
	
	private int		chickenLivesNumber;
	
	private bool	hasSucceeded;
	
	public override void Start()
	{
		base.Start ();
		
		// Starting this as true keeps the drag text hidden until the intro text fades out and
		// clears the flag.
		dragTextDone = true;
		
		gDragText.enabled = false;
		gSuccessText.enabled = false;
		gTimoutText.enabled = false;
		
		chickenLivesNumber = 10;
		hasSucceeded = false;

		theSpawnManager.MaxAllowedChickens = 0;
		
		showTutorialText = true;
		
		Game = Utilities.GetGame ();
	}
	
	public override bool Update()
	{
		if(showTutorialText)
		{
			if(gTutorial.enabled ==  false)
			{
				gTutorial.enabled = true;
			}

			theGame.myHUD.bTutorial = true;
			
			if(FadeTextIn(gTutorial))
			{
				// The hold timer advances a fixed 0.015 per frame rather than by frame time. With
				// fTextTimer at 0.5, the prompt appears after about 34 frames however long they
				// take.
				currentTimer += 0.015f;
				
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
							showTutorialText = false;
							currentTimer = 0.0f;
						}
					}	
				}
			}
			else
			{
				// The cap is held at zero on every frame while the text is still fading in.
				theSpawnManager.MaxAllowedChickens = 0;
			}
		}
		else if(!showTutorialText)//Fade out the gut text when the player presses.
		{
			if(gTutorial.material.color.a != 0)
			{
				if(FadeTextOut(gTutorial))
				{
					gTutorial.enabled = false;
					dragTextDone = false;
				}
			}
		}
		
		if(!dragTextDone)
		{
			if(gDragText.enabled ==  false)
			{
				gDragText.enabled = true;
			}
			
			if(FadeTextIn(gDragText))
			{
				currentTimer += 0.015f;
				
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
							dragTextDone = true;
							currentTimer = 0.0f;
						}
					}	
				}
			}
			else
			{
				theSpawnManager.MaxAllowedChickens = 0;
			}
		}
		else if(gDragText)//Fade out the gut text when the player presses.
		{
			if(gDragText.material.color.a != 0)
			{
				if(FadeTextOut(gDragText))
				{
					gDragText.enabled = false;
				
					// The cap rises to 1 only here and after the timeout text, so the player
					// handles one chicken at a time.
					theSpawnManager.MaxAllowedChickens = 1;
				}
			}
		}

		// Lives go back to 10 on the same frame, so this runs once per lost life. currentTimer is
		// reset so the timeout text gets its full hold.
		if(theGame.ChickenLives < 10)
		{
			theSpawnManager.MaxAllowedChickens = 0;
			
			showLostChickenText = true;
		
			gTimoutText.enabled = true;
			currentTimer = 0.0f;
			theGame.ChickenLives = 10;
		
			theGame.Score = 0;
			theGame.ChickenPower = 1;
		
			theGame.myHUD.DrawChickenLives();
			theGame.myHUD.DrawChickenPower(false);
			theGame.myHUD.DrawScoreText(theGame.Score.ToString());
		}

		// hasSucceeded latches, so the success text is triggered only once. Turning off the
		// dragger and zeroing the cap stops further play.
		if(theGame.ChickenPower == 6 && hasSucceeded == false)
		{
			theDragger.enabled = false;
			
			gSuccessText.enabled = true;
			
			showSuccessText = true;
			
			hasSucceeded = true;
			
			theSpawnManager.MaxAllowedChickens = 0;
		}
		
		if(showLostChickenText)
		{
			if(FadeTextIn(gTimoutText))
			{
				currentTimer += 0.015f;
				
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
							showLostChickenText = false;
							currentTimer = 0.0f;
							
							theGame.myHUD.DrawChickenLives();
						}
					}	
				}
			}
		}
		else if(!showLostChickenText)//Fade out the gut text when the player presses.
		{
			if(gTimoutText.material.color.a != 0)
			{
				if(FadeTextOut(gTimoutText))
				{
					gTimoutText.enabled = false;
					
					theSpawnManager.MaxAllowedChickens = 1;
				}
			}
		}
		
		if(showSuccessText)
		{
			if(FadeTextIn(gSuccessText))
			{
				currentTimer += 0.015f;
				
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
							showSuccessText = false;
							currentTimer = 0.0f;
						}
					}	
				}
			}
		}
		else if(!showSuccessText)
		{
			if(gSuccessText.material.color.a != 0)
			{
				if(FadeTextOut(gSuccessText))
				{
					gSuccessText.enabled = false;
					// This is the only true return; it tells the caller the stage is finished.
					return true;
				}
			}
		}
		
		return false;
	}
	
	public override void Init() {}
	
	public override void Reset()
	{
		dragTextDone = false;
		currentTimer = 0;
		
		// Lives are set to 9, below the threshold of 10, so the next Update takes the lost-life
		// branch and shows the timeout text.
		theGame.ChickenLives = 9;
		theGame.Score = 0;
		theGame.ChickenPower = 1;
		
		gSuccessText.enabled = false;
		gTimoutText.enabled = false;
		
		theDragger.enabled = true;
	}
}
