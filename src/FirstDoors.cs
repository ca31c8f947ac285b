using UnityEngine;

public class FirstDoors : MonoBehaviour {

	public Rigidbody rb;	//	rb
	public int type;	//	type
	public Enemy tokill;	//	tokill
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

		//	type = 0 gun type, 1 enemy to kill, 2 use id different use

		if (G.pl.gun == null)
			rb.constraints = RigidbodyConstraints.FreezeRotationY;
		else
			rb.constraints = RigidbodyConstraints.None;


		if (type == 1) {
			if (tokill && tokill.health > 0)
				rb.constraints = RigidbodyConstraints.FreezeRotationY;
			else
				rb.constraints = RigidbodyConstraints.None;
		}

		if (type == 2) {
			if (UseofInven.active)
				rb.constraints = RigidbodyConstraints.FreezeRotationY;
			else
				rb.constraints = RigidbodyConstraints.None;
		}
	}
}
