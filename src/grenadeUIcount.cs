using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The grenade count label is rewritten every frame.
/// </summary>
public class grenadeUIcount : MonoBehaviour {

    public Text count;
	// Update is called once per frame
	void Update () {
        count.text = "" + G.pl.grenadecount;
		
	}
}
