// The host's part: builds MainScreenScene as Unity's editor scene would hold it (see SCENES.md §1-§3, §6, §7).
// Art is blank placeholders: empty meshes, plain materials, clips with a length.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Example
{
    /// <summary>
    /// Builds the main-menu scene in code: an inactive player rig, a main camera carrying G and the
    /// pathfinding queue, particle and sound objects, and one canvas holding the start menu, save
    /// panels, HUD, options, death panel, win text and inventory. Build creates the player before
    /// the canvas, because the grenade button's lambda captures the player component. BuildCanvas
    /// fills the Canvas_Script's fields and passes it, with the EventControl, to the panel
    /// builders. Panels are filled with children first and deactivated afterwards, and several
    /// lookups rely on the order in which children are made. Small makers (Ui, Obj, Place, Txt,
    /// Img, Btn) parent each object, reset its local transform and then apply a layout offset.
    /// </summary>
    public static class Menu
    {
        public static void Build()
        {
            // The player comes first because BuildCanvas needs its player component; the rig stays
            // inactive, and only g.player_slot keeps a reference to it.
            GameObject mini = BuildPlayer();
            player pl = mini.GetComponent<player>();

            // G's object: the main camera, kept across scenes; everything G holds in statics lives under it.
            GameObject cam = new GameObject("Main Camera");
            cam.tag = "MainCamera";
            // The camera sits 90 above and 55 along z from the player's start (30, 6.5, 216): 6.5
            // + 90 = 96.5 and 216 + 55 = 271.
            cam.transform.position = new Vector3(30, 96.5f, 271);
            cam.AddComponent<Camera>();
            G g = cam.AddComponent<G>();
            cam.AddComponent<P_Camera>();
            PathQueuing pq = cam.AddComponent<PathQueuing>();
            // The PathSearch is on the same object, and the queue is handed that instance through
            // ps.
            pq.ps = cam.AddComponent<PathSearch>();
            g.pathQue = pq;
            g.player_slot = mini;

            GameObject explosion = new GameObject("explosion_part");
            // The explosion object is parked at y -500, far below the floors, whose tops are at
            // 0.75.
            explosion.transform.position = new Vector3(0, -500, 0);
            explosion.AddComponent<ParticleSystem>();
            explosion.AddComponent<Explosion>().master = true;
            explosion.AddComponent<BoxCollider>().size = new Vector3(10, 10, 10);

            GameObject blood = new GameObject("blood_part");
            // The blood_particle is given the ParticleSystem that this same expression adds to the
            // same object.
            blood.AddComponent<blood_particle>().p = blood.AddComponent<ParticleSystem>();

            GameObject audio = Obj("Audio_Clips", cam.transform);
            Sounds sounds = audio.AddComponent<Sounds>();
            // Ten clips named clip0 to clip9, each with a length of 0.5; their indexes follow this
            // loop's order.
            sounds.clips = new AudioClip[10];
            for (int i = 0; i < sounds.clips.Length; i++)
                sounds.clips[i] = new AudioClip { name = "clip" + i, length = 0.5f };

            // Ortho_cam, EventSystem and ICON are children of the camera and move with it; ICON
            // sits 1000 units behind it on local z.
            Obj("Ortho_cam", cam.transform).AddComponent<Camera>();
            Obj("EventSystem", cam.transform).AddComponent<EventSystem>();
            GameObject icon = Obj("ICON", cam.transform);
            icon.transform.localPosition = new Vector3(0, 0, -1000);
            icon.AddComponent<MeshFilter>().sharedMesh = new Mesh();
            icon.AddComponent<MeshRenderer>().material = new Material();

            BuildCanvas(cam.transform, g, pl);
        }

        // The player "mini": rig from Rig (§2), inactive until GeneratedRoom (§1.7).
        static GameObject BuildPlayer()
        {
            // The child indexes used below (chest, hand, hips) assume the bone order that
            // Rig.Humanoid builds.
            GameObject mini = Rig.Humanoid("mini", Rig.PlayerClips);
            mini.tag = "Player";
            // (30, 6.5, 216) is the new-game arrival spot, with 6.5 as the height at which units
            // stand.
            mini.transform.position = new Vector3(30, 6.5f, 216);
            player pl = mini.AddComponent<player>();
            BoxCollider box = mini.AddComponent<BoxCollider>();
            box.size = new Vector3(4, 10, 4);
            pl.collide = box;
            // No contact solver in the stand-in holds the player up on the floor, so gravity stays off.
            mini.AddComponent<Rigidbody>().useGravity = false;
            pl.sights = mini.AddComponent<LineRenderer>();
            // The indicator is read from the Grenade prefab itself, not from a spawned copy.
            pl.gind = Prefabs.Grenade.GetComponent<Grenade_indicator>();
            Transform r = mini.transform.GetChild(0);
            pl.chest = r.GetChild(0);
            // The right hand is five levels under the chest: chest child 2, then child 0 three
            // times; reordering the rig's bones breaks this path.
            pl.right_hand = r.GetChild(0).GetChild(2).GetChild(0).GetChild(0).GetChild(0);
            pl.l_hip = r.GetChild(1);
            pl.r_hip = r.GetChild(2);
            mini.SetActive(false);
            return mini;
        }

        static void BuildCanvas(Transform parent, G g, player pl)
        {
            // Canvas and Frame share the 1022 by 472 reference size that the Edge and inventory
            // offsets below assume.
            GameObject canvas = Ui("Canvas", parent, 0, 0, 1022, 472);
            canvas.AddComponent<Canvas>();
            Canvas_Script cs = canvas.AddComponent<Canvas_Script>();
            Transform c = canvas.transform;
            cs.rect = Ui("Frame", c, 0, 0, 1022, 472).GetComponent<RectTransform>();

            // Menu-only pieces (Dh1/Dh2 are destroyed by GeneratedRoom) and the main menu.
            cs.Dh2 = Img("Menu_Background", c, 0, 0, 1022, 472).gameObject;
            cs.Dh1 = Txt("Title", c, "TOP-DOWN SHOOTER", 0, 180, 400, 60).gameObject;
            cs.Start_Menu = Ui("Start_Menu", c, 0, 0, 300, 300);
            // Each lambda captures cs, and Btn wraps it in one more lambda before adding it to
            // onClick.
            Btn("New_Game", cs.Start_Menu.transform, "New Game", 0, 60, () => cs.New_game());
            Btn("Load_Game", cs.Start_Menu.transform, "Load Game", 0, 0, () => cs.Load_Game());
            Btn("Exit", cs.Start_Menu.transform, "Exit", 0, -60, () => cs.Exit());

            // Both builders return their panels already deactivated.
            cs.New_Save_Panel = BuildNewSave(c, cs);
            cs.Load_Panel = BuildLoad(c, cs);

            // HUD pieces shown by GeneratedRoom.
            cs.Health_Bar = Img("Health_Bar", c, -380, 210, 200, 20).gameObject;
            cs.Health_Bar.SetActive(false);
            // Stick makes the inner image as child 0 and the hint text as child 1, which is why
            // GetChild(0) and GetChild(1) pick inner and learn.
            cs.Button = Stick<Mobile_Movement_Button>("Button", c, -337, -131, "Drag here to move");
            cs.Button.GetComponent<Mobile_Movement_Button>().inner = cs.Button.transform.GetChild(0).gameObject;
            cs.Button.GetComponent<Mobile_Movement_Button>().learn = cs.Button.transform.GetChild(1).gameObject;
            cs.Button_fire = Stick<Mobile_Fire_Button>("Button_fire", c, 343, -139, "Drag here to shoot");
            cs.Button_fire.GetComponent<Mobile_Fire_Button>().inner = cs.Button_fire.transform.GetChild(0).gameObject;
            cs.Button_fire.GetComponent<Mobile_Fire_Button>().learn = cs.Button_fire.transform.GetChild(1).gameObject;
            // MobileControls is added to the camera object, not the canvas, and reads both sticks'
            // components.
            MobileControls mc = parent.gameObject.AddComponent<MobileControls>();
            mc.mob = cs.Button.GetComponent<Mobile_Movement_Button>();
            mc.mof = cs.Button_fire.GetComponent<Mobile_Fire_Button>();

            // Child 0 of the grenade button is the label Text made by Btn; it starts at "0", and
            // grenadeUIcount writes the count into it.
            Button grenade = Btn("Grenade", c, "0", 430, -40, () => pl.ThrowGrenade());
            grenade.gameObject.AddComponent<grenadeUIcount>().count = grenade.transform.GetChild(0).GetComponent<Text>();
            cs.grenade = grenade.gameObject;
            cs.grenade.SetActive(false);

            cs.OptionsPanel = Ui("OptionsPanel", c, 0, 0, 400, 360);
            // The action is null here because the listener needs opts, which is declared only
            // after the button exists.
            cs.Options = Btn("Options", c, "Options", -450, 210, null).gameObject;
            Options_Script opts = cs.Options.AddComponent<Options_Script>();
            opts.Option_Panel = cs.OptionsPanel;
            cs.Options.GetComponent<Button>().onClick.AddListener(() => opts.Button_Enable());
            cs.Options.SetActive(false);
            Transform op = cs.OptionsPanel.transform;
            // Resume and the Options button both call Button_Enable.
            Btn("Resume", op, "Resume", 0, 140, () => opts.Button_Enable());
            Btn("Save", op, "Save", 0, 90, () => opts.SAVEGAME());
            Btn("Reset_Sticks", op, "Reset sticks", 0, 40, () => cs.ResetTogglePositions());
            Btn("Quit", op, "Quit", 0, -10, () => cs.Exit());
            GameObject stats = Ui("Stats", op, 0, -110, 300, 150);
            StatsScript st = stats.AddComponent<StatsScript>();
            st.stats = new Text[5];
            // Five stat lines are stacked 25 apart: y = 50 - i * 25 gives 50, 25, 0, -25 and -50.
            string[] statNames = { "Stat_Name", "Stat_Scene", "Stat_Time", "Stat_Kills", "Stat_Deaths" };
            for (int i = 0; i < 5; i++)
                st.stats[i] = Txt(statNames[i], stats.transform, "", 0, 50 - i * 25, 300, 25);
            cs.OptionsPanel.SetActive(false);

            cs.Minimap = Img("Minimap", c, 420, 170, 160, 120).gameObject;
            cs.Minimap.AddComponent<MapScript>();
            cs.Minimap.SetActive(false);

            cs.Dead_Panel = Ui("Dead_Panel", c, 0, 0, 400, 300);
            Transform dp = cs.Dead_Panel.transform;
            Txt("Dead_Text", dp, "You died", 0, 100, 380, 40);
            // Respawn(0) is the paid respawn, labelled 400 with price type 1; Respawn(1) is the
            // free one, labelled 0 with type 0.
            Button pay = Btn("Respawn_Pay", dp, "Respawn here", 0, 30, () => cs.Respawn(0));
            Price("Pay_Price", pay.transform, "400", 1);
            Button free = Btn("Respawn_Free", dp, "Respawn at the start", 0, -30, () => cs.Respawn(1));
            Price("Free_Price", free.transform, "0", 0);
            // The scraps line starts empty, uses type 2 and sits on the panel itself rather than
            // on a button.
            Price("Scraps_Have", dp, "", 2);
            cs.Dead_Panel.SetActive(false);

            // The win text is stored in g.wintext and starts hidden.
            Text win = Txt("WinText", c, "You won!", 0, 100, 400, 60);
            win.gameObject.AddComponent<Wintext>().text = win;
            g.wintext = win.gameObject;
            g.wintext.SetActive(false);

            // Starts active so that its Awake records Loading_Bar.me; Awake hides it.
            Img("Loading_Bar", c, 0, -200, 600, 20).gameObject.AddComponent<Loading_Bar>();
            // EventControl uses the default 100 by 30 size; the inventory's Equip and Salvage
            // buttons call into it.
            EventControl ec = Ui("EventControl", c).AddComponent<EventControl>();

            BuildInventory(c, cs, ec);
        }

        static GameObject BuildNewSave(Transform c, Canvas_Script cs)
        {
            GameObject panel = Ui("New_Save_Panel", c, 0, 0, 400, 300);
            Transform p = panel.transform;
            // The brief Text is handed to New_Save as its message line.
            Text brief = Txt("Brief", p, "Name your save: 3 to 16 characters, no symbols.", 0, 100, 380, 80);
            GameObject input = Ui("Name_Input", p, 0, 20, 300, 40);
            input.AddComponent<Image>();
            input.AddComponent<InputField>();
            New_Save ns = input.AddComponent<New_Save>();
            ns.brief = brief;
            ns.donebutton = Btn("Done", p, "Done", 0, -40, () => ns.DoneButton());
            // The "taken" button's listener hides the button itself; it is added afterwards
            // because it refers to ns.already.
            ns.already = Btn("Already", p, "That name is taken", 0, -90, null);
            ns.already.onClick.AddListener(() => ns.already.gameObject.SetActive(false));
            ns.already.gameObject.SetActive(false);
            // Back hides this panel and shows the start menu again.
            Btn("Back_New", p, "Back", 0, -130, () => { panel.SetActive(false); cs.Start_Menu.SetActive(true); });
            panel.SetActive(false);
            return panel;
        }

        static GameObject BuildLoad(Transform c, Canvas_Script cs)
        {
            GameObject panel = Ui("Load_Panel", c, 0, 0, 500, 400);
            Transform p = panel.transform;
            GameObject list = Ui("Load_List", p, 0, 0, 460, 300);
            Img("Panel", list.transform, 0, 0, 460, 300);
            Populate_Load pop = list.AddComponent<Populate_Load>();

            GameObject confirm = Ui("Delete_Panel", p, 0, 0, 300, 150);
            Txt("Delete_Text", confirm.transform, "Delete this save?", 0, 40, 280, 30);
            // DeleteFile runs before Check_Load_Files, so the rebuilt list no longer holds the
            // deleted save; then the prompt closes.
            Btn("Delete_Yes", confirm.transform, "Yes", -70, -20, () => { pop.DeleteFile(); pop.Check_Load_Files(); confirm.SetActive(false); });
            Btn("Delete_No", confirm.transform, "No", 70, -20, () => confirm.SetActive(false));
            confirm.SetActive(false);

            // The template: child 0 its text; clones are named after the save folders. Its listeners take the
            // template itself as argument, which Instantiate points at each clone (as the editor's onClick entries).
            Button template = Btn("Save_Button", list.transform, "", 0, 0, null);
            GameObject self = template.gameObject;
            template.onClick.AddListener(pop.Load_Button_Press, self);
            // Pressing Delete runs two listeners: it shows the confirm panel, then calls
            // Load_Button_Delete with the row.
            Button delete = Btn("Delete", template.transform, "Delete", 150, 0, () => confirm.SetActive(true));
            delete.onClick.AddListener(pop.Load_Button_Delete, self);
            Btn("Reset", template.transform, "Reset", 220, 0, null).onClick.AddListener(pop.RESET, self);
            // The template stays inactive and serves only as clone_button.
            template.gameObject.SetActive(false);
            pop.clone_button = template.gameObject;

            Btn("Back_Load", p, "Back", 0, -180, () => { panel.SetActive(false); cs.Start_Menu.SetActive(true); });
            panel.SetActive(false);
            return panel;
        }

        // Menu_Button with Center, the bag (MENU), worn-gear panels and the store panel (§1.5, §2).
        static void BuildInventory(Transform c, Canvas_Script cs, EventControl ec)
        {
            // The Center component lives on the Bag button, and the button's click toggles the
            // menu through it.
            Center center = Btn("Menu_Button", c, "Bag", 470, 210, null).gameObject.AddComponent<Center>();
            cs.Menu_Button = center.gameObject;
            cs.Menu_Button.GetComponent<Button>().onClick.AddListener(() => center.Open_close_menu());
            center.slots = new List<button_slot>();
            center.heart = new Sprite();
            center.armor = new Sprite();
            center.speed = new Sprite();

            GameObject scaler = Ui("Inventory", c, 0, 0, 1022, 472);
            center.ScalerParent = scaler.GetComponent<RectTransform>();
            // (511, -236) is half the canvas width and minus half its height, so Edge marks the
            // bottom-right corner of a 1022 by 472 canvas.
            center.Edge = Ui("Edge", c, 511, -236, 1, 1).GetComponent<RectTransform>();
            Transform s = scaler.transform;

            // MENU is both MENU and menu_panel.
            center.MENU = Ui("MENU", s, 60, 0, 360, 576);
            center.menu_panel = center.MENU;
            Transform m = center.MENU.transform;
            center.ScalerBorders = Ui("Border", m, 0, 0, 360, 576).GetComponent<RectTransform>();
            // The bag slot template is parented to the scaler, not to MENU, and Slot returns it
            // inactive.
            center.slott = Slot("Slot", s, false);

            GameObject gear = Ui("GearParent", m, -330, 0, 220, 500);
            center.GearParent = gear;
            Transform gp = gear.transform;
            // The gun, chest and helmet boxes are stacked at y 150, 0 and -150, with 5, 3 and 2
            // mod icons.
            center.Gunpanel = GearBox("Gun_Panel", gp, 150, "Gunpanel", "GunPanelText", new[] { "Gun_Magnet", "Gun_Bounce", "Gun_Irratic", "Gun_Chain", "Gun_Explode" });
            center.Armorpanel = GearBox("Chest_Panel", gp, 0, "Armorpanel", "ChestPanelText", new[] { "Chest_Mod1", "Chest_Mod2", "Chest_Mod3" });
            center.Helmetpanel = GearBox("Helmet_Panel", gp, -150, "Helmetpanel", "HelmetPanelText", new[] { "Helmet_Mod1", "Helmet_Mod2" });
            // GearBox returns the preview, so the tag goes on its parent, the chest or helmet box;
            // the gun box stays untagged.
            center.Armorpanel.transform.parent.tag = "UIMAIN";
            center.Helmetpanel.transform.parent.tag = "UIMAIN";
            GameObject scraps = Ui("Scraps", gp, 0, 230, 200, 30);
            center.Gear = Img("Gear", scraps.transform, -60, 0, 30, 30).gameObject;
            Txt("Scrap_Count", scraps.transform, "0", 20, 0, 100, 30);
            center.storedeactivates = new[] { gear };

            // The bag's action buttons: tagged UIMAIN so pressing them keeps the selected item.
            center.Salvage = Btn("Salvage", m, "Salvage", -100, -310, () => ec.Salvage());
            Btn("Equip", m, "Equip", 0, -310, () => ec.Equip());
            Btn("Repair", m, "Repair", 100, -310, () => center.RepairButton(1));
            center.Salvage.tag = "UIMAIN";
            // Btn's return values for Equip and Repair were discarded, so they are fetched by name
            // to be tagged.
            Find(m, "Equip").tag = "UIMAIN";
            Find(m, "Repair").tag = "UIMAIN";

            center.STOREPANEL = Ui("STOREPANEL", s, 250, 0, 240, 200);
            // The store slot template goes under STOREPANEL and carries the extra Cost child.
            Slot("Store_Slot", center.STOREPANEL.transform, true);
            StorePanelScript sp = center.STOREPANEL.AddComponent<StorePanelScript>();
            // The store's backdrop, title and info panel are parented to the scaler, not to
            // STOREPANEL, so hiding STOREPANEL leaves them alone; each is hidden separately.
            sp.panel = Img("Store_Back", s, 250, 0, 260, 220).gameObject;
            sp.text = Txt("Store_Title", s, "STORE", 250, 120, 200, 30).gameObject;
            sp.info_panel = Img("Info_Panel", s, -395, 0, 200, 300);
            sp.panel.SetActive(false);
            sp.text.SetActive(false);
            center.STOREPANEL.SetActive(false);

            // RepairAll sits on the main canvas, outside the bag, and starts hidden through
            // cs.repairall.
            center.RepairAll = Btn("RepairAll", c, "Repair all", 430, -100, () => center.SetRepairing(true));
            cs.repairall = center.RepairAll.gameObject;
            cs.repairall.SetActive(false);
        }

        // A bag or store slot (§2): 0 name, 1 stats, 2..6 gun-mod icons, 7..9 gear-mod icons, store: 10 cost.
        static GameObject Slot(string name, Transform parent, bool store)
        {
            GameObject slot = Ui(name, parent, 0, 0, 70, 70);
            slot.AddComponent<Image>();
            slot.AddComponent<Button>();
            button_slot bs = slot.AddComponent<button_slot>();
            Txt("Name", slot.transform, "Empty", 0, 20, 70, 20);
            Txt("Stats", slot.transform, "", 0, -20, 70, 20);
            // Eight icons run from x -28 (i = 0) to x 28 (i = 7) in steps of 8, becoming children
            // 2 to 9.
            string[] icons = { "Magnet", "Bounce", "Irratic", "Chain", "Explode", "Mod1", "Mod2", "Mod3" };
            for (int i = 0; i < icons.Length; i++)
                Img(icons[i], slot.transform, -28 + i * 8, -30, 8, 8);
            // Only store slots get Cost, as child 10, and it is kept in store_cost.
            if (store)
                bs.store_cost = Txt("Cost", slot.transform, "", 0, 30, 70, 20);
            slot.SetActive(false);
            return slot;
        }

        // A worn-gear panel: 0 the 3-D preview, 1 its text, 2 a label, 3.. mod icons. Returns the preview.
        static GameObject GearBox(string name, Transform parent, float y, string preview, string text, string[] icons)
        {
            GameObject box = Ui(name, parent, 0, y, 200, 130);
            box.AddComponent<Image>();
            box.AddComponent<Button>();
            GameObject model = Obj(preview, box.transform);
            model.AddComponent<MeshFilter>().sharedMesh = new Mesh();
            model.AddComponent<MeshRenderer>().material = new Material();
            Txt(text, box.transform, "", 40, -50, 120, 24);
            // The label text is the box name minus "_Panel", so "Gun_Panel" shows "Gun".
            Txt(name + "_Label", box.transform, name.Replace("_Panel", ""), -60, 50, 80, 24);
            for (int i = 0; i < icons.Length; i++)
                Img(icons[i], box.transform, 70, 40 - i * 20, 16, 16).gameObject.SetActive(false);
            return model;
        }

        static GameObject Stick<T>(string name, Transform c, float x, float y, string lesson) where T : Component
        {
            GameObject stick = Img(name, c, x, y, 120, 120).gameObject;
            // This sets z to -65, overriding the z of 0 that Ui gives.
            stick.transform.localPosition = new Vector3(x, y, -65);
            Img(name + "_Inner", stick.transform, 0, 0, 120, 120);
            // The hint is made inactive; it stays child 1 either way.
            Txt(name + "_Learn", stick.transform, lesson, 0, 80, 200, 30).gameObject.SetActive(false);
            stick.AddComponent<T>();
            stick.SetActive(false);
            return stick;
        }

        static void Price(string name, Transform parent, string text, int type)
        {
            // The price sits 120 to the right of its parent's centre, and type picks which price
            // RespawnPrice shows.
            Txt(name, parent, text, 120, 0, 80, 30).gameObject.AddComponent<RespawnPrice>().type = type;
        }

        // Makers for repeated UI and plain objects.
        static GameObject Ui(string name, Transform parent, float x = 0, float y = 0, float w = 100, float h = 30)
        {
            GameObject go = new GameObject(name, typeof(RectTransform));
            // Place resets the local transform, so the offset and size set next are exact local
            // values.
            Place(go.transform, parent);
            go.transform.localPosition = new Vector3(x, y, 0);
            go.GetComponent<RectTransform>().sizeDelta = new Vector2(w, h);
            return go;
        }

        static GameObject Obj(string name, Transform parent)
        {
            GameObject go = new GameObject(name);
            Place(go.transform, parent);
            return go;
        }

        static void Place(Transform t, Transform parent)
        {
            // SetParent keeps the world position by default, so the local position, rotation and
            // scale are reset afterwards; a null parent leaves the object at the scene root.
            t.SetParent(parent);
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
        }

        static Text Txt(string name, Transform parent, string text, float x = 0, float y = 0, float w = 160, float h = 30)
        {
            Text t = Ui(name, parent, x, y, w, h).AddComponent<Text>();
            t.text = text;
            return t;
        }

        static Image Img(string name, Transform parent, float x, float y, float w, float h)
        {
            Image i = Ui(name, parent, x, y, w, h).AddComponent<Image>();
            i.sprite = new Sprite();
            return i;
        }

        static Button Btn(string name, Transform parent, string label, float x, float y, Action action)
        {
            // Every button is 160 by 40, and its label Text is child 0, which the grenade counter
            // relies on.
            GameObject go = Ui(name, parent, x, y, 160, 40);
            go.AddComponent<Image>();
            Button b = go.AddComponent<Button>();
            Txt(name + "_Text", go.transform, label, 0, 0, 160, 40);
            // With a null action no listener is added, so callers can attach ones that need later
            // objects.
            if (action != null)
                b.onClick.AddListener(() => action());
            return b;
        }

        static GameObject Find(Transform parent, string name)
        {
            // Transform.Find looks for a direct child of this name (or a path); if none is found,
            // reading .gameObject throws.
            return parent.Find(name).gameObject;
        }
    }
}
