/*
 * Base for menu screens that draw in numbered channels, each with its own opacity faded by
 * coroutines. Show enables the screen, zeroes every channel, calls the subclass Initialize and
 * fades channel 0 in. End notifies the menu and fades channel 0 out, then calls
 * OnFadingOutComplete, which disables the screen by default. OnGUI draws each channel through
 * DrawChannel with GUI alpha set to that channel's opacity.
 */
using UnityEngine;
using System.Collections;

public class MenuScreenObject : MonoBehaviour 
{
	//if its necessry for a screen to have some pages, then u should add channels and draw based on their indices
	public float[] curOpacity = new float[2];
	
	protected float LastShowTime = 0.0f;
	protected ChickenMenu chickenMenu;

	/// <summary>
	/// Seconds spent enabled, accumulated in Update; subclasses may reset it.
	/// </summary>
	protected float shownTime = 0;

	void Start () 
	{
		chickenMenu = FindObjectOfType(typeof(ChickenMenu)) as ChickenMenu;
		Show();
	}
	
	// Update is called once per frame
	protected virtual void Update () 
	{
		if(enabled)
			shownTime += Time.deltaTime;
	}
	
	public bool HasBeenStartedBefore()
	{
		return chickenMenu != null;
	}
	
	public void Show()
	{
		enabled = true;
		LastShowTime = Time.timeSinceLevelLoad;
		
		
		for(int i = 0 ; i < curOpacity.Length; ++i)
			curOpacity[i] = 0;
		
		Initialize();
		StartCoroutine("FadeIn", 0);
	}
	
	
	protected virtual void Initialize()
	{
		
	}

	protected virtual void OnFadingOutComplete()
	{
		enabled = false;	
	}

	
	protected virtual bool ShouldBeClosed()
	{
		return false;	
	}
	
	IEnumerator End()
	{
		chickenMenu.OnScreenEnd();
		yield return StartCoroutine("FadeOut", 0);
		OnFadingOutComplete();
	}
	
	/// <summary>
	/// Opacity rises linearly over the menu's FadingDuration and is clamped at 1; with a 0.5 s
	/// duration it is 0.5 after 0.25 s.
	/// </summary>
	IEnumerator FadeIn(int index)
	{
		curOpacity[index] = 0;
		float StartTime = Time.timeSinceLevelLoad;
		while(curOpacity[index] < 1)
		{
			float time = (Time.timeSinceLevelLoad-StartTime)/chickenMenu.FadingDuration;
			curOpacity[index] = time;
			if(curOpacity[index] > 1)
				curOpacity[index] = 1;
			
			yield return new WaitForSeconds(time*Time.deltaTime);
		}
	}
	
	IEnumerator FadeOut(int index)
	{
		curOpacity[index] = 1;
		float StartTime = Time.timeSinceLevelLoad;
		while(curOpacity[index] > 0)
		{
			float time = (Time.timeSinceLevelLoad-StartTime)/chickenMenu.FadingDuration;
			curOpacity[index] = 1-time;
			if(curOpacity[index] < 0)
				curOpacity[index] = 0;
			
			yield return new WaitForSeconds(time*Time.deltaTime);
		}
	}
	
	protected virtual void DrawChannel(int index){}
	
	void OnGUI()
	{
		GUI.color = Color.white;
		
		for(int i = 0 ; i < curOpacity.Length; ++i)
		{
			Color newColor = GUI.color;
			newColor.a = curOpacity[i];
			GUI.color = newColor;
			
			DrawChannel(i);
			
			GUI.color = Color.white;
		}
	}
}
