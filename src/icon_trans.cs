using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

/// <summary>
/// This component has no behaviour of its own.
/// </summary>
public class icon_trans : MonoBehaviour {

	void Update () {
	
	}
}
