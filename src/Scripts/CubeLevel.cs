/*
 * Builds and runs one level. It collects the child blocks and planes, maps the grid into flat
 * per-cell arrays, and drives coroutines for color pulsing, background hue and scripted plane
 * rotations. StartGame has to run first, because it creates the arrays and caches that the other
 * methods index into. Top and bottom blocks are found by their Height and stored at index
 * (X-1)*PlaneCountX+(Y-1), the same index used for topCells and the player's cell. After planes
 * rotate, UpdateBlocks_Top rebuilds the top mapping and UpdatePlanes has each plane find its
 * blocks again.
 */
using UnityEngine;
using System.Collections;


[AddComponentMenu("Cubetastic Level/Cube Level")]
public class CubeLevel : MonoBehaviour
{
	public static bool log = false;
	
	
	public int Size;
	public int Colors;
	
	public string title;
	
	public int PlayerStartX;
	public int PlayerStartY;
	
	public string[] tutorialScreens;
	
	public bool useHoverPlayer = false;
	public bool usePlaneRotation = false;
	public bool planeRotationVisible = false;
	public int[] planeRotationSequence;
	
	/// <summary>
	/// All three plane counts alias Size, so the cube has Size cells per side and setting any one
	/// of them resizes all three.
	/// </summary>
	public int PlaneCountX
	{
		get { return Size; }
		set { Size = value; }
	}
	
	public int PlaneCountY
	{
		get { return Size; }
		set { Size = value; }
	}
	
	public int PlaneCountHeight
	{
		get { return Size; }
		set { Size = value; }
	}
	
	public int[] ColorMap;
	
	public Color[] BlockColors;
	
	public Color LockedBlockColor;
	
	public Material[] BlockMaterials;
	public Color[] BlockMaterials_ColorBase;
	public Color[] BlockMaterials_ColorPulse;
	
	public Material background;
	public Material arrows;
	
	public Material lockedPlane;
	public Material insidePlane;
	
	public static readonly bool k_UseRandomBackgroundColor = false;
	
	public static readonly bool k_UseFadingBackgroundColor = true;
	
	public static float currentBackgroundColorHue = 0;

	public bool hasTutorials
	{
		get { return tutorialScreens != null && tutorialScreens.Length > 0; }
	}

	
	[HideInInspector]
	public CubePlane[] allPlanes;
	[HideInInspector]
	public CubePlane[] PlanesX;
	[HideInInspector]
	public CubePlane[] PlanesY;
	
	[HideInInspector]
	public CubeBlock[] blocks;
	[HideInInspector]
	public int blockCount;
	
	public CellMarker[] topCells;
	public CellMarker[] sideCells;
	
	[HideInInspector]
	public CubeBlockSide[] TopBlockSides;
	[HideInInspector]
	public CubeBlockSide[] DownBlockSides;
	
	public CubeBlock[] TopBlocks;
	public CubeBlock[] DownBlocks;
	
	public static bool IsInRotation = false;
	public static bool IsInStartRotation = false;
	
	public static int PlaneRotatedX;
	public static int PlaneRotatedY;
	
	// These are here so every block can easily get them
	public float OffsetX = 0;
	public float OffsetY = 0;
	public float OffsetHeight = 0;
	
	public static bool JumpOnStartRotation
	{
		get { return false; }
	}
	
	/// <summary>
	/// Uses the player's 1-based grid coordinates; with Size 3, X 2 and Y 3 give index 1*3+2 = 5.
	/// </summary>
	public CubeBlockSide PlayerBlockSide { get { return TopBlockSides[(ActorPlayer.X - 1) * PlaneCountX + (ActorPlayer.Y - 1)]; } }
	
	public CellMarker PlayerCell { get { return topCells[(ActorPlayer.X - 1) * PlaneCountX + (ActorPlayer.Y - 1)]; } }
	
	public void StartGame ()
	{
		CameraControl.SetCenter(Size);

		ActorPlayer.AllowHover = useHoverPlayer;
		CameraControl.Current.BackgroundArrows.gameObject.SetActiveRecursively(useHoverPlayer);

		CubePlane.SetRotationDrag(Size);
		
		ActorPlayer.isOnGround = false;
		
		GetBlocks();
		
		// The four lookup arrays are sized by topCells.Length, so they expect one top cell per
		// grid column, which is Size*Size entries.
		TopBlocks = new CubeBlock[topCells.Length];
		TopBlockSides = new CubeBlockSide[topCells.Length];
		DownBlocks = new CubeBlock[topCells.Length];
		DownBlockSides = new CubeBlockSide[topCells.Length];
		
		// The inside texture tiles once per layer in both directions; the locked one tiles only
		// vertically.
		insidePlane.SetTextureScale("_MainTex", new Vector2(PlaneCountHeight, PlaneCountHeight));
		lockedPlane.SetTextureScale("_MainTex", new Vector2(1, PlaneCountHeight));
		
		CameraControl.Current.InputPlane_Other.transform.position = Vector3.down * PlaneCountHeight;
		
		// Planes have to be collected before FindBlocks is called on each of them below.
		GetPlanes();
		
		for (int i = 0; i < allPlanes.Length; i++)
		{
			allPlanes[i].FindBlocks();
		}
		
		CellMarker.Cells = topCells;
		CellMarker.CellCount = topCells.Length;
		
		if (k_UseRandomBackgroundColor)
		{
			background.color = MenuTools.HSBToColor(Random.value, 0.5f, 1f);
		}
		else
		if (k_UseFadingBackgroundColor)
		{
			// The hue is static, so a new level starts from the hue the previous level reached.
			background.color = MenuTools.HSBToColor(currentBackgroundColorHue, 0.5f, 1f);
		}
		else
		{
			background.color = Color.white;
		}
		
		CameraControl.Current.BackgroundPlane.sharedMaterial = background;
		CameraControl.Current.BackgroundArrows_Material = arrows;
		
		
		// StartBlocks fills the top and down arrays over several frames, so they are not complete
		// when StartGame returns.
		StartBlocks();
		
		StartCoroutine(PulseColors());
		
		IsInRotation = false;
		IsInStartRotation = false;
		
		// Visible mode animates each rotation after the player lands; auto mode applies all of
		// them instantly.
		if (usePlaneRotation)
		{
			if (planeRotationVisible)
			{
				StartCoroutine(DoPlaneRotation_Visible());
			}
			else
			{
				StartCoroutine(DoPlaneRotation_Auto());
			}
		}
	}
	
	public IEnumerator RandomizePlanes ()
	{
		// Alternates between X and Y planes, one random rotation per step, and waits for each to
		// finish; with Size 3 there are 9 steps, where even steps rotate PlanesX[i%3] and odd
		// steps rotate PlanesY[i%3].
		for (int i = 0; i < PlaneCountX * PlaneCountY; i += 1)
		{
			if ((i % 2) < 1)
			{
				yield return StartCoroutine(PlanesX[i % PlaneCountX].DoRandomRotation());
			}
			else
			{
				yield return StartCoroutine(PlanesY[i % PlaneCountY].DoRandomRotation());
			}
		}
		
		UpdateBlocks_Top();
		
		UpdatePlanes();
	}
	
	public void GetPlanes ()
	{
		// Includes inactive children. X and Y are 1-based, so plane X 1 goes to PlanesX[0], and
		// planes with X or Y of 0 are kept only in allPlanes.
		Component[] cubePlane = GetComponentsInChildren(typeof(CubePlane), true);
		allPlanes = new CubePlane[cubePlane.Length];
		PlanesX = new CubePlane[PlaneCountX];
		PlanesY = new CubePlane[PlaneCountY];
		
		for (int i = 0; i < cubePlane.Length; i += 1)
		{
			CubePlane plane = (CubePlane)cubePlane[i];
			allPlanes[i] = plane;
			if (plane.X > 0) PlanesX[plane.X - 1] = plane;
			if (plane.Y > 0) PlanesY[plane.Y - 1] = plane;
		}
	}

	public void GetBlocks ()
	{
		Component[] cubeBlock = GetComponentsInChildren(typeof(CubeBlock), true);
		blocks = new CubeBlock[cubeBlock.Length];
		for (int i = 0; i < cubeBlock.Length; i += 1)
		{
			blocks[i] = (CubeBlock)cubeBlock[i];
		}
		
		blockCount = blocks.Length;
	}
	
	public CellMarker GetNeighbour (int pX, int pY)
	{
		// Clamps both coordinates to 1..Size, so a neighbour outside the grid returns the edge
		// cell; with Size 4, pX 0 and pY 5 give cell (1,4), index 3.
		return topCells
			[
				(Mathf.Clamp(pX, 1, PlaneCountX) - 1)
				* PlaneCountX
				+ (Mathf.Clamp(pY, 1, PlaneCountY) - 1)
			];
	}

	public void UpdatePlanes ()
	{
		for (int i = 0; i < allPlanes.Length; i++)
		{
			allPlanes[i].FindBlocks();
		}
	}
	
	public void UpdateBlocks_Top ()
	{
		if (log)
		{
			Debug.Log("CubetasticCube.UpdateBlocks_Top()");
		}
		
		StartCoroutine(_UpdateBlocks_Top());
	}
	
	/// <summary>
	/// Maps blocks with Height 1 or less. A side counts as the top when its offset point, moved to
	/// world space, lies above y 0, and that side's item is reactivated.
	/// </summary>
	IEnumerator _UpdateBlocks_Top ()
	{
		for (int i = 0; i < blocks.Length; i += 1)
		{
			if (blocks[i].Height <= 1)
			{
				TopBlocks[(blocks[i].X - 1) * PlaneCountX + (blocks[i].Y - 1)] = blocks[i];
				
				foreach (CubeBlockSide side in blocks[i].BlockSides)
				{
					if (blocks[i].transform.TransformPoint(CubeBlock.SideOffsets[(int)side.side]).y > 0)
					{
						TopBlockSides[(blocks[i].X - 1) * PlaneCountX + (blocks[i].Y - 1)] = side;
						
						side.itemIsActive = true;
					}
				}
				
				// Yields only inside the top-block branch, spreading the work over frames.
				if (i%PlaneCountHeight < 1) yield return null;
			}
		}
	}
	
	public void StartBlocks ()
	{
		if (log)
		{
			Debug.Log("CubetasticCube.StartBlocks()");
		}
		
		StartCoroutine(_StartBlocks());
	}
	
	/// <summary>
	/// Maps the bottom layer (Height equals Size) and the top layer (Height 1) in a single pass.
	/// </summary>
	IEnumerator _StartBlocks ()
	{
		for (int i = 0; i < blocks.Length; i += 1)
		{
			if (blocks[i].Height == PlaneCountHeight)
			{
				DownBlocks[(blocks[i].X - 1) * PlaneCountX + (blocks[i].Y - 1)] = blocks[i];
				
				foreach (CubeBlockSide side in blocks[i].BlockSides)
				{
					// Bottom faces are the ones whose world offset point lies below
					// -PlaneCountHeight.
					if (blocks[i].transform.TransformPoint(CubeBlock.SideOffsets[(int)side.side]).y < -PlaneCountHeight)
					{
						DownBlockSides[(blocks[i].X - 1) * PlaneCountX + (blocks[i].Y - 1)] = side;
					}
				}
			}
			else if (blocks[i].Height == 1)
			{
				TopBlocks[(blocks[i].X - 1) * PlaneCountX + (blocks[i].Y - 1)] = blocks[i];
				
				foreach (CubeBlockSide side in blocks[i].BlockSides)
				{
					if (blocks[i].transform.TransformPoint(CubeBlock.SideOffsets[(int)side.side]).y > 0)
					{
						TopBlockSides[(blocks[i].X - 1) * PlaneCountX + (blocks[i].Y - 1)] = side;
					}
				}
			}
			
			// Yields one frame whenever i is a multiple of PlaneCountHeight; with Size 3 that is
			// at i 0, 3, 6 and so on.
			if (i%PlaneCountHeight < 1) yield return null;
		}
	}
	
	[HideInInspector]
	public bool InScriptedRotation;
	
	CubePlane plane;
	/// <summary>
	/// Waits until the camera is fully visible, no tutorial is showing and the player is grounded,
	/// then replays planeRotationSequence as pairs of plane index and direction.
	/// </summary>
	public IEnumerator DoPlaneRotation_Visible ()
	{
		while (!CameraControl.FullyVisible
		|| DeviceSpecificHUD.isShowingTutorial
		|| !ActorPlayer.isOnGround) yield return null;
		
		// Only whole pairs are used, so a trailing odd entry is ignored; length 5 gives 2
		// rotations.
		int rotations = Mathf.FloorToInt(planeRotationSequence.Length / 2);
		
		InScriptedRotation = true;
		
		yield return new WaitForSeconds(0.5f);
		
		IsInStartRotation = true;
		
		for (int i = 0; i < rotations; i++)
		{
			// A direction value above 1 is only a half-second pause with no rotation.
			if (planeRotationSequence[i * 2 + 1] > 1)
			{
				yield return new WaitForSeconds(0.5f);
			}
			else
			{
				yield return new WaitForSeconds(0.25f);
				
				int p = planeRotationSequence[i * 2];
				// Indices below PlaneCountX select PlanesX and the rest select PlanesY; with Size
				// 3, index 4 picks PlanesY[1].
				plane = (p < PlaneCountX) ? PlanesX[p] : PlanesY[p - PlaneCountX];
				
				// Direction values below 1 step RotationID up by one; other values step it down.
				plane.RotationID += ((planeRotationSequence[i * 2 + 1] < 1) ? 1 : -1);
				
				CameraControl.RotationType = plane.Type;
				
				// The camera rotation type follows the plane during the animation and is set back
				// to PlaneHeight once isInRotation clears.
				StartCoroutine(plane.SetRotation_Auto());
				
				while (plane.isInRotation) yield return null;
				
				if (log)
				{
					Debug.Log("DoPlaneRotation() " + plane.name);
				}
				
				CameraControl.RotationType = PlaneType.PlaneHeight;
			}
		}
		
		// The rotations moved blocks, so the top mapping is rebuilt.
		UpdateBlocks_Top();
		yield return new WaitForSeconds(0.5f);
		InScriptedRotation = false;
		
		IsInStartRotation = false;
	}
	
	/// <summary>
	/// Uses the same sequence as the visible variant but skips the grounded check and the pauses;
	/// every pair rotates immediately, including pairs with direction values above 1.
	/// </summary>
	public IEnumerator DoPlaneRotation_Auto ()
	{
		while (!CameraControl.FullyVisible || DeviceSpecificHUD.isShowingTutorial) yield return null;
		
		IsInStartRotation = true;
		
		int rotations = Mathf.FloorToInt(planeRotationSequence.Length / 2);

		for (int i = 0; i < rotations; i++)
		{
			int p = planeRotationSequence[i * 2];
			plane = (p < PlaneCountX) ? PlanesX[p] : PlanesY[p - PlaneCountX];
			
			plane.RotationID += ((planeRotationSequence[i * 2 + 1] < 1) ? 1 : -1);
			plane.SetRotation_Immediate();
		}
		
		UpdateBlocks_Top();
		
		IsInStartRotation = false;
	}
	
	int currentColor;
	int allColors;
	float[] pulseOffset;
	
	public IEnumerator PulseColors ()
	{
		if (log)
		{
			Debug.Log("Cube.PulseColors()");
		}
		
		// Starts at index 1; index 0 is only updated under the switch condition below.
		currentColor = 1;
		allColors = BlockMaterials.Length;
		pulseOffset = new float[allColors];
		
		for (int i = 0; i < allColors; i++)
		{
			// Even materials get +1 and odd ones -1, so neighbouring colors pulse in opposite
			// phase.
			pulseOffset[i] = ((i%2) < 1) ? 1 : -1;
		}
		
		// write default colors
		for (int i = 0; i < allColors; i++)
		{
			BlockMaterials[i].color = BlockMaterials_ColorPulse[i];
		}
		
		while (true)
		{
			// One material is updated per frame, in turn. (PulseValue*offset+1)/2 maps -1..1 to
			// 0..1, so a PulseValue of 1 gives 1 for even materials and 0 for odd ones.
			BlockMaterials[currentColor].color = MathS.ColorLerp(BlockMaterials_ColorPulse[currentColor], BlockMaterials_ColorBase[currentColor], (Game.PulseValue * pulseOffset[currentColor] + 1) / 2);
			
			currentColor++;
			currentColor %= allColors;
			
			// While switches exist and fewer than all but one are active, index 0 is skipped after
			// wrapping; with 3 switches and 1 active, 1 < 2, so it jumps to 1.
			if (Goal.SwitchCount > 0 && Goal.SwitchesActive < Goal.SwitchCount - 1 && currentColor < 1)
			{
				currentColor = 1;
			}
			
			if (k_UseFadingBackgroundColor)
			{
				// The hue advances 0.01 per second and wraps at 1, completing a full cycle in 100
				// seconds.
				currentBackgroundColorHue += Time.deltaTime * 0.01f;
				currentBackgroundColorHue %= 1;
				
				background.color = MenuTools.HSBToColor(currentBackgroundColorHue, 0.5f, 1f);
			}
			
			yield return null;
		}
	}
}
