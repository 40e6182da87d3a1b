/*
 * Pulses an object's horizontal scale along a cosine and can spin it about its up axis, keeping
 * its height fixed.
 */
using UnityEngine;

[AddComponentMenu("Cubetastic Level/Dynamic Mesh")]
public class DynamicMesh : MonoBehaviour {

	public float factor = 5.0f;
	public float rotateFactor = 5.0f;

	public float height = 1.0f;
	
	private Vector3 baseScale;
	private float angle;

	public float speed;
	public bool rotate;

	private Transform t;

	public Vector3 rotateAxis;

	void Start () {
		baseScale = transform.localScale;
		t = transform;
	}
	
	private Vector3 scale;
	private float value;
	void Update () {

		angle += Time.deltaTime * speed;
		angle %= Mathf.PI * 2;

		value = Mathf.Cos(angle);
	
		// The cosine spans -1 to 1, so the scale runs from the base up to base times 1 + 2 *
		// factor, which is 11 at factor 5.
		scale = baseScale * (1 + (1 + value) * factor);
		scale.y = height;
		t.localScale = scale;
		
		if (rotate) {
			t.RotateAround(t.up, rotateFactor * Time.deltaTime);	
		}
	}
}
