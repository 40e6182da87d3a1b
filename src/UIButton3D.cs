/*
 * Menu button that recolours its target on hover and click and passes clickID to the menu's click
 * handler. An active locked marker blocks all interaction.
 */
using UnityEngine;


[AddComponentMenu("Cubetastic/UI Button 3D")]
public class UIButton3D : MonoBehaviour {
	
	public int clickID;
	public GameObject target;
	public GameObject locked;
	
	private bool hover;

	private Vector3 targetPos;

	private bool ready;

	private bool _isLocked = true;
	public bool isLocked {
		set {
			// Ignored until Start; unlocking moves the target to the marker's spot, and relocking
			// returns it to its Awake position.
			if (ready && _isLocked != value) {

				_isLocked = value;

				Debug.Log(name + ".isLocked = " + _isLocked);
				
				if (!_isLocked) {
					target.transform.localPosition = locked.transform.localPosition;
				}
				else {	
					target.transform.localPosition = targetPos;
				}
			}
		}
	}

	void Awake() {
		targetPos = target.transform.localPosition;
	}

	void Start() {
		// Sets the shared material, so every renderer using it takes the colour.
		target.renderer.sharedMaterial.color = Menu.Current.buttonOff;
		ready = true;
	}

	void Update() {
		if (locked) {
			locked.active = _isLocked;
		}

		// A hover is dropped as soon as the menu locks actions.
		if (hover) {
			if (Menu.LockedAction) {
				UIExit();
			}
		}
	}
	
	void UIOver() {
		if ((locked && locked.active) || Menu.LockedAction) {
			return;
		}
		hover = true;
		if (!App.Current.IsTouchDevice) {
			target.renderer.sharedMaterial.color = Menu.Current.buttonOn;
		}
	}
	
	void UIExit() {
		hover = false;
		target.renderer.sharedMaterial.color = Menu.Current.buttonOff;
	}
	
	void UIClick() {
		if ((locked && locked.active) || Menu.LockedAction) {
			return;
		}
		target.renderer.sharedMaterial.color = Menu.Current.buttonOn;
		Menu.Drawing.DoClick(clickID);
	}
	
	void OnDisable() {
		target.renderer.sharedMaterial.color = Menu.Current.buttonOff;
	}
}
