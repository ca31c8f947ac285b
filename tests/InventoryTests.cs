// Jobs 17, 18, 20, 21, issue 5 (EventControl) and the rules they rest on: pick-ups, the bag, the store, doors, the HUD.
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test starts a fresh game through Begin, and most end by asserting that Engine.Errors is
/// empty, so an exception logged in any frame fails the test even when the state looks right. Scrap
/// sums start from the 350 a new game holds here; for example, a 30-scrap pick-up gives 380.
/// </summary>
public class InventoryTests
{
    [Fact]
    public void Job17_PickingUp_equips_into_a_free_slot_else_bags_and_takes_scraps_and_grenades()
    {
        Begin(false);
        // The lying pistol is told apart from any worn one because its equipped flag is false.
        ITEM pistol = Object.FindObjectsOfType<ITEM>().First(i => i.name == "Pistol" && !i.equipped);
        // The number is taken from where the pistol lies, before the tap picks it up.
        int number = CurrentSceneState.ItemNumber(pistol.transform.position);
        // With no gun worn, the tap puts the pistol straight into the gun place rather than into
        // the bag.
        Play.Tap(pistol.transform.position);
        Assert.Same(pistol, G.pl.gun);
        Assert.True(pistol.equipped);
        // Worn at once, it counts as picked up, so it does not lie there again on a return or a load.
        Assert.Contains(number, G.pickedUp);

        // The gun place is now full, so a second gun goes to the first bag slot and the worn
        // pistol stays.
        ITEM revolver = Drop("Items/GUNS/Revolver");
        Play.Tap(revolver.transform.position);
        Assert.Same(revolver.gameObject, G.center.slots[0].item_obj);
        Assert.Same(pistol, G.pl.gun);

        // A salvage pick-up pays its storecost in scraps and is destroyed, so 350 plus 30 gives
        // 380.
        ITEM salvage = Drop("Items/SalvagePick");
        salvage.storecost = 30;
        Play.Tap(salvage.transform.position);
        Assert.Equal(380, G.pl.scraps);
        // Unity's overloaded == reports a destroyed object as null, so this checks that the
        // pick-up was destroyed.
        Assert.True(salvage == null);

        // A grenade pick-up only raises the grenade count and takes no bag slot, so slot 1, next
        // after the revolver, stays empty.
        ITEM grenade = Drop("Items/Grenade_PickUp");
        Play.Tap(grenade.transform.position);
        Assert.Equal(1, G.pl.grenadecount);
        Assert.True(grenade == null);
        Assert.Null(G.center.slots[1].item_obj);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Job18_Inventory_opens_shows_gear_repairs_equips_salvages_and_buys_from_the_store()
    {
        // With the tutorial off, two Up calls climb two levels to one that has a store.
        Begin(true);
        Up(); Up();
        // Pistol, cap and vest fill the three worn places, so the revolver and armour that follow
        // go to bag slots 0 and 1.
        Give("Items/GUNS/Pistol"); Give("Items/HELMETS/Cap"); Give("Items/ARMOR/Vest");
        Give("Items/GUNS/Revolver"); Give("Items/ARMOR/Armor");

        Play.Click("Menu_Button");
        Assert.True(G.center.MENU.activeSelf);
        // One frame lets the opened menu fill in the slot names and panel texts.
        Engine.Step(1);
        Assert.Equal(40, G.center.slots.Count);
        Assert.Equal("Revolver", G.center.slots[0].name_text.text);
        Assert.Equal("13", G.center.slots[0].mytext.text);
        Assert.Equal("Empty", G.center.slots[2].name_text.text);
        Assert.Equal("8", Text("GunPanelText"));
        // Chest and helmet panels show armour as current over max.
        Assert.Equal("15/15", Text("ChestPanelText"));
        Assert.Equal("10/10", Text("HelmetPanelText"));

        // At 4 of 10 the helmet has something to mend; one press of Repair mends one point for one
        // scrap, so 350 becomes 349.
        G.pl.helmet.armor = 4;
        Select(Play.Find("Helmet_Panel"));
        Play.Click("Repair");
        Assert.Equal(5, G.pl.helmet.armor);
        Assert.Equal(349, G.pl.scraps);

        // Equip on a bag slot swaps items: the revolver becomes the gun and the pistol takes its
        // slot.
        Select(G.center.slots[0].gameObject);
        Play.Click("Equip");
        Assert.Equal("Revolver", G.pl.gun.name);
        Assert.Equal("Pistol", G.center.slots[0].item_obj.name);

        // The reference is kept so the destroyed armour can still be checked after its slot
        // empties.
        ITEM armour = G.center.slots[1].item_obj.GetComponent<ITEM>();
        Select(G.center.slots[1].gameObject);
        Play.Click("Salvage");
        // Salvaging the armour pays 30, so 349 becomes 379.
        Engine.Step(1);
        Assert.Equal(379, G.pl.scraps);
        Assert.Null(G.center.slots[1].item_obj);
        Assert.True(armour == null);

        Play.Click("Menu_Button");
        Assert.False(G.center.MENU.activeSelf);
        G.pl.armor.armor = 5;
        Play.Click("RepairAll");
        // Over 30 frames, RepairAll mends 10 chest points and the helmet's 5 missing points at one
        // scrap each, so 379 minus 15 leaves 364.
        Engine.Step(30);
        Assert.Equal(15, G.pl.armor.armor);
        Assert.Equal(10, G.pl.helmet.armor);
        Assert.Equal(364, G.pl.scraps);

        Store store = Object.FindObjectOfType<Store>();
        // A second store far off leaves this one's menu open.
        Object.Instantiate(store.gameObject).transform.position += new Vector3(0, 0, -150);
        Engine.Step(1);
        // Tapping the store opens its panel together with the inventory menu.
        Play.Tap(store.transform.position);
        Assert.True(G.center.STOREPANEL.activeSelf);
        Assert.True(G.center.MENU.activeSelf);
        // Only filled store slots are listed, in stock order.
        Assert.Equal(new[] { "Revolver", "Rifle", "Shotgun", "Helmet", "Armor", "HeavyHelmet", "HeavyArmor" },
            store.slots.Where(s => s.item_obj != null).Select(s => s.item_obj.name));
        Assert.Equal("ŝ120", store.slots[0].store_cost.text);
        // The shotgun's 30 (15 x 7 / 35 x 10) plus 25.
        Assert.Equal("55", store.slots[2].mytext.text);
        // Buying is Equip on a store slot: 364 less the revolver's 120 leaves 244, the store slot
        // empties, and the revolver lands in bag slot 1, which the salvage freed.
        Select(store.slots[0].gameObject);
        Play.Click("Equip");
        Engine.Step(1);
        Assert.Equal(244, G.pl.scraps);
        Assert.Null(store.slots[0].item_obj);
        Assert.Equal("Revolver", G.center.slots[1].item_obj.name);
        // Walking off closes the store and brings the map back.
        G.pl.transform.position += new Vector3(0, 0, -40);
        Engine.Step(2);
        Assert.False(G.center.MENU.activeSelf);
        Assert.True(G.c_script.Minimap.activeSelf);

        // Above 100 frames a second a step still mends 1; with no chest armour, a full helmet ends the repair.
        G.pl.armor.armor = 5;
        Time.timeScale = 0.5f;
        Play.Click("RepairAll");
        Engine.Step(30);
        // Time scale is restored before the asserts so that later frames run at normal speed.
        Time.timeScale = 1;
        Assert.Equal(15, G.pl.armor.armor);
        // With chest armour null and the helmet already full, RepairAll stops within one frame.
        G.pl.armor = null;
        Play.Click("RepairAll");
        Engine.Step(1);
        Assert.False(G.center.REPAIRING);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Job20_Doors_slide_open_and_an_unlocker_refills_armour_and_unlocks_its_door()
    {
        Begin(true);
        Up(); Up();
        // The door's x is recorded while it is closed; after 240 frames it must have moved more
        // than 15 units.
        Transform slide = Play.Find("SlidingDoor").transform;
        float closedX = slide.position.x;
        Engine.Step(240);
        Assert.True(slide.position.x > closedX + 15);

        locked_door door = Play.Find("LockedDoor").GetComponent<locked_door>();
        Assert.True(door.locked);
        // A worn vest at 2 of 15 shows the refill.
        ITEM vest = Give("Items/ARMOR/Vest");
        vest.armor = 2;
        // This spot puts the player within reach of the unlocker, and five frames let it notice.
        G.pl.transform.position = new Vector3(50, 6.5f, 70);
        Engine.Step(5);
        // The tap goes on child 1 of the unlocker. The armour fills at once, but the door stays
        // locked until a delay of less than 70 frames has passed.
        Play.Tap(Play.Find("Unlocker").transform.GetChild(1).position);
        Assert.Equal(15, vest.armor);
        Assert.True(door.locked);
        Engine.Step(70);
        Assert.False(door.locked);
        // Once unlocked, the door's rigidbody has no constraints and its hinge may swing to -135
        // degrees.
        Assert.Equal(RigidbodyConstraints.None, door.GetComponent<Rigidbody>().constraints);
        Assert.Equal(-135f, door.GetComponent<HingeJoint>().limits.min);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Job21_HUD_stats_prices_health_bar_icons_popups_props_train_and_sounds()
    {
        Begin(false);
        ITEM pistol = Object.FindObjectsOfType<ITEM>().First(i => i.name == "Pistol" && !i.equipped);
        // An item lying in the level has an icon whose ICON.inst points back at that item.
        Assert.Same(pistol.gameObject, pistol.icon.GetComponent<ICON>().inst);
        Assert.NotNull(GameObject.Find("Popup"));
        // A click at a screen corner, pressed in one frame and released in the next, removes the
        // popup a new game shows.
        Engine.MousePosition = new Vector3(5, 5, 0);
        Engine.SetMouseButton(0, true);
        Engine.Step(1);
        Engine.SetMouseButton(0, false);
        Engine.Step(1);
        Assert.Null(GameObject.Find("Popup"));
        // The icon is read before the tap so its destruction can be checked afterwards.
        GameObject icon = pistol.icon;
        Play.Tap(pistol.transform.position);
        Engine.Step(1);
        Assert.True(icon == null);

        Play.Click("Options");
        Engine.Step(1);
        // The options panel shows the name, scene, play time, kills and deaths of a new game.
        Assert.Equal(new[] { "Tester", "Level0-20", "Timeplayed: 0:00", "Kills: 0", "Deaths: 0" },
            new[] { "Stat_Name", "Stat_Scene", "Stat_Time", "Stat_Kills", "Stat_Deaths" }.Select(Text));
        Play.Click("Resume");

        Enemy guard = Object.FindObjectOfType<Enemy>();
        // Damage makes the mini health bar sit 7.75 above the soldier, tilted 119 degrees about x.
        guard.health -= 10;
        Engine.Step(2);
        ControlMiniHealthBar bar = guard.GetComponentInChildren<ControlMiniHealthBar>();
        Assert.Equal(new Vector3(0, 7.75f, 0), bar.transform.localPosition);
        Assert.True(Vector3.Angle(Quaternion.Euler(119, 0, 0) * Vector3.up, bar.transform.up) < 0.1f);

        // The third wall prop turns over 10 frames until its up axis is 30 degrees from vertical
        // about the left axis.
        Transform fan = Object.Instantiate(Example.Prefabs.WallProps[2]).transform;
        Engine.Step(10);
        Assert.True(Vector3.Angle(Quaternion.AngleAxis(30, Vector3.left) * Vector3.up, fan.up) < 0.1f);

        Sounds pool = G.sounds;
        AudioSource[] sources = pool.GetComponentsInChildren<AudioSource>();
        // Six plays over five sources wrap around, so the sixth clip, clip5, replaces clip0 in the
        // first source.
        for (int i = 0; i < 6; i++)
        {
            pool.Play_clip(i);
            Engine.Step(1);
        }
        Assert.Equal(5, sources.Length);
        Assert.Equal(new[] { "clip5", "clip1", "clip2", "clip3", "clip4" }, sources.Select(a => a.clip.name));
        // Each source keeps its own place, and a positional clip plays 3D at pitch 1 whatever its source played before.
        Engine.Step(120);
        pool.Play_clip(0, new Vector3(10, 0, 0), 0.5f, 2f);
        pool.Play_clip(1);
        Engine.Step(120);
        pool.Play_clip(2, new Vector3(50, 0, 0));
        pool.Play_clip(3, new Vector3(90, 0, 0), 0.5f);
        Assert.Equal(new[] { 1f, 1f }, new[] { sources[0].pitch, sources[1].spatialBlend });
        // Source 0 ends at x 50 and source 1 at x 90.
        Assert.Equal(new[] { 50, 90 }, new[] { Mathf.RoundToInt(sources[0].transform.position.x), Mathf.RoundToInt(sources[1].transform.position.x) });

        // Two levels up, the train moves 3 units in 10 frames, checked to one decimal place.
        Up(); Up();
        Transform train = Play.Find("Train").transform;
        Vector3 from = train.position;
        Engine.Step(10);
        Assert.Equal(3f, (train.position - from).magnitude, 1);

        // Zero health brings the death panel within 220 frames, showing the 123 scraps held, a
        // free price of 0 and a pay price of 400.
        G.pl.scraps = 123;
        G.pl.health = 0;
        Engine.Step(220);
        Assert.True(G.c_script.Dead_Panel.activeSelf);
        Assert.Equal("123", Text("Scraps_Have"));
        Assert.Equal("0", Text("Free_Price"));
        Assert.Equal("400", Text("Pay_Price"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Issue5_Equip_a_mod_needs_a_worn_gun_then_goes_onto_it_or_into_free_armour_and_helmet_places()
    {
        Begin(true);
        // With no gun worn, the chain goes to bag slot 0, and Equip leaves it there.
        ITEM chain = Give("Items/PERKS/chain");
        Play.Click("Menu_Button");
        Select(G.center.slots[0].gameObject);
        Play.Click("Equip");
        Engine.Step(1);
        Assert.Same(chain.gameObject, G.center.slots[0].item_obj);
        Assert.Null(G.pl.gun);

        // The pistol, cap and vest are now worn, and the four perks follow the chain into bag
        // slots 1 to 4.
        ITEM pistol = Give("Items/GUNS/Pistol");
        ITEM cap = Give("Items/HELMETS/Cap");
        ITEM vest = Give("Items/ARMOR/Vest");
        foreach (string perk in new[] { "speed", "healthregen", "armorregen", "speed" })
            Give("Items/PERKS/" + perk);
        // Equip is pressed on slots 0 to 4 in turn: the chain goes onto the pistol, three perks
        // fill the vest's places and one fills the cap's first place.
        for (int i = 0; i < 5; i++)
        {
            Select(G.center.slots[i].gameObject);
            Play.Click("Equip");
        }
        Engine.Step(1);
        Assert.True(pistol.chain);
        Assert.True(chain == null);
        Assert.True(Play.Find("Gun_Chain").activeSelf);
        Assert.Equal(new[] { 5, 6, 7 }, vest.armormod);
        // The cap's second place stays 0 because only four perks went to armour and helmet.
        Assert.Equal(new[] { 5, 0 }, cap.helmmod);
        Assert.All(G.center.slots, s => Assert.Null(s.item_obj));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Issue5_Salvage_a_gun_gives_its_worth_sets_salvage_gun_and_a_high_rate_brings_a_mod_back()
    {
        Begin(true);
        // The pistol takes the gun place, so the rifle goes to bag slot 0.
        Give("Items/GUNS/Pistol");
        ITEM rifle = Give("Items/GUNS/HeavyRifle");
        // A damage rate of 10 (150 / 15) always gives a mod back; worth 100 scraps.
        rifle.damage = 150;
        Play.Click("Menu_Button");
        Select(G.center.slots[0].gameObject);
        Play.Click("Salvage");
        Engine.Step(1);
        // 350 plus the rifle's worth of 100 gives 450.
        Assert.Equal(450, G.pl.scraps);
        Assert.True(G.center.salvage_gun);
        Assert.True(EventControl.salvageonce);
        Assert.True(rifle == null);
        // The mod given back fills slot 0 with type 3, the type Equip_store is given for perks in
        // the test below.
        Assert.Equal(3, G.center.slots[0].item_obj.GetComponent<ITEM>().type);
        Assert.True(G.center.first_mod);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Issue5_Buying_without_enough_scraps_leaves_the_item_and_the_scraps()
    {
        Begin(true);
        Up(); Up();
        // 100 scraps is less than the revolver's 120.
        G.pl.scraps = 100;
        Store store = Object.FindObjectOfType<Store>();
        Play.Tap(store.transform.position);
        Select(store.slots[0].gameObject);
        Play.Click("Equip");
        Engine.Step(1);
        Assert.Equal("Revolver", store.slots[0].item_obj.name);
        Assert.Equal(100, G.pl.scraps);
        Assert.All(G.center.slots, s => Assert.Null(s.item_obj));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Issue5_UseofInven_the_Level1_tutorial_runs_from_collecting_to_good_luck()
    {
        Begin(false);
        // With the tutorial on, tapping everything near the start and then near (95, 216) wears a
        // pistol, a vest and a cap.
        TapAll();
        G.pl.transform.position = new Vector3(95, 6.5f, 216);
        Engine.Step(2);
        TapAll();
        Assert.Equal(new[] { "Pistol", "Vest", "Cap" }, new[] { G.pl.gun.name, G.pl.armor.name, G.pl.helmet.name });
        // Arriving in Level1 sets step -1; picking up the items near (168, 216) moves it to step
        // 0.
        Up();
        Assert.Equal("Level1", SceneManager.GetActiveScene().name);
        Assert.Equal(-1, UseofInven.step);
        Assert.True(Play.Find("Prompt_Collect").activeSelf);
        G.pl.transform.position = new Vector3(168, 6.5f, 216);
        Engine.Step(2);
        TapAll();
        Assert.Equal(0, UseofInven.step);

        // Each step advances one frame after its action: opening the menu, wearing a gun, wearing
        // armour and a helmet, each followed by Next.
        Play.Click("Menu_Button");
        Engine.Step(1);
        Assert.Equal(1, UseofInven.step);
        Assert.True(Play.Find("Prompt_Weapon").activeSelf);
        Equip("Revolver");
        Assert.Equal("Revolver", G.pl.gun.name);
        Play.Click("Next");
        Engine.Step(1);
        Assert.Equal(2, UseofInven.step);
        Equip("Armor");
        Equip("Helmet");
        Assert.Equal("Armor", G.pl.armor.name);
        Assert.Equal("Helmet", G.pl.helmet.name);
        Play.Click("Next");
        Engine.Step(1);
        Assert.Equal(3, UseofInven.step);
        // With no gun worn, step 3 waits.
        ITEM gun = G.pl.gun;
        G.pl.gun = null;
        Engine.Step(2);
        Assert.Equal(3, UseofInven.step);
        Assert.Empty(Engine.Errors);
        // With the gun back, the chain equips onto it and the tutorial moves to step 4.
        G.pl.gun = gun;
        Equip("chain");
        Engine.Step(1);
        Assert.Equal(4, UseofInven.step);
        Assert.True(Play.Find("Prompt_Salvage").activeSelf);
        // The pistol is in the bag after the earlier revolver swap; salvaging it gives step 5.
        Select(G.center.slots.First(s => s.item_obj != null && s.item_obj.name == "Pistol").gameObject);
        Play.Click("Salvage");
        Engine.Step(1);
        Assert.Equal(5, UseofInven.step);
        Assert.True(Play.Find("Prompt_GoodLuck").activeSelf);
        Play.Click("Next");
        Engine.Step(1);
        // Next at the good-luck prompt ends the tutorial; the menu button then closes the open
        // menu, and within 200 frames the tutorial object is gone.
        Assert.False(UseofInven.active);
        Play.Click("Menu_Button");
        Assert.False(G.center.MENU.activeSelf);
        Engine.Step(200);
        Assert.Null(GameObject.Find("UseofInven"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Center_Equip_store_wears_into_free_places_bags_the_rest_pays_pickups_and_refuses_a_full_bag()
    {
        Begin(false);
        Center c = G.center;
        string[] gear = { "Items/GUNS/Pistol", "Items/HELMETS/Cap", "Items/ARMOR/Vest" };
        // Equip_store returns false when it wears the item in place t (0 gun, 1 helmet, 2 armour)
        // and true when it bags the item or uses it up.
        for (int t = 0; t < 3; t++)
            Assert.False(c.Equip_store(New(gear[t]), t));
        Assert.Equal(new[] { "Pistol", "Cap", "Vest" }, new[] { G.pl.gun.name, G.pl.helmet.name, G.pl.armor.name });
        for (int t = 0; t < 3; t++)
            Assert.True(c.Equip_store(New(gear[t]), t));
        Assert.Equal(new[] { "Pistol", "Cap", "Vest" }, c.slots.Take(3).Select(s => s.item_obj.name));
        // A perk goes to the bag and sets first_mod.
        Assert.True(c.Equip_store(New("Items/PERKS/bounce"), 3));
        Assert.True(c.first_mod);
        // Types 9 and 10 take a 25-scrap salvage pick, so 350 becomes 375, and a grenade; neither
        // uses a slot, so four slots hold items.
        GameObject pick = New("Items/SalvagePick");
        pick.GetComponent<ITEM>().storecost = 25;
        Assert.True(c.Equip_store(pick, 9));
        Assert.True(c.Equip_store(New("Items/Grenade_PickUp"), 10));
        Assert.Equal(375, G.pl.scraps);
        Assert.Equal(1, G.pl.grenadecount);
        Assert.Equal(4, c.slots.Count(s => s.item_obj != null));
        // Chains fill every empty slot, after which another gun finds neither a free place nor a
        // bag slot.
        while (c.slots.Any(s => s.item_obj == null))
            c.Equip_store(New("Items/PERKS/chain"), 3);
        GameObject extra = New("Items/GUNS/Rifle");
        Assert.False(c.Equip_store(extra, 0));
        // The refused rifle stays unparented at the scene root.
        Assert.Null(extra.transform.parent);
    }

    [Fact]
    public void Center_repair_with_too_few_scraps_mends_nothing_and_charges_nothing()
    {
        Begin(true);
        ITEM cap = Give("Items/HELMETS/Cap");
        ITEM vest = Give("Items/ARMOR/Vest");
        // Both pieces are at zero armour and the player holds zero scraps.
        cap.armor = 0;
        vest.armor = 0;
        G.pl.scraps = 0;
        Play.Click("Menu_Button");
        Select(Play.Find("Helmet_Panel"));
        Play.Click("Repair");
        Assert.Equal(0, cap.armor);
        Play.Click("Menu_Button");
        // With one scrap, 10 frames of RepairAll leave both pieces at 0 and the scrap unspent.
        G.pl.scraps = 1;
        Play.Click("RepairAll");
        Engine.Step(10);
        Assert.Equal(0, cap.armor + vest.armor);
        Assert.Equal(1, G.pl.scraps);
    }

    /// <summary>
    /// Starts a new game named Tester; tutorialDone switches off the inventory tutorial so its
    /// prompts and steps do not affect the test.
    /// </summary>
    static void Begin(bool tutorialDone)
    {
        Play.Fresh();
        Play.NewGame("Tester");
        if (tutorialDone)
            UseofInven.active = false;
    }

    static void Up()
    {
        // Standing 12 above the End_Stairs loads the next level; 70 frames cover the load and the
        // 60-tick loading bar.
        G.pl.transform.position = GameObject.Find("End_Stairs").transform.position + Vector3.up * 12;
        Engine.Step(70);
    }


    /// <summary>Taps each item lying within reach of the player.</summary>
    static void TapAll()
    {
        // Only items that are not worn and lie within 30 units are tapped; one frame afterwards
        // lets the taps take effect.
        foreach (ITEM it in Object.FindObjectsOfType<ITEM>().Where(i => !i.equipped && (i.transform.position - G.pl.transform.position).magnitude < 30).ToArray())
            Play.Tap(it.transform.position);
        Engine.Step(1);
    }

    static void Select(GameObject go)
    {
        // The selection is what the Equip, Salvage and Repair buttons act on; one frame lets it
        // register.
        EventSystem.current.SetSelectedGameObject(go);
        Engine.Step(1);
    }

    static string Text(string name)
    {
        return Play.Find(name).GetComponent<Text>().text;
    }

    static void Equip(string name)
    {
        Select(G.center.slots.First(s => s.item_obj != null && s.item_obj.name == name).gameObject);
        Play.Click("Equip");
    }

    static GameObject New(string path)
    {
        GameObject prefab = (GameObject)Resources.Load(path);
        GameObject g = Object.Instantiate(prefab);
        // Instantiate appends "(Clone)" to the name, and the tests compare names, so the clone
        // takes the prefab's name.
        g.name = prefab.name;
        return g;
    }

    /// <summary>An item lying 8 units beside the player, as a soldier drops it.</summary>
    static ITEM Drop(string path)
    {
        ITEM it = New(path).GetComponent<ITEM>();
        it.equipped = false;
        // The y offset of -5.5 puts the item 1 unit high when the player stands at 6.5.
        it.transform.position = G.pl.transform.position + new Vector3(8, -5.5f, 0);
        Engine.Step(1);
        return it;
    }

    /// <summary>Gear handed over as a pick-up hands it: worn if that place is free, else bagged.</summary>
    static ITEM Give(string path)
    {
        ITEM it = New(path).GetComponent<ITEM>();
        G.center.Equip_store(it.gameObject, it.type);
        // Equip_store either wears or bags the item; equipped is then set so searches for lying
        // items skip it.
        it.equipped = true;
        return it;
    }
}
