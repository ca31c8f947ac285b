/*
 * Keeps per-save scene state in static members. Items are identified by a number derived from
 * their position, and enemies are saved to and read back from SCENESTATE.txt under the player's
 * folder. GetCurrentItems must run before IsCurrentItem, because CurrentItems is null until then.
 * WriteScene and ReadScene share one line format, and ReadScene destroys any tagged enemy it did
 * not match.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using UnityEngine.SceneManagement;

public class CurrentSceneState : MonoBehaviour {

	private static List<GameObject> ens;	//	ens
	public static List<int> CurrentItems;

	/// <summary>
	/// Rebuilds the list from scratch. Equipped items are neither recorded nor destroyed, and an
	/// item whose position ID is in G.pickedUp is removed from the scene.
	/// </summary>
	public static void GetCurrentItems() {

		CurrentItems = new List<int>();

		ITEM[] items = GameObject.FindObjectsOfType<ITEM>();
		for (int i = 0; i < items.Length; i++) {

			if (!items[i].equipped) {

				if (AlreadyPickedUp(ItemNumber(items[i].transform.position))) {

					print(ItemNumber(items[i].transform.position) + " is already picked");
					Destroy(items[i].gameObject);

				} else {

					print("currentitems +" + ItemNumber(items[i].transform.position));
					CurrentItems.Add(ItemNumber(items[i].gameObject.transform.position));
				}
			}
		}
	}

	static bool AlreadyPickedUp(int ID) {

		for (int i = 0; i < G.pickedUp.Count; i++) {

			if (G.pickedUp[i] == ID)
				return(true);
		}
		return(false);
	}

	public static bool IsCurrentItem(int ID) {

		for (int i = 0; i < CurrentItems.Count; i++) {

			if (CurrentItems[i] == ID)
				return (true);
		}
		return (false);
	}

	/// <summary>
	/// The ID weighs the rounded centi-unit coordinates by place, so (1,2,0) and (2,1,0) give
	/// different IDs.
	/// </summary>
	public static int ItemNumber(Vector3 pos) {

		// Example: (0, 0.01, 0.02) gives 0, then 0*100003+1 = 1, then 1*100003+2 = 100005.
		// Positions less than 0.005 apart can round to the same ID.
		int i = Mathf.RoundToInt(pos.x * 100);
		i = i * 100003 + Mathf.RoundToInt(pos.y * 100);
		i = i * 100003 + Mathf.RoundToInt(pos.z * 100);

		return (i);
	}

	/// <summary>
	/// Overwrites the file with the scene name on the first line, then three lines per enemy: the
	/// word enemy, its name, and X:/Y:/Z: coordinates. Enemies renamed DEAD are skipped.
	/// </summary>
	public static void WriteScene() {

		FileInfo file_info = new FileInfo(Application.persistentDataPath + "/Level_Info/" + G.PlayerFile + "/SCENESTATE.txt");
		StreamWriter i_writer = file_info.CreateText();

		i_writer.WriteLine(SceneManager.GetActiveScene().name);

		GameObject[] gos = GameObject.FindGameObjectsWithTag("enemy");

		for (int i = 0; i < gos.Length; i++) {

			if (gos[i] != null && gos[i].name != "DEAD") {

				i_writer.WriteLine("enemy");
				i_writer.WriteLine(gos[i].name);
				i_writer.WriteLine("X:" + gos[i].transform.position.x + " Y:" + gos[i].transform.position.y + " Z:" + gos[i].transform.position.z);
			}
		}
		i_writer.Close();
	}

	public static void ReadScene() {

		ens = new List<GameObject>();

		FileInfo file_info = new FileInfo(Application.persistentDataPath + "/Level_Info/" + G.PlayerFile + "/SCENESTATE.txt");

		if (file_info.Exists) {

			StreamReader i_reader = file_info.OpenText();

			if (i_reader != null) {

				string read = i_reader.ReadToEnd();
				string[] lines = read.Split('\n');

				int i = 0;
				// Enemies are restored only when the file belongs to the active scene; enemies are
				// matched by name, each live one taken once.
				if (string.Equals(lines[i].ToLower().Trim(), SceneManager.GetActiveScene().name.ToLower().Trim())) {

					// After an enemy marker, l steps to the name line. Only when a match is found
					// does it step on to the coordinates line; an unmatched name leaves that line
					// to be skipped as a non-marker.
					for (int l = 1; l < lines.Length; l++) {

						if (string.Equals(lines[l].ToLower().Trim(), "enemy".ToLower().Trim())) {

							l++;
							GameObject g = System.Array.Find(GameObject.FindGameObjectsWithTag("enemy"), e => e.name == lines[l].Trim() && !ens.Contains(e));

							if (g != null) {
								l++;
								ens.Add(g);
								ens[ens.Count - 1].transform.position = PositionRead(lines[l]);
							}
						}
					}
					// A tagged enemy survives only if its name matches a restored enemy's name,
					// ignoring case and surrounding spaces.
					DeleteUnreadEnemies();
				}
				i_reader.Close();
			}
		}
	}

	private static void DeleteUnreadEnemies() {

		GameObject[] gos = GameObject.FindGameObjectsWithTag("enemy");
		for (int i = 0; i < gos.Length; i++) {

			if (!findname(gos[i].name))
				Destroy(gos[i]);
		}
	}

	static bool findname(string oname) {

		for (int i = 0; i < ens.Count; i++) {

			if (string.Equals(ens[i].name.ToLower().Trim(), oname.Trim().ToLower()))
				return (true);
		}
		return (false);
	}

	/// <summary>
	/// Components are cast to int, so "X:12.5 Y:6.5 Z:-3" gives (12, 6, -3). X is read from index
	/// 2, so the line must start with X:, and a missing Y: or Z: leaves 0.
	/// </summary>
	private static Vector3 PositionRead(string file) {
		int x = (int)ReadFloat(file, 2);
		int y = 0;
		int z = 0;
		int p = Position_Of(file, "Y:");
		if (p != -1)
			y = (int)ReadFloat(file, p + 2);
		p = Position_Of(file, "Z:");
		if (p != -1)
			z = (int)ReadFloat(file, p + 2);
		return (new Vector3(x, y, z));
	}

	/// <summary>
	/// Reads at most eight characters from position, stopping at a space or at the end of the
	/// string.
	/// </summary>
	private static float ReadFloat(string read, int position) {

		int s = 0;
		for (int i = position; i < position + 8; i++) {
			if (i >= read.Length) i = position + 8;
			else if (read[i] != ' ')
				s++;
			else i = position + 8;
		}
		return float.Parse(read.Substring(position, s));
	}

	private static int Position_Of(string read, string value) {

		int pos = -1;

		for (int i = 0; i < read.Length; i++) {

			if (read[i] == value[0]) {

				bool a = false;
				for (int l = 0; l < value.Length; l++)
					if (read[i + l] != value[l]) a = true;

				if (!a) {

					pos = i;
					i = read.Length;
				}
			}
		}
		return (pos);
	}
}
