/*
 * Saves the player's state as a line-based text file named PlayerValues.txt in the PlayerFile
 * folder. Write_Player writes labelled sections in a fixed order: scene and position, the three
 * equipped items, time, deaths, kills, inventory slots, scraps, picked-up ids, mobile button
 * positions, learn flags and grenade count. WriteItem writes each item as an "ITEM" block whose
 * length depends on the item. A reader must consume lines in exactly this order.
 */
using UnityEngine;
using System.IO;
using Directory = System.IO.Directory;
using UnityEngine.SceneManagement;

public class WritePlayer : MonoBehaviour {

    public static void Write_Player()
    {
        // CreateText replaces any existing file and throws if the Level_Info/PlayerFile directory
        // does not exist yet.
        FileInfo file_info = new FileInfo(Application.persistentDataPath + "/Level_Info/" + G.PlayerFile + "/PlayerValues" + ".txt");
        StreamWriter streamwriter = file_info.CreateText();


        Scene scene = SceneManager.GetActiveScene();
        // Saving from the main screen records Level0 and first moves the player to (30, 6.5, 216),
        // so that point is written instead of the player's actual position.
        if (scene.name == "MainScreenScene") {
            streamwriter.WriteLine("Level0");
            G.pl.transform.position = new Vector3(30f, 6.5f, 216f);
            streamwriter.WriteLine("X:" + G.player.transform.position.x + " Y:" + G.player.transform.position.y + " Z:" + (G.player.transform.position.z));
        }
        else {

            streamwriter.WriteLine(SceneManager.GetActiveScene().name);
            streamwriter.WriteLine("X:" + G.player.transform.position.x + " Y:" + G.player.transform.position.y + " Z:" + (G.player.transform.position.z));
        }



        streamwriter.WriteLine("GUN");
        // An empty slot still gets an ITEM block holding "null", so every section keeps the same
        // number of blocks.
        if (G.pl.gun != null)
        {
            WriteItem(ref streamwriter, G.pl.gun);
        }
        else
        {
            WriteItem(ref streamwriter, null);
        }

        streamwriter.WriteLine("HELMET");
        if (G.pl.helmet != null)
        {
            WriteItem(ref streamwriter, G.pl.helmet);
        }
        else
        {
            WriteItem(ref streamwriter, null);
        }

        streamwriter.WriteLine("ARMOR");
        if (G.pl.armor != null)
        {
            WriteItem(ref streamwriter, G.pl.armor);
        }
        else
        {
            WriteItem(ref streamwriter, null);
        }

        streamwriter.WriteLine("GAMETIME");
        streamwriter.WriteLine(G.pl.game_time);

        streamwriter.WriteLine("DEATHS");
        streamwriter.WriteLine(G.pl.deaths);

        streamwriter.WriteLine("KILLS");
        streamwriter.WriteLine(G.pl.kills);

        streamwriter.WriteLine("INVENTORY");
        ITEM item = null;
        // One block per inventory slot in slot order; slots without an item_obj write a null
        // block.
        for (int i = 0; i < G.center.slots.Count; i++)
        {
            item = null;
            if (G.center.slots[i].item_obj != null)
            {
                item = G.center.slots[i].item_obj.GetComponent<ITEM>();
            }
            WriteItem(ref streamwriter, item);
        }

        streamwriter.WriteLine("SCRAPS");
        streamwriter.WriteLine(G.pl.scraps);

        // The picked-up list has no count line, so its end is marked only by the "mobilemove"
        // label that follows.
        streamwriter.WriteLine("pickitems");
        for (int i = 0; i < G.pickedUp.Count; i ++)
        {
            streamwriter.WriteLine(G.pickedUp[i]);
        }
        streamwriter.WriteLine("mobilemove");
        // Local positions of the on-screen move and fire buttons, relative to their parents, in
        // the same "X: Y: Z:" format as the player position.
        streamwriter.WriteLine("X:" + G.c_script.Button.transform.localPosition.x + " Y:" + G.c_script.Button.transform.localPosition.y + " Z:" + (G.c_script.Button.transform.localPosition.z));
        streamwriter.WriteLine("mobilefire");
        streamwriter.WriteLine("X:" + G.c_script.Button_fire.transform.localPosition.x + " Y:" + G.c_script.Button_fire.transform.localPosition.y + " Z:" + (G.c_script.Button_fire.transform.localPosition.z));
        streamwriter.WriteLine("learnmove");
        streamwriter.WriteLine(G.pl.l2move);
        streamwriter.WriteLine("learnfire");
        streamwriter.WriteLine(G.pl.l2fire);
        streamwriter.WriteLine("learninventory");
        streamwriter.WriteLine(UseofInven.active);

        streamwriter.WriteLine("grenadecount");
        streamwriter.WriteLine(G.pl.grenadecount);
        // Close flushes the buffered lines to the file and releases it.
        streamwriter.Close();

    }

    /// <summary>
    /// Writes "ITEM", then either "null" or seven common lines: armor, object name, damage, fire
    /// rate, a literal "blank", pistol_rifle and type. After those come five modifier flags for
    /// type 0, two helmmod entries for type 1 or three armormod entries for type 2.
    /// </summary>
    static void WriteItem(ref StreamWriter stream, ITEM item)
    {
        stream.WriteLine("ITEM");
        if (item == null)
        {
            stream.WriteLine("null");
        }
        else
        {
            stream.WriteLine(item.armor);
            stream.WriteLine(item.gameObject.name);
            stream.WriteLine(item.damage);
            stream.WriteLine(item.fire_rate);
            stream.WriteLine("blank");
            stream.WriteLine(item.pistol_rifle);
            stream.WriteLine(item.type);

            //guns
            if (item.type == 0)
            {
                stream.WriteLine(item.magnet);
                stream.WriteLine(item.bounce);
                stream.WriteLine(item.irratic);
                stream.WriteLine(item.chain);
                stream.WriteLine(item.explode);
            }

            //helmets
            if (item.type == 1)
            {
                // A null helmmod, or one shorter than 2, adds no lines, so that helmet's block is
                // two lines shorter than a full one.
                if (item.helmmod != null && item.helmmod.Length > 1)
                {
                    stream.WriteLine(item.helmmod[0]);
                    stream.WriteLine(item.helmmod[1]);
                }
            }


            //armor
            if (item.type == 2)
            {
                // Likewise, an armormod shorter than 3 leaves the block without its three extra
                // lines.
                if (item.armormod != null && item.armormod.Length > 2)
                {
                    stream.WriteLine(item.armormod[0]);
                    stream.WriteLine(item.armormod[1]);
                    stream.WriteLine(item.armormod[2]);
                }
            }


        }




    }
}
