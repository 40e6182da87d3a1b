/*
 * Picks the build variant by screen resolution at startup. If either dimension is 960 or more,
 * scene 1 replaces the current one. Otherwise a coroutine loads scene 2 additively and destroys
 * this object once loading is done and Logo.isOpaque is true.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Devices/Utils/iPhone Generation Selector")]
public class iPhoneGenerationSelector : MonoBehaviour
{
	public GUIText loadingText;

	void Awake()
	{
		if (Screen.width >= 960 || Screen.height >= 960) LoadHD();
		else StartCoroutine(Load(1, 2, "iPhone 3GS or older"));
	}

	void Update()
	{
	}

	void FixedUpdate()
	{
	}

	IEnumerator Load(int delay, int level, string msg)
	{
		Debug.Log("iPhoneGenerationSelector.Load() " + msg);
		// delay is counted in frames, so a delay of 1 skips one frame before loading starts.
		for (int i = 0; i < delay; i++) yield return null;
		Debug.Log("loading level");

		var loading = Application.LoadLevelAdditiveAsync(level);

		while (!loading.isDone || !Logo.isOpaque) yield return null;

		// Destroying the object only after the logo is opaque keeps it in place until the loaded
		// scene is ready.
		DestroyImmediate(gameObject);
	}

	void LoadHD()
	{
		Debug.Log("iPhoneGenerationSelector: iPhone4 or newer");
		Application.LoadLevel(1);
	}
}
