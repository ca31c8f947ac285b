/*
 * Runs the name field for a new save: each frame it turns disallowed symbols into a heart, cuts
 * the text to 16 characters and adds a warning to the brief once per problem. The done button
 * rejects names under three characters, shows a notice if that name's folder exists, and otherwise
 * creates the save and loads Level0.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
//  File script saves file PlayerFile

public class New_Save : MonoBehaviour
{
    InputField inputtext;
    public Text brief;
    public Button donebutton;
    public Button already;
    void Awake()
    {
        inputtext = GetComponent<InputField>();
    }
    void Update()
    {
        RestrictedInput(inputtext.text);
    }
    public void RestrictedInput(string input)
    {
        // Bad characters are swapped rather than removed, so "a/b" becomes "a♥b" and the heart
        // check below can see them.
        input = input.Replace("#",  "♥");
        input = input.Replace("<",  "♥");
        input = input.Replace("$",  "♥");
        input = input.Replace("+",  "♥");
        input = input.Replace("%",  "♥");
        input = input.Replace(">",  "♥");
        input = input.Replace("!",  "♥");
        input = input.Replace("&",  "♥");
        input = input.Replace("*",  "♥");
        input = input.Replace("|",  "♥");
        input = input.Replace("{",  "♥");
        input = input.Replace("?",  "♥");
        input = input.Replace("\"", "♥");
        input = input.Replace("=",  "♥");
        input = input.Replace("}",  "♥");
        input = input.Replace("/",  "♥");
        input = input.Replace(":",  "♥");
        input = input.Replace("@",  "♥");
        input = input.Replace("\'", "♥");
        input = input.Replace("\\", "♥");

        if (input.Contains("♥")) // Nice punishment(:
        {
            // The Contains check adds each warning only once, however many frames the input stays
            // wrong.
            if (!brief.text.Contains("Hey, what did I just say."))
                brief.text += "\n<color=#ff0000> Hey, what did I just say.</color>";
        }

        if (input.Length > 16) // Restrict Input
        {
            if (!brief.text.Contains("Umm oh yeah no more then 16 characters"))
                brief.text += "\n <color=#00ffffff>Umm oh yeah no more then 16 characters...</color>";

            // Keeps the first 16 characters, so a 20-character entry loses its last 4.
            input = input.Remove(16, input.Length - 16);
        }

        inputtext.text = input;
    }

    public void DoneButton()
    {
        if (inputtext.text.Length < 3) // Short names make stupid folder, only people who don't know the key events write these names(:
        {
            if (!brief.text.Contains("C'mon use more then"))
                brief.text += "\n C'mon use more then " + inputtext.text.Length + " characters.";
            else
            {
                // This finds the count after "C'mon use more then", not the "then" of the
                // "16 characters" warning. Only one character is swapped, which fits since the
                // count is always 0 to 2.
                int index = brief.text.IndexOf("C'mon use more then");
                print(index);
                // The phrase plus its trailing space is 20 characters, so index lands on the old
                // count digit.
                index += 20;
                brief.text = brief.text.Remove(index, 1); // Remove old attempt
                brief.text = brief.text.Insert(index, string.Empty + inputtext.text.Length);
            }
        }
        else
        {
            // Names are checked against folders under persistentDataPath/Level_Info; on a match
            // only the notice is shown and nothing is written.
            if (Directory.Exists(Application.persistentDataPath + "/Level_Info/" + inputtext.text)) // Is name taken
            {
                already.gameObject.SetActive(true);
            }
            else
            {
                // The name is stored in G before the save calls, which take no arguments, and
                // scraps are set to 350 before the player is written.
                G.PlayerFile = inputtext.text;
                File_Controller.Make_New_Game_File();
                G.pl.scraps = 350;
                WritePlayer.Write_Player();
                G.newgame = false;
                G.c_script.GeneratedRoom();
                G.c_script.New_Save_Panel.SetActive(false);
                gameObject.SetActive(false);
                G.sounds.Play_clip(3);
                UnityEngine.SceneManagement.SceneManager.LoadScene("Level0");
            }
        }
        
    }
}
