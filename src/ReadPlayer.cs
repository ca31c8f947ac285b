/*
 * Restores a saved game from PlayerValues.txt in the player's folder under persistent storage,
 * then loads the saved scene. Read_Player splits the file into lines. It takes the scene from the
 * first line and the player position from the second, then walks the rest looking for marker
 * lines; most markers mean the value sits on the next line. Gear and inventory entries go through
 * ReadItem, which parses a multi-line item record into this class's static fields, and the caller
 * copies those onto the instantiated item. GetPosition, ReadFloat and Position_Of parse the "X:…
 * Y:… Z:…" position lines.
 */
using UnityEngine;

using System;
using System.IO;
using UnityEngine.SceneManagement;


public class ReadPlayer : MonoBehaviour {

    /// <summary>
    /// Inventory slot index for the next ITEM entry. It is static, so Read_Player resets it to 0 on
    /// every call.
    /// </summary>
    static int slots=0;
    /// <summary>
    /// Scratch values filled by ReadItem from one item record and read back by Read_Player straight
    /// after each call. Only the most recent record is held.
    /// </summary>
    public static float armor;
    public static float damage;
    public static int fire_rate;
    public static int type;

    public static bool pistol_rifle;
    public static string iname;

    /// <summary>
    /// Modifier arrays for the last record read: sm_type holds five gun flags (type 0), hs two
    /// helmet values (type 1) and ars three armor values (type 2).
    /// </summary>
    public static bool[] sm_type;
    public static int[] hs;
    public static int[] ars;



    /// <summary>
    /// G.player must be set, and so must G.pl, G.center and G.c_script wherever the file has a
    /// section that writes to them. A missing file returns before the scene load, so the current
    /// scene stays.
    /// </summary>
    public static void Read_Player()
    {
        slots = 0;
        bool readingitems = false;

        FileInfo theSourceFile = new FileInfo(Application.persistentDataPath + "/Level_Info/" + G.PlayerFile + "/PlayerValues.txt");

        if (!theSourceFile.Exists)
        {
            print("file currupt");
            return;
        }
    
        StreamReader reader = theSourceFile.OpenText();

        if (reader != null) { 

            string file = reader.ReadToEnd();
            reader.Close();
            string[] read = file.Split('\n');

            int i = 0;
            int number;
            // The first line is either a bare level number or a full scene name: "3" becomes
            // "Level3", while "Menu" is used as is after trimming.
            if (int.TryParse(read[i], out number))
            {
                G.scenename = "Level" + int.Parse(read[i]);
            }
            else
            {
                G.scenename = read[i].Trim();
            }
            
            i++;

            G.player.transform.position = GetPosition(read, i);

            // The scan starts at the position line itself, not after it. Each marker test uses
            // Contains. When a section steps i forward, the later tests in the same pass run on
            // the value line it stepped to.
            for (; i < read.Length; i++)
            {
                if (read[i].Contains("GAMETIME"))
                {
                    i++;
                    G.pl.game_time = float.Parse(read[i]);
                }

                if (read[i].Contains("KILLS"))
                {
                    i++;
                    G.pl.kills = int.Parse(read[i]);

                }
                if (read[i].Contains("DEATHS"))
                {
                    i++;
                    G.pl.deaths = int.Parse(read[i]);

                }
                if (read[i].Contains("GUN"))
                {
                    i++;

                    string clone=string.Empty;

                    // i is passed by value, so the loop index stays on the item's first line. The
                    // item's field lines are still visited by this loop later and tested against
                    // the markers.
                    ReadItem(read, i, ref clone); 

                    // "null" and "Null" mark an empty gear slot.
                    if (clone.Trim().ToLower() != "null")
                    {

                        GameObject prefab = Resources.Load("Items/GUNS/" + clone.Trim()) as GameObject;
                        if (prefab != null)
                        {
                            GameObject go = Instantiate(prefab);
                            go.name = clone;
                            // The saved modifiers, damage, fire rate, armor and pistol flag are
                            // written onto G.pl.gun after EquipThisPlayer runs.
                            go.GetComponent<ITEM>().EquipThisPlayer();
                            G.pl.gun.magnet = sm_type[0];
                            G.pl.gun.bounce = sm_type[1];
                            G.pl.gun.irratic = sm_type[2];
                            G.pl.gun.chain = sm_type[3];
                            G.pl.gun.explode = sm_type[4];
                            G.pl.gun.damage = (int)damage;
                            G.pl.gun.fire_rate = fire_rate;
                            G.pl.gun.armor = Mathf.RoundToInt(armor);
                            G.pl.gun.damage = damage;
                            G.pl.gun.fire_rate = fire_rate;
                            G.pl.gun.pistol_rifle = pistol_rifle;


                        }


                }
                }

                if (read[i].Contains("HELMET"))
                {
                    i++;
                    string clone = string.Empty;
                    ReadItem(read, i, ref clone);
                    if (clone.Trim().ToLower() != "null")
                    {
                        GameObject prefab = Resources.Load("Items/HELMETS/" + clone.Trim()) as GameObject;

                        if (prefab != null)
                        {
                            GameObject go = Instantiate(prefab);
                            if (go != null)
                            {
                                go.name = clone;
                                go.GetComponent<ITEM>().EquipHelmet(G.pl.gameObject);
                                G.pl.helmet.armor = Mathf.RoundToInt(armor);
                                if (type == 1)
                                {
                                    // The helmet only takes hs when the saved record was a helmet
                                    // record (type 1); otherwise it keeps its own helmmod.
                                    G.pl.helmet.helmmod = hs;
                                }
                            }
                            
                            
                        }
                    }

                }
                if (read[i].Contains("ARMOR"))
                {
                    i++;
                    string clone = string.Empty;
                    ReadItem(read, i, ref clone);
                    if (clone.Trim().ToLower() != "null")
                    {


                        GameObject prefab = Resources.Load("Items/ARMOR/" + clone.Trim()) as GameObject;
                        if (prefab != null)
                        {
                            GameObject go = Instantiate(prefab);
                            go.name = clone;
                            go.GetComponent<ITEM>().EquipArmor(G.pl.gameObject);
                            G.pl.armor.armor = Mathf.RoundToInt(armor);
                            if (type == 2)
                            {
                                G.pl.armor.armormod = ars;
                            }
                        }
                    }

                }

                if (read[i].Contains("INVENTORY"))
                {
                    // INVENTORY only switches on item mode. The flag is never cleared, so every
                    // later line containing "ITEM" is read as an inventory entry.
                    readingitems = true;
                }
                if (readingitems)
                {
                    if (read[i].Contains("ITEM"))
                    {
                        string clone = string.Empty;
                        ReadItem(read, i, ref clone);
                        if (clone.Trim().ToLower() != "null")
                        {

                           
                                // The inventory record holds only a name, so the prefab is looked
                                // up in ARMOR, then GUNS, HELMETS and PERKS, and the first folder
                                // with a match wins.
                                GameObject prefab = Resources.Load("Items/ARMOR/" + clone.Trim()) as GameObject;
                            if (prefab == null)
                            {
                                prefab = Resources.Load("Items/GUNS/" + clone.Trim()) as GameObject;
                            }
                            if (prefab == null)
                            {
                                prefab = Resources.Load("Items/HELMETS/" + clone.Trim()) as GameObject;
                            }
                            if (prefab == null)
                            {
                                prefab = Resources.Load("Items/PERKS/" + clone.Trim()) as GameObject;
                            }

                            if (prefab != null)
                            {
                                GameObject go = Instantiate(prefab);
                                if (go != null)
                                {
                                    go.name = clone.Trim();
                                    print(go.name);
                                    ITEM it = go.GetComponent<ITEM>();
                                    if (it == null)
                                    {
                                        it = go.AddComponent<ITEM>();
                                    }
                                    it.armor = Mathf.RoundToInt(armor);
                                    if (type == 0)
                                    {
                                        it.magnet = sm_type[0];
                                        it.bounce = sm_type[1];
                                        it.irratic = sm_type[2];
                                        it.chain = sm_type[3];
                                        it.explode = sm_type[4];
                                    }
                                    if (type == 1)
                                    {
                                        it.helmmod = hs;
                                    }
                                    if (type == 2)
                                    {
                                        it.armormod = ars;
                                    }



                                G.center.store(go,type,slots);


                                }

                                // The slot count rises for stored items, unknown names and "null"
                                // entries. This keeps each item's slot equal to its position in
                                // the save, with gaps preserved.
                                slots++;
                            }

                            else
                            {
                                print("notFoundbyName");
                                slots++;
                            }
                        }
                        else
                        {
                            slots++;
                        }
                    }
                }

                if (read[i].Contains("SCRAPS"))
                {
                    i++;
                    G.pl.scraps = int.Parse(read[i]);
                }
                if (read[i].Contains("pickitems"))
                {
                    // Reads consecutive integer lines into G.pickedUp until the first non-integer
                    // line, up to 9999 values; setting q to 9999 ends the loop. i is left on that
                    // non-integer line, so the markers below still test it in this pass.
                    for (int q = 0; q < 9999; q++)
                    {
                        i++;
                        int num=0;
                        if (int.TryParse(read[i],out num))
                        {
                            G.pickedUp.Add(num);
                            print("PICKed" + num);
                        }
                        else
                        {
                            q = 9999;
                        }



                    }
                }

                if (read[i].Contains("mobilemove"))
                {
                    i++;
                    
                    // The two mobile sections reuse the X/Y/Z parser for the local positions of
                    // the on-screen move and fire buttons.
                    G.c_script.Button.transform.localPosition = GetPosition(read, i);

                }

                if (read[i].Contains("mobilefire"))
                {
                    i++;

                    G.c_script.Button_fire.transform.localPosition = GetPosition(read, i);

                }
                if (read[i].Contains("learnmove"))
                {
                    i++;

                    G.pl.l2move = bool.Parse(read[i]);

                }
                if (read[i].Contains("learnfire"))
                {
                    i++;
                    
                    G.pl.l2fire = bool.Parse(read[i]);

                }
                if (read[i].Contains("learninventory"))
                {
                    i++;
                    UseofInven.active = bool.Parse(read[i]);
                   

                }
                if (read[i].Contains("grenadecount"))
                {
                    i++;
                    G.pl.grenadecount = int.Parse(read[i]);
                }


            }
           
            // Runs only after the whole file is processed, so everything above acts on objects of
            // the scene that was active when Read_Player was called.
            SceneManager.LoadScene(G.scenename);
   
            

        }
        else
        {
            print("FAIL");
        }

        reader.Close();
            


    }

    /// <summary>
    /// Reads x from index 2, so the line must start with a two-character prefix such as "X:". Y and
    /// Z are found by search and default to 0 when absent. Each value is cast to int, which
    /// truncates toward zero, so -4.6 becomes -4.
    /// </summary>
    static Vector3 GetPosition(string[] file, int i)
    {
        int x = (int)ReadFloat(file[i], 2);
        int y = 0;
        int z = 0;
       int position = Position_Of(file[i], "Y:");
        if (position != -1)
        {
            y = (int)ReadFloat(file[i], position + 2);
        }

         position = Position_Of(file[i], "Z:");
        if (position != -1)
        {
            z = (int)ReadFloat(file[i], position + 2);
        }

        Vector3 pos = new Vector3(x, y, z);
        return pos;
    }

    /// <summary>
    /// Takes up to eight characters from position, stopping at a space or the end of the string,
    /// and parses them as a float. From "X:12.7 Y:3", position 2 yields "12.7". A longer value is
    /// cut at eight characters before parsing.
    /// </summary>
    static float ReadFloat(string read, int position)
    {
        int n = 0;

        for (int i = position; i < (position + 8); i++)
        {
            if (i >= read.Length)
            {
                i = position + 8;
            }
            else if (read[i] != ' ')
            {
                n++;
            }
            else
            {
                i = position + 8;
            }
        }

        return float.Parse(read.Substring(position, n));
    }


    /// <summary>
    /// Returns the index of the first place where value occurs in read, or -1 when there is none;
    /// the outer loop stops at the first full match. In "X:12.7 Y:3 Z:-4", "Y:" is found at 7 and
    /// "Z:" at 11.
    /// </summary>
    static int Position_Of(string read, string value)
    {
        int value_position = -1;

        for (int i = 0; i < read.Length; i++)
        {
            if (read[i] == value[0])
            {
                bool WrongWord = false;

                for (int s = 0; s < value.Length; s++)
                {
                    if (read[i + s] != value[s])
                    {
                        WrongWord = true;
                    }
                }

                if (WrongWord == false)
                {
                    value_position = i;
                    i = read.Length;
                }
            }
        }

        return value_position;
    }


    static void ReadItem(string[] file, int i, ref string Clone)
    {

        // New arrays are made on each call because earlier ones may already be held by items
        // through helmmod or armormod. The scalar fields are not reset, so a "null" entry leaves
        // them as the previous record set them.
        sm_type = new bool[5];
        hs = new int[2];
        ars = new int[3];
        
        if (file[i].Contains("INVENTORY"))
        {
            i++;
        }
        if (file[i].Contains("ITEM"))
        {
            i++;
        }
        
        
       
            // When the index is past the end, nothing is parsed and Clone keeps the value passed
            // in.
            if (i < file.Length)
            {
                // Any line containing "ull" counts as an empty slot, so both "null" and "Null" map
                // to "null".
                if (file[i].Contains("ull"))
                {
                    Clone = "null";
                    
                }
                else
                {
                    // Record layout after the header: armor, prefab name, damage, fire rate, item
                    // name, pistol flag and type, then the type-specific lines.
                    armor = float.Parse(file[i]);
                    i++;

                    Clone = file[i];
                    i++;
                    damage = float.Parse(file[i]);
                    i++;
                    fire_rate = int.Parse(file[i]);
                    i++;
                    iname = file[i];
                    i++;
                    pistol_rifle = bool.Parse(file[i]);
                    i++;

                    type = int.Parse(file[i]);
                    if (type == 0)
                    {
                        i++;
                        sm_type[0] = bool.Parse(file[i]);
                        i++;
                        sm_type[1] = bool.Parse(file[i]);
                        i++;
                        sm_type[2] = bool.Parse(file[i]);
                        i++;
                        sm_type[3] = bool.Parse(file[i]);
                        i++;
                        sm_type[4] = bool.Parse(file[i]);
                    }
                    int temp = 0;
                    bool b = false;
                // The line after type decides how helmet values are stored. Two integers are kept
                // as they are, while two booleans become 5 for true and 0 for false, so
                // "true","false" gives {5, 0}. If the line is neither, hs stays {0, 0}.
                if (type == 1 && Int32.TryParse(file[i + 1], out temp))
                {
                    i++;
                    hs[0] = int.Parse(file[i]);
                    i++;
                    hs[1] = int.Parse(file[i]);

                }
                else if (type == 1 && Boolean.TryParse(file[i + 1], out b))
                {
                    i++;
                    if (bool.Parse(file[i]))
                    {
                        hs[0] = 5;
                    }
                    else
                    {
                        hs[0] = 0;
                    }
                    i++;
                    if (bool.Parse(file[i]))
                    {
                        hs[1] = 5;
                    }
                    else
                    {
                        hs[1] = 0;
                    }

                }
                // Armor follows the same scheme with three values; for example,
                // "false","true","true" gives {0, 5, 5}.
                if (type == 2 && Int32.TryParse(file[i + 1], out temp))
                {
                    i++;
                    ars[0] = int.Parse(file[i]);
                    i++;
                    ars[1] = int.Parse(file[i]);
                    i++;
                    ars[2] = int.Parse(file[i]);

                }
                else if (type == 2 && Boolean.TryParse(file[i + 1], out b))
                {
                    i++;
                    if (bool.Parse(file[i]))
                    {
                        ars[0] = 5;
                    }
                    else
                    {
                        ars[0] = 0;
                    }
                    i++;
                    if (bool.Parse(file[i]))
                    {
                        ars[1] = 5;
                    }
                    else
                    {
                        ars[1] = 0;
                    }
                    i++;
                    if (bool.Parse(file[i]))
                    {
                        ars[2] = 5;
                    }
                    else
                    {
                        ars[2] = 0;
                    }

                }



            }

            }
               
                  
            

        
    }


}
