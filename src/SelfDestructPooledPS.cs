/*
 * Times out a particle effect after its emitter's maxEnergy, or as soon as the object has neither
 * an emitter nor children. It then disables the emitter and hands the parent object back to
 * ObjectPool instead of destroying it.
 */
using UnityEngine;
using System.Collections;

public class SelfDestructPooledPS : MonoBehaviour {
	
	private ParticleEmitter emitter;
	private bool EnablePool = true;
	
	// Use this for initialization
	public void Start () {
		
		emitter = gameObject.GetComponent<ParticleEmitter>();
		
		if( emitter != null )
		{
			emitter.enabled = true;
			StartCoroutine("Play");
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (emitter == null && gameObject.transform.GetChildCount() == 0) {
			ResetEffect();
		}
	}
	
	IEnumerator Play() {
		yield return new WaitForSeconds( emitter.maxEnergy - .01f );
		ResetEffect();
	}
	
	public virtual void ResetEffect() {
		
		if( EnablePool )
		{
			if( emitter != null )
				emitter.enabled = false;
			
			// The parent goes back to the pool, not this object, so this component has to sit on a
			// child of the pooled object.
			ObjectPool.instance.PoolObject(gameObject.transform.parent.gameObject);
		}
		else
			Destroy( gameObject );
	}
}
