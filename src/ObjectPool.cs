using UnityEngine;
using System.Collections.Generic;

public class ObjectPool : MonoBehaviour
{
    /// <summary>
    /// Cached per instance so enabling and disabling skips repeated GetComponents calls.
    /// </summary>
    class GameObjectComponents
    {
        public AudioSource[] audioSources;
        public MonoBehaviour[] MonoBehaviours;
        public GameObject gameObject;
    }

    //ref the prefabs to pool
    public GameObject[] objectPrefabs;

    //the actual pool
    public List<GameObject>[] pooledObjects;

    //components, to hide to save processor
    private List<GameObjectComponents>[] pooledObjectsComponents;

    //the buffer amount for each prefab
    public int[] amountToBuffer;

    //when buffer amount omitted we use this amount
    public int defaultBufferAmount = 3;

    //grouping instances together in the hierarchy under a container
    protected GameObject containerObject;

    /// <summary>
    /// The last ObjectPool to run Awake becomes the shared instance.
    /// </summary>
    public static ObjectPool instance;

    void Awake()
    {
        instance = this;
    }

    //create buffer of all objects
    void Start()
    {
        containerObject = new GameObject("ObjectPool");

        pooledObjects = new List<GameObject>[objectPrefabs.Length];

        int i = 0;

        pooledObjectsComponents = new List<GameObjectComponents>[objectPrefabs.Length];

        for (i = 0; i < pooledObjects.Length; ++i)
            pooledObjectsComponents[i] = null;

        //go through each prefab we want to create  a pool for
        i = 0;
        foreach (GameObject objectPrefab in objectPrefabs)
        {
            //create a pool for each prefab
            pooledObjects[i] = new List<GameObject>();

            //create new components array
            pooledObjectsComponents[i] = new List<GameObjectComponents>();

            // A prefab beyond the length of amountToBuffer gets defaultBufferAmount copies.
            int bufferAmount;

            //if there is an amount listed in the inspector, use it
            //otherwise use default
            if (i < amountToBuffer.Length) 
                bufferAmount = amountToBuffer[i];
            else
                bufferAmount = defaultBufferAmount;

            //instantiate objects and add them to their corresponding pool
            for (int n = 0; n < bufferAmount; n++)
            {
                GameObject newObj = Object.Instantiate(objectPrefab) as GameObject;
				// The name must equal the prefab's name, because PoolObject and GetObjectForType
				// match pools by name.
				newObj.name = objectPrefab.name;
				PoolObject(newObj);
			}

            ++i;
        }
    }

    //return a new object from our pool
    public GameObject GetObjectForType(string objectType, bool onlyPooled)
    {
        //look for specified prefab type
        for (int i = 0; i < objectPrefabs.Length; i++)
        {
            GameObject prefab = objectPrefabs[i];

            //if is correctly specified type
            if (prefab.name == objectType)
            {
                //check for pooled objects, return obj
                if (pooledObjects[i].Count > 0)
                {
                    // Always takes the front of the list.
                    int pooledObjIndex = 0;
                    GameObject pooledObject = pooledObjects[i][pooledObjIndex];

                    //remove from the pool
                    pooledObjects[i].RemoveAt(pooledObjIndex);

                    //set parent scene to null so it stays independant
                    pooledObject.transform.parent = null;

                    // Components are enabled after the object is active, reversing the order used
                    // in PoolObject.
                    pooledObject.SetActiveRecursively(true);

                    //find components to activate
                    int newComponents = GetPooledObjectComponentsIndex(pooledObject, i);
                    if (newComponents != -1)
                        EnableObjectComponents(true, i, newComponents);

                    // Scale is reset from the prefab before the multipliers so they do not
                    // compound across reuses. Example: screen width 1024 or more with LevelIndex 0
                    // gives 0.8 × 1.25 × 0.95 = 0.95 of the prefab scale.
                    pooledObject.transform.localScale = prefab.transform.localScale;

       
                    if(Screen.width >= 1024)
                    {
                        pooledObject.transform.localScale *= 0.8f;
                    }
                                        
                    if(PlayerPrefs.GetInt("LevelIndex") == 0)
                    {
                        pooledObject.transform.localScale *= 1.25f;
                    }
                    
                    
                    if(PlayerPrefs.GetInt("LevelIndex") >= 3)
                    {
                        pooledObject.transform.localScale *= 1.22f;
                    }
                    else
                    {
                        pooledObject.transform.localScale *= 0.95f;
                    }

                    return pooledObject;
                }
                
                //no pooled objects, create a new , depends on onlyPooled var
                else if (!onlyPooled)
                {
                    // New instances bypass the scale adjustments. They take the prefab's name, so
                    // they are matched when returned to the pool.
                    GameObject newObj = Object.Instantiate(objectPrefabs[i]) as GameObject;
                    newObj.name = objectPrefabs[i].name;
                    return newObj;
                }
                // Only the first prefab with a matching name is considered; a null result means no
                // match, or an empty pool when onlyPooled is set.
                break;
            }
        }
        return null;
    }

    //return a GameObject to the pool (disable it)
    public void PoolObject(GameObject obj)
    {
        // An object whose name matches no prefab is left untouched.
        for (int i = 0; i < objectPrefabs.Length; i++)
        {
            //look for object type
            if (objectPrefabs[i].name == obj.name)
            {
                obj.SetActiveRecursively(false);

                //cache components of object when first pooled
                if (GetPooledObjectComponentsIndex(obj, i) == -1)
                {
                    GameObjectComponents objComps = new GameObjectComponents();

                    //cache the component
                    objComps.audioSources = obj.GetComponents<AudioSource>();
                    // MonoBehaviours include children, but AudioSources are taken from the root
                    // only.
                    objComps.MonoBehaviours = (obj.GetComponentsInChildren<MonoBehaviour>());
                    objComps.gameObject = obj;

                    pooledObjectsComponents[i].Add(objComps);
                }
                obj.transform.parent = containerObject.transform;

                //put the object in the pool
                pooledObjects[i].Add(obj);

                //disable components in objects, but it should reference it's fixed place in the list.
                EnableObjectComponents(false, i, GetPooledObjectComponentsIndex(obj, i));

                return;
            }
        }
    }

    int GetPooledObjectComponentsIndex(GameObject obj, int prefabIndex)
    {
        for (int i = 0; i < pooledObjectsComponents[prefabIndex].Count; ++i)
        {
            if (pooledObjectsComponents[prefabIndex][i].gameObject == obj)
            {
                return i;
            }
        }
        return -1;
    }

    void EnableObjectComponents(bool enable, int poolArrayPrefabIndex, int poolArrayObjectIndex)
    {
        AudioSource[] objAudioSources;
        MonoBehaviour[] objMonoBehaviours;
        objAudioSources = pooledObjectsComponents[poolArrayPrefabIndex][poolArrayObjectIndex].audioSources;
        objMonoBehaviours = pooledObjectsComponents[poolArrayPrefabIndex][poolArrayObjectIndex].MonoBehaviours;

        for (int n = 0; n < objAudioSources.Length; n++)
            objAudioSources[n].enabled = enable;

        for (int n = 0; n < objMonoBehaviours.Length; n++)
        {
            // Pending Invoke calls are cancelled so pooled objects do not run timed code while
            // inactive.
            if (!enable) objMonoBehaviours[n].CancelInvoke();
            objMonoBehaviours[n].enabled = enable;
        }
    }
}
