using UnityEngine;
using System.Collections.Generic;
using System.IO;
using UnityEngine.SceneManagement;

/// <summary>
/// On the Minimap. Holds the explored overlay of the current level: 55 by 55 cells of 10 units over
/// x and z in [0, 550), revealed around the player as the player moves.
/// </summary>
public class MapScript : MonoBehaviour {

	public bool exiting;
	private bool[,] overlay = new bool[55, 55];
	private string level;	//	the level the overlay belongs to

	/// <summary>
	/// The scene being left is still the active one in the frame of its LoadScene call, so the
	/// entry waits until a level other than the one left has become active.
	/// </summary>
	void Update() {

		string scene = SceneManager.GetActiveScene().name;

		if (exiting && scene != "MainScreenScene" && scene != level) {

			level = scene;
			ReadOverLay();

			// The Boss goes first, since its death destroys every other entry from index 1.
			G.enemies = new List<GameObject>(GameObject.FindGameObjectsWithTag("enemy"));
			GameObject boss = GameObject.Find("Boss");
			if (boss != null) {
				G.enemies.Remove(boss);
				G.enemies.Insert(0, boss);
			}

			CurrentSceneState.GetCurrentItems();
			if (G.LoadState) {
				CurrentSceneState.ReadScene();
				G.LoadState = false;
			}
			exiting = false;

		} else if (!exiting) {

			int px = (int)(G.pl.transform.position.x / 10);
			int pz = (int)(G.pl.transform.position.z / 10);
			for (int x = px - 2; x <= px + 2; x++)
				for (int z = pz - 2; z <= pz + 2; z++)
					if (x >= 0 && x < 55 && z >= 0 && z < 55)
						overlay[x, z] = true;
		}
	}

	/// <summary>
	/// One file per level in the player's save folder: 55 lines of 55 characters, 1 for explored.
	/// </summary>
	public void SaveCurrentOverLay() {

		FileInfo file_info = new FileInfo(Application.persistentDataPath + "/Level_Info/" + G.PlayerFile + "/" + level + "_map.txt");
		StreamWriter i_writer = file_info.CreateText();

		for (int z = 0; z < 55; z++) {

			string line = "";
			for (int x = 0; x < 55; x++)
				line += overlay[x, z] ? "1" : "0";
			i_writer.WriteLine(line);
		}
		i_writer.Close();
	}

	public void ExitSceneCalls() {

		SaveCurrentOverLay();
		exiting = true;
	}

	/// <summary>
	/// A level with no file yet starts blank.
	/// </summary>
	void ReadOverLay() {

		overlay = new bool[55, 55];

		FileInfo file_info = new FileInfo(Application.persistentDataPath + "/Level_Info/" + G.PlayerFile + "/" + level + "_map.txt");

		if (file_info.Exists) {

			StreamReader i_reader = file_info.OpenText();
			string[] lines = i_reader.ReadToEnd().Split('\n');

			for (int z = 0; z < 55; z++)
				for (int x = 0; x < 55; x++)
					overlay[x, z] = lines[z][x] == '1';
			i_reader.Close();
		}
	}
}
