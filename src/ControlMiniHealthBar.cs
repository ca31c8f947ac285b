using UnityEngine;

public class ControlMiniHealthBar : MonoBehaviour {
	// Update is called once per frame
	void Update () {
		
		// Reset every frame so the bar keeps a fixed spot and tilt.
		transform.localPosition = new Vector3 (0, 7.75f, 0); 
		transform.eulerAngles = new Vector3 (119, 0, 0); 
	}
}
