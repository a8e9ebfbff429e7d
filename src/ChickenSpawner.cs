/*
 * A spawn point that registers with a ChickenSpawnManager as a chicken or fox spawner and hands
 * that manager new pawns at its own position and rotation. Objects come from ObjectPool when
 * EnablePool is set, or otherwise from Instantiate of a template. Pooled objects are sent Awake
 * and Start again so they reinitialise like new ones.
 */
using UnityEngine;
using System.Collections.Generic;


public class ChickenSpawner : MonoBehaviour
{
    public List<ChickenPawn> spawnTemplates;
    public GameObject ChickenTemplate;
	public GameObject RoosterTemplate;
    public GameObject FoxTemplate;
    public bool bFoxSpawner = false;
    bool   bRegistered = false;

	/// <summary>
	/// Cached in Awake; the manager reads it for its 3-unit spacing check.
	/// </summary>
	public Transform myTransform = null;
	
	bool EnablePool = true;
	
	
	void Awake()
	{
		myTransform = gameObject.transform;
	}

	
    /// <summary>
    /// Registers with the first manager found; if none exists yet, bRegistered stays false and
    /// Update retries every frame.
    /// </summary>
    void DoRegister()
    {
        ChickenSpawnManager[] SpawnManagers = FindObjectsOfType(typeof(ChickenSpawnManager)) as ChickenSpawnManager[];
        foreach (ChickenSpawnManager check in SpawnManagers)
        {
            if(check != null)
            {
                if(!bFoxSpawner)
                {
                    check.RegisterChickenSpawner(this);
                }
                else
                {
                    check.RegisterFoxSpawner(this);
                }

                bRegistered = true;
                break;
            }
        }
    }

	public GameObject SpawnChicken()
	{
		GameObject retVal;
		// Random.Range with two int arguments gives 0 to 9, so choice is 0.0 to 0.9; only 0.6 to
		// 0.9 exceeds 0.5, giving 40% chickens and 60% roosters.
		float choice = Random.Range(0, 10);
		choice /= 10.0f;
		
		if(choice > 0.5f)
		{
			retVal = ChickenTemplate;		
		}
		else
		{
			retVal = RoosterTemplate;
		}
		
		if(EnablePool)
		{
			if(choice > 0.5f)
			{
				retVal = ObjectPool.instance.GetObjectForType("Chicken", true);
			}
			else
			{
				retVal = ObjectPool.instance.GetObjectForType("Rooster", true);
			}
			
			retVal.transform.position = myTransform.position;
			retVal.transform.rotation = myTransform.rotation;
			retVal.SendMessage("Awake");
        	retVal.SendMessage("Start");
			return retVal;
		}
		// Reached only with pooling off.
		return (GameObject)Instantiate(retVal, myTransform.position, myTransform.rotation);
    }
	
	/// <summary>
	/// Always pooled, regardless of EnablePool; the manager uses it and SpawnRoosterType in the
	/// stage three tutorial.
	/// </summary>
	public GameObject SpawnChickenType()
	{
		GameObject retVal = ObjectPool.instance.GetObjectForType("Chicken", true);
		retVal.transform.position = myTransform.position;
		retVal.transform.rotation = myTransform.rotation;
		retVal.SendMessage("Awake");
        retVal.SendMessage("Start");

		return retVal;
	}
	public GameObject SpawnRoosterType()
	{
		GameObject retVal = ObjectPool.instance.GetObjectForType("Rooster", true);
		retVal.transform.position = myTransform.position;
		retVal.transform.rotation = myTransform.rotation;
		retVal.SendMessage("Awake");
        retVal.SendMessage("Start");

		return retVal;
	}
	
	public GameObject SpawnFox()
	{
		if(EnablePool)
		{
			GameObject retVal = ObjectPool.instance.GetObjectForType("Fox", true);
			retVal.transform.position =  myTransform.position;
			retVal.transform.rotation = myTransform.rotation;

			retVal.SendMessage("Awake");
        	retVal.SendMessage("Start");

			return retVal;
		}
		return (GameObject)Instantiate( FoxTemplate, myTransform.position, myTransform.rotation );
    }



    void Start()
    {

    }

    void Update()
    {
        if(!bRegistered)
        {
            DoRegister();
        }
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawSphere(transform.position, 0.5f);
        Gizmos.DrawLine(transform.position, transform.position + transform.forward * 2.0f);
    }
}
