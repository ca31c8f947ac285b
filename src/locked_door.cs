/*
 * Controls a hinged door. A locked door starts with rigidbody constraints, and once locked becomes
 * false it is freed one time with a wide swing and a new texture. A locked door that has settled
 * near its starting yaw gets a stiff spring and 90-degree limits on the side chosen by min_max.
 */
using UnityEngine;

public class locked_door : MonoBehaviour {

	public Texture[] images;

	public bool locked;
	private bool swich;
	private Rigidbody rb;
	private HingeJoint hj;
	private bool up_d;
	private Renderer ren;
	public  int untouch;
	private int start_y;
	public  bool min_max;


	// Use this for initialization
	void Start () 
	{
		swich = false;

		rb = GetComponent<Rigidbody>();
		hj = GetComponent<HingeJoint>();

		// Starts locked only if the rigidbody has any constraint set.
		if(rb.constraints == RigidbodyConstraints.None) {
			locked = false;
		}
		else {
			locked = true;
		}

		ren = transform.GetChild(0).gameObject.GetComponent<Renderer>();
		start_y = (int)transform.eulerAngles.y;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Swich makes the unlock setup run only once, on the first frame locked is false.
		if(!locked && !swich) {

			swich = true;
			rb.constraints = RigidbodyConstraints.None;

			JointSpring temo = hj.spring;
			JointLimits limit = hj.limits;
			temo.spring = 900f;
			limit.min = -135f;
			limit.max = 135f;

			hj.limits = limit;

			hj.spring = temo;

			transform.GetChild(0).gameObject.GetComponent<Renderer>().material.mainTexture = images[1];
		}
		if(locked) {
			// Untouch counts only frames where the condition fails. Once it passes 10 and the yaw
			// is within 3 degrees of start_y, the limits and spring are applied again on every
			// frame that holds. Start_y is truncated to whole degrees.
			if(untouch > 10 && Mathf.Abs(G.AngleBetween(transform.eulerAngles.y, start_y)) < 3f) {
				hj.useLimits = true;
				JointSpring temp = hj.spring;
				temp.spring      = 10000f;
				JointLimits limit = hj.limits;

				if(min_max) {
					limit.min = 0f;
					limit.max = 90f;
				}
				else {
					limit.min = -90f;
					limit.max = 0f;
				}

				hj.limits = limit;
				hj.spring = temp;
			}
			else {
				untouch++;
			}
		}
	}
}
