/*
 * Finishes the level when the player stays within 0.25 units of the goal once all goal switches
 * are active. Update fires after 0.5 seconds of unbroken closeness, and LateUpdate repeats the
 * test with a 3-second counter as a second trigger. The switch counts are static and shared with
 * Item, which raises them.
 */
using UnityEngine;

[AddComponentMenu("Cubetastic Level/Goal")]
public class Goal : MonoBehaviour {

	public static int SwitchCount;
	public static int SwitchesActive;
	
	public static bool Active {
		// With no switches this is true, since 0 >= 0.
		get { return SwitchesActive >= SwitchCount; }
	}
	
	
	public static Vector3 AnimationTarget = Vector3.up * 10;
	
	[HideInInspector]
	public float GoalDistance;
	
	public bool overrideActive;
	public GameObject emitter;
	private Item item;

	private bool isActive = true;

	private Transform t;
	private Vector3 position2d;

	private float goalTimer = 0.5f;

	private float failsafeTimer;
	
	void Awake() {
		emitter.active = false;
		isActive = false;
		item = (Item) GetComponent(typeof(Item));
		item.isEnabled = false;
		t = transform;
	}

	void Update() {

		// only update if in game
		if (Game.State < GameState.PreGame) {
			return;
		}

		// Until every switch is on, the item and emitter stay off; on the first frame after that
		// they are switched on once.
		if (SwitchesActive < SwitchCount && !overrideActive) {
			
			item.isEnabled = false;
			emitter.active = false;
			isActive = false;
			
			return;
		}
		
		else if (!isActive) {
			
			item.isEnabled = true;
			emitter.active = true;
			isActive = true;
		}

		// A goal whose y is below -0.1 is not checked.
		if (t.position.y < -0.1) {
			return;
		}
		
		if (ActorPlayer.ReachedGoal || ActorPlayer.isInHover) {
			// goal is already done
			return;
		}
		
		position2d = t.position;
		position2d.y = 0.0f;

		GoalDistance = Vector3.Distance(ActorPlayer.Position2D, position2d);
	
		if (GoalDistance < 0.25f) {	
			goalTimer -= Time.deltaTime;
			if (goalTimer < 0) {
				FireGoal();
				Game.DebugLog = "Goal.FireGoal() regular";
			}
		}
		else {
			// Leaving the radius restarts the 0.5-second countdown.
			goalTimer = 0.5f;
		}
	}

	private void FireGoal() {
		Game.State = GameState.Finished;
		ActorPlayer.ReachGoal(t.position + AnimationTarget);
		// Disabling the component stops both Update and LateUpdate, so the goal fires only once.
		enabled = false;
	}

	void LateUpdate() {
		
		if (SwitchesActive < SwitchCount && !overrideActive) {
			return;
		}
		
		if (t.position.y < -0.1) {
			return;
		}
		
		if (ActorPlayer.ReachedGoal || ActorPlayer.isInHover) {
			// goal is already done
			return;
		}
		
		position2d = t.position;
		position2d.y = 0.0f;
		
		GoalDistance = Vector3.Distance(ActorPlayer.Position2D, position2d);
		
		if (GoalDistance < 0.25f) {
			
			failsafeTimer += Time.deltaTime;
			if (failsafeTimer > 3.0f) {
				FireGoal();
				Game.DebugLog = "Goal.FireGoal() failsafe";
			}

		}
		else {
			failsafeTimer = 0;
		}
	}
	
	
}
