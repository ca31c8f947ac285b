using UnityEngine;
/// <summary>
/// The menu's Equip and Salvage buttons. Both act on the selected item, G.highlighted_button. An
/// item sits in the bag when its parent is one of Center's slots, and in a store when its parent
/// is any other button_slot.
/// </summary>
public class EventControl : MonoBehaviour {
	public static bool salvageonce=false;
	// The mods a salvaged gun can give back, by their file under Items/PERKS.
	string[] perks = { "bounce", "chain", "speed", "healthregen", "armorregen", "explosive", "magnetic" };

	/// <summary>
	/// Rated the way Room_Pic.ItemSortSub and Center rate items: a gun by its damage rate (fire_type
	/// 1 counts seven pellets), a helmet or armour by its armour points, one scrap each as repair
	/// charges. Anything else is worth its storecost.
	/// </summary>
	public static int amountfromitem(ITEM item){
		if (item.type == 0) {
			if (item.fire_type == 1) {
				return (int)((item.damage*7)/(item.fire_rate)*10);
			}
			return (int)((item.damage)/(item.fire_rate)*10);
		}
		if (item.type == 1 || item.type == 2) {
			return item.armor;
		}
		return item.storecost;
	}

	public void Equip(){
		ITEM item = G.highlighted_button;
		if (item == null) {
			return;
		}
		button_slot slot = item.transform.parent.GetComponent<button_slot> ();
		if (slot == null) {
			return;
		}
		if (!G.center.slots.Contains (slot)) {
			//BUY FROM THE STORE
			if (G.pl.scraps >= item.storecost && G.center.store (item.gameObject, item.type)) {
				G.pl.scraps -= item.storecost;
				slot.item_obj = null;
			}
			return;
		}
		if (item.type == 0) {
			item.EquipThisPlayer (slot);
		}
		if (item.type == 1) {
			item.EquipHelmet (G.player, slot);
		}
		if (item.type == 2) {
			item.EquipArmor (G.player, slot);
		}
		if (item.type == 3) {
			// Codes 0-4 go onto the worn gun, 5-7 into a free place on the worn armour, then helmet.
			if (item.fire_type < 5) {
				if (G.pl.gun == null) {
					return;
				}
				switch (item.fire_type) {
					case 0:
						G.pl.gun.magnet = true;
						break;
					case 1:
						G.pl.gun.bounce = true;
						break;
					case 2:
						G.pl.gun.irratic = true;
						break;
					case 3:
						G.pl.gun.chain = true;
						break;
					case 4:
						G.pl.gun.explode = true;
						break;
				}
			} else if (!AddMod (G.pl.armor, item.fire_type) && !AddMod (G.pl.helmet, item.fire_type)) {
				return;
			}
			// A used mod is gone for good.
			slot.item_obj = null;
			Destroy (item.gameObject);
		}
	}

	/// <summary>
	/// Puts the mod code in the first free (0) place of the gear's mods. False when no gear is worn
	/// or every place is taken.
	/// </summary>
	bool AddMod(ITEM gear, int code){
		if (gear == null) {
			return false;
		}
		int[] mods = gear.armormod;
		if (gear.type == 1) {
			mods = gear.helmmod;
		}
		for (int i = 0; i < mods.Length; i++) {
			if (mods [i] == 0) {
				mods [i] = code;
				return true;
			}
		}
		return false;
	}

	public void Salvage(){
		ITEM item = G.highlighted_button;
		if (item == null) {
			return;
		}
		button_slot slot = item.transform.parent.GetComponent<button_slot> ();
		if (!G.center.slots.Contains (slot)) {
			return;
		}
		G.pl.scraps += amountfromitem (item);
		salvageonce = true;
		slot.item_obj = null;
		Destroy (item.gameObject);
		if (item.type == 0) {
			G.center.salvage_gun = true;
			// A damage rate (damage / fire_rate) of 10 or more always gives a mod back, 1 one time in ten.
			if (Random.value < item.damage / item.fire_rate / 10f) {
				string file = perks [Mathf.Min((int)(Random.value * perks.Length), perks.Length - 1)];
				GameObject perk = Instantiate ((GameObject)Resources.Load ("Items/PERKS/" + file));
				perk.name = file;
				G.center.Equip_store (perk, 3);
			}
		}
	}
}
