using UnityEngine;

public class FirstLevelInvinsable : MonoBehaviour {

	private player pl;	//	pl
	
	// Update is called once per frame
	void Update () {

		if (pl == null) {

			GameObject com = GameObject.Find("mini");
			if (com != null)
				pl = com.GetComponent<player>();

		} else {

			// Health is reset to 200 every frame once the object named mini is found.
			pl.health = 200;
		}
	}
}
