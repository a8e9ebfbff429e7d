/*
 * Exposes a public array of bomb GUI textures; Start and Update do nothing.
 */
using UnityEngine;

public class ChickenHUDScript : MonoBehaviour
{
	public GUITexture[] theBombs;

	private void Start()
	{
	}

	private void Update()
	{
	}
}
