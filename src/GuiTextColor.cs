/*
 * Copies the parent GUIText's text and line spacing each frame, drawn in a color fixed on Awake.
 */
using UnityEngine;

public class GuiTextColor : MonoBehaviour 
{
	public Color TextColor = new Color();
	
	void Awake()
	{
		guiText.material.color = TextColor;
	}
	
	void Update () 
	{
		guiText.text = transform.parent.guiText.text;
		guiText.lineSpacing = transform.parent.guiText.lineSpacing;
	}
}
