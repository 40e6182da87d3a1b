/*
 * On Start, hands the inspector-assigned tutorial and quick-help textures to AppAssets, flags
 * tutorial loading as done, and destroys its own GameObject.
 */
using UnityEngine;

[AddComponentMenu("Devices/Utils/AsyncAssets")]
public class AsyncAssets : MonoBehaviour
{
	public Texture2D[] tutorials;
	public Texture2D quickhelp;
	
	void Start()
	{	
		AppAssets.Active._Tutorials = tutorials;
		AppAssets.Textures[T.quickhelp] = quickhelp;
		AppAssets.TutorialLoadingDone = true;
		DestroyImmediate(gameObject);
	}
}
