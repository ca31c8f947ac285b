/*
 * When the player stands within 30 units of the second child and clicks or taps within 35 pixels
 * of its screen point, this refills the player's armor and helmet, plays every activate clip in
 * turn, then sets locked to false on each door in to_unlock.
 */
using UnityEngine;

public class Unlocker : MonoBehaviour {
	public GameObject[] to_unlock;
	AudioSource sound;
	public AudioClip[] activate;
	/// <summary>
	/// Stays true from activation until the last clip finishes, blocking new mouse clicks but not
	/// touches.
	/// </summary>
	bool pressed=false;
	int soun;
	
	void Start () {
		sound=GetComponent<AudioSource>();
		soun=0;
	}
	
	Vector3 mouse;
	Vector3 pos;
	Vector3 posm;
	bool m_to=false;
	
	void Update () {
		mouse=Input.mousePosition;
		pos=G.cam.WorldToScreenPoint(new Vector3(transform.GetChild(1).position.x,0f,transform.GetChild(1).position.z));
		// Zeroing z makes the comparison with mouse or touch points a pure screen-pixel distance.
		pos=new Vector3(pos.x,pos.y,0);
		m_to=false;
		for(int to=0;to<Input.touchCount;to++){
			posm=Input.touches[to].position;
			if(Input.touches[to].phase==TouchPhase.Began){
				if(Mathf.Abs((posm-pos).magnitude)<35){
					m_to=true;	
				}
			}
		}
		if((	Input.GetMouseButtonDown(0)  && !pressed) || m_to){
		
		Vector3 pos2;
		pos2=G.pl.transform.position;
		
			Vector3 posss;
			posss=new Vector3(transform.GetChild(1).position.x,0f,transform.GetChild(1).position.z);
			if(Mathf.Abs((pos2-posss).magnitude)<30){
				if(Mathf.Abs((mouse-pos).magnitude)<35 || m_to){
					soun=0;
					sound.clip=activate[0];
					sound.Play();
					pressed=true;		
				
					if(G.pl.armor!=null){
						G.pl.armor.armor=G.pl.armor.max_armor;
					}
					if(G.pl.helmet!=null){
						G.pl.helmet.armor=G.pl.helmet.max_armor;
					}
				}
			}
		}
		
		// With three clips, each finished clip advances soun to 1, then 2, then 3, which fails the
		// length check and unlocks the doors.
		if(pressed && !sound.isPlaying){
			soun++;
			if(soun < activate.Length){
				sound.clip=activate[soun];
				sound.Play();
			}else{
				for(int i=0; i<to_unlock.Length;i++){
					to_unlock[i].GetComponent<locked_door>().locked=false;
				}
				pressed=false;
			}
		}
	}
}
