/*
 * An inspector component with no behaviour of its own that holds the two ads bar layout constants,
 * both set to zero.
 */
using UnityEngine;

[AddComponentMenu("Devices/Utils/Ads Controller")]
public class AdsController : MonoBehaviour
{
	public const float AdsBarFactor = 0;
	public const float AdsBarOffset = 0;
}
