using UnityEngine;
using System.Collections;

/// <summary>
/// A cell / marker is a reference to one of the positions named X_Y within a CubeLevel.
/// 
/// cell marker is needed for :
/// - managing logic around cell,
/// - managing touch / tap,
/// - may represent a block tile,
/// - determine neighbours,
/// - handles touch input,
/// - draws the rays for player movement & rotation.
/// </summary>
[AddComponentMenu("Cubetastic/Cell Marker")]
public class CellMarker : MonoBehaviour
{
	public static CellMarker LastTouched; // needed to add first move to new movement target


	public static CellMarker Center; // used for finding the path
	public static CellMarker LastCenter; // to enable last center (activeItem) cell
	
	/// <summary>
	/// Cells: array of all cells / markers. 
	/// Note: Is only filled in CubeLevel.Setup(), once cubes are refreshed or new level detected.
	/// </summary>
	public static CellMarker[] Cells;
	
	public bool trace = false;
	public bool dummy = false; // if true, CubeLevel has generated this marker automatically to add missing item position
	
	[HideInInspector]
	public bool hover;
	[HideInInspector]
	public bool marked;

	public Material selected;
	public Material unselected;
	
	public ItemType hasHoverItem;
	public Item hoverItem;
	
	// position reference, may not be right, cube may has rotated
	public RotationDirection rotate;
	public CubePlane planeX;
	public CubePlane planeY;
	
	
	[HideInInspector]
	public CubeLevel ParentCube; // intentionally no hiding/masking ( to be modified outside of CubeLevel instance )
	
	public GameObject cellLock;
	
	[HideInInspector]
	public ArrayList Neighbours; // if trace, contains visited neighbours !, else contains initial / correct neighbour marker

	public CellMarker[] _Neighbours;



	
	Transform t;
	
	
	// get / set

	/// <summary>
	/// The active item, either from HoverItem or from TopSide attachment ( BlockSide ).
	/// Returns ItemType.none if no item present.
	/// </summary>
	public ItemType activeItem 
	{ 
		get 
		{ 
			return hasHoverItem != ItemType.none ? hasHoverItem : TopSide.activeItemType; 
		} 
	}
	
	/// <summary>
	/// Returns true if the hover item is a Goal, a ColorChanger, or a ColoredGoal of the actor's color.
	/// </summary>
	public bool isAccessibleByHover
	{
		get
		{
			return (hasHoverItem == ItemType.Goal || hasHoverItem == ItemType.ColorChanger || (hasHoverItem == ItemType.ColoredGoal && hoverItem.ColorID == ActorPlayer.ColorID));
		}
	}
	
	/// <summary>
	/// Returns true if the cell has the actor's color, or its top side is a ColorChanger or an active Goal.
	/// </summary>
	public bool isAccessible
	{
		get
		{
			// A ColorID of -1 never counts as a color match, even if the player's ColorID is also
			// -1.
			return (ColorID > -1 && ColorID == ActorPlayer.ColorID) ||
				TopSide.activeItemType == ItemType.ColorChanger ||
				TopSide.activeItemType == ItemType.Goal && Goal.Active;
		}
	}
	
	/// <summary>
	/// Returns true if there is a hover item present.
	/// </summary>
	public bool OverwrittenByHover
	{
		get
		{
			return hasHoverItem != ItemType.none;
		}
	}
	
	public bool isColorChanger
	{
		get
		{
			return (TopSide.activeItemType == ItemType.ColorChanger|| hasHoverItem == ItemType.ColorChanger ) 
				&& ColorID != ActorPlayer.ColorID;
		}
	}
	
	public bool isGoal
	{
		get
		{
			return (
				activeItem == ItemType.Goal ||
				hasHoverItem == ItemType.Goal ||
				((activeItem == ItemType.ColoredGoal || hasHoverItem == ItemType.ColoredGoal ) && ColorID == ActorPlayer.ColorID ) ) && Goal.Active;
		}
	}
	
	public int ColorID
	{
		get
		{
			// The hover item's color wins when the hover item makes the cell enterable or has a
			// color of its own (0 or more); otherwise the top side's color is used.
			return ( isAccessibleByHover || (OverwrittenByHover && hoverItem.ColorID > -1) ) ? hoverItem.ColorID : TopSide.colorID;  
		}
	}
	
	public CubeBlockSide TopSide
	{ 
		get 
		{ 
			// X and Y are 1-based, so the flat index is (X-1) * PlaneCountX + (Y-1); for X=2, Y=3,
			// PlaneCountX=4 that is 4 + 2 = 6.
			return ParentCube.TopBlockSides [(X-1) * ParentCube.PlaneCountX + (Y-1) ];
		} 
	}
	
	public Vector3 Position
	{
		get
		{
			if(t == null){
				t = transform;
			}
			return t.position;
		}
	}
	
	public static bool log = false;
	
	public static int CellCount = 0; // quick and dirty for new markers due to code changes

	// operations
	
	public static readonly bool k_DetectPathEdges = false;

	public static AStar Pathfinder = new AStar();
	
	public static ArrayList MovementGrid = new ArrayList();
	public static int MovementGridColor;
	
	public static CellMarker PathTargetCell;

	public AStarNode2D node;

	int _X = -1, _Y = -1;
	
	public int X
	{
		get
		{
			// Computed once and cached, because the clamp keeps it at 1 or more; later moves of
			// the transform do not change X. For example, a raw value of 0.4 rounds to 0 and is
			// stored as 1.
			if(_X < 0){
				_X = Mathf.Clamp( Mathf.RoundToInt(Position.x + ParentCube.OffsetX), 1, ParentCube.PlaneCountX );
			}
			return _X;
		}
	}
	
	/// <summary>
	/// For CubeMovementControl. Only used to detect if move is actually a drag.
	/// </summary>
	public int GetRawX()
	{
		// Not clamped and not cached, so it can be 0 or above PlaneCountX; that is how a finger
		// off the grid shows up.
		return Mathf.RoundToInt( Position.x + ParentCube.OffsetX );
	}
	
	public int Y
	{
		get
		{
			// Cached like X. The Y index comes from the world z axis and is clamped to
			// 1..PlaneCountY.
			if(_Y < 0){
				_Y = Mathf.Clamp( Mathf.RoundToInt(Position.z + ParentCube.OffsetY), 1, ParentCube.PlaneCountY );
			}
			return _Y;
		}
	}
	
	/// <summary>
	/// For CubeMovementControl. Only used to detect if move is actually a drag.
	/// </summary>
	public int GetRawY()
	{
		return Mathf.RoundToInt( Position.z + ParentCube.OffsetY );
	}
	
	public bool HasPlayer = false;



	
	/// <summary>
	/// Bugfix:
	/// In Start />, because of level caching, cache cannot set PlaneCountX, number is always > current level count
	/// because cache still holds former level count. So checking left/right neighbours has to be done at 
	/// runtime, not Start();
	/// </summary>
	void Start()  
	{
		// Dummy markers get no node and no Neighbours list; the other handlers also return early
		// for them.
		if(dummy){  return; } // dummy markers do not need it
		
		node = new AStarNode2D(null,null, 0, X, Y);
		node.cell = this;
		
		// Expects the marker to be a direct child of an object that carries a CubeLevel component.
		ParentCube = (CubeLevel) transform.parent.GetComponent( typeof( CubeLevel ) );

		

		
		// get direct setup here, don't check neighbours every level start
		Neighbours = new ArrayList( (ICollection) _Neighbours );	
		
		if( hoverItem != null){
			hoverItem.Cell = this;
		}
	}
	



	// logic
	
	void Update()
	{
		// Only XY markers do per-frame work; Height and side markers only take touches.
		if(dummy || rotate != RotationDirection.XY){ return; }
		
		if(Game.State != GameState.Running){
			marked = false;
			hover = false;
			renderer.enabled = false;
			return;
		}
		
		
		HasPlayer = ActorPlayer.X == X && ActorPlayer.Y == Y;
		
		if( CameraControl.isMovingActor ){
			// Recomputed every frame from MovementGrid, so clearing the grid hides every highlight
			// on the next frame.
			marked = MovementGrid.Contains(this) || Center == this;
			renderer.enabled = marked;
			if(marked){
				renderer.sharedMaterial = hover || LastTouched == this ? selected : unselected;
			}
		}
		else{
			renderer.enabled = false;
		}
	}
	
	void OnTouchOver()
	{
		if( dummy || CameraControl.LockInteraction ){ return; }

		// if moving and marked finger has moved into new cell, set new targets (while marked);
		if( CameraControl.isMovingActor && marked && rotate != RotationDirection.Height && LastTouched != this ){
			ActorPlayer.AddMoveTarget(this);
			LastTouched = this;
		}
		
		hover = true;
	}
	
	void OnTouchExit()
	{
		if( dummy || CameraControl.LockInteraction ){ return; }
		
		hover = false;
	}
	
	void OnTouchDown(Vector3 pos)
	{
		// panic switch - still needed here !
		if( Game.State != GameState.Running || CameraControl.LockInteraction || dummy || CubeLevel.IsInStartRotation){  return; }
		
		if( !CameraControl.isMovingActor && !ActorPlayer.LockByMovement )
		{
			if( HasPlayer && !ActorPlayer.isInHover){
				
				AppAssets.PlaySound( Sound.MoveTap, 0.7f);
				
				StartMovement();
			}
			else if( !CubeLevel.IsInRotation ){
				
				if(planeX) planeX.hover = true;  // visual indication for rotation target
				if(planeY) planeY.hover = true;
				
				// The error is shown only when both planes exist and both are locked; if either is
				// missing, the rotation goes ahead.
				if( planeX && planeX.isLocked && planeY && planeY.isLocked ){
					
					AppAssets.PlaySound( Sound.Error );
	
					planeY.ShowError();
					planeX.ShowError();
				}
				
				else{
					AppAssets.PlaySound( Sound.MoveTap, 0.7f);


					if( rotate == RotationDirection.XY){
						CameraControl.StartRotationPhase_Top(this, pos);
					}
					else{
						CameraControl.StartRotationPhase_Side( this );
					}
				}
			}
		}
	}
	
	void OnTouchUp()
	{
		if( Game.State != GameState.Running || CameraControl.LockInteraction){  return; }
		
		if( CameraControl.isMovingActor ){
			if( log ) Debug.Log( "CellMarker.OnTouchUp() isMovingActor " + name);

			// starts movement or adds additional point to movement path...
			EndMovementPhase(true);
		}
		
		if( CameraControl.isMovingPlanes ){
			if( log ) Debug.Log( "CellMarker.OnTouchUp() isMovingPlanes " + name);

			CameraControl.EndRotationPhase(false);
		}
		
	}
	
	void OnDrawGizmosSelected()
	{
		if(dummy){ 
			return;
		}
		
		if(_Neighbours.Length > 0){
			Gizmos.color = Color.blue;
			foreach( CellMarker c in _Neighbours ){
				if(c) Gizmos.DrawLine(transform.position, c.transform.position);
			}
		}
	}
	
	
	private void StartMovement()
	{
		LastTouched = null;
		CameraControl.InputMode = InputMode.Player;
		GetMovementGrid(this);
	}
	
	private void EndMovementPhase( bool isEnd )
	{
		// bugfix : cell must not already be marked
		// marked can be set true if finger leaves touched cell & comes over a neighbour
		if( !HasPlayer && dummy ){
			if( LastTouched && LastTouched != this && LastTouched != Center ){
				if( LastTouched.marked ){
					ActorPlayer.AddMoveTarget( LastTouched );
					if( log ) Debug.Log( "CellMarker.OnTouchUp() started movement from last touched: " + LastTouched.name);
				}
				LastTouched = null;
			}
		}
		
		if(isEnd){ 
			if( LastTouched && log ) Debug.Log( "CellMarker.OnTouchUp() CancelMovementPhase(), " + LastTouched.name );
			// With isEnd true, every touch-up ends with input cleared and the grid emptied.
			CancelMovementPhase(); 
		}
	}
	
	
	
	public static void CancelMovementPhase()
	{
		CameraControl.ClearInput();
		
		MovementGrid.Clear();
	}
	
	
	// gets the cells the player can move to and enables renderers
	public static void GetMovementGrid(CellMarker c)
	{
		MovementGrid.Clear();
		// Captured once per grid, so every rule in AddToMovementGrid compares against the color
		// the player had when the grid was started.
		MovementGridColor = ActorPlayer.ColorID;

		// Center and LastCenter must be set before the loop, because AddToMovementGrid reads both.
		LastCenter = Center;
		Center = c;
		
		foreach( CellMarker neighbour in Center.Neighbours ){
			AddToMovementGrid(neighbour);
		}
	}
	
	/// <summary>
	/// Adds the to movement grid. beware of indirect infinite loops !
	/// </summary>
	/// <param name='cell'>
	/// Cell.
	/// </param>
	public static void AddToMovementGrid(CellMarker cell)
	{
		if( !cell.isAccessible && !cell.isAccessibleByHover ){ return; }

		// if grid color differs from center, actor must be able to enter! ( color of endpoint must match colour of grid )
		if( MovementGridColor != Center.ColorID ){
			
			// always block goals, if grid was not entered with goal ( as it is always first marker )
			if( cell.isGoal){ 
				return;
			}
			else{
				if(cell.isColorChanger){
					if(cell.ColorID != Center.ColorID && cell.ColorID == MovementGridColor ){ 
						return;
					}
				}
				else if( cell.ColorID != Center.ColorID && cell != LastCenter ){
					return;
				}
			}
		}
		
		
		// The cell is added before its neighbours are visited, so the Contains check below ends
		// the recursion. A goal is always an endpoint, so the chain never continues past it.
		MovementGrid.Add( cell );
		if( cell.isGoal ){ 
			return;
		}
		
		
		// check neighbours and follow chain recursive
		foreach( CellMarker neighbour in cell.Neighbours ){
			
			// ArrayList.Contains is a linear scan, so building the grid costs roughly the square
			// of its size.
			if( MovementGrid.Contains(neighbour) || neighbour == Center){ // break infinite loop
				continue;
			}
			
			// at least overwritten items are empty blocks ( which can have null side sets )
			// so criterias don't need to check for left/right sides..
			
			// check for additional rules
			// grid of new endpoint
			
			// cases: chain has to break if blocked!
			
			// new neighbour is a changer of different color, 
			if( neighbour.isColorChanger && neighbour.ColorID != MovementGridColor && neighbour.ColorID != Center.ColorID ){ 
				continue;
			}	
			else if( cell.isColorChanger && neighbour.ColorID == MovementGridColor && neighbour.ColorID != cell.ColorID ){ 
				continue;
			}
			else if( neighbour.isGoal && cell.isColorChanger && cell.ColorID != MovementGridColor ){ 
				continue;
			}
				
			AddToMovementGrid( neighbour );
		}
	}
	

	
	
	/// <summary>
	/// Gets the path between two cells / markers in the grid, using A-star algorithm.
	/// </summary>
	/// <param name='source'>
	/// Source cell / marker.
	/// </param>
	/// <param name='target'>
	/// Target cell / marker.
	/// </param>
	public static void GetPath(CellMarker source, CellMarker target)
	{
		PathTargetCell = target;
		
		// The goal node is set on the source before the search starts.
		source.node.GoalNode = target.node;
		Pathfinder.FindPath(source.node, target.node);

		// With no path, the player's move list is left unchanged, but PathTargetCell is still
		// overwritten.
		if( Pathfinder.Solution.Count < 1 ){
			if( log ) Debug.LogWarning( "CellMarker.GetPath() to: " + target.name + ", no path found! Cycles: " + AStar.Cycles );
			return;
		}
		
		for (int k = 0; k < Pathfinder.Solution.Count; k++) {
			// Each solution node maps back to its cell through node.cell, which is set in Start.
			ActorPlayer.AddMoveNode( (Pathfinder.Solution[k] as AStarNode2D).cell );
		}
		
		if( log )  Debug.LogWarning( "CellMarker.GetPath() to: " + target.name + ", length: " + Pathfinder.Solution.Count + " Cycles: " + AStar.Cycles );
	}
}
