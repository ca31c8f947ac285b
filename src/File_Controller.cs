/*
 * Creates and removes a save's folder under Level_Info. A new game copies each text asset from the
 * Resources folder INFO into it as <name>.txt, and deletion removes the folder's files before the
 * folder.
 */
using UnityEngine;
using System.IO;
using UnityEngine.UI;

public class File_Controller : MonoBehaviour {

	private static string[] Files;	//	Files

	public static void Make_New_Game_File() {

		Directory.CreateDirectory(Application.persistentDataPath + "/Level_Info/" + G.PlayerFile);

		TextAsset[] ta = Resources.LoadAll<TextAsset>("INFO");

		for (int i = 0; i < ta.Length; i++) {

			string[] s = ta[i].text.Split('\n');

			StreamWriter i_writer = new StreamWriter(Application.persistentDataPath + "/Level_Info/" + G.PlayerFile + "/" + ta[i].name + ".txt");

			for (int l = 0; l < s.Length; l++)
				i_writer.WriteLine(s[l]);

			i_writer.Close();
		}
	}

	public static void DeleteDirectory(string filename) {

		if (Directory.Exists(Application.persistentDataPath + "/Level_Info/" + filename)) {

			Files = Directory.GetFiles(Application.persistentDataPath + "/Level_Info/" + filename);

			for (int i = 0; i < Files.Length; i++)
				File.Delete(Files[i]);

			// Directory.Delete without the recursive flag needs an empty folder, which is why the
			// files are deleted first.
			Directory.Delete(Application.persistentDataPath + "/Level_Info/" + filename);
		}
	}
}
