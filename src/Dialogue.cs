/*
 * Shows tutorial hints, each appended to a shared Text once when its game condition is first met;
 * per-hint flags stop repeats. Text longer than 50 characters is trimmed word by word. After a
 * one-second wait, TextAccept(bool) removes a word in each short window of a 0.3 s cycle, and
 * restarts the wait when a word ends a sentence.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class Dialogue : MonoBehaviour {

	public static Text text;
	bool first_gun = false;
	bool armors_picked = false;
	bool inven = false;
	bool repaired = false;
	bool salvage_gun = false;
	bool first_mod = false;
	public float timer;

	void Awake () {
		// Static, so TextAccept and other objects share this first child's Text.
		text = transform.GetChild(0).gameObject.GetComponent<Text>();
	}

	void Start(){
		// Starting at -1 makes the first pause two seconds if the text is long from the start.
		timer = -1f;
	}

	// Update is called once per frame
	void Update () {
		if(text.text.Length > 50){
			timer += Time.deltaTime;
			// Fires only in the first 0.02 s of each 0.3 s cycle, so at low frame rates a window
			// can pass with no removal.
			if(timer > 1.0f && timer % .3f < .02f){
				if(TextAccept(false)){
					// A word ending in punctuation restarts the one-second pause. Example: from
					// "Go now. Then", "Go " drops without a pause, "now. " then resets the timer.
					timer = 0.0f;
				}
			}
		} else{
			timer = 0.0f;
		}
		if(!first_gun)
		{
			if(G.pl.gun != null)
			{
				first_gun = true;
				text.text = text.text + " You can pick up objects that have a black circle above them. Now go to the dead guards and pick up their armor.";
			}
		}

		if(!armors_picked)
		{
			if(G.pl.armor != null && G.pl.helmet != null){
				armors_picked = true;
				text.text = text.text + " Armor will reduce the amount of damage you take. Now press the inventory button.";
			}
		}

		if(!inven)
		{
			// Waits for the armor hint and an open menu panel.
			if(armors_picked && G.center.menu_panel.activeSelf){
				inven = true;
				text.text = text.text + " Through your inventory you can equip, repair, and salvage items to get parts. The gear above the equipped items represents your salvage, salvage is used to repair items. Tap on your helmet the tap the repair button.";
			}
		}

		// Requires the inventory hint first; with no helmet worn, it waits.
		if(inven && !repaired)
		{
			if(G.pl.helmet != null && G.pl.helmet.armor == G.pl.helmet.max_armor){
				repaired = true;
				text.text = text.text + " Maxarmor determines how much damage will be reduced by percentage 100 max armor is 100% damage reduction. Armor is is displayed 'currentarmor/maxarmor'.";
			}
		}

		if(!salvage_gun)
		{
			if(G.center.salvage_gun){
				salvage_gun = true;
				text.text = text.text + " When salvaging a gun there is a chance you will get a mod back. Chances get better the higher the damage rate. Mods can be equipped to your current weapon to add an effect. Once a mod is used it is permenantly attached to that weapon";
			}
		}

		if(!first_mod)
		{
			if(G.center.first_mod){
				first_mod = true;
				text.text = text.text + " You got your first mod! If you equip the mod it will be applied to your currently equipped weapon. Mods may be your only chance to get though all 50 levels and escape";
			}
		}
	}

	public void TextAccept(){
		if(text.text.Length > 0){
			int endofsentence = 0;
			for(int i = 0; i < text.text.Length; i++){
				if(text.text[i] == ' '){
					endofsentence = i;
					// Jumping i past the end stops the loop at the first space.
					i = 999999;
				}
			}
			// Removes through the first space. With no space, or with a leading space,
			// endofsentence stays 0 and only one character goes.
			text.text = text.text.Remove(0,endofsentence+1);
		}
	}

	public bool TextAccept(bool ret){
		print ("second");
		ret = false;
		if(text.text.Length > 0){
			int endofsentence = 0;
			for(int i = 0; i < text.text.Length; i++){
				if(text.text[i] == ' '){
					endofsentence = i;
					i = 999999;
				}
			}
			// The endofsentence > 0 check keeps index -1 from being read when the text starts with
			// a space or has none.
			if(endofsentence > 0 &&
			   (text.text[endofsentence-1] == '.' || 
			   text.text[endofsentence-1] == ',' || 
			   text.text[endofsentence-1] == '?' || 
			   text.text[endofsentence-1] == '!'))
			{
				ret = true;
			}
			text.text = text.text.Remove(0,endofsentence+1);
		}
		return ret;
	}
}
