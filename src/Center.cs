/*
 * Runs the inventory screen. It builds a grid of bag slots from a template, shows the player's
 * equipped gun, helmet and armor in three panels, and spends scraps on repairs. Each Update puts
 * the hovered item into the shared G.highlighted_button, copies meshes into the panels when
 * equipment changes and records their instance IDs. LateUpdate then lays out those panels and
 * skips any whose ID holds the -13 empty marker. Items enter the bag through the store overloads,
 * which parent them at sibling index 2 of a slot, where button_slot and the hover check look for
 * them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems; 
public class Center : MonoBehaviour {
	// Use this for initialization
	public int slots_x=5; 
	public int slots_y=8; 
	public GameObject menu_panel;
	public GameObject Gunpanel; 
	public GameObject Armorpanel;

	public GameObject Helmetpanel;
	public GameObject Gear; 
	public GameObject GearParent; 
	public GameObject MENU;
	public GameObject STOREPANEL; 
	public Button RepairAll; 
	public Button Salvage; 
	public Mesh mesh1; 
	Text Gun_text; 
	Text Armor_text; 
	Text Helmet_text; 
	int GunID;
	int ArmorID;
	int HelmetID;
	/// <summary>
	/// Template slot; Start hides it, and Resize_Bag clones it and activates each clone.
	/// </summary>
	public GameObject slott;
	/// <summary>
	/// Bag slots in row-major order, top row first and left to right; store fills the lowest free
	/// index.
	/// </summary>
	public List<button_slot > slots; 
	public int xxx; 
	public int yyy; 
	public int zzz; 

	public bool salvage_gun=false; 

	public bool first_mod=false; 
	public Sprite heart; 
	public Sprite armor; 
	public Sprite speed;
	public GameObject[] storedeactivates; 
	/// <summary>
	/// Remembers which axis last caused a shrink in SetInventoryScaling; only that axis is tested
	/// when growing back.
	/// </summary>
	bool xory=true; 
	public RectTransform ScalerParent; //Parent to scale down 
	public RectTransform ScalerBorders; //For finding the mins
	public RectTransform Edge;  //To scale down
	void Start () {
		slots= new List<button_slot>(); 
		slott.SetActive (false); 
		// The list has to exist before Resize_Bag walks and clears it.
		Resize_Bag(); 
		Gun_text= GameObject.Find("GunPanelText").GetComponent<Text>(); 
		Armor_text= GameObject.Find("ChestPanelText").GetComponent<Text>(); 
		Helmet_text= GameObject.Find("HelmetPanelText").GetComponent<Text>(); 
		MENU.SetActive (false); 
		// Deactivating this object stops its Update and LateUpdate until it is shown again, so
		// repair, scaling and panel refresh run only while it is active.
		gameObject.SetActive (false); 
	}
	/// <summary>
	/// Nudges ScalerParent's scale by 1% per frame so the lower-right world corner of ScalerBorders
	/// settles near Edge. All four tests use corners read before any change, so a shrink and a grow
	/// can both apply in one frame: if that corner's x is within 2 units of Edge and xory is true,
	/// dividing and then multiplying by 1.01 leaves the scale as it was.
	/// </summary>
	private void SetInventoryScaling(){
		Vector3[] corners= new Vector3[4]; 
		ScalerBorders.GetWorldCorners (corners);
		/*
		corners[0] is the bottom left corner
		corners[1] is the upper left corner
		corners[2] is the upper right corner
		corners[3] is the lower right corner*/
		if (corners [3].x - 2 < Edge.position.x) {
			ScalerParent.localScale = ScalerParent.localScale / 1.01f; 
			xory = true; 
		}
		// The y test runs after the x test, so when both fire the scale drops twice, about 2%, and
		// xory ends false.
		if (corners [3].y - 2 < Edge.position.y) {
			ScalerParent.localScale = ScalerParent.localScale / 1.01f; 
			xory = false; 
		}
		if (xory) {
			if (corners [3].x + 2 > Edge.position.x) {
				ScalerParent.localScale = ScalerParent.localScale * 1.01f; 
			}
		}
		if (!xory) {
			if (corners [3].y + 2 > Edge.position.y) {
				ScalerParent.localScale = ScalerParent.localScale * 1.01f; 
			}
		}
		
	}
	/// <summary>
	/// Runs after Update has swapped meshes and set the IDs, so the panels are laid out with this
	/// frame's meshes.
	/// </summary>
	void LateUpdate(){
		if (MENU.activeSelf) {
			if (G.highlighted_button != null) {
				int rep = G.highlighted_button.max_armor - G.highlighted_button.armor; 
				if (G.highlighted_button.type == 0) {
					float f1 = G.highlighted_button.damage; 
					if (G.highlighted_button.fire_type == 1) {
						f1 = G.highlighted_button.damage * 7; 
					}

				}
			}
			// Update stores -13 right after setting sharedMesh to null, so this test avoids
			// reading the bounds of a null mesh.
			if (GunID != -13) {
				Gunpanel.transform.localScale=Vector3.one*8; 
				Bounds mb= Gunpanel.GetComponent<MeshFilter> ().sharedMesh.bounds; 
				Gunpanel.transform.localPosition = new Vector3(-mb.min.x,0,-7.5f);
				Gunpanel.transform.localRotation = Quaternion.identity;
			}
			if (ArmorID != -13) {
				Armorpanel.transform.localScale = Vector3.one * 8; 
				Bounds mb= Armorpanel.GetComponent<MeshFilter> ().sharedMesh.bounds; 
				Armorpanel.transform.localPosition = new Vector3(-mb.min.x,0,-7.5f);
				Armorpanel.transform.localRotation = Quaternion.identity;
				// The armor model is reset and then turned 180 degrees about Y, so it faces the
				// other way from the gun.
				Armorpanel.transform.localRotation *= Quaternion.AngleAxis (180f, Vector3.up);
			}
			if (HelmetID != -13) {
				Helmetpanel.transform.localScale=Vector3.one*8; 
				Bounds mb= Helmetpanel.GetComponent<MeshFilter> ().sharedMesh.bounds; 
				Helmetpanel.transform.localPosition = new Vector3(-mb.min.x,-25f,-13f);
				Helmetpanel.transform.localRotation = Quaternion.identity;
				// This assignment replaces the identity rotation set just above and leaves the
				// helmet turned 180 degrees about Y.
				Helmetpanel.transform.localEulerAngles=new Vector3(0,180,0);
			}
		}
	}
	public bool REPAIRING=false;//repairing armors 
	/// <summary>
	/// Sets only the flag. While it is set, Update calls RepairArmors every frame, and RepairArmors
	/// clears it once both pieces are finished or missing.
	/// </summary>
	public void SetRepairing(bool rep){
		this.REPAIRING = rep;
		G.pl.SAFETY=true; 
	}
	
	// Update is called once per frame
	void Update () {
		DisplayFireandMovement (); 
		SetInventoryScaling(); 
		if (REPAIRING) {
			RepairArmors (5); 
		}

		// The scrap label is the second child of Gear's parent and is refreshed every frame,
		// whether or not the menu is open.
		Gear.transform.parent.GetChild (1).gameObject.GetComponent<Text> ().text = "" + G.pl.scraps;

		if (MENU.activeSelf) {
			// The highlight is cleared when nothing is selected. For a selected object not tagged
			// UIMAIN, it is kept only if child 2 carries an ITEM, the index where store places
			// items.
			if (EventSystem.current.currentSelectedGameObject == null){
				G.highlighted_button = null;
			} else {
				if (EventSystem.current.currentSelectedGameObject.tag != "UIMAIN") {
					int childcount = EventSystem.current.currentSelectedGameObject.transform.childCount;
					if (childcount > 2) {
						if (EventSystem.current.currentSelectedGameObject.transform.GetChild (2).gameObject.GetComponent<ITEM> () == null) {
							G.highlighted_button = null;
						}
					} else {
						G.highlighted_button = null;
					}
				}
				// UIMAIN panels map by name to the equipped chest or helmet; any other UIMAIN
				// object keeps the previous highlight.
				if (EventSystem.current.currentSelectedGameObject.tag == "UIMAIN") {
					//hovering over values 
					if (EventSystem.current.currentSelectedGameObject.name == "Chest_Panel") {
						G.highlighted_button = G.pl.armor; //display highest armor ARMOR HOVER 
					}
					if (EventSystem.current.currentSelectedGameObject.name == "Helmet_Panel") {
						G.highlighted_button = G.pl.helmet; //display highest armor HELMET HOVER 
					}
				}
			}
			if (G.pl.gun != null) {
				float value = G.pl.gun.damage; 
				// Children 3 to 7 of the gun panel's parent are the five mod icons, in the same
				// order button_slot uses for bag items.
				Gunpanel.transform.parent.GetChild(3).gameObject.SetActive(G.pl.gun.magnet); 
				Gunpanel.transform.parent.GetChild(4).gameObject.SetActive(G.pl.gun.bounce); 
				Gunpanel.transform.parent.GetChild(5).gameObject.SetActive(G.pl.gun.irratic); 
				Gunpanel.transform.parent.GetChild(6).gameObject.SetActive(G.pl.gun.chain); 
				Gunpanel.transform.parent.GetChild(7).gameObject.SetActive(G.pl.gun.explode); 
				// The stat is damage over fire_rate times ten, seven times larger for fire_type 1:
				// damage 2 and fire_rate 4 give 5, or 35 for fire_type 1.
				if (G.pl.gun.fire_type == 1) {
					Gun_text.text =""+(int)((value*7)/(G.pl.gun.fire_rate)*10); 
				} else {
					Gun_text.text =""+(int)((value)/(G.pl.gun.fire_rate)*10); 
				}

				// Mesh and materials are copied only when the equipped object's instance ID
				// differs from the one last copied, so each new piece is copied once.
				if (GunID != G.pl.gun.gameObject.GetInstanceID()) {
					//change skins
					Gunpanel.GetComponent<MeshFilter> ().sharedMesh = G.pl.gun.gameObject.GetComponent<MeshFilter> ().sharedMesh;

					Gunpanel.GetComponent<Renderer> ().materials = G.pl.gun.gameObject.GetComponent<Renderer> ().materials; 
					GunID = G.pl.gun.gameObject.GetInstanceID ();
				}
			} else {
				Gunpanel.GetComponent<MeshFilter> ().sharedMesh = null; 
				GunID = -13; 
				Gun_text.text = "";
			}
			if (G.pl.helmet != null) {
				if (HelmetID != G.pl.helmet.gameObject.GetInstanceID()) {
					//change skins
					Helmetpanel.GetComponent<MeshFilter> ().sharedMesh = G.pl.helmet.gameObject.GetComponent<MeshFilter> ().sharedMesh;
					Helmetpanel.GetComponent<Renderer> ().materials = G.pl.helmet.gameObject.GetComponent<Renderer> ().materials; 
					HelmetID = G.pl.helmet.gameObject.GetInstanceID (); 
				}
				Helmet_text.text =""+G.pl.helmet.armor+"/"+G.pl.helmet.max_armor; 
				//LOOP THROUGH ALL helmet mods 
				if (G.pl.helmet.helmmod != null && G.pl.helmet.helmmod.Length > 1) {
					for (int i = 0; i < 2; i++) {
						Helmetpanel.transform.parent.GetChild (3 + i).gameObject.SetActive (G.pl.helmet.helmmod [i] > 0); 
						if (G.pl.helmet.helmmod [i] == 5) {
							Helmetpanel.transform.parent.GetChild (3 + i).gameObject.GetComponent<Image>().sprite= speed; 
						}
						if (G.pl.helmet.helmmod [i] == 6) {
							Helmetpanel.transform.parent.GetChild (3 + i).gameObject.GetComponent<Image>().sprite= heart; 
						}
						if (G.pl.helmet.helmmod [i] == 7) {
							Helmetpanel.transform.parent.GetChild (3 + i).gameObject.GetComponent<Image>().sprite= armor; 
						}
					}
				}
			} else {
				Helmetpanel.GetComponent<MeshFilter> ().sharedMesh = null; 
				HelmetID = -13; 
				Helmet_text.text = ""; 
				for (int i = 0; i < 2; i++) {
					Helmetpanel.transform.parent.GetChild (3 + i).gameObject.SetActive (false); 
				}
			}
			if (G.pl.armor != null) {
				if (ArmorID != G.pl.armor.gameObject.GetInstanceID()) {
					Armorpanel.GetComponent<MeshFilter> ().sharedMesh = G.pl.armor.GetComponent<MeshFilter> ().sharedMesh; 
					Armorpanel.GetComponent<Renderer> ().materials = G.pl.armor.gameObject.GetComponent<Renderer> ().materials; 
					ArmorID = G.pl.armor.gameObject.GetInstanceID (); 
				}
				Armor_text.text =""+G.pl.armor.armor+"/"+G.pl.armor.max_armor; 
				// Armor uses the same scheme with three icons and needs at least three entries.
				if (G.pl.armor.armormod != null && G.pl.armor.armormod.Length > 2) {
					for (int i = 0; i < 3; i++) {
						Armorpanel.transform.parent.GetChild (3 + i).gameObject.SetActive (G.pl.armor.armormod [i] > 0); 
						if (G.pl.armor.armormod [i] == 5) {
							Armorpanel.transform.parent.GetChild (3 + i).gameObject.GetComponent<Image>().sprite= speed; 
						}
						if (G.pl.armor.armormod [i] == 6) {
							Armorpanel.transform.parent.GetChild (3 + i).gameObject.GetComponent<Image>().sprite= heart; 
						}
						if (G.pl.armor.armormod [i] == 7) {
							Armorpanel.transform.parent.GetChild (3 + i).gameObject.GetComponent<Image>().sprite= armor; 
						}
					}
				}
			} else {
				Armorpanel.GetComponent<MeshFilter> ().sharedMesh = null; 
				ArmorID = -13; 
				Armor_text.text = ""; 
				for (int i = 0; i < 3; i++) {
					Armorpanel.transform.parent.GetChild (3 + i).gameObject.SetActive (false); 
				}
			}
		} else {
			// Outside the menu, RepairAll is tinted by whether the scraps can cover the summed
			// missing points. For example, 30/50 armor and 10/20 helmet give 30, and with 25
			// scraps the button gets the darker, fainter colour.
			int rep = 0; 
			if (G.pl.armor != null) {
				rep += G.pl.armor.max_armor - G.pl.armor.armor; 
			}
			if (G.pl.helmet != null) {
				rep += G.pl.helmet.max_armor - G.pl.helmet.armor; 
			}
			if (G.pl.scraps >= rep) {
				ColorBlock cb = RepairAll.colors; 
				cb.normalColor = new Color (.5f,.5f,.5f, 0.5f); 
				RepairAll.colors = cb; 
			} else {
				ColorBlock cb = RepairAll.colors; 
				cb.normalColor = new Color (.1f,.1f,.1f, 0.1f); 
				RepairAll.colors = cb; 
			}
		}
	}


	/// <summary>
	/// The rate argument is overwritten: repair runs at 100 points a second, so at 60 fps each
	/// piece gains about 1.66, which RepairButton cuts to 1; while time runs, a step is never
	/// below 1. A missing piece counts as done.
	/// </summary>
	public void RepairArmors(float rate){
		//repair Player 
		rate = Time.deltaTime > 0f ? Mathf.Max(1f, Time.deltaTime * 100) : 0f; 
		// With no armor, the armor half counts as finished, so repair can stop on the helmet
		// alone.
		bool is_done=G.pl.armor == null; 
		float account_for = 0; 
		if (G.pl.armor != null) {
			// The armor step is the smaller of its missing points and rate. When less than rate is
			// missing, this is the last step and the piece counts as done.
			if (G.pl.armor.max_armor - G.pl.armor.armor < rate) {
				account_for += G.pl.armor.max_armor - G.pl.armor.armor; 
				is_done = true; 
			} else {
				account_for += rate; 
			}
		}
		if (G.pl.scraps >= account_for) {
			// RepairButton acts on G.highlighted_button, so the target is set first. This
			// overrides any hover highlight while repairing, and a null armor makes RepairButton
			// do nothing.
			G.highlighted_button = G.pl.armor;
			RepairButton (account_for); 
		}
		account_for = 0;
		if (G.pl.helmet != null) {
			if (G.pl.helmet.max_armor - G.pl.helmet.armor < rate) {
				account_for += G.pl.helmet.max_armor - G.pl.helmet.armor; 
				// Repair stops only in a tick where the armor is done and the helmet also finishes
				// or is missing.
				if (is_done) {
					REPAIRING = false; 
				}
			} else {
				account_for += rate; 
			}
		} else if (is_done) {
			REPAIRING = false; 
		}
		if (G.pl.scraps >= account_for) {
			G.highlighted_button = G.pl.helmet;
			RepairButton (account_for); 
		}
	}
	/// <summary>
	/// Truncates val to whole points, so 1.66 repairs 1. Only types 1 and 2, the helmet and armor
	/// types in Equip_store, are repaired. There is no cap here; callers pass at most the missing
	/// amount. Nothing changes when scraps are short.
	/// </summary>
	public void RepairButton(float val){
		int rate = (int) val; 
		if (G.highlighted_button != null) {
			if (G.highlighted_button.type == 1 || G.highlighted_button.type == 2) {
				if (G.pl.scraps >= rate) {
					G.highlighted_button.armor += rate; 
					G.pl.scraps -= rate; 
				}
			}
		}
	}
	/// <summary>
	/// Rebuilds the grid from scratch. Old slot objects are destroyed, along with any item parented
	/// under them, before slots_x by slots_y clones are added row by row.
	/// </summary>
	public void Resize_Bag(){
		List<button_slot > store = slots; 
		for (int i = 0; i < slots.Count; i++) {
			Destroy (slots [i].gameObject); 
		}
		slots.Clear (); 
		MENU.GetComponent<RectTransform>().sizeDelta=new Vector2(slots_x*72,slots_y*72); 
		//add new ones 
		for (int j = 0; j < slots_y; j++) {
			for (int i = 0; i < slots_x; i++) {
				GameObject temp = Instantiate (slott);
				temp.transform.SetParent (MENU.transform); 

				temp.transform.localScale = new Vector3 (1, 1,1); 
				temp.SetActive (true); 
				temp.transform.localRotation = Quaternion.identity; 

				button_slot script1= temp.GetComponent<button_slot>(); 
				slots.Add (script1); 
				RectTransform rec=slots[slots.Count-1].gameObject.GetComponent<RectTransform>(); 
				// Slots sit 70 apart and are centred: with 5 columns x runs from -140 to 140, and
				// with 8 rows y runs from 245 on the top row to -245 on the bottom row.
				rec.localPosition = new Vector3(i*70-(slots_x*35)+35,(slots_y-1)*35-j*70,0); 
				rec.localRotation = Quaternion.identity;
			}
		}
	}

	/// <summary>
	/// Toggles the bag; the map object is shown exactly when the bag is hidden. While
	/// UseofInven.active is set, the bag cannot be closed, and it opens only once UseofInven.step
	/// is 0 or more. Time scale and G.pl.SAFETY are set on every call, even when nothing toggles.
	/// </summary>
	public void Open_close_menu(){
		Time.timeScale = 1; 
		if (MENU.activeSelf) {
			if (!UseofInven.active) {
				MENU.SetActive(false); 
				G.mapscript.gameObject.SetActive (true); 
			}

		} else 
		{
			if ((UseofInven.active && UseofInven.step >= 0)||!UseofInven.active) {
				MENU.SetActive(true); 
				G.mapscript.gameObject.SetActive (false); 
			}

		}
		G.pl.SAFETY = true; 
	}
	public void DisplayFireandMovement(){
		
		if (MENU.activeSelf) {
			G.c_script.Button.SetActive(false); 
			G.c_script.Button_fire.SetActive(false); 
		} else {
			G.c_script.Button.SetActive(true); 
			G.c_script.Button_fire.SetActive(true); 
		}
		
	}
	/// <summary>
	/// Routes an item by type. Types 0, 1 and 2 are equipped directly when that slot on the player
	/// is empty and are otherwise bagged; 3 always goes to the bag and sets first_mod; 9 adds
	/// storecost to scraps; 10 adds a grenade. Returns true for 9, 10 and a successful bag store,
	/// and false for a direct equip, a full bag or any other type.
	/// </summary>
	public bool Equip_store(GameObject item ,int type){
		bool value=false; 
		if (type == 0) {
			//WEAPON
			if (G.pl.gun == null) {
				item.GetComponent<ITEM> ().EquipThisPlayer (null);
			} else {
				value = store (item, type); 
			}
		}
		if (type == 1) {
			//HELMET 
			if (G.pl.helmet == null) {
				item.GetComponent<ITEM> ().EquipHelmet(G.player, null);
			} else {
				value = store (item, type); 
			}
		}
		if (type == 2) {
			//ARMOR 
			if (G.pl.armor == null) {
				item.GetComponent<ITEM> ().EquipArmor(G.player, null);
			} else {
				value = store (item, type); 
			}
		}
		if (type == 3) {
			value = store (item, type); 
			first_mod = true; 
		}
		if (type == 9) {
			G.pl.scraps += item.GetComponent<ITEM> ().storecost; 
			return true; 
		}
		if (type == 10) {
			G.pl.grenadecount++; 
			return true; 
		}
		return value; 
	}
	//store item in the first free slot 
	public bool store(GameObject item,int type){
		bool valuereturn=false; 
		for (int i = 0; i < slots.Count; i++) {
			if (slots[i].item_obj == null) {
				slots[i].item_obj = item; 
				slots[i].name = item.name; 
				item.transform.SetParent (slots[i].transform); 
				// Index 2 is where button_slot and the hover check in Update look for the item,
				// after the two text children.
				item.transform.SetSiblingIndex (2); 
				item.transform.localScale = new Vector3(1,1,1); 
				slots[i].type =type; 
				// Setting i to the count ends the loop after the first empty slot.
				i = slots.Count;
				valuereturn=true; 
			} 
		}
		return valuereturn; 
	}
	//equip item here 
	public void store(GameObject item, int type, int slot){
		if (slots[slot].item_obj == null) {
			slots[slot].item_obj = item; 
			slots[slot].name = item.name; 
			item.transform.SetParent (slots[slot].transform); 
			item.transform.SetSiblingIndex (2); 
			item.transform.localScale = new Vector3(1,1,1); 
			slots[slot].type =type; 
		} else {
			store (item, type); //make automatic same type 
		}
	}
	/// <summary>
	/// Places the item without checking whether the slot already holds one.
	/// </summary>
	public void store(GameObject item, int type,button_slot slot){
		slot.item_obj = item; 
		slot.name = item.name; 
		item.transform.SetParent (slot.transform); 
		item.transform.SetSiblingIndex (2); 
		item.transform.localScale = new Vector3(1,1,1); 
		slot.type =type; 
	}
}
