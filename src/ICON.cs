using UnityEngine;


public class ICON : MonoBehaviour {
	public GameObject inst;
	
	// Update is called once per frame
	void Update () {
		// Removes the icon once the object it marks is gone.
		if(inst == null)
		{
			Destroy(gameObject);
		}
	}
}
