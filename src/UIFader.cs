/*
 * Draws a full-screen overlay texture whose alpha eases toward 1 or 0, following Menu.ShowOverlay,
 * at two units per second, so a full fade takes half a second.
 */
using UnityEngine;

[AddComponentMenu("Cubetastic/UI Fader")]
public class UIFader : MonoBehaviour
{
	private void Start()
	{
		// Moves the object to the scene root, so later changes to the former parent's transform no
		// longer move it.
		transform.parent = null;
	}
	
	void OnGUI()
	{
		GUI.BeginGroup(Menu.UIViewport);

		// Overlay Alpha
		GUI.depth = -250;
		Menu.overlayAlpha = Mathf.MoveTowards(Menu.overlayAlpha, (Menu.ShowOverlay ? 1 : 0), Time.deltaTime * 2);
		// Above 0.99 the overlay counts as opaque, and the texture is then drawn without alpha
		// blending.
		Menu.OverlayOpaque = (Menu.overlayAlpha > 0.99f);
		if( Menu.overlayAlpha > 0f )
		{
			Menu.GUIColor = GUI.color;
			Menu.GUIColor.a = Mathf.Clamp01(Menu.overlayAlpha);
			GUI.color = Menu.GUIColor;
			GUI.DrawTexture(Menu.ScreenRectFull, AppAssets.Textures[ 0 ], ScaleMode.StretchToFill, !Menu.OverlayOpaque );
		}

		GUI.EndGroup();
	}
}
