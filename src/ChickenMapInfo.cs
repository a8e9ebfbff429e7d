/*
 * Holds per-map values set in the Unity inspector, such as the score needed to win, the victory
 * texts and the next level's name; it has no behaviour of its own.
 */
using UnityEngine;

public class ChickenMapInfo : MonoBehaviour {
	public int CampaignIndex = 0;
	public int WinScore = 1000;
	public bool tutorial = false;
	public string WinString = "You have protected your Chickens!\nGood job! Try the next level...";
    public string WinTitleString = "Victory!";
    public string NextLevelName;
	public int[] EggScores = new int[]{1500,2250,3500,9000,15000,45000};
	
	// Use this for initialization
	void Start () {
	}

}
