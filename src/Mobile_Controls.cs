/*
 * Turns screen touches into the state of two virtual sticks. The movement and fire buttons receive
 * a direction and a fixed push, while the moving, firing, holding and up flags summarize the
 * current frame. All flags are cleared each frame before the touches are read.
 */
using UnityEngine;

public class Mobile_Controls : MonoBehaviour {

	public  Mobile_Movement_Button mob;
	public  Mobile_Fire_Button mof;
	
	//move
	public  float angle;
	public  bool moving;
	
	//fire
	public  float f_ang;
	public  bool firing;

	public  bool down;
	public  bool holding;
	public  bool up;
	private Vector2 pos;
	private Vector2 lastpos;
    private int counter = 5;

    void Start()
    {
        // Keeps touches from also producing mouse clicks, which ITEM reads separately.
        Input.simulateMouseWithTouches = false;
        f_ang = -13f;
    }

    void Update () 
	{
        // Counter starts at 5, so the first six Update calls are skipped.
        if(counter < 0) {

			moving  = false;
			firing  = false;
			down    = false;
			holding = false;
			up      = false;

			for (int i = 0; i < Input.touchCount; i++) {
				// Shifts touch coordinates so the screen center is the origin, to compare them
				// with the buttons' local positions.
				pos = Input.touches[i].position + new Vector2(-Screen.width / 2f, -Screen.height / 2f);
				if(Input.touches[i].phase == TouchPhase.Began || Input.touches[i].phase == TouchPhase.Moved || Input.touches[i].phase == TouchPhase.Stationary) {
					Vector2 diff = pos - (Vector2)mob.transform.localPosition;
					if(Mathf.Abs(diff.magnitude) < 300f) {
						// Measures the angle from the touch toward the button, with x as the Atan2
						// reference axis. The fire stick below swaps the axes and adds 15 degrees.
						angle = Mathf.Atan2(mob.transform.localPosition.y - pos.y, mob.transform.localPosition.x - pos.x) * Mathf.Rad2Deg;
						mob.dir   = angle;
                        mob.speed = 26f;
    					moving = true;
                    }
        
                    diff = pos - (Vector2)mof.transform.localPosition;
                    if(Mathf.Abs(diff.magnitude) < 300f) {
                        f_ang = Mathf.Atan2(mof.transform.localPosition.x - pos.x, mof.transform.localPosition.y - pos.y) * Mathf.Rad2Deg;
                        f_ang += 15;
                        mof.dir   = f_ang;
                        mof.speed = 26f;
                        firing = true;
                    }
                    // Holding is set by any active touch, even one far from both buttons.
                    holding = true;
                }
                if(Input.touches[i].phase == TouchPhase.Ended) {
                    up = true;
                }
			}
		}
		else {
			counter--;
		}
	}
}
