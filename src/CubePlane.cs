/*
 * Turns one slice of the cube level about its z axis in quarter turns, by mouse drag, by a snap in
 * a direction, automatically, at random or at once. During a turn, the blocks inside the plane's
 * collider are made children of the plane so they turn with it. Afterwards they are handed back to
 * the cube, which then refreshes its plane data. Dragging is driven each LateUpdate from
 * CameraControl's rotation target and amount, and on release SetRotation eases the plane to the
 * nearest quarter. Every rotation path reuses the progress, source and target fields and shares
 * static flags on CubeLevel and CameraControl.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("Cubetastic Level/Cube Plane")]
public class CubePlane : MonoBehaviour {

	/// <summary>
	/// Degrees of turn per unit of drag amount for cube sizes 3, 4 and 5.
	/// </summary>
	public static readonly float[] k_RotationDrag = new float[] { 45.0f, 35.0f, 25.0f };
	public static float RotationDrag = 45.0f;
	public static float k_RotationDragPlatformFactor = 1.0f;

	/// <summary>
	/// Size must be 3, 4 or 5 to index the three-entry table; size 4 gives 35 times the platform
	/// factor.
	/// </summary>
	public static void SetRotationDrag(int size) {
		RotationDrag = k_RotationDrag[size-3] * k_RotationDragPlatformFactor;
	}
	
	// public members
	public PlaneType Type;
	public int TypeValue;
	public Material matNormal;
	public Material matError;

	public bool forceVisible;

	public Renderer inside;

	public ArrayList ChildBlocks;

	public Vector3 rotateAxis;

	public bool hover;
	public bool HasPlayer;
	public int staticLock;

	public CubeLevel ParentCube;

	public int CurrentRotationID;

	// private members
	private int _rotationID;

	// Additional rotation info
	private float progress;
	private Vector3 current;
	private float source;
	private float target;

	[HideInInspector]
	public bool isInRotation;
	private bool isInDynamicRotation;

	[HideInInspector]
	public bool snappingRotation;
	private int oldRotationID;


	#region Getters/Setters

	public int X {
		get { return (Type == PlaneType.PlaneX) ? TypeValue : 0; }
	}
	public int Y {
		get { return (Type == PlaneType.PlaneY) ? TypeValue : 0; }
	}
	public int Height {
		get { return (Type == PlaneType.PlaneHeight) ? TypeValue : 0;  }
	}
	
	/// <summary>
	/// The plane is locked while the player is in it and hovering is not allowed, or while any
	/// static lock is held; Item's unlock cells count staticLock down.
	/// </summary>
	public bool isLocked {
		get { return (HasPlayer && !ActorPlayer.AllowHover) || staticLock > 0; }
	}
	
	/// <summary>
	/// Keeps the value in 0 to 3; C# remainder keeps the sign, so -5 gives -5 % 4 + 4 = 3 and then
	/// 3 % 4 = 3, while 4 gives 0.
	/// </summary>
	public int RotationID {
		get { return _rotationID; }
		set { 
			_rotationID = value;
			if (_rotationID < 0) {
				_rotationID = _rotationID % 4 + 4;
			}
			_rotationID = _rotationID % 4;
		}
	}

	#endregion


	
	// slowly rotate this platform
	public IEnumerator SetRotation() {

		// Eases from the present z angle to RotationID times 90; progress gains five per second,
		// so the turn takes about 0.2 seconds, and LerpAngle takes the shorter way round, so 350
		// to 0 turns 10 degrees.
		progress = 0;

		current = transform.eulerAngles;
		source = current.z;
		target = RotationID * 90;
		
		while (progress < 1.0f) {
			
			current.z = Mathf.LerpAngle(source, target, progress);
			
			progress += Time.deltaTime * 5.0f;
			
			transform.eulerAngles = current;
			
			yield return null;
		}

		// The last loop frame used a progress below 1, so the exact target is set here.
		current.z = Mathf.LerpAngle(source, target, 1.0f);
		
		transform.eulerAngles = current;

		// The click plays only once the mouse button is already up.
		if (!Input.GetMouseButton(0)) {
			AppAssets.PlaySound( Sound.Click, 0.3f );
		}
		
		// Blocks return to the cube before it rebuilds its planes and top blocks from their new
		// positions; the flags cleared after this let dragging and snapping start again.
		UnparentBlocks();
		ParentCube.UpdatePlanes();
		ParentCube.UpdateBlocks_Top();

		CubeLevel.IsInRotation = false;
		snappingRotation = false;
		isInRotation = false;
		
		CameraControl.RotationType = PlaneType.PlaneHeight;
	}

	// slowly rotate this platform
	public IEnumerator SetRotation_Auto() {

		// Uses the same easing as SetRotation at two per second, about half a second, but parents
		// its own blocks and leaves CubeLevel.IsInRotation and the camera untouched.
		isInRotation = true;

		ParentBlocks();

		progress = 0;

		current = transform.eulerAngles;
		source = current.z;
		target = RotationID * 90;
		
		while (progress < 1.0f) {
			
			current.z = Mathf.LerpAngle(source, target, progress);
			
			progress += Time.deltaTime * 2.0f;
			
			transform.eulerAngles = current;
			
			yield return null;
		}


		current.z = Mathf.LerpAngle(source, target, 1.0f);
		
		transform.eulerAngles = current;
		
		UnparentBlocks();
		ParentCube.UpdatePlanes();

		isInRotation = false;
	}

	// rotate this platform immediately
	public void SetRotation_Immediate() {
		
		// Parents and unparents in the same call, so the blocks jump with the plane to RotationID
		// times 90 degrees.
		ParentBlocks();

		target = RotationID * 90;

		current = transform.eulerAngles;
		current.z = target;
		
		transform.eulerAngles = current;

		UnparentBlocks();
		ParentCube.UpdatePlanes();

		isInRotation = false;
	}

	// rotate this platform to a random orientation
	public IEnumerator DoRandomRotation() {

		// A statically locked plane keeps its orientation.
		if (staticLock > 0) {
			yield break;
		}
		
		current = transform.eulerAngles;
		CurrentRotationID = Mathf.RoundToInt(current.z / 90);

		// Picks 0 to 3, since the upper bound is exclusive; a pick equal to the present quarter
		// leaves everything as it is, and any other is applied in one step rather than animated.
		RotationID = Random.Range(0, 4);

		if (RotationID == CurrentRotationID) {
			yield break;
		}

		ParentBlocks();

		progress = 0;

		source = current.z;
		target = RotationID * 90;

		current.z = Mathf.LerpAngle(source, target, 1.0f);

		transform.eulerAngles = current;
		
		UnparentBlocks();
		ParentCube.UpdatePlanes();
	}
	
	public void ParentBlocks() {
		// As children of the plane, the blocks are carried along when its transform turns, and
		// they are shown with their sides for the turn.
		foreach (CubeBlock block in ChildBlocks) {
			block.transform.parent = transform;
			block.visible = true;
			block.ShowSides();
		}
	}

	public void UnparentBlocks() {
		// Hands the blocks back to the cube and hides them again.
		foreach (CubeBlock block in ChildBlocks) {
			block.transform.parent = ParentCube.transform;
			block.visible = false;
		}
	}

	public void FindBlocks() {

		// Rebuilds the list from the first blockCount cube blocks whose centre lies inside the
		// collider's world axis-aligned bounds.
		ChildBlocks.Clear();

		for (int i = 0; i < ParentCube.blockCount; i++) {
			if (collider.bounds.Contains(ParentCube.blocks[i].transform.position)) {
				ChildBlocks.Add(ParentCube.blocks[i]);
			}
		}
	}

	public void ShowError() {
		StartCoroutine( _ShowError() );
	}
	/// <summary>
	/// Flashes the error material: shown for 0.2 s, hidden for 0.2 s, shown for 0.2 s, then the
	/// normal material returns hidden; forceVisible acts only through LateUpdate while the game
	/// runs.
	/// </summary>
	private IEnumerator _ShowError() {
		forceVisible = true;
		renderer.sharedMaterial = matError;
		yield return new WaitForSeconds(0.2f);
		forceVisible = false;
		yield return new WaitForSeconds(0.2f);
		forceVisible = true;
		yield return new WaitForSeconds(0.2f);
		renderer.sharedMaterial = matNormal;
		forceVisible = false;
	}
	
	// initialize
	void Awake() {
		// The list must exist before FindBlocks or any rotation uses it; with no cube assigned,
		// the parent transform's CubeLevel is used.
		ChildBlocks = new ArrayList();
		
		if (ParentCube == null) {
			ParentCube = (CubeLevel) transform.parent.GetComponent(typeof(CubeLevel));
		}
		
		collider.isTrigger = false;

		// Both renderers start hidden; LateUpdate sets their visibility each frame.
		inside.enabled = false;
		renderer.enabled = false;
	}
	
	// if this platform is selected, follow the mouse until it is released
	void LateUpdate() {

		// The inner renderer shows whenever the camera's rotation type matches this plane's type,
		// even outside play.
		inside.enabled = (CameraControl.RotationType == Type);

		if (Game.State != GameState.Running) {
			return;
		}

		// The outline shows while this plane is dragged or snapped, during an error flash, or when
		// it is hovered and unlocked with highlighting on.
		renderer.enabled = (CameraControl.RotationTarget == this) || snappingRotation || forceVisible || (hover && !isLocked && CameraControl.RotationHighlight);
		
		if (!CameraControl.AllowRotationHighlight) {
			hover = false;
		}
		
		CurrentRotationID = Mathf.RoundToInt(current.z / 90);

		
		
		// Dragging runs only while this plane is the camera's target, no start rotation runs and
		// no snap is in progress.
		if (CameraControl.RotationTarget == this && !CubeLevel.IsInStartRotation && !snappingRotation) {
			
			// START DYNAMIC ROTATION
			if (!isInDynamicRotation) {
				// The first frame of a drag records the starting quarter and angle, parents the
				// blocks and publishes which row and column is turning.
				oldRotationID = RotationID;
				current = transform.eulerAngles;
				source = current.z;

				ParentBlocks();
				isInDynamicRotation = true;
				
				isInRotation = true;
				CubeLevel.IsInRotation = true;
				CubeLevel.PlaneRotatedX = X;
				CubeLevel.PlaneRotatedY = Y;
			}
			
			// The drag amount, scaled by sign and both drag factors, is added to the start angle;
			// LerpAngle clamps progress at 1, so once progress has passed 1, as it has after any
			// SetRotation run, the plane follows this target directly.
			target = source + CameraControl.RotationAmount * CameraControl.RotationSign * RotationDrag * CameraControl.RotationDragFactor;
			
			current.z = Mathf.LerpAngle(source, target, progress);
			
			// Tracks the nearest quarter: 130 degrees rounds to 1, and 350 rounds to 4, which
			// wraps to 0.
			RotationID = Mathf.RoundToInt( current.z / 90 );
			
			progress += Time.deltaTime;
			
			transform.eulerAngles = current;
			
		}
		else {
			
			// END DYNAMIC ROTATION
			if (isInDynamicRotation) {
				// On release, a changed quarter counts as one turn and SetRotation eases onto it;
				// a snap that is already running finishes the turn itself.
				if (!snappingRotation) {
					if (oldRotationID != RotationID) {
						ProfileTools.current_Level_Turns ++;
					}
					StartCoroutine( SetRotation() );
				}
				
				isInDynamicRotation = false;
			}
			
		}

		// True when the player shares this plane's X or Y index; X and Y read 0 for plane types
		// they do not belong to.
		HasPlayer = (X == ActorPlayer.X | Y == ActorPlayer.Y);
	}

	/// <summary>
	/// Adds dir quarters, so RotationID 3 with dir 1 becomes 0, and dir 0 does nothing;
	/// snappingRotation keeps LateUpdate from starting a drag and keeps the outline shown until
	/// SetRotation ends.
	/// </summary>
	public void SnapRotation(int dir) {
		
		if (dir == 0) {
			return;
		}

		oldRotationID = RotationID;
		snappingRotation = true;
		
		RotationID += dir;
		
		current = transform.eulerAngles;
		source = current.z;
		
		ParentBlocks();
		
		isInRotation = true;
		CubeLevel.IsInRotation = true;
		CubeLevel.PlaneRotatedX = X;
		CubeLevel.PlaneRotatedY = Y;

		if (oldRotationID != RotationID) {
			ProfileTools.current_Level_Turns ++;
		}
		
		StartCoroutine( SetRotation() );
	}
	
	/// <summary>
	/// Releasing the touch over the plane ends the camera's rotation phase unless play has stopped
	/// or interaction is locked.
	/// </summary>
	void OnTouchUp() {
		
		if (Game.State != GameState.Running || CameraControl.LockInteraction) {
			return;
		}
		
		if (CameraControl.isMovingPlanes) {
			CameraControl.EndRotationPhase(false);
		}
	}
	
	// =========================================================================
	// future reserved functions
	
	public Vector3 GetPosition(PlaneType type, int value) {
		
		// Places the plane on its grid line by subtracting the cube offset, with y at minus half
		// the height count.
		return new Vector3(
			(type == PlaneType.PlaneX) ? (value - ParentCube.OffsetX) : 0.0f,
			-ParentCube.PlaneCountHeight / 2.0f,
			(type == PlaneType.PlaneY) ? (value - ParentCube.OffsetY) : 0.0f
		);
		
	}
	
	public static Vector3 GetAxis(PlaneType type, int value) {
		
		return Vector3.forward;
		
	}
	
	public static Vector3 GetRotation(PlaneType type, int value) {
		
		return new Vector3(
			0,
			(type == PlaneType.PlaneX) ? 90 : 0,
			(type == PlaneType.PlaneY) ? 0 : 0
		);
		
	}
}
