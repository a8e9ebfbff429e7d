using UnityEngine;

public class GuiRatioFixer : MonoBehaviour 
{
	//Apple's native iPad DPI, the ratio that we scale base on
	public bool useRatio;
	/// <summary>
	/// Width over height of a 4:3 screen, 4/3 ≈ 1.333; the reference that the vertical scale is
	/// corrected against.
	/// </summary>
	public float m_NativeRatio = 1.3333334F;
    
	void Start () 
	{
		// Example: 1280x800 gives ratio 1.6; with useRatio, y is divided by 1.333/1.6 ≈ 0.833, so
		// it grows by about 1.2 times. Without useRatio the reference is 1.7 instead.
		float ratio = (float)Screen.width / Screen.height;
		Vector3 newScale = transform.localScale;
		newScale.y /= (useRatio ? m_NativeRatio : 1.7F)/ratio;
		gameObject.transform.localScale = newScale;
	}
}
