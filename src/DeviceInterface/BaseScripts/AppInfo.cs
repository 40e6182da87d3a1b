using System;
using UnityEngine;

[AddComponentMenu("Devices/App Info")]
public class AppInfo : MonoBehaviour
{
	// Version Info
	public bool			_isBetaVersion;			// Set if this is a beta-version
	
	// Bundle Info
	public string		Title;					// The bundle name
	public string		BundleID;				// The bundle identifier
	public string		BundleVersion;			// The bundle version		
	public string		_AffiliateID;			// ID to identify affiliate purchases
												// and/or version (iPhone, iPad, ...)
	
	// Device Info
	public bool			_StartInFullscreen;		// Whether the app starts in fulscreen or windowed mode
	
	// Computer Generated Code (See README.txt)
/*AUTOGEN_H_CUT_HERE*/
	public int			_BuildAppVersion;		// The app version integer
/*BUILD_INFO*/

	// Information Accessors
	public static string AffiliateID { get{ return App.Current.AppInfo._AffiliateID; } }
	/// <summary>
	/// Assigned during App startup from IsReleaseBuild().
	/// </summary>
	public static bool isReleaseBuild;
	
	public static int AppVersion { get{ return App.Current.AppInfo._BuildAppVersion; } }
	public static bool AppIsBetaVersion { get{ return App.Current.AppInfo._isBetaVersion; } }
	private static string _AppVersionString = string.Empty;
	public static string AppVersionString
	{
		get
		{
			// Release builds return without caching, so BundleVersion is read on every call.
			// Clear() resets the cache.
			if( _AppVersionString == string.Empty )
			{
				if( isReleaseBuild ) return "v" + App.Current.AppInfo.BundleVersion;
                else _AppVersionString = ( AppIsBetaVersion ? "b" : "v" ) + GetAppVersionString( AppVersion );
			}
			return _AppVersionString;
		}
	}

	/// <summary>
	/// The result has at least four digits. For example, 10203 becomes "1.0203", then "1.02.03".
	/// </summary>
	public static string GetAppVersionString( int v ) { return v.ToString("0000#").Insert(1,".").Insert(4,"."); }
	
	public static bool StartInFullscreen = false;
	
	// Methods
	public void Clear()
	{
		_AppVersionString = string.Empty;
	}
}
