/*
 * Update and OnGUI do nothing while Game.Cube is null, which holds before a level starts and after
 * RemoveLevel. OnGUI draws at GUI depth -64 inside a group at Menu.UIViewport, so the drawing
 * code's rectangles are relative to that viewport.
 */
using UnityEngine;

/// Hands the HUD's Update and OnGUI on to the device's DeviceSpecificHUD while a level is loaded.
[AddComponentMenu("Cubetastic/HUD")]
public class HUD : MonoBehaviour
{
	public static HUD Current;
	public static DeviceSpecificHUD Drawing;
	
	public static int k_BarHeight = 96;
	public static int k_ButtonHeight = 64;
	public static int k_ButtonGap = 72;
	public static bool k_CanSkipTutorialWithSpaceKey = false;
	
	void Awake()
	{
		Current = this;
		App.Current.GetHUDDrawing();
	}
	
	void Update()
	{
		if (Game.Cube == null) return;
		Drawing.Update();
	}
	
	void OnGUI()
	{
		if (Game.Cube == null) return;
		if (GUI.skin != AppAssets.Skin) GUI.skin = AppAssets.Skin;
		
		GUI.depth = -64;
		GUI.BeginGroup(Menu.UIViewport);
		Drawing.OnGUI();
		GUI.EndGroup();
	}
	
	public static void ResetTutorialWarning()
	{
		DeviceSpecificHUD.highlightTutorial = false;
		DeviceSpecificHUD.highlightTutorial_current = 0;
	}
}
