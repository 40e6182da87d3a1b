/*
 * Drives the game camera and routes pointer input, keeping almost all state in static fields that
 * other classes read and write through CameraControl. Each frame Update animates the level
 * viewport and field of view and turns the mouse delta into MouseSpeed. While the game runs,
 * ProcessGameCamera then runs, followed by ProcessGameInput unless a camera drag holds control;
 * outside the running state, UI raycasting runs instead. A plane rotation opens with
 * StartRotationPhase_Top or _Side, advances each frame in DoRotationPhase_Top or _Side until the
 * drag picks a direction and plane, and closes through EndRotationPhase and CancelRotationPhase.
 * Awake must run first, because the static members dereference Current and Camera.
 */
using UnityEngine;
using System.Collections;


[AddComponentMenu ("Cubetastic/Camera Controller")]

public class CameraControl : MonoBehaviour 
{	
	private const bool log = false;
	
	//settings
	
	public static bool		p_Show_HUD_Buttons				= false;

	/// <summary>
	/// Degrees per unit of MouseSpeed per second; X drives the orbit yaw and Y the tilt while the
	/// camera is being dragged.
	/// </summary>
	public static float		p_Camera_Rotation_Speed_X		= 40;
	public static float		p_Camera_Rotation_Speed_Y		= 60;
	
	
	public static bool		p_Enable_Zoom					= false;
	
	private const bool 		k_useSwipeSnap					= true;
	private const float 	k_CameraSmooth					= 5;
	private const bool 		k_useVerticalCameraRotation		= true;
	/// <summary>
	/// World-space drag distance on the input plane that must be exceeded before a direction is
	/// chosen; the top phase measures the whole horizontal distance, the side phase only the y
	/// part.
	/// </summary>
	private const float 	k_RotationExecuteTreshold		= 0.07f;
	/// <summary>
	/// Copied into RotationDragFactor by the top phase, and multiplied into the side-phase drag
	/// distance to give RotationAmount.
	/// </summary>
	private const float 	k_RotateSnap					= 0.75f;
	/// <summary>
	/// If a direction is chosen within this many seconds of the phase start, the drag counts as a
	/// flick and the plane snaps at once through EndRotationPhase(true).
	/// </summary>
	private const float		k_RotateSnap_Time				= 0.15f;
	/// <summary>
	/// Clamp for each MouseSpeed axis; also divides Game.PulseValue when the background arrows are
	/// scaled.
	/// </summary>
	private const float 	k_MaxMouseSpeed					= 20;
	/// <summary>
	/// Orbit yaw of view ID 0; each further view adds 90, so yaw 135 is view (135-45)/90 = 1.
	/// </summary>
	private const float 	k_CameraOffsetAngle				= 45;
	/// <summary>
	/// Tilt limit: a drag clamps CameraAngle.y to ±50, and in idle it eases toward -50 or +50.
	/// </summary>
	private const float 	k_CameraTiltAngle				= 50;
	private const float 	k_SideRotationSpeed				= 0.75f;
	
	
	
	public static bool 			isReady					= false;
	
	/// <summary>
	/// Set in Awake; the static methods below use Current and Camera without a null check,
	/// CameraRotationID aside.
	/// </summary>
	public static 	CameraControl Current				= null;
	public static 	Camera 		Camera					= null;
	public 			Camera 		_Camera					= null;
	public 			Camera 		BackgroundCamera		= null;
	
	public static AudioSource	Audio					= null;
	public static AudioSource	RotateAudio				= null;

	
	/// <summary>
	/// Rebuilt from Viewport every frame in Update and scaled by LevelCameraWidth and
	/// LevelCameraHeight before it is given to Camera.rect.
	/// </summary>
	private static Rect		    LevelCameraViewport		= new Rect(0, 0, 1, 1);
	public  static Rect			Viewport				= new Rect (0, 0, 1, 1);
	
	/// <summary>
	/// Four lists indexed by view ID, each holding two entries of CubeBlock.SideOffsets; filled by
	/// GetSidesForViews in Awake.
	/// </summary>
	public static ArrayList[] 	SidesForViews 			= null;
	
	
	/// <summary>
	/// Decides which rotation phase runs in ProcessGameInput and which input plane colliders are
	/// active.
	/// </summary>
	public static InputMode		InputMode				= InputMode.Idle;
	
	/// <summary>
	/// View 0-3 the camera is heading for; it equals CameraRotationID, which comes from the actual
	/// orbit yaw, only once the orbit has turned close enough.
	/// </summary>
	public static int			CameraTargetID			= 0;
	
	/// <summary>
	/// Both arrays are indexed by cube size minus 3 in SetCenter, so index 0 serves size 3.
	/// </summary>
	public float[]				centerOffsets;
	public float[]				cameraZOffsets;
	
	
	/// <summary>
	/// Target angles in degrees: x is the orbit yaw, kept in [0,360), and y is the tilt pitch; the
	/// transforms ease toward them in ProcessGameCamera.
	/// </summary>
	public static Vector2		CameraAngle				= Vector2.zero;
	public static bool			LockInteraction			= false;
	public static float			CameraHeightOffset		= 0;
	public static float			CameraZoomOffset		= 0.25f;
	public static bool			CameraRotated			= false;
	/// <summary>
	/// Set by CameraRotate and CameraSnap; ProcessGameCamera clears it after calling
	/// Game.Cube.UpdateBlocks_Top once the orbit reaches the target view.
	/// </summary>
	public 	static bool 		DoBlockUpdate_Top		= false;
	
	public Transform			CameraOrbit				= null;
	public Transform			CameraTilt				= null;
	/// <summary>
	/// Captured in Start from the scene's orbit yaw and tilt pitch; CameraSnap restores only the
	/// pitch, CameraReset restores both.
	/// </summary>
	private static Vector2		CameraResetAngle		= Vector2.zero;
	
	
	private static Vector3 		cameraEuler;
	
	private static Ray 			cameraRay;
	private static RaycastHit 	cameraHit;
	
	private static Vector3 		lastMousePos;
	
	
	/// <summary>
	/// True in a frame when camera dragging is wanted; inCameraControl latches it, and
	/// forceCameraControl holds it until one of the reset coroutines clears it.
	/// </summary>
	public static bool 			hasCameraControl		= false;
	public static bool			controlCameraByKey		= false;
	
	public static bool 			forceCameraControl 		= false;
	public static bool			rotationLockedByClick	= false;
	public static bool			inCameraControl			= false;
	
	/// <summary>
	/// True while Up or W is held in idle; it stops a new camera drag from starting.
	/// </summary>
	public static bool			automaticLookDown		= false;
	
	/// <summary>
	/// Last view ID for which blocks were refreshed during a drag, so UpdateBlocks_Top fires once
	/// per newly reached view.
	/// </summary>
	private static int 			beforeCameraControlID 	= 0;
	
	public Renderer				BackgroundPlane			= null;
	public BoxCollider			InputPlane_Top			= null;
	public BoxCollider			InputPlane_Other		= null;
	
	
	/// <summary>
	/// Shared by game and UI raycasting; whichever ran last owns it.
	/// </summary>
	public static Collider		TouchObject				= null;
	public static Vector2 		MouseSpeed 				= Vector2.zero;
	
	/// <summary>
	/// Arrow scale factor for each cube size, indexed by size minus 3.
	/// </summary>
	public static float[]		M_HoveCubeArrowFactor	= new float[]{1, 1, 1};
	
	/// <summary>
	/// hasTouch is the right button or key control, blocked while the tutorial shows, and starts a
	/// camera drag; hasAnyTouch also counts the left button and only keeps a drag going; inTouch is
	/// the previous hasTouch.
	/// </summary>
	private static bool 		hasTouch				= false;
	private static bool 		inTouch   				= false;
	private static bool 		hasAnyTouch				= false;
	private static float		targetFOV;

	
	public Transform			BackgroundArrows		= null;
	
	/// <summary>
	/// Base scale is read from the arrows' x scale in Awake; the working scale stays zero until
	/// SetCenter multiplies the base by the size factor.
	/// </summary>
	private float				BackgroundArrows_BaseScale;
	private float				BackgroundArrows_Scale;
	
	public Material				BackgroundArrows_Material;
	public  Color				BackgroundArrows_Base;
	public  Color				BackgroundArrows_Pulse;
	private static Color		BackgroundArrows_Color;
	
	public static bool 			SplitView				= false;
	/// <summary>
	/// While set, Update holds the viewport height at zero; SetLevelCameraToVisible clears it and
	/// the height then grows back.
	/// </summary>
	private static bool 		Hidden					= false;
	public  static bool			FullyVisible			= false;
	
	
	//levelchange
	private static float 		LevelCameraHeight				= 0;
	private static float 		LevelCameraWidth				= 0;
	
	
	public static bool			AllowRotationHighlight			= false;
	/// <summary>
	/// True from the start of a rotation phase until a direction is chosen or the phase is
	/// cancelled.
	/// </summary>
	public static bool			RotationHighlight				{ get { return AllowRotationHighlight; } }
	
	public static CellMarker 	RotationCell;
	public static CubePlane 	RotationTarget;
	public static Vector3		RotationOrigin;
	public static Vector3		RotationPointer;
	public 		  Vector3		RotationDirection;
	public static bool			RotationDirectionIsX;
	public static bool 			RotationExecute;
	public static float 		RotationAmount;
	public static float 		RotationTimer;
	/// <summary>
	/// -1, 0 or +1; passed as an int to SnapRotation on the target plane.
	/// </summary>
	public static float 		RotationSign;
	/// <summary>
	/// Side phase only: the negated sign of the cell position's z if it has planeX, otherwise of
	/// its x, which flips the drag sign to match the cell's side of the cube.
	/// </summary>
	public static float 		RotationStartSign;
	
	private static Vector3		rotDistance;
	private static Vector3		rotEuler;

	/// <summary>
	/// Changes only when SetRotation_PlaneX or _PlaneY finds the plane unlocked.
	/// </summary>
	public static PlaneType 	RotationType						= PlaneType.PlaneHeight;
	public static float 		RotationDragFactor					= 1;
	
	
	
	
	
//================================================================================================
//
//	Public
//
//================================================================================================	
	
	public static bool isMovingActor 	{ get { return InputMode == InputMode.Player; } }
	public static bool isMovingPlanes 	{ get { return InputMode == InputMode.Planes_Top | InputMode == InputMode.Planes_Side; } }
	
	public static void ClearInput() 	{ InputMode = InputMode.Idle; }
	
	/// <summary>
	/// Pairs two side offsets with each of the four views; neighbouring views share one offset, for
	/// example views 0 and 1 both contain SideOffsets[2].
	/// </summary>
	public static void GetSidesForViews()
	{
		SidesForViews = new ArrayList[4];
		
		SidesForViews[0] = new ArrayList();
		SidesForViews[0].AddRange (new Vector3[]{ CubeBlock.SideOffsets[2], CubeBlock.SideOffsets[4] });
		
		SidesForViews[1] = new ArrayList();
		SidesForViews[1].AddRange (new Vector3[]{ CubeBlock.SideOffsets[2], CubeBlock.SideOffsets[5]});
		
		SidesForViews[2] = new ArrayList();
		SidesForViews[2].AddRange (new Vector3[]{  CubeBlock.SideOffsets[3], CubeBlock.SideOffsets[5]});
		
		SidesForViews[3] = new ArrayList();
		SidesForViews[3].AddRange (new Vector3[]{ CubeBlock.SideOffsets[3], CubeBlock.SideOffsets[4] });
	}
	
	
	public static ArrayList SidesForView		{ get { return SidesForViews[CameraViewID]; } }
	
	public static int CameraViewID				{ get { return CameraRotationID; } }
	
	
	public static int CameraRotationID
	{
		get 
		{ 	
			if( Current == null ) 
				return 0;
			// View ID from the actual orbit yaw: yaw 225 gives (225-45)/90 = 2, and yaw 10 gives
			// -0.39, which rounds to 0.
			return Mathf.RoundToInt( ( Current.CameraOrbit.eulerAngles.y - k_CameraOffsetAngle ) / 90  );
		}
	}
	
	/// <summary>
	/// Expects size of at least 3 with entries in all three arrays; size 3 gives zoom offset 0.25,
	/// size 4 gives 0.45, size 5 gives 0.65.
	/// </summary>
	public static void SetCenter( int size )
	{
		Current.CameraTilt.transform.localPosition 	= Vector3.down * Current.centerOffsets[ size - 3 ];
		Camera.transform.localPosition				= Vector3.forward * -Current.cameraZOffsets[ size - 3 ];
		Current.BackgroundArrows_Scale				= Current.BackgroundArrows_BaseScale * M_HoveCubeArrowFactor[ size - 3 ];
		
		CameraControl.CameraZoomOffset = MathS.Lerp( 0.25f, 0.65f, ( size - 3 ) / 2.0f );
	}
	
	public static bool CameraZoomActive
	{
		get { return p_Enable_Zoom && Settings.CameraZoom; }
	}
	
	
	/// <summary>
	/// Keeps the forced camera control until the left button is released, checking once per frame.
	/// </summary>
	public static void ResetForceCameraControl() 
	{
		Current.StartCoroutine( _ResetForceCameraControl() );	
	}
	
	private static IEnumerator _ResetForceCameraControl() 
	{
		while( Input.GetMouseButton( (int)Key.Left ) ) 
		{
			yield return null;
		}
		
		forceCameraControl = false;
	}
	
	public static void ResetForceCameraControlClick() 
	{
		Current.StartCoroutine( _ResetForceCameraControlClick() );	
	}
	
	/// <summary>
	/// First waits until both buttons are up, then until either is pressed again, so the forced
	/// control and click lock last until a new click.
	/// </summary>
	private static IEnumerator _ResetForceCameraControlClick() 
	{
		Debug.LogWarning( "ResetForceCameraControlClick" );
		
		
		while( Input.GetMouseButton( (int)Key.Left ) || Input.GetMouseButton( (int)Key.Right ) ) 
		{
			yield return null;
		}
		
		while( !Input.GetMouseButton( (int)Key.Left ) && !Input.GetMouseButton( (int)Key.Right ) ) 
		{
			yield return null;
		}
		
		forceCameraControl = false;
		rotationLockedByClick = false;
	}
	
//================================================================================================
//
//	Level Change Camera
//
//================================================================================================	

	public static void SetLevelCameraToHidden()
	{
		// Collapses the viewport right away by setting Camera.rect here instead of waiting for
		// Update; the width goes back to full.
		LevelCameraHeight	= 0;
		Hidden 				= true;
		LevelCameraWidth	= 1;
		LevelCameraViewport = Viewport;
		LevelCameraViewport.width *= LevelCameraWidth;
		LevelCameraViewport.height *= LevelCameraHeight;
		Camera.rect = LevelCameraViewport;
	}
	
	/// <summary>
	/// Only clears the flag; Update then eases the height back up.
	/// </summary>
	public static void SetLevelCameraToVisible()
	{
		Hidden = false;
	}
	
//================================================================================================
//
//	Core  
//
//================================================================================================	
		
	
	void Awake () 
	{
		// Publishes this instance and its camera to the static members.
		Current 				= this;
		Camera					= _Camera;
		
		isReady					= true;
		GetSidesForViews();
		BackgroundArrows_BaseScale = BackgroundArrows.localScale.x;
	}
	
	void Start () 
	{
		// HUD buttons are shown only on devices that are not touch devices.
		p_Show_HUD_Buttons = !App.Current.IsTouchDevice;
		Audio = Camera.audio;
		Audio.playOnAwake = false;
		
		// Read before the orbit yaw is overwritten below, so CameraAngle keeps the scene's yaw
		// while the orbit starts at 45 degrees and eases toward it.
		CameraResetAngle.x 			= CameraOrbit.transform.eulerAngles.y;
		CameraResetAngle.y 			= CameraTilt.transform.eulerAngles.x;
		CameraAngle 				= CameraResetAngle;
		CameraTargetID				= CameraViewID;
		
		CameraOrbit.eulerAngles		= Vector3.up * k_CameraOffsetAngle;
	}
	
	
	void Update()
	{
		if( Hidden )
			LevelCameraHeight = 0;
			
		else
		{
			// Exponential approach at deltaTime*6 per frame; above 0.98 it snaps to 1 and
			// FullyVisible becomes true.
			if( LevelCameraHeight < 0.98f )
			{
				LevelCameraHeight = MathS.Lerp( LevelCameraHeight, 1, Time.deltaTime * 6 );
				FullyVisible = false;
			}
			else
			{
				FullyVisible 		= true;
				LevelCameraHeight 	= 1;
			}
			
			// Eases to half the width in split view, otherwise back to full.
			LevelCameraWidth = MathS.Lerp( LevelCameraWidth, SplitView ? 0.5f : 1, Time.deltaTime * 6 );
		}
		
		// Converts the mouse position to a top-left origin relative to the UI viewport by flipping
		// y against Screen.height.
		Menu.MousePosition.x = Input.mousePosition.x - Menu.UIViewport.xMin;
		Menu.MousePosition.y = Screen.height - Input.mousePosition.y - Menu.UIViewport.yMin;
		
		
		
		
		// Split view widens the field of view by 5 for each size step above 3, so size 5 gives 50.
		targetFOV = SplitView ? 40 + ( Game.Cube.Size - 3 ) * 5 : 40;
		
		
		LevelCameraViewport = Viewport;
		
		LevelCameraViewport.width *= LevelCameraWidth;
		LevelCameraViewport.height *= LevelCameraHeight;
		
		Camera.rect = LevelCameraViewport;
		
		Camera.fov = MathS.Lerp( Camera.fov, targetFOV, Time.deltaTime * k_CameraSmooth );
		
		//update control
		hasAnyTouch = Input.GetMouseButton( (int)Key.Left ) | Input.GetMouseButton( (int)Key.Right ) | controlCameraByKey;
		// The && binds looser than |, so the tutorial blocks both the right button and key
		// control.
		hasTouch	= Input.GetMouseButton( (int)Key.Right ) | controlCameraByKey && !DeviceSpecificHUD.isShowingTutorial;
		
		
		
		// When the pressed state changes, the last position is reset so that frame's delta is zero
		// and the camera does not jump.
		if( hasTouch != inTouch ) { lastMousePos = Input.mousePosition; inTouch = hasTouch; }
		
		// Half the pixel delta, previous minus current, clamped to ±20: moving 60 px right gives
		// -30, clamped to -20, which during a drag raises the yaw by 20*40*deltaTime.
		MouseSpeed.x = Mathf.Clamp( ( lastMousePos.x - Input.mousePosition.x ) / 2, -k_MaxMouseSpeed, k_MaxMouseSpeed );
		MouseSpeed.y = Mathf.Clamp( ( lastMousePos.y - Input.mousePosition.y ) / 2, -k_MaxMouseSpeed, k_MaxMouseSpeed );
		lastMousePos = Input.mousePosition;
		
		
		
		
		
		// The camera runs before the world input, and world input is skipped while the camera
		// holds control, so a drag does not also touch objects.
		if( Game.State == GameState.Running )
		{
			ProcessGameCamera();
			
			if( !hasCameraControl ) 
				ProcessGameInput();
		}
		
		else if( Menu.State != MenuState.hidden && Menu.UICamera )
			ProcessUIInput();
		
		
		if( ActorPlayer.AllowHover )
		{
			// Scale grows by PulseValue/20 over the size-based scale.
			BackgroundArrows.localScale		= Vector3.one * BackgroundArrows_Scale * ( 1 + Game.PulseValue / k_MaxMouseSpeed );
			
			
			// Arrows go fully transparent in split or hidden view; otherwise (1-PulseValue)/2 maps
			// a pulse of 1 to the base color and -1 to the pulse color.
			BackgroundArrows_Color			= SplitView | Hidden ? ( Color.black * 0 ) : MathS.ColorLerp ( BackgroundArrows_Base, BackgroundArrows_Pulse, ( Game.PulseValue * -1 + 1 ) / 2 );
			
			
			BackgroundArrows_Material.color = MathS.ColorLerp( BackgroundArrows_Material.color, BackgroundArrows_Color, Time.deltaTime * k_CameraSmooth ); 
		}
		
		if ( DeviceSpecificHUD.isShowingTutorial )
		{
			// Nothing in this class sets LockInteraction back to false.
			LockInteraction = true;
		}
	}
	
//================================================================================================
//
//	Camera and World Input
//
//================================================================================================
	
	private void ProcessGameCamera()
	{
		cameraEuler = CameraOrbit.eulerAngles;
		// LerpAngle takes the short way across 0/360.
		cameraEuler.y = Mathf.LerpAngle( cameraEuler.y, CameraAngle.x, Time.deltaTime * k_CameraSmooth );
		
		
		// Compares the raw angles, so it holds once the eased yaw is within one degree of the
		// target.
		CameraRotated = Mathf.Abs( cameraEuler.y - CameraAngle.x ) < 1;
		
		CameraOrbit.eulerAngles = cameraEuler;
		
		
		// Starting a drag needs hasTouch; once it runs, any button keeps it going.
		if( !inCameraControl )	hasCameraControl = hasTouch | forceCameraControl;
		else					hasCameraControl = hasAnyTouch | forceCameraControl;
		
		
		// On entering a drag, any actor move or plane rotation is cancelled and the current view
		// is remembered.
		if( hasCameraControl && !inCameraControl && !automaticLookDown )
		{
			inCameraControl 		= true;
			CancelInput();
			beforeCameraControlID = CameraRotationID;
		}
		
		
		// On release, the target angles snap to the view GetTargetID picked during the drag.
		if( !hasCameraControl && inCameraControl )
		{
			CameraSnap();
			inCameraControl = false;
		}
		
		
		if( inCameraControl )
		{
			ReleaseTouchObject();
			
			CameraAngle.x -= MouseSpeed.x * p_Camera_Rotation_Speed_X * Time.deltaTime;
			
			// The modulo can leave a negative value, and adding 360 puts it back in range: -30
			// becomes 330.
			CameraAngle.x %= 360;
			if( CameraAngle.x < 0 ) CameraAngle.x += 360;
			
			CameraAngle.y += MouseSpeed.y * p_Camera_Rotation_Speed_Y * Time.deltaTime;
			CameraAngle.y = Mathf.Clamp( CameraAngle.y, - k_CameraTiltAngle,  k_CameraTiltAngle );
			
			GetTargetID();
			
			// Refreshes blocks as soon as the orbit settles on a view other than the one last
			// refreshed.
			if( CameraRotationID == CameraTargetID && CameraRotationID != beforeCameraControlID )
			{
				beforeCameraControlID = CameraRotationID;
				Game.Cube.UpdateBlocks_Top();
			}
		}
		
		
		else if( InputMode == InputMode.Idle )
		{	
			//rotate
			if( Input.GetKeyDown( KeyCode.LeftArrow ) )		CameraRotate( -1 );
			if( Input.GetKeyDown( KeyCode.A ) )				CameraRotate( -1 );
			
			if( Input.GetKeyDown( KeyCode.RightArrow ) )	CameraRotate( 1 );
			if( Input.GetKeyDown( KeyCode.D ) )				CameraRotate( 1 );
			
			
			automaticLookDown = Input.GetKey( KeyCode.UpArrow ) | Input.GetKey( KeyCode.W );
			
			// In idle the tilt eases toward -50 while Up or W is held and back to +50 otherwise,
			// at rate 10.
			CameraAngle.y = MathS.Lerp( CameraAngle.y, automaticLookDown ? -k_CameraTiltAngle : k_CameraTiltAngle, Time.deltaTime * 10 );
		}
		
		
		
		//Camera Tilt
		CameraHeightOffset = ( CameraAngle.y / 40 );
		
		cameraEuler = CameraTilt.eulerAngles;
		cameraEuler.x = Mathf.LerpAngle( cameraEuler.x, CameraAngle.y, Time.deltaTime * k_CameraSmooth );
		CameraTilt.eulerAngles = cameraEuler;
		
		
		// Deferred refresh from CameraRotate or CameraSnap, run once the orbit reaches the target
		// view.
		if( DoBlockUpdate_Top && CameraRotationID == CameraTargetID )
		{
			Game.Cube.UpdateBlocks_Top();
			DoBlockUpdate_Top = false;
		}
		
		
		// Here && binds tighter than ||: the top plane is active in player mode, or in top
		// rotation once a target plane exists.
		InputPlane_Top.gameObject.active = InputMode == InputMode.Player 
										|| InputMode == InputMode.Planes_Top && RotationTarget != null;
		
		InputPlane_Other.gameObject.active = InputMode == InputMode.Planes_Side;
	}
	
	public static void CancelInput()
	{
		// Each cancel runs only for the mode that is active.
		if( isMovingActor )   CellMarker.CancelMovementPhase();
		if( isMovingPlanes )  CancelRotationPhase();
	}
	
	private void ProcessGameInput()
	{
		// Rays reach 100 units; the hit collider becomes TouchObject and receives the touch
		// messages.
		cameraRay = Camera.ScreenPointToRay( Input.mousePosition ); 
        
        if ( Physics.Raycast ( cameraRay, out cameraHit, 100 ) )
        	SetTouchObject( cameraHit.collider );
         
        else
        	ReleaseTouchObject();
    
        
        if( TouchObject )
        {
			// OnTouchDown carries the hit point; OnTouchUp carries no argument.
			if( Input.GetMouseButtonDown( (int)Key.Left ) )
				TouchObject.SendMessage( "OnTouchDown", cameraHit.point, SendMessageOptions.DontRequireReceiver );
      
			if( Input.GetMouseButtonUp( (int)Key.Left ) )
				TouchObject.SendMessage( "OnTouchUp", SendMessageOptions.DontRequireReceiver );
		}
        
        
        // The rotation phases reuse this frame's cameraRay.
        if( InputMode == InputMode.Planes_Top )			DoRotationPhase_Top();
        else if( InputMode == InputMode.Planes_Side )	DoRotationPhase_Side();
	}
        
        
        
	/// <summary>
	/// OnTouchOver is sent every frame while a collider is hit; OnTouchExit is sent only when the
	/// hit collider changes or is lost.
	/// </summary>
	private void SetTouchObject( Collider c )
	{
		if( TouchObject && TouchObject != c )
			TouchObject.SendMessage( "OnTouchExit", SendMessageOptions.DontRequireReceiver );
        
		TouchObject = c;
		TouchObject.SendMessage( "OnTouchOver", SendMessageOptions.DontRequireReceiver );
	}
	
	
	private static void ReleaseTouchObject()
	{
		if( TouchObject != null ) 
			TouchObject.SendMessage( "OnTouchExit", SendMessageOptions.DontRequireReceiver );
		
		TouchObject = null;
	}
//================================================================================================
//
//	Rotate Planes
//
//================================================================================================
	
	public static void StartRotationPhase_Top( CellMarker cell, Vector3 pos )
	{
		AllowRotationHighlight		= true;
		RotationCell 				= cell;
		
		RotationDragFactor			= k_RotateSnap;
		
		InputMode					= InputMode.Planes_Top;
		
		// The origin is flattened to y = 0 so drag distances stay horizontal; RotationTimer keeps
		// counting from its last reset in CancelRotationPhase.
		RotationOrigin 				= pos;
		RotationOrigin.y 			= 0;
	}
	
	
	private void DoRotationPhase_Top() 
	{
		InputPlane_Top.Raycast( cameraRay, out cameraHit, 100 );
	
		RotationPointer 			= cameraHit.point;
		RotationPointer.y 			= 0;
		
		rotDistance 				= RotationPointer - RotationOrigin;
		
		RotationAmount 				= rotDistance.magnitude;
		RotationTimer 				+= Time.deltaTime;
		
		if( RotationTarget == null )
		{
			// The yaw of the drag is rounded to a multiple of 90: a drag of (0.1,0,0.02) has yaw
			// about 79, which rounds to 90, giving direction (1,0,0), so the X test is false,
			// planeY is used, and the sign is -1.
			if ( rotDistance.magnitude > k_RotationExecuteTreshold && !RotationExecute )
			{
				rotEuler			= Quaternion.LookRotation( rotDistance ).eulerAngles;
				rotEuler.y 			= Mathf.Abs( Mathf.RoundToInt( rotEuler.y / 90 ) * 90 );
				RotationDirection 	= Quaternion.AngleAxis( rotEuler.y, Vector3.up ) * Vector3.forward;
				RotationDirectionIsX	= Mathf.Abs( RotationDirection.x ) < 0.5f;
				
				// Moving the origin to the pointer restarts the measurement, so the amount begins
				// at zero once the direction is fixed.
				RotationOrigin 		= RotationPointer;
				
				rotDistance				= RotationPointer - RotationOrigin;
					
				RotationAmount			= Mathf.Abs( RotationDirectionIsX ? rotDistance.z : rotDistance.x );
				
				RotationSign 			= ( RotationDirectionIsX ? Mathf.Sign( RotationDirection.z ) : -Mathf.Sign( RotationDirection.x ) );
				
				AllowRotationHighlight 	= false;
				
				RotationExecute 		= true;
				
				if( RotationDirectionIsX ) SetRotation_PlaneX();
				else SetRotation_PlaneY();
				
				// A quick flick snaps in the chosen sign; if the button is still held, the phase
				// stays open.
				if( RotationTimer < k_RotateSnap_Time )
				{
					EndRotationPhase( true );
					return;
				}
			}
		}
		
		else if( !RotationTarget.snappingRotation )
		{
			// With a target chosen, sign and amount follow the drag along the fixed axis every
			// frame; below the threshold the sign is 0.
			if ( rotDistance.magnitude > k_RotationExecuteTreshold )
			{
				RotationSign = RotationDirectionIsX ? Mathf.Sign( rotDistance.z ) : -Mathf.Sign( rotDistance.x );
				RotationAmount = Mathf.Abs( RotationDirectionIsX ? rotDistance.z : rotDistance.x );
				
				RotationTarget 		= RotationDirectionIsX ? RotationCell.planeX : RotationCell.planeY;
			}
			else
				RotationSign = 0;
		}
		
		else
		{
			// While the plane snaps, the origin tracks the pointer so the next drag starts from
			// there.
			Current.InputPlane_Top.Raycast( cameraRay, out cameraHit, 100 );
			RotationOrigin 			= cameraHit.point;
		}
		
		// Releasing the button ends the phase without snapping.
		if( !Input.GetMouseButton( (int)Key.Left ) )
			EndRotationPhase( false );
	}
	
	private static void DrawDebug_Top()
	{
		Debug.DrawLine( RotationOrigin, RotationPointer );
		Debug.DrawLine( cameraHit.point, RotationPointer );
	}
	
//================================================================================================
//
//	Rotate Planes SIDE
//
//================================================================================================
	
	public static void StartRotationPhase_Side( CellMarker cell )
	{
		// The side input plane is placed on the cell, turned 270 degrees about forward and
		// activated at once, so the raycast below can use the ray ProcessGameInput computed most
		// recently.
		RotationDragFactor			= 0.5f;
		AllowRotationHighlight		= true;
		RotationCell 				= cell;
		RotationStartSign 			= ( RotationCell.planeX != null ? Mathf.Sign( RotationCell.Position.z ) : Mathf.Sign( RotationCell.Position.x ) ) * -1 ;
		
		Current.InputPlane_Other.transform.position  	=      RotationCell.transform.position;
		Current.InputPlane_Other.transform.rotation  	= 	   RotationCell.transform.rotation * Quaternion.Euler( Vector3.forward * 270 );;
		
		InputMode					= InputMode.Planes_Side;
		Current.InputPlane_Other.gameObject.active = true;
		
		Current.InputPlane_Other.Raycast( cameraRay, out cameraHit, 100 );
		
		RotationOrigin 				= cameraHit.point;
	}	
	
	private void DoRotationPhase_Side() 
	{
		InputPlane_Other.Raycast( cameraRay, out cameraHit, 100 );
	
		RotationPointer 			= cameraHit.point;
				
		rotDistance					= RotationPointer - RotationOrigin;
		
		// Only vertical movement counts, scaled by 0.75: a 0.2 drag in y gives 0.15.
		RotationAmount				= Mathf.Abs( rotDistance.y ) * k_RotateSnap;
		RotationTimer				+= Time.deltaTime;
		
		if( RotationTarget == null )
		{
			if( Mathf.Abs( rotDistance.y ) > k_RotationExecuteTreshold )
			{
				if ( !RotationExecute )
				{
					rotDistance			= RotationPointer - RotationOrigin;
					
					RotationAmount		= Mathf.Abs( rotDistance.y ) * k_RotateSnap;
				
					RotationDirection 	= rotDistance.y < 0 ? Vector3.down : Vector3.up;
					RotationDirectionIsX	= RotationCell.planeX != null;
					// Example: a cell with planeX at z = +1 has start sign -1, so an upward drag
					// gives 1 * 1 * -1 = -1.
					RotationSign 		= ( RotationDirectionIsX ? 1 : -1 ) * Mathf.Sign( rotDistance.y ) * RotationStartSign;
					RotationExecute 	= true;
					AllowRotationHighlight	= false;
					
					if( RotationDirectionIsX ) SetRotation_PlaneX();
					else SetRotation_PlaneY();
					
					if( RotationTimer < k_RotateSnap_Time )
					{
						EndRotationPhase( true );
						return;
					}
				}
				
			}
			else
			{
				// Releasing before the threshold is passed ends the phase with no rotation.
				if( !Input.GetMouseButton( (int)Key.Left ) )
					EndRotationPhase( false );
			}
		}
		
		else if( !RotationTarget.snappingRotation )
		{
			
			if( Mathf.Abs( rotDistance.y ) > k_RotationExecuteTreshold )
			{
				
				RotationSign = ( RotationDirectionIsX ? 1 : -1 ) * Mathf.Sign( rotDistance.y ) * RotationStartSign;
				RotationTarget 	= RotationDirectionIsX ? RotationCell.planeX : RotationCell.planeY;
				
			}
			else
			{
				RotationSign = 0;
				
				if( !Input.GetMouseButton( (int)Key.Left ) )
					EndRotationPhase( false );
			}
		}
		
		else
		{
			Current.InputPlane_Other.Raycast( cameraRay, out cameraHit, 100 );
			
			RotationOrigin 			= cameraHit.point;
		}
		
		
		// Can call EndRotationPhase a second time in a frame; with the button up the phase is
		// already cleared.
		if( !Input.GetMouseButton( (int)Key.Left ) )
			EndRotationPhase( false );
	}
	
	private static void DrawDebug_Side()
	{
		
		Vector3 o = RotationOrigin;
		o.y = 0;
		
		Debug.DrawLine( RotationOrigin, o, Color.gray );
		
		Vector3 o2 = o;
		
		o = cameraHit.point;
		o.y = 0;
		
		Debug.DrawLine( cameraHit.point, o, Color.gray );
		Debug.DrawLine( o2, o, Color.gray );
		
		Debug.DrawLine( RotationOrigin, RotationPointer, Color.white );
		Debug.DrawLine( cameraHit.point, RotationPointer, Color.white );
	}
	
	/// <summary>
	/// Snaps only when a target plane exists, and clears the phase only when the left button is up.
	/// </summary>
	public static void EndRotationPhase( bool doSnap ) 
	{
		if( doSnap && RotationTarget )
		{
			RotationTarget.SnapRotation( (int)RotationSign );
		}
		
		if( !Input.GetMouseButton( (int)Key.Left ) ) 
			CancelRotationPhase();
	}

	/// <summary>
	/// Setting InputMode to Idle through ClearInput also ends player mode; the timer reset makes
	/// the next phase time its flick from zero.
	/// </summary>
	private static void CancelRotationPhase()
	{
		ClearInput();
		AllowRotationHighlight = false;
		RotationTarget = null;
		RotationExecute = false;
		RotationTimer = 0;
		RotationAmount = 0;
		AllowRotationHighlight = false;
		
	}
	
	/// <summary>
	/// A locked plane plays the error sound, shows its error and cancels the phase, leaving
	/// RotationTarget null.
	/// </summary>
	private static void SetRotation_PlaneX()
	{
		if( !RotationCell.planeX.isLocked )
		{	
			RotationTarget = RotationCell.planeX;
			RotationType	= PlaneType.PlaneX;
		}
		
		else 
		{
			AppAssets.PlaySound( Sound.Error );
			RotationCell.planeX.ShowError();
			CancelRotationPhase();
		}
	}
	
	
	private static void SetRotation_PlaneY()
	{
		// Same as SetRotation_PlaneX, for planeY.
		if( !RotationCell.planeY.isLocked )
		{	
			RotationTarget = RotationCell.planeY;
			RotationType	= PlaneType.PlaneY;
		}
		
		else
		{
			AppAssets.PlaySound( Sound.Error );
			RotationCell.planeY.ShowError();
			CancelRotationPhase();
		}
	}
//================================================================================================
//
//	UI Input
//
//================================================================================================
	
	
	private void ProcessUIInput()
	{
		// Same flow as ProcessGameInput but through Menu.UICamera, sending UIOver, UIExit and
		// UIClick.
		cameraRay = Menu.UICamera.ScreenPointToRay( Input.mousePosition ); 
        
        if ( Physics.Raycast ( cameraRay, out cameraHit, 100 ) )
        	SetUITouchObject( cameraHit.collider );
         
        else
        	ReleaseUIObject();
    
        
        if( TouchObject && Input.GetMouseButtonDown( 0 ) ) TouchObject.SendMessage( "UIClick", SendMessageOptions.DontRequireReceiver );
	}
        
        
        
	private void SetUITouchObject( Collider c )
	{
		if( TouchObject && TouchObject != c )
			TouchObject.SendMessage( "UIExit", SendMessageOptions.DontRequireReceiver );
        
		TouchObject = c;
		TouchObject.SendMessage( "UIOver", SendMessageOptions.DontRequireReceiver );
	}
	
	private static void ReleaseUIObject()
	{
		if( TouchObject != null ) 
			TouchObject.SendMessage( "UIExit", SendMessageOptions.DontRequireReceiver );
		
		TouchObject = null;
	}
	
	/// <summary>
	/// Wraps the view ID and yaw: from target 0 and yaw 45, direction -1 gives target 3 and yaw
	/// 315.
	/// </summary>
	public static void CameraRotate( int direction )
	{
		CameraTargetID += direction;
		
		if( CameraTargetID < 0 ) CameraTargetID = 3;
		
		CameraTargetID %= 4;
		
		CameraAngle.x += direction * 90;
		
		if( CameraAngle.x < 0 ) CameraAngle.x += 360;
		CameraAngle.x %= 360;
		
		DoBlockUpdate_Top = true;
	}
	
	public static void CameraSnap()
	{
		// Target view 2 gives yaw 2*90+45 = 225; the pitch returns to the reset pitch.
		CameraAngle.x = CameraTargetID * 90 + k_CameraOffsetAngle;
		CameraAngle.y = CameraResetAngle.y;
		
		DoBlockUpdate_Top = true;
	}
	
	/// <summary>
	/// Applies the reset angles straight to the transforms instead of easing, and puts the orbit
	/// back at the origin.
	/// </summary>
	public static void CameraReset()
	{
		CameraAngle.x = CameraResetAngle.x;
		CameraAngle.y = CameraResetAngle.y;
		
		cameraEuler = Current.CameraOrbit.eulerAngles;
		cameraEuler.y = CameraAngle.x;
		Current.CameraOrbit.eulerAngles = cameraEuler;
		Current.CameraOrbit.position = Vector3.zero;
		
		cameraEuler = Current.CameraTilt.eulerAngles;
		cameraEuler.x = CameraAngle.y;
		Current.CameraTilt.eulerAngles = cameraEuler;
	}
	
	private static void GetTargetID()
	{
		// Nearest view for the dragged yaw: 300 gives 2.83, which rounds to 3; the modulo folds a
		// rounded 4 back to 0.
		CameraTargetID = Mathf.RoundToInt( ( CameraAngle.x - k_CameraOffsetAngle ) / 90 );
		
		if( CameraTargetID < 0 ) CameraTargetID = 3;
		CameraTargetID %= 4;
	}
	
	
	void OnDrawGizmos()
	{
		// Cyan is the raw drag; yellow is the chosen direction scaled by RotationAmount.
		if( isMovingPlanes )
		{
			Gizmos.color = Color.cyan;
			Gizmos.DrawLine( RotationOrigin, RotationPointer );
			
			Gizmos.color = Color.yellow;
			if( RotationExecute ) Gizmos.DrawLine( RotationOrigin, RotationOrigin + RotationDirection * RotationAmount );
		}
	}
}
