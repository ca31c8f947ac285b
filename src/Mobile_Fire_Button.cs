/*
 * Moves the fire stick's inner knob along the angle and push set by Mobile_Controls. While the
 * options panel is open, lets the last touch drag the button to a new position. While the player
 * is learning to fire and has a gun, it also shows the tutorial hint.
 */
using UnityEngine;

public class Mobile_Fire_Button : MonoBehaviour {
	public float dir;
	public float speed;
	public Vector2 touchPos;
	public GameObject inner;
	public GameObject learn;
	private RectTransform fireTran;
	private float learnfiretime;

	void Start () 
	{
		fireTran = gameObject.GetComponent<RectTransform>();
	}

	void Update() 
	{
		if(!G.c_script.OptionsPanel.activeSelf) {

			inner.GetComponent<RectTransform>().sizeDelta = fireTran.sizeDelta;
			// The knob uses sine for x and cosine for y, opposite to the movement stick. Its
			// vertical offset is scaled by half the screen height over the width.
			inner.transform.localPosition = new Vector3(Mathf.Sin(dir * Mathf.Deg2Rad) * -speed, Mathf.Cos(dir * Mathf.Deg2Rad) * -(speed / Screen.width) * (Screen.height / 2f), 0f);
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
				// Drags only a touch within 80 units, moving the button a twentieth of the gap per
				// frame, so it eases toward the finger.
				if(Mathf.Abs((position - transform.localPosition).magnitude) < 80f) {
					transform.localPosition += (position - transform.localPosition) / 20f;
				}
			}
		}

		if(G.pl.l2fire && G.pl.gun != null) {
			if(G.pl.firing) {
				learnfiretime += Time.deltaTime;
			}
			// After more than one second of accumulated firing, clears the tutorial flag and plays
			// clip 1.
			if(learnfiretime > 1f) {
				G.pl.l2fire = false;
				G.sounds.Play_clip(1);
			}
			if(!learn.activeSelf) {
				learn.SetActive(true);
			}
		}
		else {
			if(learn.activeSelf) {
				learn.SetActive(false);
			}
		}
	}
}
