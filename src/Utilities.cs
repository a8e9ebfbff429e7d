/*
 * Caches scene objects found by type. Each getter searches with FindObjectOfType or
 * FindObjectsOfType only while its cached field is null, then returns the cached value. Unity's
 * overloaded null check makes a destroyed object count as null, so it is searched for again. An
 * empty array is not null and stays cached. Reset clears every cache and calls AstarPath.Reset, so
 * later calls search the scene again. MapValue is a separate linear remapping helper.
 */
using UnityEngine;

public class Utilities : MonoBehaviour {

	private static AudioManager	audiomanager = null;
	private static ChickenGame  chickenGame;
	private static ChickenSpawnManager spawnManager;
	private static FoxVolume[] foxVolumes;
	private static PenVolume[] penVolumes;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public static AudioManager GetAudioManager()
	{
		if(audiomanager == null)
		{		
			// If there is no AudioManager, null is cached, and the next call searches again.
			audiomanager = FindObjectOfType(typeof(AudioManager)) as AudioManager;
		}
		return audiomanager;
	}

	public static ChickenGame GetGame()
	{
		if(chickenGame == null)
		{		
			chickenGame = FindObjectOfType(typeof(ChickenGame)) as ChickenGame;
		}
		return chickenGame;
	}
	
	public static ChickenSpawnManager GetSpawnManager()
	{
		if(spawnManager == null)
		{		
			spawnManager = FindObjectOfType(typeof(ChickenSpawnManager)) as ChickenSpawnManager;
			
		}
		return spawnManager;
	}

	public static FoxVolume[] GetFoxVolumes()
	{
		if(foxVolumes == null)
		{		
			foxVolumes = FindObjectsOfType(typeof(FoxVolume)) as FoxVolume[];
			
		}
		return foxVolumes;
	}

	public static PenVolume[] GetPenVolumes()
	{
		if(penVolumes == null)
		{		
			penVolumes = FindObjectsOfType(typeof(PenVolume)) as PenVolume[];
			
		}
		return penVolumes;
	}

	public static void Reset()
	{
		AstarPath.Reset();
		audiomanager = null;
		chickenGame = null;
		spawnManager = null;	
		chickenGame = null;
		foxVolumes = null;
		penVolumes = null;
	}

	/// <summary>
	/// Linearly remaps value without clamping. For example, 5 in 0..10 to 100..200 gives 100 +
	/// 0.5*100 = 150, and 15 gives 250. Equal fromMin and fromMax divide by zero.
	/// </summary>
	public static float MapValue(float value, float fromMin, float fromMax, float toMin, float toMax)
	{
		return toMin + (value - fromMin) / (fromMax - fromMin) * (toMax - toMin);
	}
}
