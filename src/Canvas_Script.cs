/*
 * Handles menu and death-screen buttons and keeps the canvas rect sized to the orthographic
 * camera.
 */
using UnityEngine;
using UnityEngine.UI;

public class Canvas_Script : MonoBehaviour {

	public Sprite circle_icon;
	public GameObject Dead_Panel;
	public GameObject Health_Bar;
	public GameObject Button;
	public GameObject Button_fire;
	public GameObject Start_Menu;
	public GameObject Dh1;
	public GameObject Dh2;
	public GameObject repairall;
	public GameObject grenade;
	public GameObject Menu_Button;
	public GameObject New_Save_Panel;
	public GameObject Load_Panel;
	public GameObject Options;
	public GameObject Minimap;
	public GameObject OptionsPanel;
	public UILineInfo li;
	public RectTransform rect;
	Vector2 SCRE = new Vector2(990f,459f);
	Vector2 CAN = new Vector2(1022f, 472f);

	// Update is called once per frame
	void Update () {
		
		// CAN/SCRE scales width by 1022/990. A 990×450 view gives 1022, and each pixel of height
		// under 450 adds 2: at height 440 the width is 1042.
		Vector2 mult = new Vector2(CAN.x/SCRE.x, CAN.y/SCRE.y);
		float height_shortfall = 450f - G.ortho_cam.pixelRect.size.y;
		rect.sizeDelta = new Vector2(G.ortho_cam.pixelRect.size.x * mult.x +
		                             height_shortfall * 2f,
			                         CAN.y);
	}

	public void Respawn(int type){
		if(type == 0){
			// Paid respawn costs 400 scraps; with fewer, nothing happens and the death panel
			// stays.
			if(G.pl.scraps >= 400)
			{
				G.pl.scraps -= 400;
				G.pl.dead = false;
				G.pl.health = 200f;
				G.pl.gameObject.GetComponent<Collider>().enabled = true;
				Dead_Panel.SetActive(false);
				Minimap.SetActive(true);
			}
		}

		if(type == 1){
			GameObject ss = GameObject.Find("Start_Stairs");
			// The free respawn puts the player 13 units to the left of Start_Stairs at height 6.5,
			// with 200 health.
			G.pl.transform.position = ss.transform.position - ss.transform.right*13f;
			G.pl.transform.position = new Vector3(G.pl.transform.position.x, 6.5f,G.pl.transform.position.z);
			G.pl.dead = false;
			G.pl.health = 200f;
			G.pl.gameObject.GetComponent<Collider>().enabled = true;
			Dead_Panel.SetActive(false);
			Minimap.SetActive(true);
		}

	}

	public void Exit(){
		Application.Quit();
		print("EXIT");
	}

	public void Load_Game(){
		Start_Menu.SetActive (false);
		Load_Panel.SetActive (true);
	}

	public void New_game(){
		Start_Menu.SetActive (false);
		New_Save_Panel.SetActive (true);
	}

	public void GeneratedRoom(){
		G.pl.gameObject.SetActive(true);
		Health_Bar.SetActive(true);
		Options.SetActive(true);
		repairall.SetActive(true);
		grenade.SetActive(true);
		// The on-screen move and fire buttons are shown only on mobile.
		if(Application.isMobilePlatform){
			Button.SetActive(true);
			Button_fire.SetActive(true);
		}
		Start_Menu.SetActive(false);
		Menu_Button.SetActive(true);
		Minimap.SetActive(true);
		Destroy(Dh1);
		Destroy(Dh2);
		G.mapscript.exiting = true;
		Loading_Bar.me.SetActive(true);
	}

	/// <summary>
	/// Writes fixed positions through G.c_script rather than this instance.
	/// </summary>
	public void ResetTogglePositions(){
		G.c_script.Button.transform.localPosition = new Vector3(-337f,-131f,-65f);
		G.c_script.Button_fire.transform.localPosition = new Vector3(343f,-139f,-65f);
	}
}
