/*
 * Stays disabled from Awake until other code enables it; then each GUI pass draws the game's HUD.
 */
using UnityEngine;

public class ChickenInGameMenus : MonoBehaviour {

	private ChickenHud myHUD;
	private ChickenGame myGame;
	void Awake(){
		this.enabled = false;
	}
	void Start () {
		myHUD = Utilities.GetGame().myHUD;
	}
	// Update is called once per frame
	void Update () {
	
	}

    void OnGUI() {
        myHUD.DrawHUD();
    }
}
