using UnityEngine;

[AddComponentMenu("Devices/Utils/ReceiptValidationConroller")]
public class ReceiptValidationConroller : MonoBehaviour
{
	public AppInfo AppInfo;

	void Awake()
	{
		Application.LoadLevel(1);
	}
}
