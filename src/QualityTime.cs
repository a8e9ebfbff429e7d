/*
 * A camera-script component whose OnPreRender hook, called before that camera renders, is empty.
 */
using UnityEngine;
using AstarClasses;

public class QualityTime : MonoBehaviour {

	void OnPreRender() {
	}
}
