using UnityEngine;

public class rotating : MonoBehaviour {

	// Update is called once per frame
	void Update () {
		// Rotates 3 degrees per frame, so the speed depends on frame rate.
		transform.rotation *= Quaternion.AngleAxis (3, Vector3.left);

	}
}
