/*
 * Fills a scroll list with one button per save folder under Level_Info, cloned from a template,
 * and handles each button's load, delete and reset actions. Each button is named after its folder,
 * and the handlers use that name as G.PlayerFile.
 */
using UnityEngine;
using System.IO;
using UnityEngine.UI;

public class Populate_Load : MonoBehaviour {

	public GameObject clone_button;	//	clone_button
	private string toDelete;
	// Use this for initialization
	void Start () {

		Check_Load_Files();
	}

	public void Check_Load_Files() {
		
		// Earlier clones are removed first so that a refresh does not duplicate entries; only the
		// template and Panel stay.
		for (int i = 0; i < clone_button.transform.parent.childCount; i++)
			if (clone_button.transform.parent.GetChild(i).name != clone_button.name && clone_button.transform.parent.GetChild(i).name != "Panel")
				Destroy(clone_button.transform.parent.GetChild(i).gameObject);

		string[] Files = Directory.GetDirectories(Application.persistentDataPath + "/Level_Info");

		if (Files.Length > 0) {

			// Each folder adds 100 units of height, as buttons are spaced 100 apart.
			GetComponent<RectTransform>().sizeDelta = new Vector2(GetComponent<RectTransform>().sizeDelta.x, Files.Length * 100);
			GetComponent<RectTransform>().localPosition = new Vector2(GetComponent<RectTransform>().localPosition.x, 0);

			for (int i = 0; i < Files.Length; i++) {

				GameObject go = Instantiate(clone_button);
				go.transform.SetParent(clone_button.transform.parent);
				go.SetActive(true);
				go.transform.position = Vector3.zero;
				RectTransform rt = go.GetComponent<RectTransform>();
				rt.localScale = new Vector3(1, 1, 1);
				rt.offsetMax = clone_button.GetComponent<RectTransform>().offsetMax;
				rt.offsetMin = clone_button.GetComponent<RectTransform>().offsetMin;

				rt.localPosition = new Vector3(go.GetComponent<RectTransform>().position.x, -i * 100, 13);
				rt.sizeDelta = clone_button.GetComponent<RectTransform>().sizeDelta;

				string st = Files[i].Trim();
				int index = st.IndexOf("Level_Info");
				// Skips Level_Info plus one separator, so .../Level_Info/Slot1 yields Slot1.
				st = st.Substring(index + 11, st.Length - (index + 11));
				go.transform.GetChild(0).GetComponent<Text>().text = st;
				go.name = st;
			}
		}
	}

	/// <summary>
	/// Only records the folder name; DeleteFile removes it later, so the two calls must come in
	/// that order.
	/// </summary>
	public void Load_Button_Delete(GameObject button) {

		toDelete = button.name;
	}

	public void DeleteFile() {

		File_Controller.DeleteDirectory(toDelete);
	}

	public void RESET(GameObject button) {

		// PlayerFile is set first because Make_New_Game_File writes into the folder it names.
		G.PlayerFile = button.name;
		File_Controller.DeleteDirectory(button.name);
		File_Controller.Make_New_Game_File();
	}

	public void Load_Button_Press(GameObject button) {
		G.PlayerFile = button.name.Trim();
		G.newgame = false;
		G.c_script.GeneratedRoom();
		G.c_script.Load_Panel.SetActive(false);
		ReadPlayer.Read_Player();

		G.pl.loading = false;
		G.LoadState = true;
	}
}
