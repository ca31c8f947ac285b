/*
 * Serves as the shared component for guns, helmets, body armor and mods (selected by type). While
 * unequipped, it shows a camera-facing icon and can be picked up by a click or a tap near it when
 * the player is within range. The equip methods parent it onto a body or hand and pass any
 * replaced piece to G.center.store. Guns fire through on_firing, which spawns bullet copies and
 * lets FireSub copy the gun's damage and mod flags onto each one.
 */
using UnityEngine;
using UnityEngine.UI;

public class ITEM : MonoBehaviour {

	public GameObject bullet;

	public int storecost;

	public int type; // 0 = gun, 1 = helmet, 2 = armor, 3 = item

	public int fire_type; // 0 = normal, 1 = shotgun
	public int clip = 1;
	public float particle_time; // time before particle despawns

	public float damage;
	public float bamage;
	public int fire_rate;
	public bool pistol_rifle;

	public int armor;
	public int max_armor;

	public bool equipped;

	public GameObject icon;
	public Image image;
	public AudioSource aud;

	public bool bounce;
	public bool chain;
	public bool explode;
	public bool magnet;
	public bool irratic;
	public int[] helmmod;
	public int[] armormod;


	public string discription; // what armor/gun/items actually do

	private ITEM temp;

	void Awake() {
		// These sizes replace whatever values were serialized for the two arrays.
		helmmod = new int[2];
		armormod = new int[3];
	}
	void Start() {
        if(bullet == null) {
            bullet = (GameObject)Resources.Load("items/bullet");
        }

		// Only guns get a configured AudioSource, and on_firing relies on it.
		if(type == 0) {
			aud = GetComponent<AudioSource>();
			if(aud == null) {
				aud = gameObject.AddComponent<AudioSource>();
			}
			aud.playOnAwake = false;
			aud.volume 		= 3f;
			aud.spatialBlend = 1f;
			aud.minDistance = 40f;
			aud.maxDistance = 200f;
		}
		SetDiscription();
	}

	bool m_to;
	Vector3 posm;
	void Update() 
	{
		if(!equipped)
		{
			if(icon == null)
			{
				// Clones the scene object named ICON. Its ICON component holds this item in inst
				// and removes the icon once the item is gone.
				icon = Instantiate(GameObject.Find("ICON"));
				ICON ic_on       = icon.AddComponent<ICON>();
				ic_on.inst       = gameObject;
                icon.transform.SetParent(transform);
                icon.transform.localScale = new Vector3(18f, 18f, 18f);
            }
			else
			{
                icon.transform.localRotation = Quaternion.identity;
                // Faces the icon along the camera-to-item direction and then sets it 15 units back
                // toward the camera.
                icon.transform.rotation = Quaternion.LookRotation((transform.position - G.cam.transform.position).normalized);
				icon.transform.localPosition = Vector3.zero;
				icon.transform.position = transform.position + icon.transform.forward * -15f;

				m_to = false;

				for (int i = 0; i < Input.touchCount; i++) 
				{
					posm = Input.touches[i].position;

	                // Only touches that begin this frame within 35 pixels of the item's screen
	                // position count.
	                if(Input.touches[i].phase == TouchPhase.Began) 
					{
						Vector2 vec = (Vector2)posm - (Vector2)G.cam.WorldToScreenPoint(transform.position);
		                if(Mathf.Abs(vec.magnitude) < 35) 
						{
							m_to = true;
						}
					}
				}


				if(Input.GetMouseButtonDown(0) || m_to) 
				{
					// Both mouse clicks and taps need the player within 30 units.
					if(Mathf.Abs((G.pl.transform.position - transform.position).magnitude) < 30f) 
					{
		                // A mouse click must land within 35 pixels too, while a qualifying tap
		                // already passed that test.
		                if(Mathf.Abs(((Vector2)(Input.mousePosition - G.cam.WorldToScreenPoint(transform.position))).magnitude) < 35 || m_to) 
						{
							// Equip_store decides whether the item was taken; only then is it
							// marked equipped and its UI removed. Gear worn at once is taken too, but
							// has moved onto the body, so its number is taken first.
							int number = CurrentSceneState.ItemNumber(transform.position);
							bool stored = G.center.Equip_store(gameObject, type);
							//adding items 
							if((stored || equipped) && CurrentSceneState.IsCurrentItem(number)) 
							{
								print(number+" ADDED");
								G.pickedUp.Add(number);
							}
							if(stored) 
							{
								equipped = true;
								Destroy(icon);
								icon = null;
								Destroy(image);
								image = null;
								G.sounds.Play_clip(0);
	                		    // Types 9 and 10 are removed from the scene as soon as they are
	                		    // stored.
	                		    if(type == 10 || type == 9) {
	                		        Destroy(gameObject);
	                		    }
							}
		                }
					}
				}
			}
		} else if(icon != null) {
			Destroy(icon);
        }
	}

	public void on_firing(Vector3 direction, Collider madeby) {

		// Flattens aiming to the horizontal plane, and every bullet starts 2 direction lengths
		// from the gun on the side opposite to direction.
		direction = new Vector3(direction.x, 0f, direction.z);

		aud.Play();

		if(fire_type == 0) {
			GameObject temp      = Instantiate(bullet);
			temp.SetActive(true);
			temp.transform.position = transform.position - direction * 2f; 
			FireSub(direction, madeby, temp);
		}
		if(fire_type == 1) {
			// The shotgun spreads seven pellets. Each adds x and z offsets in [-0.1, 0.1] to the
			// direction, which is not renormalized afterwards. fire_type 2 applies the same jitter
			// to a single bullet. Other fire_type values only play the sound.
			for(int i = 0; i < 7; i++) {
				GameObject temp      = Instantiate(bullet);
				temp.SetActive(true);
				temp.transform.position = transform.position - direction * 2f;

				FireSub(direction + new Vector3(-0.1f + Random.value * 0.2f, 0f, -0.1f + Random.value * 0.2f), madeby, temp);
			}
		}
		if(fire_type == 2) {
			
			GameObject temp      = Instantiate(bullet);
			temp.SetActive(true);
			temp.transform.position = transform.position - direction * 2f; 
			FireSub(direction + new Vector3(-0.1f + Random.value * 0.2f, 0f, -0.1f + Random.value * 0.2f), madeby, temp);
		}
	}

	void FireSub(Vector3 direction, Collider madeby, GameObject temp) {
		bullet b_script    = temp.GetComponent<bullet>();
        if(b_script != null)
        {
            // Only non-pistol_rifle guns set degradation. Float damage is truncated to int. A
            // bullet object without a bullet component gets none of these values.
            b_script.degradation = !pistol_rifle;
            b_script.damage    = (int)damage;
            b_script.direction = direction;
            b_script.madeby    = madeby;
            b_script.particle_time = particle_time;

            b_script.bounce = bounce;
            b_script.irratic = irratic;
            b_script.explode = explode;
            b_script.magnet  = magnet;
            b_script.chain   = chain;
        }
	}

	public void EquipHelmet(GameObject ent, button_slot slot = null) {
		// Requires child 0 of ent to contain Chest/Head. A player swap clears the slot's item,
		// attaches this helmet, and then hands the old one to G.center.store as type 1. The return
		// value is ignored. An enemy's helmet is simply replaced.
		Transform head = ent.transform.GetChild(0).Find("Chest").Find("Head"); //find "head" and set this item as the child
		player script = ent.GetComponent<player>();
		bool playerbool = false;
		bool enemybool  = false;
		if(script != null) {
			playerbool = true;
		}
		Enemy enemy = ent.GetComponent<Enemy>();
		if(enemy != null) {
			enemybool = true;
		}

		if(head != null) {
			if(playerbool) {
				if(script.helmet != null) {
					if(slot != null) {
						slot.item_obj = null;
					}
					// store old helmet
					temp = script.helmet;
					// replace helmet
					script.helmet = this;
					// move helmet
					HelmetSub(head);

					if(G.center.store(temp.gameObject, 1)) {
                    }
				}
				else {
					script.helmet = this;
					HelmetSub(head);
				}
			}
			if(enemybool) {

				enemy.helmet = this;
				HelmetSub(head);
			}

		}
	}
	void HelmetSub(Transform head) {
		transform.SetParent(head);
		// Sets a fixed pose on the head, layer 0, and marks the item equipped so Update removes
		// its icon.
		transform.localPosition = new Vector3(1.13f, 0f, 0f);
		transform.localEulerAngles = new Vector3(0f, 0f, 90f);
		transform.localScale    = new Vector3(1f, 1f, 1f);
		equipped = true;
		gameObject.layer = 0;
	}

	public void EquipArmor(GameObject ent, button_slot slot = null) {
		Transform chest = ent.transform.GetChild(0).Find("Chest"); //find "chest" and set this item as the child
		player script = ent.GetComponent<player>();
		bool playerbool = false;
		bool enemybool  = false;
		if(script != null) {
			playerbool = true;
		}
		Enemy enemy = ent.GetComponent<Enemy>();
		if(enemy != null) {
			enemybool = true;
		}

		if(chest != null) {
			if(playerbool) {
				if(script.armor != null) {
					if(slot != null) {
						slot.item_obj = null;
					}

					// Same swap as the helmet, but on Chest, stored as type 2.
					temp = script.armor;
					script.armor = this;
					ArmorSub(chest);

                    if(G.center.store(temp.gameObject, 2)) {

                    }
				}
				else {
					script.armor = this;
					ArmorSub(chest);
				}
			}
			if(enemybool) {
				enemy.armor = this;
				ArmorSub(chest);
			}
    	}
	}
	void ArmorSub(Transform chest) {
		this.transform.SetParent(chest);
		this.transform.localPosition = new Vector3(-3.16f, 0f, 0.24f);
		transform.localEulerAngles = new Vector3(0f, 0f, 90f);
		this.transform.localScale    = new Vector3(1f, 1f, 1f);
		equipped = true;
		gameObject.layer = 0;
	}

	public void EquipThisPlayer(button_slot slot = null)
	{
		if(G.pl.gun != null)
		{
			if(slot != null) {
				slot.item_obj = null;
			}
			// Keeps the old gun so it can be stored as type 0 after this gun takes the hand.
			GameObject temp = G.pl.gun.gameObject;
			EquipPlayerSub();
			equipped = true;
			if(G.center.store(temp, 0)) {

			}
		}
		else
		{
			EquipPlayerSub();
			equipped = true;
		}
	}

	void EquipPlayerSub() {
		G.pl.gun = this;
		gameObject.layer = 0;
		transform.SetParent(G.pl.right_hand);
		transform.localPosition = new Vector3(0f, 0f, 0f);
		transform.localEulerAngles = new Vector3(0, 0, 0);
		transform.localScale    = Vector3.one;
		
		// Guns other than pistol_rifle swap the zeroed pose for a fixed offset and tilt in the
		// hand.
		if(!pistol_rifle)
		{
			transform.localPosition = new Vector3(-0.77f, 0.27f, -0.15f);
			transform.localEulerAngles = new Vector3(356.2f, 12.3f, 16.55f);
		}
	}

	public void Unequip_Player() {
		// Acts on the player's current gun, not on this item. It drops the gun 5 below the
		// player's origin and leaves G.pl.gun pointing at it.
		G.pl.gun.equipped = false;
		G.pl.gun.transform.SetParent(null);
		G.pl.gun.transform.position = new Vector3(G.pl.transform.position.x, -5, G.pl.transform.position.z);
		G.pl.gun.transform.rotation = Quaternion.Euler(284f, 335f, 349f);

	}

	void SetDiscription() 
	{
		if(type == 0)
		{
			// Rounds per second is 48 / fire_rate, truncated to one decimal. For fire_rate 7,
			// 6.857 becomes 6.8. For fire_rate 16, it is 3.
			float fr = (int)(1f / (fire_rate / 48f) * 10f) / 10f;
			discription = "Damage:" + damage + " Rounds per second:" + fr;
		}
		if(type == 1)
		{
			discription = name + " helmet Armor:" + armor; 
		}
		if(type == 2)
		{
			discription = name + " Chest Armor:" + armor; 
		}
		if(type == 3)
		{
			// For mods, fire_type selects which of eight mod descriptions applies. Other values
			// leave the description unchanged.
			switch(fire_type) 
			{
				case 0:
					discription = "Gun mod: Magnetizes bullets to enemies.";
					break;
				case 1:
					discription = "Gun mod: Causes bullets to bounce off walls.";
					break;
				case 2:
					discription = "Irratic mod.";
					break;
				case 3:
					discription = "Gun mod: Chains bullet to up to five other enemies.";
					break;
				case 4:
					discription = "Gun mod: Bullets explode on impact.";
					break;
				
				case 5:
					discription = "Armor mod: Enables the player to move faster.";
					break;
				case 6:
					discription = "Armor mod: Player's health regenerates faster";
					break;
				case 7:
					discription = "Armor mod: Repairs armor over time.";
					break;
			}

		}
	}
}
