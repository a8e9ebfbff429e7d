using UnityEngine;

public class BombText : MonoBehaviour 
{
	private int FourFrameCounter;
	
	public Color TextColor;
	
	private ChickenGame Game;
	
	// Use this for initialization
	void Start () 
	{
		Game = FindObjectOfType(typeof(ChickenGame)) as ChickenGame;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Refreshes color and bomb count every fifth frame, as the counter runs 0 to 4, not every
		// frame.
		if (FourFrameCounter == 4)
		{
			guiText.material.color = TextColor;
			 guiText.text = Game.NumChickenBombs.ToString();
			FourFrameCounter=0;
		}
		else
		{
			FourFrameCounter++;
		}
	}
}
