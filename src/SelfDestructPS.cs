/*
 * Gets rid of a particle effect object once its emitter's maxEnergy has passed. It also does so as
 * soon as the object has no ParticleEmitter and no children. Subclasses can override ResetEffect.
 */
using UnityEngine;
using System.Collections;

public class SelfDestructPS : MonoBehaviour {
	
	private ParticleEmitter emitter;
	
	// Use this for initialization
	public void Start () {
		emitter = gameObject.GetComponent<ParticleEmitter>();
	
		if( emitter != null ) {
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
		Destroy( gameObject );
	}
}
