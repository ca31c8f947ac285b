/*
 * Moves the movement stick's inner knob from the angle and push set by Mobile_Controls. While the
 * options panel is open, lets the last touch drag the button. While the player is in the movement
 * tutorial, it adds up the distance the player travels and ends the tutorial past 50 units.
 */
using UnityEngine;

public class Mobile_Movement_Button : MonoBehaviour {
	public float dir;
	public float speed;
	public Vector2 touchPos;
	public GameObject inner;
	public GameObject learn;

	private RectTransform myTran;
	private Vector3 playerpos;
	private float distancemoved;


	void Start () 
	{
		myTran    = gameObject.GetComponent<RectTransform>();
		// Seeds the last position so the first frame's distance is measured from where the player
		// started.
		playerpos = G.pl.transform.position;
	}

	void Update() 
	{
		if(!G.c_script.OptionsPanel.activeSelf) {
			inner.GetComponent<RectTransform>().sizeDelta = myTran.sizeDelta;
			// Uses cosine for x and sine for y to match the movement angle from Mobile_Controls.
			// It scales the vertical offset the same way as the fire knob.
			inner.transform.localPosition = new Vector3(Mathf.Cos(dir * Mathf.Deg2Rad) * -speed, Mathf.Sin(dir * Mathf.Deg2Rad) * -(speed / Screen.width) * (Screen.height / 2f), 0f);
		}
		else {
			int index = -1;
			for (int i = 0; i < Input.touchCount; i++)
			{
				index = i;
			}
			if(index != -1) {
				Vector3 position;
				Vector2 touchPosition = Input.GetTouch(index).position;
				position = new Vector3(touchPosition.x, touchPosition.y, -65f);
				position = position - new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
				if((position - transform.localPosition).magnitude < 80) {
					transform.localPosition += (position - transform.localPosition) / 20f;
				}
			}
		}

	
		if(G.pl.l2move) {
			if(!learn.activeSelf) {
				learn.SetActive(true);
			}
			distancemoved += Mathf.Abs((playerpos - G.pl.transform.position).magnitude);
			playerpos     = G.pl.transform.position;
			// Past 50 units, plays clip 1 and clears l2move, which hides the hint next frame.
			if(distancemoved > 50) {
				G.sounds.Play_clip(1);
				G.pl.l2move = false;
			}
		}
		else {
			if(learn.activeSelf) {
				learn.SetActive(false);
			}
		}
	}
}
