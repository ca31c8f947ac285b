/*
 * Defines an empty MonoBehaviour whose Update does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class icon_trans : MonoBehaviour {

	void Update () {
	
	}
}
