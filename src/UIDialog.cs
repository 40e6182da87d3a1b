/*
 * Drives one modal dialog: static Show methods set the message, button labels and optional text
 * field, reset Result to -1 and activate the component's GameObject. OnGUI fades the dialog in and
 * draws it. A chosen button, or Escape or Return when k_Use_Input_Keys is set, stores its 1-based
 * index in Result and starts a fade-out. Once alpha reaches zero the GameObject deactivates
 * itself. Start must have run before any Show call, since the Show methods use CurrentGO.
 */
using UnityEngine;

/// UI Dialog implementation
[AddComponentMenu("Tallaren/UI Dialog")]
public class UIDialog : MonoBehaviour {
	public static int k_Width =		512;
	public static int k_Height =	192;
	public static bool		k_Use_Input_Keys =	false;
	
	
	public static UIDialog Current;
	public static GameObject CurrentGO;
	
	public static bool IsVisible =	false;
	
	public static bool isInputDialog =	false;
	private static string message =			string.Empty;
	public static string inputString =		string.Empty;
	public static string inputString_original =	string.Empty;
	public static bool resetOnFirstInput =		false;
	/// <summary>
	/// Is -1 while the dialog is open and becomes the 1-based index of the chosen button.
	/// </summary>
	public static int Result =	-1;
	
	public static bool keyboardAvailable =	false;
	
	public static Rect SizeNormal;
	public static Rect SizeNormal_Box;
	private static Color GUIColor = Color.white;
	private static float alpha = 	0f;
	private static string[] buttons;
	/// <summary>
	/// 1-based indices that Return and Escape map to; -1 turns that key off.
	/// </summary>
	public static int btnOk;
	public static int btnCancel;
	
	void Start() {
		Current =	this;
		CurrentGO =	gameObject;
		// Starts hidden until a Show method activates it.
		CurrentGO.active = false;
	}
	
	public static void ShowDialog(string msg) {
		message =	msg;
		buttons =	new string[] { "okay" };
		
		GetSize();
		
		Result =	-1;
		IsVisible =	true;
		CurrentGO.active =	true;
		isInputDialog =		false;
		
		btnOk =		1;
		btnCancel =	-1;
	}
	
	private static void GetSize() {
		// Centres the fixed size on the screen, so 1024 by 768 gives x 256 and y 288. The box is
		// one pixel larger on every side.
		SizeNormal =		new Rect( (Menu.ScreenWidth -k_Width) /2f, (Menu.ScreenHeight -k_Height) /2f, k_Width, k_Height);
		SizeNormal_Box =	new Rect( SizeNormal.x -1, SizeNormal.y -1, SizeNormal.width +2, SizeNormal.height +2);
	}
	
	public static void ShowDialog(string msg, string _btnOK) {
		message =	msg;
		buttons =	new string[] { _btnOK };
		
		GetSize();
		
		Result =	-1;
		IsVisible =	true;
		CurrentGO.active =	true;
		isInputDialog =		false;
		
		btnOk =		1;
		btnCancel =	-1;
	}
	public static void ShowDialog(string msg, string _btnOK, string _btnCancel) {
		message =	msg;
		buttons =	new string[] { _btnOK, _btnCancel };

		GetSize();
		Result =	-1;
		IsVisible =	true;
		CurrentGO.active =	true;
		isInputDialog =		false;
	
		
		btnOk =		1;
		btnCancel =	2;
	}
	
	public static void ShowDialog(string msg, params string[] _btns) {
		message =	msg;
		buttons =	_btns;

		GetSize();
		Result =	-1;
		IsVisible =	true;
		CurrentGO.active =	true;
		isInputDialog =		false;
		
		
		btnOk =		1;
		btnCancel =	2;
	}
	
	public static void ShowInputDialog(string msg, string defaultValue) {
		message =	msg;
		buttons =	new string[] { "okay" };
		
		inputString =			defaultValue;
		inputString_original =	defaultValue;
		resetOnFirstInput =		true;
		
		btnOk =		1;
		btnCancel =	-1;
		
		GetSize();
	
		Result =	-1;
		IsVisible =	true;
		CurrentGO.active =	true;
		isInputDialog =		true;
	}
	
	public static void ShowInputDialog(string msg, string okBtn, string defaultValue) {
		message =	msg;
		// Cancel is listed first, so the OK button is index 2.
		buttons =	new string[] { "cancel", okBtn };
		
		inputString =			defaultValue;
		inputString_original =	defaultValue;
		resetOnFirstInput =		true;
		
		btnOk =		2;
		btnCancel =	1;
		
		GetSize();
		
		Result =	-1;
		IsVisible =	true;
		CurrentGO.active =	true;
		isInputDialog =		true;
	}
	
	void OnGUI() {
		// always go in the end  - or when alpha is low - idle mode
		if (!(alpha > 0) && !IsVisible) {
			CurrentGO.active = false;
			return;
		}
		if (GUI.skin !=	AppAssets.Skin)	GUI.skin =	AppAssets.Skin;
		
		// pacifier - fading
		GUI.depth =		-250;
		// Alpha changes by 4 per second, so a full fade takes about a quarter of a second.
		alpha = 		Mathf.MoveTowards(alpha, IsVisible ? 1f : 0f, Time.deltaTime *4);
		GUIColor.a =	alpha;
		GUI.color =		GUIColor;
		
		// avoid content moving on different resolutions
		GUI.BeginGroup(Menu.UIViewport);
		GUI.DrawTexture( Menu.ScreenRectFull, AppAssets.Textures[50]);
		GUI.DrawTexture( Menu.ScreenRectFull, AppAssets.Textures[2]);
		
		// setup
		GUI.depth =		-255;
		
		MenuTools.Box(	SizeNormal_Box);
		MenuTools.Box(	SizeNormal_Box);
		MenuTools.BoxOutlined(	SizeNormal_Box);
		
		GUILayout.BeginArea(SizeNormal);
		GUILayout.BeginVertical();
		
		GUILayout.Label(message, AppAssets.UIStyles[31]);
		
		if (isInputDialog) {
			if (IsVisible) {
				GUI.SetNextControlName("InputField");
				// Input is limited to 12 characters.
				inputString =	GUILayout.TextField(inputString, 12);
				GUI.FocusControl("InputField");
				
				// On the first edit, if the default text is still there it is removed so only the
				// typed text remains: default "Player" plus typed "x" gives "x". Otherwise the
				// field is cleared.
				if(resetOnFirstInput && inputString != inputString_original) {
					// delete original string from input or reset field
					if (inputString.Contains(inputString_original))
						inputString =	inputString_original == string.Empty ? inputString : inputString.Replace(inputString_original, string.Empty);
					else
						inputString =	string.Empty;
					resetOnFirstInput =	false;
				}
			} else GUILayout.Label(inputString, GUI.skin.textField);
		}
		
		GUILayout.BeginHorizontal();
		for (int i = 0; i < buttons.Length; i++) {
			// OK is disabled while the text field is empty, and GUI.enabled is restored after each
			// button.
			if (isInputDialog && i +1 == btnOk) {
				GUI.enabled = inputString.Length > 0;
			}
			// Clicks during the fade-out are ignored.
			if (GUILayout.Button(buttons[i], AppAssets.UIStyles[32]) && IsVisible) {
				Menu.Sound_Click();
				Result = i+1;
				Hide();
			}
			GUI.enabled = true;
		}
		GUILayout.EndHorizontal();
		
		GUILayout.EndVertical();
		GUILayout.EndArea();
		
		GUI.EndGroup();
		
		if (k_Use_Input_Keys && IsVisible) {
			if (btnCancel != -1 && Event.current.keyCode == KeyCode.Escape) {
				Menu.Sound_Click();
				Result = btnCancel;
				Hide();
			}
			if (btnOk != -1 && Event.current.keyCode == KeyCode.Return) {
				// Return does nothing while an input dialog is empty.
				if (isInputDialog && inputString.Length < 1) return;
				
				Menu.Sound_Click();
				Result = btnOk;
				Hide();
			}
		}
	}
	
	private static void Hide() {
		IsVisible = false;
		isInputDialog = false;
	}

}
