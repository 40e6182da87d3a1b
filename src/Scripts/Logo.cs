/*
 * Covers the screen with the logo at GUI depth -300 and stays opaque for opaqueTime seconds. It
 * then fades alpha to 0 over fadeTime, destroys its object and clears visible.
 */
using UnityEngine;
using System.Collections;

/// The logo screen: opaque for a moment, then fading out and gone.
[AddComponentMenu("Cubetastic/Logo")]
public class Logo : MonoBehaviour
{
	public static bool visible = false;
	public static bool isOpaque = false;
	
	public Texture2D logo;
	public float opaqueTime = 1.5f;
	public float fadeTime = 1f;
	
	private float alpha = 1;
	
	void Awake()
	{
		visible = true;
		isOpaque = true;
	}
	
	IEnumerator Start()
	{
		yield return new WaitForSeconds(opaqueTime);
		isOpaque = false;
		
		while (alpha > 0)
		{
			// Steps by deltaTime/fadeTime: with fadeTime 1 at 60 frames per second, alpha drops
			// about 0.017 a frame.
			alpha = Mathf.MoveTowards(alpha, 0, Time.deltaTime / fadeTime);
			yield return null;
		}
		
		visible = false;
		Destroy(gameObject);
	}
	
	void OnGUI()
	{
		GUI.depth = -300;
		GUI.color = new Color(1, 1, 1, alpha);
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), logo, ScaleMode.ScaleAndCrop);
		GUI.color = Color.white;
	}
}
