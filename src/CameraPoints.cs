/*
 * Moves the game camera through a scripted intro on a new game, with the UI canvas hidden. Each
 * step eases it toward the next point and rotation. After the last step the camera is freed,
 * newgame is cleared, the object destroys itself, and OnDestroy restores the canvas.
 */
using UnityEngine;

public class CameraPoints : MonoBehaviour {

	public Vector3[] points;
	public Vector3[] rot;
	public int[] time;
	int step = 0;
	public float ttime = 0f;

	void Update(){
		// points, rot and time must be the same length; points[0] and rot[0] must exist when a new
		// game starts.
		if(step < points.Length){
			// Each frame covers 1/130 of the remaining distance and angle, so motion slows near
			// each target.
			G.cam.transform.localPosition = G.cam.transform.localPosition + (points[step] - G.cam.transform.localPosition)/130f;
			float xx = G.AngleBetween(G.cam.transform.localEulerAngles.x, rot[step].x)/130f;
			float yy = G.AngleBetween(G.cam.transform.localEulerAngles.y, rot[step].y)/130f;
			float zz = G.AngleBetween(G.cam.transform.localEulerAngles.z, rot[step].z)/130f;
			G.cam.transform.localEulerAngles = G.cam.transform.localEulerAngles + new Vector3(xx, yy, zz);
			ttime = ttime + Time.deltaTime;
			// Whole seconds spent on a step before moving to the next.
			if(ttime >= time[step]){
				step++;
				ttime = 0f;
			}
		} else{
			G.cam.transform.parent = null;
			G.newgame = false;
			Destroy (this.gameObject);
		}
	}

	void Start(){
		if(G.newgame){
			G.cam.transform.parent = this.transform;
			G.cam.transform.localPosition = points[0];
			G.cam.transform.localEulerAngles = rot[0];
			G.c_script.gameObject.SetActive (false);
		} else{
			// No intro outside a new game: the camera is left where it is.
			Destroy (this.gameObject);
		}
	}

	void OnDestroy(){
		G.c_script.gameObject.SetActive (true);
		G.cam.clearFlags = CameraClearFlags.SolidColor;
	}

}
