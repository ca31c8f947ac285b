using UnityEngine;


public class destroyontap : MonoBehaviour {

	// Update is called once per frame
	void Update () {
		if (this.gameObject.activeSelf) {
			if (Input.GetMouseButtonUp (0) ||G.mobile.up) {
				Destroy (this.gameObject); 
			}
			// Moves itself last among its siblings so it draws on top, and is removed on release.
			transform.SetAsLastSibling(); 
		}
	}
}
