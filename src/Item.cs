/*
 * Drives one level item: its hover or fixed animation and, depending on its type, goal switch or
 * cell unlock behaviour. Start picks the coroutines, and each of them first waits until play is
 * running and a player exists. An item's grid cell comes from rounding its world position plus the
 * cube offset, and triggering compares that cell with the player's. Triggered items shrink away
 * and deactivate their whole object.
 */
using UnityEngine;
using System.Collections;


[AddComponentMenu("Cubetastic Level/Item")]
public class Item : MonoBehaviour {

	private Transform t;

	public CellMarker Cell;
	public CubeLevel ParentCube;

	public bool _OverwriteBaseItem;

	public ItemType type;
	public bool isHover;
	public bool isEnabled;

	public int ColorID = 0;
	
	public GameObject hoverBase;
	public Transform hoverSatellite;

	public GameObject _hoverSatellite;

	public bool switchBouncing = false;
	public float rotation;
	private float originalRotation;

	private float currentHeight;
	public float heightNormal = 0.7f;
	public float heightElevated = 2.0f;
	public float switchLevel = 0.5f;

	private float baseHeight = 0.5f;
	
	public Vector3 Position {
		get {
			if (t == null) {
				t = transform;
			}
			return t.position;
		}
	}

	public int X {
		get {
			// Rounds to the nearest cell, so x 1.4 with OffsetX 2 gives 3.
			return Mathf.RoundToInt(Position.x + ParentCube.OffsetX);
		}
	}
	public int Y {
		get {
			return Mathf.RoundToInt(Position.z + ParentCube.OffsetY);
		}
	}
	
	public bool HasPlayer {
		get {
			// The y check ignores items carried below the top surface.
			return ActorPlayer.X == X && ActorPlayer.Y == Y && Position.y > -0.1f;
		}
	}


	public bool OverwriteBaseItem {
		
		get { 
			return _OverwriteBaseItem; 
		}
		set { 
			_OverwriteBaseItem = value;
			// Writes the inverse into the cell's top side, whose own item is active only while
			// this one does not overwrite it.
			Cell.TopSide.itemIsActive = !_OverwriteBaseItem;
		}

	}
	
	void Awake() {
		isEnabled = true;
		t = transform;
		
		if (hoverSatellite) {
			_hoverSatellite = hoverSatellite.gameObject;
		}
	}

	void Start() {
		ParentCube = Game.Cube;

		if (hoverSatellite) {
			originalRotation = hoverSatellite.localEulerAngles.y;
		}
		
		if (isHover) {
			baseHeight = hoverSatellite.transform.localPosition.y;
		    currentHeight = baseHeight;
		}
		
		if (isHover) {
			StartCoroutine( UpdateHover() );
		}
		else {
			StartCoroutine( UpdateFixed() );
		}

		if (type == ItemType.GoalSwitch) {
			ColorID = -1;
			StartCoroutine( Update_GoalSwitch() );
			// Each goal switch adds to the shared total that Goal waits for.
			Goal.SwitchCount ++;
		}
		else if (type == ItemType.UnlockCell) {
			StartCoroutine( Update_UnlockCell() );
		}
		else if (type == ItemType.Goal) {
			ColorID = -1;
		}
	}
	
	public IEnumerator UpdateHover() {
		
		yield return StartCoroutine( YieldToGameStart() );
		
		while (true) {

			// Rises towards heightElevated before play and while a plane through this item turns,
			// otherwise sinks towards heightNormal, closing about eight times the frame time of
			// the gap each frame.
			baseHeight = (Game.State == GameState.PreGame || (CubeLevel.IsInRotation && (CubeLevel.PlaneRotatedX == X || CubeLevel.PlaneRotatedY == Y)))	? heightElevated : heightNormal;
			currentHeight = MathS.Lerp(currentHeight, baseHeight, Time.deltaTime * 8.0f);
		
			if (renderer) {
				// Below switchLevel the item's renderer and hover base show, and the cell's base
				// item is overwritten.
				renderer.enabled = currentHeight < switchLevel;
			}
			OverwriteBaseItem = currentHeight < switchLevel;

			hoverBase.active = OverwriteBaseItem;
			hoverSatellite.localEulerAngles = Vector3.up * (originalRotation + Game.PulseValue * rotation);
			hoverSatellite.localPosition = Vector3.up * (currentHeight + Game.PulseValue/8.0f);
			yield return null;
		}
	}
	
	public IEnumerator UpdateFixed() {
		
		yield return StartCoroutine( YieldToGameStart() );
		
		while (true) {
			
			if (!isEnabled) {
				yield return null;
				continue;
			}
			
			hoverSatellite.localEulerAngles = Vector3.up * (originalRotation + Game.PulseValue * rotation);
			
			if (type != ItemType.Goal && type != ItemType.ColoredGoal) {
				// A satellite found below y 0 is switched back on, except on goals.
				if (hoverSatellite.position.y < 0.0f && !_hoverSatellite.active) {
					_hoverSatellite.active = true;
				}
			}
			
			
			yield return null;
		}
	}


	public IEnumerator Update_GoalSwitch() {
		
		yield return StartCoroutine( YieldToGameStart() );
		
		while (true) {

			// Nothing triggers while the player hovers, stands above normal height or any plane
			// turns.
			while ( ActorPlayer.isInHover || ActorPlayer.aboveNormalHeight || CubeLevel.IsInRotation) {
				yield return null;
			}
			
			if (HasPlayer) {
			
				// Top cells are stored row by row with 1-based X and Y, so X 2, Y 3 and
				// PlaneCountX 4 give index 1 * 4 + 2 = 6.
				Cell = ParentCube.topCells[ (X-1) * ParentCube.PlaneCountX + (Y-1) ];
				
				Cell.hasHoverItem = ItemType.none;

				Goal.SwitchesActive ++;
				AppAssets.PlaySound( Sound.Trigger, 0.75f );

				if (Goal.Active) {
					// Runs on the game object, because this item deactivates itself and that stops
					// its own coroutines.
					Game.Current.StartCoroutine(GoalSwitchSound());
				}
				
				StartCoroutine( ActivateAnimation() );
				
				yield break;
			}
			
			yield return null;
		}
	}

	public IEnumerator GoalSwitchSound() {
		yield return new WaitForSeconds(0.2f);
		AppAssets.PlaySound( Sound.Goal, 1.5f );
	}

	public IEnumerator ActivateAnimation() {

		isEnabled = false;

		float scale = 1.0f;
		// fac starts at 2.5 and drops 5 per second down to -5, so the scale grows to about 1.6 at
		// half a second, then shrinks until it falls to 0.1.
		float fac = 2.5f;
		
		Vector3 currentScale = t.localScale;
		
		while (scale > 0.1f) {

			fac = Mathf.Max( -5, fac - Time.deltaTime * 5.0f );

			scale += Time.deltaTime * fac;
			
			t.localScale = currentScale * scale;
			
			yield return null;
		}
		
		Deactivate();
	}
	
	private void Deactivate() {
		gameObject.SetActiveRecursively(false);
	}
	
	private IEnumerator YieldToGameStart() {
		
		// wait until the value is valid
		if (ParentCube) {
			
			while (Game.State != GameState.Running) {
				yield return null;
			}

			while (ActorPlayer.Current == null) {
				yield return null;
			}
			
		}
	}

	public IEnumerator Update_UnlockCell() {

		yield return StartCoroutine( YieldToGameStart() );
		
		while (true) {

			if (HasPlayer) {

				Cell = ParentCube.topCells[ (X-1) * ParentCube.PlaneCountX + (Y-1) ];
				
				Cell.hasHoverItem = ItemType.none;
				// Releases one static lock on each plane of the cell, which CubePlane.isLocked
				// reads.
				Cell.planeX.staticLock --;
				Cell.planeY.staticLock --;

				AppAssets.PlaySound( Sound.Unlock, 0.75f );
				
				Cell.cellLock.SetActiveRecursively(false);
				
				StartCoroutine( ActivateAnimation() );
				
				yield break;
			}
			
			yield return null;
		}
	}
}
