/*
 * Positions one cube of the level grid and links its sides to it. Its grid column, row and depth
 * come from its world position plus the parent CubeLevel's offsets, so they change whenever a
 * plane rotation moves the block. Awake links each side back to this block and may recolor it,
 * then starts a coroutine that waits for App.Current before batching the side objects.
 */
using UnityEngine;
using System.Collections;


[AddComponentMenu("Cubetastic Level/Cube Block")]
public class CubeBlock : MonoBehaviour
{
	public const bool k_UseBlocks = true;
	public const bool k_AlwaysShowBlocks = false;
	
	public CubeLevel ParentCube;
	
	Transform t;
	public Vector3 Position	{ get { if (t == null) t = transform; return t.position; } }
	
	/// <summary>
	/// Rounding keeps small float drift after a rotation on a whole grid index; for example, x 1.98
	/// with OffsetX 0 gives 2.
	/// </summary>
	public int X { get { return Mathf.RoundToInt(Position.x + ParentCube.OffsetX); } }
	
	public int Y { get { return Mathf.RoundToInt(Position.z + ParentCube.OffsetY); } }
	
	/// <summary>
	/// The top layer sits at y 0, which gives Height 1, and y -2 gives 3. The cast truncates toward
	/// zero.
	/// </summary>
	public int Height { get { return (int)(-Position.y + 1); } }
	
	public static Vector3[] SideOffsets = new Vector3[] { Vector3.up, Vector3.down, Vector3.left, Vector3.right, Vector3.back, Vector3.forward };
	
	public static Vector3[] SideRotations = new Vector3[] { Vector3.zero, Vector3.forward * 180, Vector3.forward * 90, Vector3.forward * 270, Vector3.right * 270 , Vector3.right * 90 };
	
	public CubeBlockSide[] BlockSides;
	public GameObject[] BlockSideGOs;
	int BlockSideCount;
	
	public bool visible = false;
	
	public void ShowSides ()
	{
		foreach (CubeBlockSide side in BlockSides)
		{
			side.renderer.enabled = true;
			
			if (side.particle != null)
			{
				side.particle.enabled = true;
			}
		}
	}
	
	void Awake ()
	{
		BlockSideCount = BlockSides.Length;
		
		if (ParentCube == null)
		{
			ParentCube = (CubeLevel)transform.parent.GetComponent(typeof(CubeLevel));
		}
		
		foreach (CubeBlockSide side in BlockSides)
		{
			side.block = this;
			side.blockT = transform;
			
			side.visible = true;
			side.itemIsActive = true;
			
			// In quick game mode, plain sides without an item get a random color in 0..Colors-1.
			// Sides with a colorID below 0 keep their color.
			if (Game.isQuickgameMode && side.colorID > -1 && side.itemType == ItemType.none)
			{
				side.colorID = Random.Range(0, ParentCube.Colors);
				side.renderer.sharedMaterial = AppAssets.Active.Cube_CellMats[side.colorID];
			}
		}
		
		StartCoroutine(Prepare());
	}
	
	
	IEnumerator Prepare ()
	{
		while (App.Current == null) yield return null;
		
		App.Current.EnableBatching(gameObject, BlockSideGOs);
		visible = false;
	}
	
}
