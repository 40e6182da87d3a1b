/*
 * Drives the single player, exposing its cell, colour and state through statics that other code
 * reads. Awake places it dropHeight above the start cell, and Start waits for the camera before
 * lowering it and taking that cell's colour. After that, Update lifts it while a plane through its
 * row or column rotates and walks the queued cells only at ground height. It counts each move and
 * takes the colour of any colour changer it reaches. ReachGoal clears the queue and flies to the
 * goal before completing the level.
 */
using UnityEngine;
using System.Collections;

/// The player: lands on the start cell, walks its queue of cells, hovers while its plane turns, flies into the goal.
[AddComponentMenu("Cubetastic/Actor Player")]
public class ActorPlayer : MonoBehaviour
{
	public static ActorPlayer Current;
	
	public static int X;
	public static int Y;
	public static int ColorID;
	
	public static bool isStarted;
	public static bool isOnGround;
	public static bool AllowHover;
	public static bool isInHover;
	public static bool aboveNormalHeight;
	public static bool ReachedGoal;
	
	public static Vector3 Position2D;
	
	public static bool LockByMovement
	{
		get { return Current != null && Current.moveTargets.Count > 0; }
	}
	
	public float speed = 5f;
	public float dropHeight = 4f;
	public float hoverHeight = 1f;
	
	private ArrayList moveTargets = new ArrayList();
	private Transform t;
	private Vector3 ground;
	private float height;
	
	void Awake()
	{
		Current = this;
		t = transform;
		isStarted = false;
		isInHover = false;
		aboveNormalHeight = false;
		ReachedGoal = false;
		
		// Game.Cube must already be set when the player is created.
		ground = Game.Cube.PlayerCell.Position;
		height = dropHeight;
		Place();
	}
	
	IEnumerator Start()
	{
		while (!CameraControl.FullyVisible) yield return null;
		
		while (height > 0)
		{
			// At 8 units per second the default 4-unit drop takes 0.5 s, which is 15 frames at 30
			// per second.
			height = Mathf.MoveTowards(height, 0, Time.deltaTime * 8f);
			Place();
			yield return null;
		}
		
		ColorID = Game.Cube.PlayerCell.ColorID;
		isOnGround = true;
		isStarted = true;
	}
	
	void Update()
	{
		if (!isStarted || ReachedGoal) return;
		
		// Hover needs AllowHover, a rotation in progress, and the rotating X or Y plane to match
		// the player's own coordinate.
		isInHover = AllowHover && CubeLevel.IsInRotation && (CubeLevel.PlaneRotatedX == X || CubeLevel.PlaneRotatedY == Y);
		height = Mathf.MoveTowards(height, isInHover ? hoverHeight : 0, Time.deltaTime * 4f);
		aboveNormalHeight = height > 0.01f;
		
		// Walking pauses until the player is within 0.01 of the ground.
		if (moveTargets.Count > 0 && !aboveNormalHeight)
		{
			CellMarker next = (CellMarker)moveTargets[0];
			ground = Vector3.MoveTowards(ground, next.Position, Time.deltaTime * speed);
			
			// Exact equality works because MoveTowards returns the target itself once it is within
			// one step.
			if (ground == next.Position)
			{
				moveTargets.RemoveAt(0);
				X = next.X;
				Y = next.Y;
				ProfileTools.current_Level_Moves++;
				
				if (next.isColorChanger)
				{
					ColorID = next.ColorID;
					AppAssets.PlaySound(Sound.Item, 0.75f);
				}
			}
		}
		
		Place();
	}
	
	void Place()
	{
		t.position = ground + Vector3.up * height;
		Position2D = new Vector3(ground.x, 0, ground.z);
	}
	
	/// queues the path from the last queued cell (or the player's own) to the target
	public static void AddMoveTarget(CellMarker target)
	{
		// A new path continues from the last queued cell, so targets added in sequence chain
		// together.
		CellMarker from = Current.moveTargets.Count > 0 ? (CellMarker)Current.moveTargets[Current.moveTargets.Count - 1] : Game.Cube.PlayerCell;
		if (from == target) return;
		CellMarker.GetPath(from, target);
	}
	
	public static void AddMoveNode(CellMarker cell)
	{
		CellMarker last = Current.moveTargets.Count > 0 ? (CellMarker)Current.moveTargets[Current.moveTargets.Count - 1] : Game.Cube.PlayerCell;
		// A cell equal to the last queued one, or to the player's cell when the queue is empty, is
		// skipped.
		if (cell == last) return;
		Current.moveTargets.Add(cell);
	}
	
	public static void ReachGoal(Vector3 target)
	{
		ReachedGoal = true;
		Current.moveTargets.Clear();
		Current.StartCoroutine(Current._ReachGoal(target));
	}
	
	IEnumerator _ReachGoal(Vector3 target)
	{
		AppAssets.PlaySound(Sound.Goal, 1.5f);
		while (t.position != target)
		{
			t.position = Vector3.MoveTowards(t.position, target, Time.deltaTime * 10f);
			yield return null;
		}
		Game.Current.CompleteLevel();
	}
}
