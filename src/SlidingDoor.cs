/*
 * Slides the object between its starting position and a point 18 units along its local right axis,
 * each frame covering a thirteenth of the remaining gap. At each end it waits time_closed or
 * time_open seconds before heading back.
 */
using UnityEngine;

public class SlidingDoor : MonoBehaviour {


    private Vector3 start;
    private Vector3 end;
    public float time_closed;
    public float time_open;
    private bool open;
    private float timer;
	void Start () {
        start = transform.position;
        end = transform.position + transform.right * 18f;
	}
	
	// Update is called once per frame
	void Update () {
        if (!open)
        {
            // The 0.2 margin is needed because the easing step shrinks with the gap and never
            // lands exactly; the timer stays at zero while the door moves.
            if (Mathf.Abs((transform.position - start).magnitude) > 0.2f)
            {
                transform.position += (start - transform.position) / 13f;
                timer = 0;
            }
            else
            {
                timer += Time.deltaTime;
                if (timer > time_closed)
                {
                    open = true;
                }
            }
        }
        else
        {
            if (Mathf.Abs((transform.position - end).magnitude) > 0.2f)
            {
                transform.position += (end  - transform.position) / 13f;
                timer = 0;
            }
            else
            {
                timer += Time.deltaTime;
                if (timer > time_open)
                {
                    open = false;
                }
            }
        }
    }
}
