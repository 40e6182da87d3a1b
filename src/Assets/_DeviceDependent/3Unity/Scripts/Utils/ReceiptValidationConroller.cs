/*
 * Runs receipt validation against the inspector-assigned AppInfo as the object wakes, then loads
 * scene index 1.
 */
using UnityEngine;

[AddComponentMenu("Devices/Utils/ReceiptValidationConroller")]
public class ReceiptValidationConroller : MonoBehaviour
{
	public AppInfo AppInfo;

	void Awake()
	{
		ReceiptValidation.Perform(AppInfo);
		Application.LoadLevel(1);
	}
}
