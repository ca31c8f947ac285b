// The host's part: builds the level scenes as Unity's editor scenes would hold them (SCENES.md §5). Level0 is the
// first-level tutorial, Level1 the inventory tutorial, Level2 to Level49 are built by Room_Pic from a picture,
// and the last level holds the boss. Art is blank placeholders.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Heights follow SCENES.md §5. Floors are "Map" boxes with their top at 0.75, walls span 0.78 to 21.78, and
    /// units stand at 6.5. Every stair has a yaw of 0, so its right is +x. A player who comes up arrives 13 units
    /// on the -x side of Start_Stairs. A player who comes down, or starts a new game, arrives 32 units on the +x
    /// side of End_Stairs. There is floor at both spots and none under the stairs. Start_Stairs is a low pad at
    /// y -5: stepping on it sinks the player and loads the level below. End_Stairs is a box with its top at 5:
    /// stepping on it lifts the player above 11 and loads the level above.
    /// </summary>
    public static class Levels
    {
        public const int Last = 50;
        /// <summary>The halls of Level0 and Level1 lie this far along z, so a new game arrives by (30, 6.5, 216), where WritePlayer puts it.</summary>
        const float Z = 156;

        public static void Build(int n)
        {
            if (n == 0)
                Level0();
            else if (n == 1)
                Level1();
            else
                PicLevel(n);
        }

        /// <summary>
        /// The first-level tutorial. From the arrival spot (38, Z + 60), going +x: the gun on the floor, a wall with
        /// a door that opens once a gun is held, the armour of the dead guards, the guard to shoot, and a wall
        /// with a door that opens once he is dead. The player cannot be hurt here.
        /// </summary>
        static void Level0()
        {
            Hall(0);
            Transform canvas = Ui("TutorialCanvas", null);
            canvas.gameObject.AddComponent<Canvas>();
            Transform dialogue = Ui("Dialogue", canvas);
            dialogue.gameObject.AddComponent<Dialogue>();
            Label("Text", dialogue, "You wake up in a bunker, fifty floors under the ground. There is a gun on the floor in front of you. Tap it to pick it up.");
            Label("Popup", canvas, "Tap to continue").gameObject.AddComponent<destroyontap>();

            Item("Items/GUNS/Pistol", new Vector3(55, 1, Z + 60));
            Text hint = Label("FirstItem", null, "Tap the gun to pick it up");
            hint.gameObject.AddComponent<FirstItem>();
            hint.transform.position = new Vector3(55, 12, Z + 60);
            Gate(Doorway(80), 0, null);

            foreach (float z in new[] { 40f, 80f })
                Thing("DeadGuard", new Vector3(95, 1, Z + z));
            Item("Items/HELMETS/Cap", new Vector3(95, 1, Z + 40));
            Item("Items/ARMOR/Vest", new Vector3(95, 1, Z + 80));

            Enemy guard = Soldier("Soldier#1", new Vector3(130, 6.5f, Z + 60), "Items/GUNS/Pistol", false);
            Text shoot = Label("FirstKill", null, "Hold the mouse button to shoot him");
            FirstKill kill = shoot.gameObject.AddComponent<FirstKill>();
            kill.en = guard;
            kill.text = shoot;
            kill.offset = new Vector3(0, 12, 0);
            Gate(Doorway(165), 1, guard);

            CameraPoints cp = new GameObject("CameraPoints").AddComponent<CameraPoints>();
            cp.transform.position = new Vector3(38, 0, Z + 60);
            cp.points = new[] { new Vector3(0, 90, 55), new Vector3(0, 60, 35) };
            cp.rot = new[] { new Vector3(58, 180, 0), new Vector3(60, 180, 0) };
            cp.time = new[] { 1, 1 };
            new GameObject("FirstLevelInvinsable").AddComponent<FirstLevelInvinsable>();
        }

        /// <summary>
        /// The inventory tutorial. The player comes up at the east end, where four items lie: a gun, a helmet,
        /// armour and the chain mod. UseofInven shows one prompt at a time, and its "Next" button is
        /// UseofInven.pressed. The way west to End_Stairs passes a door that opens when the tutorial ends, and
        /// two guards behind it.
        /// </summary>
        static void Level1()
        {
            Hall(1);
            Item("Items/GUNS/Revolver", new Vector3(175, 1, Z + 40));
            Item("Items/HELMETS/Helmet", new Vector3(175, 1, Z + 80));
            Item("Items/ARMOR/Armor", new Vector3(160, 1, Z + 35));
            Item("Items/PERKS/chain", new Vector3(160, 1, Z + 85));

            Transform canvas = Ui("TutorialCanvas", null);
            canvas.gameObject.AddComponent<Canvas>();
            UseofInven use = new GameObject("UseofInven").AddComponent<UseofInven>();
            use.collectitems = Label("Prompt_Collect", canvas, "Pick up every item on this floor.").gameObject;
            use.open = Label("Prompt_Open", canvas, "Open your inventory with the menu button.").gameObject;
            use.weapon = Label("Prompt_Weapon", canvas, "Select a gun in your bag and press Equip to use it.").gameObject;
            use.armor = Label("Prompt_Armor", canvas, "Helmets and armour take part of the damage. Repair them with scraps.").gameObject;
            use.weaponmod = Label("Prompt_WeaponMod", canvas, "Select the chain mod and press Equip to fit it to your gun.").gameObject;
            use.salvage = Label("Prompt_Salvage", canvas, "Select something you do not need and press Salvage to get scraps.").gameObject;
            use.goodluck = Label("Prompt_GoodLuck", canvas, "Good luck. The stairs up are past the guards.").gameObject;
            Transform next = Ui("Next", canvas);
            next.gameObject.AddComponent<Image>();
            next.gameObject.AddComponent<Button>().onClick.AddListener(use.pressed);
            Label("Text", next, "Next");

            Gate(Doorway(100), 2, null);
            Soldier("Guard#1", new Vector3(60, 6.5f, Z + 40), "Items/GUNS/Rifle", true);
            Soldier("Guard#2", new Vector3(60, 6.5f, Z + 80), "Items/GUNS/Pistol", true);
        }

        /// <summary>
        /// A level from Room_Pic's picture. Difficulty is the level number, so the soldiers' health and gear
        /// rise with it. It also holds the stairs, a monster spawner and either the furnishings or, on the
        /// last level, the boss.
        /// </summary>
        static void PicLevel(int n)
        {
            Stairs("Start_Stairs", new Vector3(156, -5, 156), n - 1);
            spawner spawn = Thing("Spawner", new Vector3(170, 6, 60)).AddComponent<spawner>();
            spawn.mo = new[] { Prefabs.Monster };

            GameObject parent = new GameObject("Room_Parent");
            Room_Pic room = parent.AddComponent<Room_Pic>();
            room.room_parent = parent.transform;
            room.pic = Picture(n < Last);
            room.wall_base = Prefabs.WallBase;
            room.floor = new Material();
            room.wall_top = new Material();
            room.wall_mat = new Material();
            room.wall = Prefabs.WallProps;
            room.center = Prefabs.CenterProps;
            room.decals = Prefabs.Decals;
            room.monster = new[] { Prefabs.Monster };
            room.enemy = Prefabs.Soldier;
            room.DifficultyPercentage = n;
            // The editor would have baked each level once. Seeding with the level number makes every visit
            // give the same walls, props and soldiers, so saved enemies and picked-up items line up.
            Engine.Seed(n);
            room.SortItems();
            room.Make_Room();

            if (n == Last)
                BossFight(spawn);
            else
                Furnish(n);
        }

        /// <summary>
        /// The picture is 64x64 cells of 3 units. Black cells are walls: the border, and a wall across row 32
        /// (z 96 to 99) with two doorways (x 48 to 66 and x 108 to 126). Blue cells are floor. White cells,
        /// 4x4 each, are holes under Start_Stairs (x and z 150 to 162) and End_Stairs (x and z 18 to 30).
        /// </summary>
        static Texture2D Picture(bool endStairs)
        {
            Texture2D pic = new Texture2D(64, 64);
            for (int x = 0; x < 64; x++)
                for (int y = 0; y < 64; y++)
                {
                    bool wall = x == 0 || y == 0 || x == 63 || y == 63 || (y == 32 && (x < 16 || x >= 22) && (x < 36 || x >= 42));
                    bool hole = Square(x, y, 50) || (endStairs && Square(x, y, 6));
                    pic.SetPixel(x, y, hole ? Color.white : wall ? Color.black : Color.blue);
                }
            return pic;
        }

        static bool Square(int x, int y, int corner)
        {
            return x >= corner && x < corner + 4 && y >= corner && y < corner + 4;
        }

        /// <summary>
        /// The way up, a store by the arrival from below, a sliding door and a locked door in the two
        /// doorways, the locked door's unlocker, and a train.
        /// </summary>
        static void Furnish(int n)
        {
            Stairs("End_Stairs", new Vector3(24, 0, 24), n + 1);

            GameObject shop = Thing("Store", new Vector3(130, 0, 170));
            Store store = shop.AddComponent<Store>();
            store.icon = Thing("Store_Icon", shop.transform.position);
            store.icon.transform.SetParent(shop.transform);
            store.items = new[] { Prefabs.Guns[1], Prefabs.Guns[2], Prefabs.Guns[3], Prefabs.Helmets[1], Prefabs.Armors[1], Prefabs.Helmets[2], Prefabs.Armors[2] };
            store.slots = new List<button_slot>();

            SlidingDoor slide = Box("SlidingDoor", new Vector3(117, 11.28f, 97.5f), new Vector3(18, 21, 3), "door").AddComponent<SlidingDoor>();
            slide.time_closed = 3;
            slide.time_open = 3;

            Rigidbody door = Door("LockedDoor", new Vector3(57, 11.28f, 97.5f), new Vector3(18, 21, 3));
            door.constraints = RigidbodyConstraints.FreezeRotationY;
            door.gameObject.AddComponent<HingeJoint>();
            Thing("Door_Face", door.position).transform.SetParent(door.transform, false);
            locked_door locked = door.gameObject.AddComponent<locked_door>();
            locked.images = new Texture[] { new Texture2D(1, 1), new Texture2D(1, 1) };
            locked.min_max = true;

            GameObject panel = Thing("Unlocker", new Vector3(57, 0, 80));
            panel.AddComponent<AudioSource>();
            Unlocker unlocker = panel.AddComponent<Unlocker>();
            unlocker.activate = new[] { new AudioClip { name = "unlock", length = 0.5f }, new AudioClip { name = "open", length = 0.5f } };
            unlocker.to_unlock = new[] { door.gameObject };
            Thing("Unlocker_Screen", panel.transform.position).transform.SetParent(panel.transform);
            Thing("Unlocker_Button", panel.transform.position).transform.SetParent(panel.transform);

            GameObject engine = Thing("Train", new Vector3(100, 3, 30));
            Train train = engine.AddComponent<Train>();
            train.rb = engine.AddComponent<Rigidbody>();
            train.rb.isKinematic = true;
            train.track = new[] { new Vector3(100, 0, 30), new Vector3(160, 0, 30), new Vector3(160, 0, 70), new Vector3(100, 0, 70) };
        }

        /// <summary>
        /// The boss, with a shotgun in its hand and the level's spawner as its spawn. Finally shows the final
        /// panel (deaths, kills, time, and the win line) once the boss is dead, and turns off the alarm.
        /// G.wintext (the menu's win text) shows as well.
        /// </summary>
        static void BossFight(spawner spawn)
        {
            GameObject b = Rig.Humanoid("Boss", Rig.SoldierClips);
            b.tag = "enemy";
            b.transform.position = new Vector3(96, 6.5f, 150);
            b.AddComponent<BoxCollider>().size = new Vector3(6, 12, 6);
            Boss boss = b.AddComponent<Boss>();
            boss.rb = b.AddComponent<Rigidbody>();
            boss.rb.useGravity = false;
            boss.ani = b.GetComponent<Animation>();
            boss.chest = b.transform.GetChild(0).GetChild(0);
            boss.left_hand = Rig.Hand(b, 1);
            boss.right_hand = Rig.Hand(b, 2);
            boss.gun = Arm(boss.right_hand, "Items/GUNS/Shotgun");
            boss.teli = new GameObject("Teleport");
            boss.teli.transform.SetParent(b.transform, false);
            boss.teli.SetActive(false);
            boss.spawn = spawn;
            boss.health = 3000;
            boss.speed = 0.8f;

            Transform canvas = Ui("FinalCanvas", null);
            canvas.gameObject.AddComponent<Canvas>();
            Transform panel = Ui("FinalPanel", canvas);
            Label("Deaths", panel, "Deaths: ");
            Label("Kills", panel, "Kills: ");
            Label("Time", panel, "Time: ");
            Label("Escaped", panel, "You killed the warden and escaped the bunker!");
            panel.gameObject.SetActive(false);
            Finally end = new GameObject("Finally").AddComponent<Finally>();
            end.finalpanel = panel.gameObject;
            end.boss = boss;
            end.effect = Thing("Alarm", new Vector3(96, 20, 150));
        }

        /// <summary>
        /// Level0 and Level1: a hall with floor from x 12 to 200 and z Z to Z + 120, walled round. End_Stairs sits
        /// in the west doorway (x 0 to 12) and leads up. From Level1 on, Start_Stairs sits in the east doorway
        /// (x 200 to 212) and leads down; Level0's east doorway is walled.
        /// </summary>
        static void Hall(int n)
        {
            Box("Floor", new Vector3(106, 0, Z + 60), new Vector3(188, 1.5f, 120), "Map");
            foreach (float z in new[] { -1.5f, 121.5f })
                Box("Wall", new Vector3(106, 11.28f, Z + z), new Vector3(194, 21, 3), "Map");
            foreach (float x in new[] { 10.5f, 201.5f })
                foreach (float z in new[] { 27f, 93f })
                    Box("Wall", new Vector3(x, 11.28f, Z + z), new Vector3(3, 21, 54), "Map");
            Stairs("End_Stairs", new Vector3(6, 0, Z + 60), n + 1);
            if (n > 0)
                Stairs("Start_Stairs", new Vector3(206, -5, Z + 60), n - 1);
            else
                Box("Wall", new Vector3(201.5f, 11.28f, Z + 60), new Vector3(3, 21, 12), "Map");
        }

        /// <summary>A wall across the hall at x, with a door in its gap (z 54 to 66).</summary>
        static Rigidbody Doorway(float x)
        {
            Box("Wall", new Vector3(x, 11.28f, Z + 27), new Vector3(3, 21, 54), "Map");
            Box("Wall", new Vector3(x, 11.28f, Z + 93), new Vector3(3, 21, 54), "Map");
            return Door("Door", new Vector3(x, 11.28f, Z + 60), new Vector3(3, 21, 12));
        }

        static void Gate(Rigidbody door, int type, Enemy tokill)
        {
            FirstDoors gate = door.gameObject.AddComponent<FirstDoors>();
            gate.rb = door;
            gate.type = type;
            gate.tokill = tokill;
        }

        /// <summary>
        /// A door tagged "door". Its Rigidbody is kinematic: the stand-in has no hinge or solver, so a bullet's
        /// push would otherwise send it sliding away.
        /// </summary>
        static Rigidbody Door(string name, Vector3 center, Vector3 size)
        {
            Rigidbody rb = Box(name, center, size, "door").AddComponent<Rigidbody>();
            rb.isKinematic = true;
            return rb;
        }

        /// <summary>A wall_base box (as Room_Pic makes them) with its collider and tag.</summary>
        static GameObject Box(string name, Vector3 center, Vector3 size, string tag)
        {
            GameObject g = Object.Instantiate(Prefabs.WallBase);
            g.name = name;
            g.tag = tag;
            g.transform.position = center;
            g.transform.localScale = size;
            g.AddComponent<BoxCollider>();
            return g;
        }

        /// <summary>Start_Stairs is a 12x12 pad from y -6 to -4 at y -5. End_Stairs is a 12x12 box from y -5 to 5 at y 0.</summary>
        static void Stairs(string name, Vector3 at, int level)
        {
            GameObject s = new GameObject(name);
            s.transform.position = at;
            s.AddComponent<Stair_Script>().SceneTo = "Level" + level;
            s.AddComponent<BoxCollider>().size = name == "End_Stairs" ? new Vector3(12, 10, 12) : new Vector3(12, 2, 12);
        }

        /// <summary>
        /// A soldier placed by hand, its gun in its right hand. The gun counts as equipped, so it is not an item
        /// to collect while the soldier lives; a dropped gun becomes one.
        /// </summary>
        static Enemy Soldier(string name, Vector3 at, string gun, bool helmet)
        {
            GameObject go = Object.Instantiate(Prefabs.Soldier);
            go.name = name;
            go.transform.position = at;
            Enemy en = go.GetComponent<Enemy>();
            en.gun = Arm(en.right_hand, gun);
            if (helmet)
                Item("Items/HELMETS/Cap", at).EquipHelmet(go);
            return en;
        }

        /// <summary>A gun held in a hand, with the hand poses that Room_Pic gives pistols and rifles.</summary>
        static ITEM Arm(Transform hand, string gun)
        {
            ITEM it = Item(gun, hand.position);
            it.equipped = true;
            it.transform.SetParent(hand, false);
            it.transform.localPosition = Vector3.zero;
            if (!it.pistol_rifle)
            {
                it.transform.localPosition = new Vector3(-0.77f, -0.7f, -0.15f);
                it.transform.localEulerAngles = new Vector3(356.2f, 12.3f, 16.55f);
            }
            return it;
        }

        /// <summary>
        /// An item from Resources lying on the floor, named like its prefab, because saves reload items by name.
        /// It clears the prefab's equipped flag, as the game's drop code does.
        /// </summary>
        static ITEM Item(string path, Vector3 at)
        {
            GameObject prefab = (GameObject)Resources.Load(path);
            GameObject g = Object.Instantiate(prefab);
            g.name = prefab.name;
            g.transform.position = at;
            ITEM it = g.GetComponent<ITEM>();
            it.equipped = false;
            return it;
        }

        /// <summary>A blank object: an empty mesh and a renderer.</summary>
        static GameObject Thing(string name, Vector3 at)
        {
            GameObject g = new GameObject(name);
            g.transform.position = at;
            g.AddComponent<MeshFilter>().sharedMesh = new Mesh();
            g.AddComponent<MeshRenderer>();
            return g;
        }

        static Transform Ui(string name, Transform parent)
        {
            Transform t = new GameObject(name, typeof(RectTransform)).transform;
            t.SetParent(parent, false);
            return t;
        }

        static Text Label(string name, Transform parent, string text)
        {
            Text t = Ui(name, parent).gameObject.AddComponent<Text>();
            t.text = text;
            return t;
        }
    }
}
