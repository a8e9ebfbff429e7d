/*
 * Pulses a GUIText each time UpdateText is called. For 0.6 seconds the text grows to 1.25 times
 * its size and back, its colour fades from SwapingColor to OriginalColor, and an optional linked
 * GUITexture fades from red back to its own colour. While the pulse runs, if the HUD flags a
 * chicken power decrease and this is the chicken power text, the HUD colour is copied from the
 * material. Otherwise that HUD flag is cleared.
 */
using UnityEngine;

public class TextControl : MonoBehaviour {
	Vector3	MinSize;
	Vector3 MaxSize;
	
	bool	bTextScaling;
	int 	ScaleDirection = -1;
	public	GUIText TextObj;
	
	public Color	SwapingColor;
	public Color	OriginalColor;
	public Color	LinkedTextureColor;
	
	public Material MainMat;
	public Material SwapMat;
	
	public Color currentColor;
	float	TimeSinceScoreAdded;
	bool 	bChangingColor;
	
	public bool ChickenPower; //Accesed by the HUD
	
	public GUITexture LinkedTexture;
	
	public float PoxXPercent;
	public float PoxYPercent;
	
	float CurrResx;
	float CurrResy;
	
	ChickenHud hud;
	
	// Use this for initialization
	void Start () {
		hud = FindObjectOfType(typeof(ChickenHud)) as ChickenHud;
		TextObj = gameObject.GetComponent<GUIText>();
		
		MinSize = gameObject.transform.localScale;
		MaxSize = MinSize * 1.5f;
		
		// MainMat, tinted OriginalColor, is made from a copy of the text's material and assigned
		// to the text. SwapMat is a further copy tinted SwapingColor.
		MainMat = new Material(guiText.material);
		MainMat.color = OriginalColor;
		
		guiText.material = MainMat;
		
		SwapMat = new Material(guiText.material);
		SwapMat.color = SwapingColor;
		
		CurrResx = Screen.width;
		CurrResy = Screen.height;
		
		currentColor = OriginalColor;
		
		if( LinkedTexture != null )
		{
			LinkedTextureColor = LinkedTexture.color;
		}
	}
	
	// Update is called once per frame
	void LateUpdate () 
	{
		float Scale = 1.0f;
		
		if( bTextScaling == true )
		{
			// Worked values: at t=0.1 the scale is 1 + 0.25*0.4 = 1.1, and at t=0.4 it is 1.25 -
			// 0.25*0.6 = 1.1. From 0.5 to 0.6 it stays at 1.0. The colour weight 1 - t/0.6 is 0.5
			// at t=0.3.
			if( TimeSinceScoreAdded < 0.6f )
			{
				// Scale
				if( TimeSinceScoreAdded < 0.25 )
				{
					Scale = 1.0f + 0.25f * ( TimeSinceScoreAdded / 0.25f );
				}
				else if( TimeSinceScoreAdded < 0.5 )
				{
					Scale = 1.25f - 0.25f * ( (TimeSinceScoreAdded - 0.25f) / 0.25f );
				}
				
				// lerp to other color, depending on time
				currentColor = Color.Lerp(OriginalColor, SwapingColor, Mathf.Max( 1.0f - (TimeSinceScoreAdded / 0.6f), 0.0f ));
				
				if( LinkedTexture != null )
				{
					LinkedTexture.color = Color.Lerp(LinkedTextureColor, Color.red, Mathf.Max( 1.0f - (TimeSinceScoreAdded / 0.6f), 0.0f ));
				}
				bChangingColor = true;
				
			}
			else
			{
				currentColor = OriginalColor;
				bTextScaling = false;
				bChangingColor = false;
				
				if( LinkedTexture != null )
				{
					LinkedTexture.color = LinkedTextureColor;
				}
			}
			
			if( hud.bChickenPowerDec == true && ChickenPower == true ) {
				hud.ChickenColor = guiText.material.color;	
			}
			
			guiText.material.color = currentColor;
			TimeSinceScoreAdded += Time.deltaTime;	
		}
		else if (hud.bChickenPowerDec == true && ChickenPower == true)
		{
			hud.bChickenPowerDec = false;	
		}
		
		TextObj.transform.localScale = MinSize * Scale;
	}
	
	public void UpdateText( string text)
	{	
		TextObj.text = text;
		
		// A call made while the pulse is running keeps the current timer, so the pulse continues
		// rather than restarting.
		if( bChangingColor == false ) {
			TimeSinceScoreAdded = 0.0f;
		}
		bTextScaling = true;

		ScaleDirection = 0;
	}
	
	public void UpdateText( string text, Color AltColor, bool bDecrease )
	{
		TextObj.text = text;
		
		bTextScaling = true;
		ScaleDirection = 0;
		
		if( bChangingColor == false ) {
			TimeSinceScoreAdded = 0.0f;
		}
		
		// This sets the colour that the next pulse fades from.
		SwapMat.color = AltColor;
		SwapingColor = AltColor;
	}
}
