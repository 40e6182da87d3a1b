/*
 * Holds the data for one face of a block: its direction, color, item and renderers. Setting
 * itemIsActive also toggles the item's hover satellite when that exists and is enabled, and
 * setting visible switches the face renderer.
 */
using UnityEngine;


[System.Serializable]
public class CubeBlockSide
{
	public CubeBlockSide ( BlockSide s )
	{
		side = s;
	}
	
	public bool _itemIsActive = true;
	public ItemType activeItemType { get { return (!itemIsActive) ? ItemType.none : itemType; } }
	[HideInInspector]
	public bool itemIsActive
	{
		set
		{
			_itemIsActive = value;
			if (itemType != ItemType.none && itemObject._hoverSatellite && itemObject.isEnabled)
			{
				itemObject._hoverSatellite.active = _itemIsActive;
			}
		}
		get { return _itemIsActive; }
	}
	public Item itemObject;
	
	public Vector3 Orientation
	{
		get { return CubeBlock.SideOffsets[(int)side]; }
	}
	
	public Vector3 CurrentOrientation
	{
		// Rotates the face's local offset by the block's world rotation and snaps it to integers,
		// giving the direction the face points now.
		get { return Vector.MakeInt(blockT.rotation * CubeBlock.SideOffsets[(int)side]); }
	}
	
	public BlockSide side;
	public int colorID;
	public ItemType itemType;
	
	public Renderer particle;
	public Renderer renderer;
	
	private bool _visible = true;
	public bool visible
	{
		set
		{
			_visible = value;
			renderer.enabled = _visible;
		}
	}
	
	[HideInInspector]
	public CubeBlock block;
	[HideInInspector]
	public Transform blockT;
}
