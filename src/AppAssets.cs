/*
 * Holds the prefabs, materials, textures, GUI styles, fonts and sounds assigned in the Inspector,
 * and exposes them through static accessors that read the Active instance. App._Initialize sets
 * Active before calling Initialize. Initialize runs a coroutine on App.Current that can first
 * assign level textures to materials one per frame. It can also wait for Game.Ready, load a level
 * additively and wait for TutorialLoadingDone. Last, it builds the Tutorials table, keyed by each
 * texture's name.
 */
using System;
using System.Collections;
using UnityEngine;

/// Provide asset instances or asset IDs for the current device.
[AddComponentMenu("Devices/App Assets")]
public class AppAssets : MonoBehaviour
{
	/// <summary>
	/// Set by App._Initialize; every static accessor below dereferences it, so reading them before
	/// then throws.
	/// </summary>
	public static AppAssets Active = null;
	
	public GameObject			GameController;
	public GameObject			MenuController;
	public GameObject			LogoScreen;
	public GameObject			Player;
	public Texture2D[]			_Tutorials;
	public bool					loadTutorialsAsync;
	public int					loadTutorialsAsyncFromLevelID;
	/// <summary>
	/// _Initialize only polls this and never sets it, so the async branch waits until other code
	/// sets it true.
	/// </summary>
	public static bool			TutorialLoadingDone;
	/// <summary>
	/// Stays null until _LoadTutorials starts, and is then filled one entry per frame, so readers
	/// can see a partly filled table.
	/// </summary>
	public static Hashtable		Tutorials;
	
	public bool 				ProcessCustomAssetsOnLoad;
	public Material[]			LevelMaterials;
	public Texture[]			LevelTextures;
	public Material[]			Cube_CellMats;

	public Texture				LevelTextures_Colors;
	public Texture[]			LevelTextures_ColorBlind;

	// Style Assets
	public GUISkin				_Skin;
	public GUIStyle[]			_UIStyles;
	public GUIStyle[]			_DeviceStyles;
	public Texture2D[]			_Textures;
	public Texture2D[]			_DeviceTextures;
	public Texture2D[]			_ChallangeTextures;
	public Font[]				_Fonts;
	
	// Sound Assets
	public AudioClip[]			_Sounds;
	
	public void Initialize()
	{
		// Runs on App.Current rather than on this component, so App.Set must have run first.
		App.Current.StartCoroutine( _Initialize() );
	}
	
	IEnumerator _Initialize()
	{
		// Load Custom Game Assets?
		if( ProcessCustomAssetsOnLoad )
			App.Current.StartCoroutine( _ApplyLevelTextures() );
				
		// Load Game Tutorials
		if( loadTutorialsAsync )
		{
			while( !Game.Ready )
				yield return null;
			
			Application.LoadLevelAdditiveAsync( loadTutorialsAsyncFromLevelID );
		
			while( !TutorialLoadingDone )
				yield return null;
		}
		// Starts only after the optional async wait has finished.
		App.Current.StartCoroutine( _LoadTutorials() );
	}
	
	IEnumerator _ApplyLevelTextures()
	{
		// Indexes LevelTextures with the same i, so LevelTextures needs at least as many entries
		// as LevelMaterials.
		int count = LevelMaterials.Length;
		for( int i = 0 ; i < count ; i++ )
		{
			LevelMaterials[ i ].mainTexture = LevelTextures[ i ];
			yield return null;
		}
	}
	
	IEnumerator _LoadTutorials()
	{
		Debug.Log("AppAssets.LoadTutorials()");
		Tutorials = new Hashtable( _Tutorials.Length );
		
		string id = string.Empty;
		foreach( Texture2D tex in _Tutorials )
		{
			// Empty slots in the array are skipped.
			if( tex == null ) continue;
			
			// For example, "jump@2x" and "jump#old" both become "jump"; "@" is checked first, so
			// "a#b@c" becomes "a#b".
			if(tex.name.Contains("@")) // Cut off everything starting with and including "@"
				id = tex.name.Remove( tex.name.IndexOf("@") );
			else if( tex.name.Contains("#") ) // Cut off everything starting with and including "#" (for legacy support)
				id = tex.name.Remove( tex.name.IndexOf("#") );
			else
				id = tex.name;
			
			// Hashtable.Add throws on a duplicate key, so "jump@1" and "jump@2" would stop the
			// coroutine at the second one.
			Tutorials.Add(id, tex);
			yield return null;
		}
	}
	
	// Conveniece Functions
	public static GUISkin				Skin		{ get{ return Active._Skin; } }
	public static GUIStyle[]			UIStyles	    { get{ return Active._UIStyles; } }
	public static GUIStyle[]			DeviceStyles    { get{ return Active._DeviceStyles; } }
	public static Texture2D[]			Textures        { get{ return Active._Textures; } }
	public static Texture2D[]			DeviceTextures  { get{ return Active._DeviceTextures; } }
	public static Texture2D[]			ChallangeTextures   { get{ return Active._ChallangeTextures; } }
	public static Font[]				Fonts		{ get{ return Active._Fonts; } }
	
	public static AudioClip[]			Sounds		{ get{ return Active._Sounds; } }
	public static void PlaySound( Sound snd )
	{
        // The Sound value is cast to an index into Sounds, so the enum order must match the array
        // order.
        CameraControl.Audio.PlayOneShot( Sounds[ (int)snd ] );
	}
	public static void PlaySound( Sound snd, float vol )
	{
        CameraControl.Audio.PlayOneShot(Sounds[(int)snd], vol); 
	}
}
