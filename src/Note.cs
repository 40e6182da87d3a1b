/*
 * Holds free text; AddLine appends a line plus a newline.
 */
using UnityEngine;

[AddComponentMenu("Miscellaneous/Note")]
public class Note : MonoBehaviour {
	
	public string text = string.Empty;

	public void AddLine(string line) {
		text = text + line + "\n";
	}

}
