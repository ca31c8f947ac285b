/*
 * Refreshes one bag slot every frame from the item parented at its child index 2. It fills the
 * name and stat labels, the store cost and the mod icons, and puts the item into
 * G.highlighted_button while the slot is selected. Child 0 is the name label, 1 the stat label, 2
 * the item, 3 to 7 the gun mod icons and 8 to 10 the helmet and armor mod icons. Without an item
 * the icons sit one index lower, so the empty branch hides 2 to 9. Clearing item_obj there lets
 * Center.store treat the slot as free.
 */
using UnityEngine;
using UnityEngine.UI; 
using UnityEngine.EventSystems;
public class button_slot : MonoBehaviour {
	// Use this for initialization
	public GameObject item_obj;
	/// <summary>
	/// Written by Center.store; a value of 2 turns the shown item 180 degrees about Y.
	/// </summary>
	public int type=0; 
	public Text mytext; 
	public Text name_text;
	public Text store_cost; 
	/// <summary>
	/// The labels are found by index, so the slot must keep the name label first and the stat label
	/// second.
	/// </summary>
	void Start () {
		name_text = transform.GetChild (0).GetComponent<Text> ();
		mytext = transform.GetChild (1).GetComponent<Text> ();
	}
	
	// Update is called once per frame
	void Update () {
		if (store_cost != null) {
			// Cleared each frame so a cost does not linger after the item leaves.
			store_cost.text = ""; 
		}
		int children  = this.transform.childCount; 
		ITEM cur_item= null; 
		if (item_obj != null) {
			cur_item = item_obj.GetComponent<ITEM> (); 
		}
		// GetChild(2) is read unconditionally, so a slot needs at least three children.
		ITEM child_item = transform.GetChild (2).GetComponent<ITEM> (); 
		// The slot is drawn as filled only when item_obj and the object at index 2 both carry an
		// ITEM; otherwise it is drawn as empty.
		if (children>1 && cur_item!=null && child_item  != null){
			if (store_cost != null) {
				if (cur_item.storecost != 0) {
					store_cost.text = "ŝ" + cur_item.storecost; 
				} else 
				{
					store_cost.text = ""; 
				}
			}

			mytext.GetComponent<Text>().text = ""; 
			float value = cur_item.damage; 
		
			//SHOW GUN MODS 
			if (cur_item.type==0){
				this.gameObject.transform.GetChild (3).gameObject.SetActive (cur_item.magnet);
				this.gameObject.transform.GetChild (4).gameObject.SetActive (cur_item.bounce);
				this.gameObject.transform.GetChild (5).gameObject.SetActive (cur_item.irratic);
				this.gameObject.transform.GetChild (6).gameObject.SetActive (cur_item.chain);
				this.gameObject.transform.GetChild (7).gameObject.SetActive (cur_item.explode);
			}else {
				for (int i = 0; i < 5; i++) {
						this.gameObject.transform.GetChild (3+i).gameObject.SetActive(false); 
				}
			}
			//SHOW ARMOR MODS
			for (int i = 0; i < 3; i++) {
				this.gameObject.transform.GetChild (8+i).gameObject.SetActive(false); 
			}

			if (cur_item.type == 1 && cur_item.helmmod != null && cur_item.helmmod.Length > 1) {
				for (int i = 0; i < 2; i++) {
					if (cur_item.helmmod [i] != 0) {
						this.gameObject.transform.GetChild (8 + i).gameObject.SetActive (true);
						if (cur_item.helmmod [i] == 5) {
							this.gameObject.transform.GetChild (8 + i).gameObject.GetComponent<Image>().sprite= G.center.speed; 
						}
						if (cur_item.helmmod [i] == 6) {
							this.gameObject.transform.GetChild (8 + i).gameObject.GetComponent<Image>().sprite= G.center.heart; 
						}
						if (cur_item.helmmod [i] == 7) {
							this.gameObject.transform.GetChild (8 + i).gameObject.GetComponent<Image>().sprite= G.center.armor; 
						}
					} 
				}
			
			}

			if (cur_item.type == 2 && cur_item.armormod != null && cur_item.armormod.Length > 2) {
				for (int i = 0; i < 3; i++) {
					if (cur_item.armormod [i] != 0) {
						this.gameObject.transform.GetChild (8 + i).gameObject.SetActive (true);
						if (cur_item.armormod [i] == 5) {
							this.gameObject.transform.GetChild (8 + i).gameObject.GetComponent<Image>().sprite= G.center.speed; 
						}
						if (cur_item.armormod [i] == 6) {
							this.gameObject.transform.GetChild (8 + i).gameObject.GetComponent<Image>().sprite= G.center.heart; 
						}
						if (cur_item.armormod [i] == 7) {
							this.gameObject.transform.GetChild (8 + i).gameObject.GetComponent<Image>().sprite= G.center.armor; 
						}
					} 
				}
			}
			// The item's parent is this slot, so this matches while the slot is the selected UI
			// object.
			if (cur_item.gameObject.transform.parent.gameObject == EventSystem.current.currentSelectedGameObject) {
				G.highlighted_button = cur_item; 
			}
			//NO LIGHTS ON ITEMS
			if (item_obj.layer != 8) {
				item_obj.layer = 8;  
			}

			//MAKE CHILD VISIBLE 
			item_obj = transform.GetChild (2).gameObject; 
			item_obj.transform.localRotation = Quaternion.identity;
			if (type == 2) {
				// World rotation is multiplied after the local reset, turning armor slots 180
				// degrees about Y.
				item_obj.transform.rotation *= Quaternion.AngleAxis (180f, Vector3.up);
			}
			Bounds mb = item_obj.GetComponent<MeshFilter> ().mesh.bounds; 
			// Shifting by the mesh's minimum x, at the fourfold scale below, puts the left edge of
			// the model on the slot origin.
			item_obj.transform.localPosition = new Vector3(-mb.min.x*4f,0,-5f);
			item_obj.transform.localScale = Vector3.one*4f; 
			name = item_obj.name; 
			name_text.color = new Color (1, 1, 1, 1); 
			name_text.text = name; 
			//update text
			if (cur_item.max_armor != 0) {
				mytext.text =""+cur_item.armor+"/"+cur_item.max_armor; 
			}
			if (cur_item.damage != 0) {
				if (cur_item.fire_type == 1) {
					// Burst guns count seven hits per shot. For damage 2 and fire_rate 4 this
					// gives 35, and 25 is added, so the label reads "60".
					mytext.text =""+((int)((value*7)/(cur_item.fire_rate)*10)+25); 
				} else {
					mytext.text =""+(int)((value)/(cur_item.fire_rate)*10); 
				}
			}

		} else {
			name_text.color = new Color (1, 1, 1, .25f); 
			name_text.text = "Empty"; //set empty 
			mytext.GetComponent<Text>().text = ""; 
			item_obj = null; 
			for (int i = 0; i < 5; i++) {
				this.gameObject.transform.GetChild (2+i).gameObject.SetActive(false); 
			}
			for (int i = 0; i < 3; i++) {
				this.gameObject.transform.GetChild (7+i).gameObject.SetActive(false); 
			}
		}
	}
}
