// Jobs 1-6: the main menu, new game, loading, deleting and resetting saves, saving, options and exit.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Tests that drive the game only through Play's helpers: clicks, taps, held keys and frame steps.
/// Each test starts from Play.Fresh, which resets every static and gives a new temporary save
/// folder, so tests cannot leak state into each other. Passing an existing folder back to Fresh
/// simulates a restart that keeps the saves on disk.
/// </summary>
public class MenuTests
{
    [Fact]
    public void Job1_Start_the_main_menu_comes_up_and_G_keeps_its_objects()
    {
        // Fresh already steps two frames, so the menu scene and G's references are in place before
        // these checks.
        Play.Fresh();
        Assert.Equal("MainScreenScene", SceneManager.GetActiveScene().name);
        Assert.True(Play.Find("Start_Menu").activeSelf);
        Assert.NotNull(G.canvas);
        Assert.NotNull(G.center);
        Assert.NotNull(G.mapscript);
        Assert.NotNull(G.pl);
        Assert.Same(Camera.main, G.cam);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Job2_NewGame_makes_the_save_shows_the_HUD_and_enters_Level0()
    {
        string dir = Play.Fresh();
        Play.Click("New_Game");
        Assert.True(Play.Find("New_Save_Panel").activeSelf);
        Play.Find("Name_Input").GetComponent<InputField>().text = "Hero";
        Engine.Step(1);
        Play.Click("Done");
        // Seventy frames give the level time to load and the loading bar time to finish; the
        // ticker check below expects it to have reached 60.
        Engine.Step(70);

        string[] save = File.ReadAllLines(dir + "/Level_Info/Hero/PlayerValues.txt");
        Assert.Equal("Level0", save[0]);
        // The value sits on the line after the SCRAPS marker, so the lookup does not depend on
        // where that marker falls in the file.
        Assert.Equal("350", save[Array.IndexOf(save, "SCRAPS") + 1]);
        Assert.Equal("Hero", G.PlayerFile);
        Assert.Equal(350, G.pl.scraps);
        Assert.Equal("Level0", SceneManager.GetActiveScene().name);
        Assert.True(G.player.activeSelf && G.c_script.Health_Bar.activeSelf && G.c_script.Options.activeSelf && G.c_script.Minimap.activeSelf);
        Assert.False(G.c_script.New_Save_Panel.activeSelf);
        Assert.Equal(60, Loading_Bar.ticker);
        Vector3 stairs = Play.Find("End_Stairs").transform.position;
        Assert.Equal(new Vector3(stairs.x + 32, 6.5f, stairs.z), G.pl.transform.position);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Job3_LoadGame_a_save_made_in_the_game_comes_back_through_its_button()
    {
        string dir = Play.Fresh();
        Play.NewGame("Hero");
        Give("Items/GUNS/Rifle", 0);
        Give("Items/HELMETS/Helmet", 1);
        Give("Items/ARMOR/Armor", 2);
        // Worn slots are full, so the floor items go to the bag and count as picked up.
        Vector3 start = G.pl.transform.position, cap = Lying("Cap"), vest = Lying("Vest");
        Play.Tap(Lying("Pistol"));
        // The player is moved to the cap's x, halfway between cap and vest in z, and the load
        // check later compares against this spot.
        Vector3 spot = G.pl.transform.position = new Vector3(cap.x, 6.5f, (cap.z + vest.z) / 2);
        Engine.Step(2);
        Play.Tap(cap);
        Play.Tap(vest);
        // Setting health to zero and stepping two frames kills the guard, which the loaded save
        // later reports as one kill and an absent Soldier#1.
        Play.Find("Soldier#1").GetComponent<Enemy>().health = 0;
        Engine.Step(2);
        G.pl.grenadecount = 3;
        G.pl.deaths = 2;
        Play.Click("Options");
        Play.Click("Save");
        // This copy is taken before Fresh resets G.pickedUp, so it can be compared with the list
        // the load rebuilds.
        List<int> picked = new List<int>(G.pickedUp);
        Assert.Equal(3, picked.Count);

        // Reusing dir keeps the Hero save on disk while every static returns to its first value.
        Play.Fresh(dir);
        Play.Click("Load_Game");
        Play.Click("Hero");
        Engine.Step(70);
        Assert.Equal("Level0", SceneManager.GetActiveScene().name);
        Assert.Equal(new[] { "Rifle", "Helmet", "Armor" }, new[] { G.pl.gun.name, G.pl.helmet.name, G.pl.armor.name });
        Assert.Equal(new[] { "Pistol", "Cap", "Vest" }, G.center.slots.Take(3).Select(b => b.item_obj.name));
        Assert.Equal(new[] { 1, 2, 3, 350 }, new[] { G.pl.kills, G.pl.deaths, G.pl.grenadecount, G.pl.scraps });
        Assert.Equal(picked, G.pickedUp);
        // No unequipped item may remain in the scene, so the three picked-up floor items must not
        // come back.
        Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<ITEM>(), i => !i.equipped);
        Assert.Null(GameObject.Find("Soldier#1"));
        // Only whole units come back: a saved x of 123.7 is restored as 123, hence the int casts
        // on the expected side.
        Assert.Equal(new Vector2((int)spot.x, (int)spot.z), new Vector2(G.pl.transform.position.x, G.pl.transform.position.z));
        // The guard is gone, so his door (x 165) is open: the player walks back west through it.
        G.pl.transform.position = new Vector3(185, 6.5f, 216);
        Play.Hold(KeyCode.D, 40);
        Assert.True(G.pl.transform.position.x < 160);
        // The overlay read back on entry still holds the start spot, far from where the player now is.
        Play.Click("Options");
        Play.Click("Save");
        // Each overlay cell covers 10 units, so the row is z/10 and the column is x/10. For
        // example, a start at x 123 and z 47 reads row 4, column 12.
        Assert.Equal('1', File.ReadAllLines(dir + "/Level_Info/Hero/Level0_map.txt")[(int)(start.z / 10)][(int)(start.x / 10)]);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Job4_DeleteSave_and_ResetSave_from_the_load_list()
    {
        string dir = Play.Fresh();
        Saves(dir, "Alpha", "Beta");
        Play.Click("Load_Game");
        // The save button's second child opens the delete confirmation, which Delete_Yes then
        // answers.
        Play.Press(Play.Find("Alpha").transform.GetChild(1).gameObject);
        Play.Click("Delete_Yes");
        // One more frame lets the removed button leave the scene before GameObject.Find looks for
        // it.
        Engine.Step(1);
        Assert.False(Directory.Exists(dir + "/Level_Info/Alpha"));
        Assert.Null(GameObject.Find("Alpha"));
        Assert.False(G.c_script.Load_Panel.transform.Find("Delete_Panel").gameObject.activeSelf);

        // A leftover map file is planted so the reset can be shown to remove it.
        File.WriteAllText(dir + "/Level_Info/Beta/Level3_map.txt", "1");
        // The third child resets the save in place, selects it as the current player file and
        // rewrites PlayerValues from the start.
        Play.Press(Play.Find("Beta").transform.GetChild(2).gameObject);
        Assert.Equal("Beta", G.PlayerFile);
        Assert.StartsWith("Level0", File.ReadAllText(dir + "/Level_Info/Beta/PlayerValues.txt"));
        // The slot holds only what INFO holds: the old minimap is gone.
        Assert.False(File.Exists(dir + "/Level_Info/Beta/Level3_map.txt"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Job5_SaveGame_writes_the_player_the_live_enemies_and_the_overlay()
    {
        string dir = Play.Fresh();
        Play.NewGame("Hero");
        // The player moves 22 units east, so the first line of PlayerValues must carry this new x.
        Vector3 p = G.pl.transform.position += new Vector3(22, 0, 0);
        G.pl.scraps = 777;
        Engine.Step(2);
        Play.Click("Options");
        // The guard's spot is read after Options, which sets timeScale to 0, so the guard cannot
        // move before Save writes it.
        Vector3 guard = Play.Find("Soldier#1").transform.position;
        Play.Click("Save");

        string[] player = File.ReadAllLines(dir + "/Level_Info/Hero/PlayerValues.txt");
        Assert.Equal("Level0", player[0]);
        Assert.StartsWith("X:" + p.x + " ", player[1]);
        Assert.Equal("777", player[Array.IndexOf(player, "SCRAPS") + 1]);
        // SCENESTATE holds the scene name, then three lines per live enemy: the tag, the name and
        // an X/Y/Z line.
        Assert.Equal(new[] { "Level0", "enemy", "Soldier#1", "X:" + guard.x + " Y:" + guard.y + " Z:" + guard.z },
            File.ReadAllLines(dir + "/Level_Info/Hero/SCENESTATE.txt"));
        string[] map = File.ReadAllLines(dir + "/Level_Info/Hero/Level0_map.txt");
        Assert.Equal(55, map.Length);
        Assert.Equal('1', map[(int)(p.z / 10)][(int)(p.x / 10)]);
        // Fourteen columns east means 140 units from the player, a cell that stays unvisited and
        // so must hold '0'.
        Assert.Equal('0', map[(int)(p.z / 10)][(int)(p.x / 10) + 14]);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Job6_Options_pauses_and_resumes_by_button_and_Escape_and_Quit_exits()
    {
        Play.Fresh();
        Play.NewGame("Hero");
        Play.Click("Options");
        Assert.True(G.c_script.OptionsPanel.activeSelf);
        Assert.False(G.c_script.Minimap.activeSelf);
        Assert.Equal(0, Time.timeScale);
        Play.Click("Resume");
        Assert.False(G.c_script.OptionsPanel.activeSelf);
        Assert.True(G.c_script.Minimap.activeSelf);
        Assert.Equal(1, Time.timeScale);
        Play.Hold(KeyCode.Escape, 1);
        Assert.True(G.c_script.OptionsPanel.activeSelf);
        Assert.Equal(0, Time.timeScale);
        Play.Hold(KeyCode.Escape, 1);
        Assert.False(G.c_script.OptionsPanel.activeSelf);
        Assert.Equal(1, Time.timeScale);
        Play.Click("Options");
        Play.Click("Quit");
        Assert.True(Engine.QuitRequested);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void NewSave_a_taken_name_shows_already_and_keeps_the_old_save()
    {
        string dir = Play.Fresh();
        Saves(dir, "Hero");
        Play.Click("New_Game");
        Play.Find("Name_Input").GetComponent<InputField>().text = "Hero";
        Engine.Step(1);
        Play.Click("Done");
        Engine.Step(2);
        Assert.True(Play.Find("Already").activeSelf);
        Assert.Equal("old", File.ReadAllText(dir + "/Level_Info/Hero/PlayerValues.txt"));
        Assert.Equal("MainScreenScene", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void NewSave_name_rules_mark_bad_characters_cut_past_16_and_refuse_under_3()
    {
        string dir = Play.Fresh();
        Play.Click("New_Game");
        InputField input = Play.Find("Name_Input").GetComponent<InputField>();
        Text brief = Play.Find("Brief").GetComponent<Text>();
        input.text = "ab";
        Engine.Step(1);
        Play.Click("Done");
        // The message counts the characters typed, so "ab" gives 2 and "a" gives 1.
        Assert.Contains("C'mon use more then 2 characters.", brief.text);
        input.text = "a";
        Engine.Step(1);
        Play.Click("Done");
        Assert.Contains("C'mon use more then 1 characters.", brief.text);
        // A refused name must not create any save folder.
        Assert.Empty(Directory.GetDirectories(dir + "/Level_Info"));

        input.text = "a<b:c/d";
        Engine.Step(2);
        // Each of the characters <, : and / is replaced by ♥ while the text is being typed.
        Assert.Equal("a♥b♥c♥d", input.text);
        // Splitting on the warning and skipping the first piece leaves one piece per time the
        // warning occurs, so exactly one warning is expected even though two frames passed.
        Assert.Single(brief.text.Split("Hey, what did I just say.").Skip(1));
        input.text = "abcdefghijklmnopqrs";
        Engine.Step(1);
        // Nineteen letters are cut down to the first 16.
        Assert.Equal("abcdefghijklmnop", input.text);
        Assert.Contains("no more then 16 characters", brief.text);
        Assert.Equal("MainScreenScene", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ReadPlayer_reads_what_WritePlayer_wrote_in_both_mod_formats()
    {
        string dir = Play.Fresh();
        Play.NewGame("Hero");
        ITEM gun = Give("Items/GUNS/Rifle", 0);
        // Only magnet and chain are set, so the read-back flags must show exactly these two as
        // true.
        gun.magnet = gun.chain = true;
        gun.damage = 33;
        Give("Items/HELMETS/Helmet", 1).helmmod = new[] { 2, 4 };
        Give("Items/ARMOR/Armor", 2).armormod = new[] { 1, 3, 5 };
        // The Cap arrives after a helmet is already worn, so it goes to bag slot 0.
        Give("Items/HELMETS/Cap", 1).helmmod = new[] { 4, 1 };
        // Writing directly, without the menu, isolates the writer and reader from the Save button.
        WritePlayer.Write_Player();
        string file = dir + "/Level_Info/Hero/PlayerValues.txt";
        string[] ints = File.ReadAllLines(file);

        Load(dir);
        Assert.Equal(new[] { true, false, false, true, false }, new[] { G.pl.gun.magnet, G.pl.gun.bounce, G.pl.gun.irratic, G.pl.gun.chain, G.pl.gun.explode });
        Assert.Equal(33, G.pl.gun.damage);
        Assert.Equal(new[] { 2, 4 }, G.pl.helmet.helmmod);
        Assert.Equal(new[] { 1, 3, 5 }, G.pl.armor.armormod);
        Assert.Equal(new[] { 4, 1 }, G.center.slots[0].item_obj.GetComponent<ITEM>().helmmod);

        // The older format: a bool per mod, true for level 5.
        for (int k = 0; k < ints.Length; k++)
            if (ints[k] == "blank" && (ints[k + 2] == "1" || ints[k + 2] == "2"))
                for (int m = k + 3; m < k + 5 + int.Parse(ints[k + 2]) - 1; m++)
                    ints[m] = (int.Parse(ints[m]) >= 3).ToString();
        File.WriteAllLines(file, ints);
        Load(dir);
        // In the older format a true reads back as level 5 and a false as 0.
        Assert.Equal(new[] { 0, 5 }, G.pl.helmet.helmmod);
        Assert.Equal(new[] { 0, 5, 5 }, G.pl.armor.armormod);
        Assert.Equal(new[] { 5, 0 }, G.center.slots[0].item_obj.GetComponent<ITEM>().helmmod);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void CurrentSceneState_file_keeps_live_enemies_where_they_stood_for_its_own_scene()
    {
        string dir = Play.Fresh();
        Play.NewGame("Hero");
        SceneManager.LoadScene("Level1");
        Engine.Step(2);
        Play.Find("Guard#2").GetComponent<Enemy>().health = 0;
        Engine.Step(2);
        Transform guard = Play.Find("Guard#1").transform;
        // Fractional coordinates are set on purpose so that the truncation on read-back can be
        // seen.
        Vector3 at = guard.position = new Vector3(70.7f, 6.5f, guard.position.z + 5.25f);
        CurrentSceneState.WriteScene();
        string file = dir + "/Level_Info/Hero/SCENESTATE.txt";
        // The killed Guard#2 is left out, and only Guard#1 is written, with its exact coordinates.
        Assert.Equal(new[] { "Level1", "enemy", "Guard#1", "X:70.7 Y:6.5 Z:" + at.z }, File.ReadAllLines(file));

        SceneManager.LoadScene("Level1");
        Engine.Step(2);
        CurrentSceneState.ReadScene();
        // Coordinates come back cut to whole numbers: 70.7 becomes 70 and 6.5 becomes 6.
        Assert.Equal(new Vector3(70, 6, (int)at.z), Play.Find("Guard#1").transform.position);
        // A Unity Destroy takes effect only after the current frame, so one step runs before
        // checking that the unlisted Guard#2 is gone.
        Engine.Step(1);
        Assert.Null(GameObject.Find("Guard#2"));

        // A file written in another level leaves this one alone.
        File.WriteAllText(file, File.ReadAllText(file).Replace("Level1", "Level3"));
        SceneManager.LoadScene("Level1");
        Engine.Step(2);
        CurrentSceneState.ReadScene();
        Engine.Step(1);
        Assert.NotNull(GameObject.Find("Guard#2"));
        Assert.NotEqual(70, Play.Find("Guard#1").transform.position.x);

        // Two live soldiers of one name each get their own saved place.
        File.WriteAllText(file, "Level1\nenemy\nGuard#1\nX:70 Y:6 Z:200\nenemy\nGuard#1\nX:90 Y:6 Z:210\n");
        SceneManager.LoadScene("Level1");
        Engine.Step(2);
        // Renaming gives two live enemies the same name, and each of the two saved entries must go
        // to a different one of them.
        Play.Find("Guard#2").name = "Guard#1";
        CurrentSceneState.ReadScene();
        Assert.Equal(new[] { 70f, 90f }, GameObject.FindGameObjectsWithTag("enemy").Where(g => g.name == "Guard#1").Select(g => g.transform.position.x).OrderBy(x => x));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void PopulateLoad_lists_one_button_per_save_folder_and_refresh_follows_the_folders()
    {
        string dir = Play.Fresh();
        Saves(dir, "Alpha", "Beta", "Gamma");
        Play.Click("Load_Game");
        Populate_Load list = Play.Find("Load_List").GetComponent<Populate_Load>();
        Assert.Equal(new[] { "Alpha", "Beta", "Gamma" }, Listed(list));
        // Each listed save adds 100 to the list's height: three saves give 300.
        Assert.Equal(3 * 100, list.GetComponent<RectTransform>().sizeDelta.y);

        Directory.Delete(dir + "/Level_Info/Beta", true);
        Saves(dir, "Delta");
        // A refresh is called by hand after the folders change on disk, and the list must follow
        // the folders rather than keep the old buttons.
        list.Check_Load_Files();
        Engine.Step(1);
        Assert.Equal(new[] { "Alpha", "Delta", "Gamma" }, Listed(list));
        // The Panel child survives the rebuild, and Listed skips it when collecting save buttons.
        Assert.NotNull(list.transform.Find("Panel"));
        Assert.Empty(Engine.Errors);
    }

    /// <summary>The save buttons shown, by name, each labelled with its name.</summary>
    static string[] Listed(Populate_Load list)
    {
        List<string> names = new List<string>();
        foreach (Transform t in list.transform)
            if (t.gameObject.activeSelf && t.name != "Panel")
            {
                // Each button's first child carries the label, which must match the button's name.
                Assert.Equal(t.name, t.GetChild(0).GetComponent<Text>().text);
                names.Add(t.name);
            }
        // An ordinal sort makes the comparison independent of the order the buttons appear in.
        names.Sort(StringComparer.Ordinal);
        return names.ToArray();
    }

    static Vector3 Lying(string name)
    {
        // Only unequipped copies are searched, so an item of the same name already worn is not
        // matched.
        return UnityEngine.Object.FindObjectsOfType<ITEM>().First(i => !i.equipped && i.name == name).transform.position;
    }

    static void Saves(string dir, params string[] names)
    {
        foreach (string n in names)
        {
            Directory.CreateDirectory(dir + "/Level_Info/" + n);
            // The content "old" lets tests prove a save was left untouched.
            File.WriteAllText(dir + "/Level_Info/" + n + "/PlayerValues.txt", "old");
        }
    }

    /// <summary>An item from Resources, named like its prefab, equipped or else put in the bag.</summary>
    static ITEM Give(string path, int type)
    {
        GameObject prefab = (GameObject)Resources.Load(path);
        GameObject go = UnityEngine.Object.Instantiate(prefab);
        // The name is reset because Unity's Instantiate appends "(Clone)", and the tests compare
        // item names against prefab names.
        go.name = prefab.name;
        G.center.Equip_store(go, type);
        return go.GetComponent<ITEM>();
    }

    static void Load(string dir)
    {
        Play.Fresh(dir);
        Play.Click("Load_Game");
        Play.Click("Hero");
        // Three frames are enough here, because these checks read only the player and bag values,
        // not the level's loading bar.
        Engine.Step(3);
    }
}
