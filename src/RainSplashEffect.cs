using UnityEngine;

public class RainSplashEffect : MonoBehaviour {
	public Transform	SplashObject;
	public float		BurstEnergy = 4.0f;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Runs after the emitter updates, so each frame every particle that has burst is removed
	/// before it is drawn.
	/// </summary>
	void LateUpdate()
	{
		Particle[] pcles = particleEmitter.particles;
		// as we copy these, our new array size will be different possibily. indicies copied hold the old indicies
		int[] indicies = new int[pcles.Length]; 
		int cntCopied = 0;

		// Iterate each particle in the particle system
		for( int i=0; i<particleEmitter.particleCount; i++ )
		{
			Particle p = pcles[i];

			// If this particle has a high enough lifespan (decent falling speed)
			if( p.energy > BurstEnergy )
			{
				// If this particle has a splash to spawn on collision, spawn it
				p.color = Color.yellow;

				if( SplashObject != null )
				{
					Vector3 particleLoc = p.position;
					// Splashes are placed at a fixed height of 1 rather than at the particle's own
					// height.
					particleLoc.y = 1.0f;
					Instantiate(SplashObject, particleLoc, Quaternion.identity);
				}
			}
			else
			{
				// Not bursting, so just copy into the new array
				indicies[cntCopied++] = i;
			}
		}

		Particle[] newPcles = new Particle[cntCopied];
		for( int i=0; i<cntCopied; i++ )
			newPcles[i] = pcles[indicies[i]];
		
		particleEmitter.particles = newPcles;
	}
}
