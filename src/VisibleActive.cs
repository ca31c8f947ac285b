/*
 * Tracks whether a camera renders this object, using Unity's visibility callbacks.
 */
using UnityEngine;

public class VisibleActive : MonoBehaviour {

	public bool visible;	//	visible

	void OnBecameVisible() {
		visible = true;
	}

	void OnBecameInvisible() {
		visible = false;
	}
}
