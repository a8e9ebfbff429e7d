/*
 * Drives an on-screen bomb warning made of a bomb image that pulses in size and shifts toward red,
 * two arrows that fade and slide apart, and a text that is parked off screen while hidden. Start
 * caches the resting colors, positions and scale. StartIndicator or TutorialIndicator switches the
 * elements on, and from then Update runs PulseBomb and UpdateArrows each frame until StopIndicator
 * calls ResetAll to restore the cached state. StartIndicator also keeps a showing count in
 * PlayerPrefs, which ShouldIndicate compares with numIndicators.
 */
using UnityEngine;

public class BombIndicator : MonoBehaviour {

	public float ArrowMaxAlpha;
	
	private float currentArrowAlpha;
	
	public GUITexture theBomb;
	public GUITexture topArrow;
	public GUITexture bottomArrow;
	public GUIText zoomText;
	private bool bIsActive;
	
	private Vector3 topArrowStartPosition;
	private Vector3 bottomArrowStartPosition;
	private Vector3 guiTextPosition;
	
	private float defaultRed;
	private float defaultGreen;
	private float defaultBlue;
	
	public float ArrowSpeed=5f;
	public float ArrowMinAlpha=0.2f;
	public float ArrowFadeRate=1f;
	
	public float BombPulseSpeed=5f;
	public float BombMaxAlpha=0.6f;
	public float BombMinAlpha=0.1f;
	public float currentBombAlpha=0.3f;
	
	public float BombScaleSpeed=5f;
	public float BombScaleMax=1.5f;
	public float BombScaleMin=1f;
	private float BombCurrentScale=1f;
	    public float redRate = 0.85f;
	private float currentGreen;
	private float currentBlue;
    public int numIndicators = 3;

	/// <summary>
	/// Resting scale of the bomb image; PulseBomb multiplies it by BombCurrentScale, so with the
	/// default bounds the image swings between 1 and 1.5 times this size.
	/// </summary>
	private Vector3 bombStartScale = new Vector3(0.247082f,0.4219348f,1f);
	
	private Transform topArrowCurrentTransform;
	private Transform bottomArrowCurrentTransform;
	private Transform bombCurrentTransform;
	
	/// <summary>
	/// Per-second drift of each arrow while its alpha falls; the two vectors point opposite ways,
	/// so the arrows move apart diagonally.
	/// </summary>
	private Vector3 topArrowForwardVec = new Vector3(0.25f,0.25f,0f);
	private Vector3 bottomArrowForwarVec = new Vector3(-0.25f,-0.25f,0f);
	/// <summary>
	/// Parking spot used to hide the text: a y below zero puts it outside the 0 to 1 viewport
	/// range.
	/// </summary>
	private Vector3 guiTextHidden = new Vector3(0.5f,-0.2f,1f);
	
	private int numTimeIndicated;
	
	// Use this for initialization
	void Start () {
		// Stored count of counted showings; a key that has never been saved reads as 0.
		numTimeIndicated = PlayerPrefs.GetInt("BombIndicators");
		
		theBomb.active = false;
		topArrow.active = false;
		bottomArrow.active = false;
		bIsActive = false;
		currentArrowAlpha=0;
		// Remembers the text's scene position before hiding it, so StartIndicator can put it back.
		guiTextPosition = zoomText.transform.position;
		zoomText.transform.position = guiTextHidden;
		
		// Alpha is applied before the channels are read, so the cached defaults hold the scene's
		// RGB and ResetAll can rebuild the color with currentBombAlpha.
		Color c = theBomb.color;
		c.a = currentBombAlpha;
		theBomb.color = c;
		
		defaultRed = theBomb.color.r;
		defaultGreen = theBomb.color.g;
		defaultBlue = theBomb.color.b;
		currentBlue = defaultBlue;
		
		currentGreen = defaultGreen;
		
		Color a = topArrow.color;
		a.a=currentArrowAlpha;
		topArrow.color=a;
		bottomArrow.color=a;
		topArrowCurrentTransform = topArrow.transform;
		bottomArrowCurrentTransform = bottomArrow.transform;
		bombCurrentTransform = theBomb.transform;
		topArrowStartPosition = topArrowCurrentTransform.position;
		bottomArrowStartPosition = bottomArrowCurrentTransform.position;
		bombCurrentTransform.localScale=bombStartScale;
	}
	
	// Update is called once per frame
	void Update () {
		if (bIsActive)
		{
						PulseBomb ();
						UpdateArrows ();
		}
	}
	
	public bool IsActive()
	{
		return bIsActive;
	}
	
	public void StartIndicator()
	{
		bIsActive=true;
		zoomText.transform.position=guiTextPosition;
		theBomb.active = true;
		topArrow.active = true;
		bottomArrow.active = true;
		// Only the first numIndicators calls are counted and saved; later calls still show the
		// indicator but leave the stored count at the cap.
		if (numTimeIndicated < numIndicators)
		{
			numTimeIndicated+=1;
			PlayerPrefs.SetInt("BombIndicators", numTimeIndicated);
		}
	}
	
	/// <summary>
	/// Shows the indicator the same way as StartIndicator but leaves the stored count alone.
	/// </summary>
	public void TutorialIndicator()
	{
		bIsActive=true;
		zoomText.transform.position=guiTextPosition;
		theBomb.active = true;
		topArrow.active = true;
		bottomArrow.active = true;
	}
	
	public int GetNumberOfIndicators()
	{
		return numTimeIndicated;
	}
	
	public bool ShouldIndicate()
	{
		if (numTimeIndicated < numIndicators)
			return true;
		
		return false;
	}
	
	public void StopIndicator()
	{
		ResetAll ();
	}
	
	public void PulseBomb()
	{
		// Ping-pongs the scale: the sign of BombScaleSpeed gives the direction, and when a bound
		// is passed the value is clamped to it and the sign flips. With the defaults, 5 per second
		// crosses the 1 to 1.5 range in 0.1 s.
		if (BombScaleSpeed>0f) //se marieste
		{
			BombCurrentScale+=BombScaleSpeed*Time.deltaTime;
			if (BombCurrentScale > BombScaleMax)
			{
				BombCurrentScale = BombScaleMax;
				BombScaleSpeed=-BombScaleSpeed;
			}
		}	  
		else //se micsoreaza
		{
			BombCurrentScale+=BombScaleSpeed*Time.deltaTime;
			if (BombCurrentScale < BombScaleMin)
			{
				BombCurrentScale = BombScaleMin;
				BombScaleSpeed=-BombScaleSpeed;
			}
		}
			
		
		bombCurrentTransform.localScale = bombStartScale*BombCurrentScale;
		
		// Blue and green fall together at redRate per second while red is kept, so the bomb
		// reddens. A channel that reaches the 0.3 floor first is clamped there every frame until
		// the other arrives, and only then does redRate change sign. For a white bomb at 0.85 per
		// second, going from 1 to 0.3 takes about 0.82 s.
		if (redRate > 0f) // se schimba spre rosu
		{
			currentBlue -=redRate*Time.deltaTime;
			currentGreen -=redRate*Time.deltaTime;
			if (currentBlue <= 0.3f && currentGreen <= 0.3f)
			{
				currentBlue = currentGreen = 0.3f;
				redRate = -redRate;
			}
			else if (currentBlue <= 0.3f)
			{
				currentBlue = 0.3f;
			}
			else if (currentGreen <= 0.3f)
			{
				currentGreen = 0.3f;
		}
		}
		else //se intoarce la normal
		{
				// With redRate negative, subtracting it raises both channels back toward the
				// cached defaults, using the same clamp-then-flip rule.
				currentBlue -=redRate*Time.deltaTime;
				currentGreen -=redRate*Time.deltaTime;
			if (currentBlue>= defaultBlue && currentGreen>= defaultGreen)
			{
				currentBlue = defaultBlue;
				currentGreen = defaultGreen;
				redRate = -redRate;
			}
			else if (currentBlue>= defaultBlue)
			{
				currentBlue = defaultBlue;
			}
			else if (currentGreen>= defaultGreen)
			{
				currentGreen = defaultGreen;
		}
		}
		Color col = theBomb.color;
		col.b = currentBlue;
		col.g = currentGreen;
		theBomb.color = col;
	}
		
	public void UpdateArrows()
	{
		// Alpha rises at 1.5 times the rate until it reaches ArrowMinAlpha, then the rate flips.
		// Alpha then falls while the arrows slide outward, and once it is at or below
		// ArrowMaxAlpha the rate flips again and the arrows jump back to their start positions.
		if (ArrowFadeRate>0f) // se mareste
		{
			currentArrowAlpha+=ArrowFadeRate*Time.deltaTime*1.5f; //pentru a strange mai repede sagetile
			if (currentArrowAlpha>=ArrowMinAlpha)
			{
			ArrowFadeRate=-ArrowFadeRate;
			}
		}
		else  //se micsoreaza
		{
			currentArrowAlpha+=ArrowFadeRate*Time.deltaTime;
			topArrowCurrentTransform.position+=topArrowForwardVec*Time.deltaTime;
			bottomArrowCurrentTransform.position+=bottomArrowForwarVec*Time.deltaTime;
			if (currentArrowAlpha<=ArrowMaxAlpha)
				{
					ArrowFadeRate=-ArrowFadeRate;
					topArrowCurrentTransform.position = topArrowStartPosition;
					bottomArrowCurrentTransform.position = bottomArrowStartPosition;
				}
		}
		
		// Both arrows get one color, so the bottom arrow takes the top arrow's RGB.
		Color c = topArrow.color;
		c.a = currentArrowAlpha;
		topArrow.color = c;
		bottomArrow.color = c;
	}
	
	public void ResetAll()
	{
		theBomb.active = false;
		topArrow.active = false;
		bottomArrow.active = false;
		bIsActive=false;
		currentArrowAlpha=0;
		// The position read here becomes the one that StartIndicator restores; the text is then
		// hidden.
		guiTextPosition = zoomText.transform.position;
		zoomText.transform.position = guiTextHidden;
		// Rebuilt from the defaults cached in Start, which undoes any red shift. The pulse fields
		// are not reset, so the next showing resumes the pulse where it stopped.
		Color c = new Color(defaultRed,defaultGreen,defaultBlue,currentBombAlpha);
		theBomb.color = c;
		
		Color a = topArrow.color;
		a.a=currentArrowAlpha;
		topArrow.color=a;
		bottomArrow.color=a;
		topArrowCurrentTransform = topArrow.transform;
		bottomArrowCurrentTransform = bottomArrow.transform;
		bombCurrentTransform = theBomb.transform;
		topArrowCurrentTransform.position = topArrowStartPosition;
		bottomArrowCurrentTransform.position = bottomArrowStartPosition;
		bombCurrentTransform.localScale=bombStartScale;
		
	}
}
