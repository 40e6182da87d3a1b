/*
 * Holds serializable default UI strings; k_MSG_Website receives the site name as {0} through
 * string.Format in App._VisitWebsite.
 */
using System;
using UnityEngine;

[Serializable]
public class BaseLocalisation
{
	public string k_BTN_Challenge_Start			= "tap to start challenge";
	public string k_BTN_Tutorial_Continue		= "tap here to continue";
	public string k_MSG_FirstLaunch 			= "welcome to cubetastic! thanks for purchasing the app.\ntap 'play' to start! Follow us on Tiwtter or like us on Facebook to stay up to date!";
	public string k_MSG_Website					= "quit the app and goto {0}?";
}
