// Jobs 7-10 and 19: entering a level, stairs, levels from a picture, moving, the first-level tutorial.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// These tests drive the game frame by frame with Engine.Step and input set on Engine; most end by
/// asserting that Engine.Errors is empty.
/// </summary>
public class LevelTests
{
    /// <summary>
    /// Scene and Pos read the live state on every call.
    /// </summary>
    static string Scene { get { return SceneManager.GetActiveScene().name; } }
    static Vector3 Pos { get { return G.player.transform.position; } }

    /// <summary>New game up to the frame Level0 has been loaded (bar just shown, no level frame run yet).</summary>
    static void StartNewGame()
    {
        Play.Click("New_Game");
        Play.Find("Name_Input").GetComponent<InputField>().text = "Tester";
        // One frame lets the typed name reach the form before Done is pressed.
        Engine.Step(1);
        Play.Click("Done");
    }

    /// <summary>Leaves for a level the way a stair does, after the player's Update of that frame.</summary>
    static void Enter(string level, bool startStair)
    {
        Engine.Queue(() =>
        {
            // ExitSceneCalls runs before LoadScene; then the bar, the loading flag and start_stair
            // are set as a stair sets them, and two steps let the new scene load and run.
            G.mapscript.ExitSceneCalls();
            SceneManager.LoadScene(level);
            Loading_Bar.me.SetActive(true);
            G.pl.loading = true;
            G.pl.start_stair = startStair;
        });
        Engine.Step(2);
    }

    static int StepUntil(Func<bool> done, int max)
    {
        // Returns the number of steps taken before done held, 0 if it held at once, or -1 after
        // max steps; callers assert a value above 0 so the condition cannot already hold at the
        // start.
        for (int i = 0; i < max; i++) { if (done()) return i; Engine.Step(1); }
        return -1;
    }

    static void Place(float x, float y, float z) { G.player.transform.position = new Vector3(x, y, z); }

    static void Near(Vector3 want, Vector3 got, float tol = 0.01f)
    {
        // Compares by distance, with a default tolerance of 0.01, and prints both vectors on
        // failure.
        Assert.True((want - got).magnitude < tol, "expected " + want + " got " + got);
    }

    /// <summary>One touch on the screen, at an offset from a stick's centre (sticks sit in centred canvas units).</summary>
    static void Touch(GameObject stick, float dx, float dy, TouchPhase phase)
    {
        Vector3 c = stick.transform.localPosition;
        Engine.Touches.Clear();
        // Adding half the screen size turns centred canvas units into pixel coordinates; clearing
        // first leaves exactly one touch.
        Engine.Touches.Add(new Touch { position = new Vector2(c.x + dx + Screen.width / 2f, c.y + dy + Screen.height / 2f), phase = phase });
    }

    static Enemy[] Soldiers()
    {
        // Objects tagged enemy that lack an Enemy component are dropped.
        return GameObject.FindGameObjectsWithTag("enemy").Select(g => g.GetComponent<Enemy>()).Where(e => e != null).ToArray();
    }

    [Fact]
    public void Job7_Entering_a_level_new_game_enters_Level0_placed_and_moving_only_after_the_bar()
    {
        Play.Fresh();
        StartNewGame();
        Assert.Equal("Level0", Scene);
        Assert.True(Loading_Bar.me.activeSelf);
        // A is held from the start; while the bar runs, with the ticker under 60, the player must
        // not leave the entry spot.
        Engine.SetKey(KeyCode.A, true);
        Engine.Step(50);
        Assert.True(Loading_Bar.ticker < 60);
        Near(new Vector3(38, 6.5f, 216), Pos);
        Engine.Step(20);
        Engine.SetKey(KeyCode.A, false);
        // After 70 frames the ticker stops at 60, the bar is hidden, time runs at 1 and the held
        // key has carried the player past x 42.
        Assert.Equal(60, Loading_Bar.ticker);
        Assert.False(Loading_Bar.me.activeSelf);
        Assert.Equal(1, Time.timeScale);
        Assert.True(Pos.x > 42);
        Assert.Contains(Play.Find("Soldier#1"), G.enemies);
        Assert.Equal(3, CurrentSceneState.CurrentItems.Count);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Job8_Stairs_up_to_the_next_level_by_its_Start_Stairs_and_down_again()
    {
        Play.Fresh();
        Play.NewGame("Tester");
        Engine.SetKey(KeyCode.D, true);
        // Holding D walks the player up the stairs, which must take more than 0 frames.
        Assert.True(StepUntil(() => Scene == "Level1", 100) > 0);
        Engine.SetKey(KeyCode.D, false);
        // Time is stopped on arrival; a frame later the player stands at the stair spot with the
        // bar showing, and 60 frames later time restarts.
        Assert.Equal(0, Time.timeScale);
        Engine.Step(1);
        Near(new Vector3(193, 6.5f, 216), Pos);
        Assert.True(Loading_Bar.me.activeSelf);
        Engine.Step(60);
        Assert.Equal(1, Time.timeScale);
        Assert.False(Loading_Bar.me.activeSelf);
        float t = Time.time;
        Engine.SetKey(KeyCode.A, true);
        Assert.True(StepUntil(() => Scene == "Level0", 100) > 0);
        Engine.SetKey(KeyCode.A, false);
        // Time.time must advance during the walk back, showing that the game clock ran.
        Assert.True(Time.time > t);
        Engine.Step(1);
        Near(new Vector3(38, 6.5f, 216), Pos);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Job9_Level_from_its_picture_walls_floors_props_and_soldiers_by_difficulty()
    {
        Play.Fresh();
        Play.NewGame("Tester");
        Enter("Level2", false);
        Room_Pic room = Play.Find("Room_Parent").GetComponent<Room_Pic>();
        // Every third pixel is sampled. A pixel maps to a 3-unit cell, so its centre lies at
        // x*3+1.5 and y*3+1.5 in world x and z.
        for (int x = 0; x < room.pic.width; x += 3)
            for (int y = 0; y < room.pic.height; y += 3)
            {
                float[] tops = Physics.RaycastAll(new Ray(new Vector3(x * 3 + 1.5f, 50, y * 3 + 1.5f), Vector3.down))
                    .Where(h => h.collider.tag == "Map").Select(h => h.point.y).ToArray();
                Color c = room.pic.GetPixel(x, y);
                // Black pixels must give walls topped at 21.78, blue pixels floor at 0.75, and
                // other pixels nothing tagged Map.
                float want = c == Color.black ? 21.78f : c == Color.blue ? 0.75f : float.NaN;
                if (float.IsNaN(want)) Assert.Empty(tops);
                else Assert.True(Math.Abs(tops.Max() - want) < 0.05f, x + "," + y + " top " + tops.Max());
            }
        Assert.True(Play.Find("centerobjects").transform.childCount > 0);
        Assert.True(Play.Find("wallobjects").transform.childCount > 0);
        // A gun's rating is its damage, times 7 when fire_type is 1, divided by fire_rate.
        Func<Enemy, float> gunRate = e => e.gun.damage * (e.gun.fire_type == 1 ? 7 : 1) / e.gun.fire_rate;
        float[] low = Soldiers().Select(gunRate).ToArray();
        int lowArmor = Soldiers().Where(e => e.armor != null).Max(e => e.armor.max_armor);
        // Health is 100 plus the difficulty squared over 5: 100.8 at 2 and 580.2 at 49.
        Assert.All(Soldiers(), e => Assert.Equal(100 + 2 * 2 / 5f, e.health));
        Enter("Level49", false);
        Enemy[] high = Soldiers();
        Assert.NotEmpty(low);
        Assert.NotEmpty(high);
        Assert.All(high, e => Assert.Equal(100 + 49 * 49 / 5f, e.health));
        // Every rating and armour at difficulty 49 exceeds those at difficulty 2.
        Assert.True(low.Max() < high.Min(gunRate));
        Assert.True(lowArmor < high.Where(e => e.armor != null).Min(e => e.armor.max_armor));
        // Each gun hangs from its soldier's right hand.
        Assert.All(high, e => Assert.Same(e.right_hand, e.gun.transform.parent));
        // A living soldier's gun is no item to pick up.
        Assert.All(high, e => Assert.True(e.gun.equipped));
        // At difficulty 100 the gear index reaches the end of each list and stays on the last item.
        Engine.RegisterScene("Level100", () => Example.Levels.Build(100));
        Enter("Level100", false);
        Assert.NotEmpty(Soldiers());
        Assert.All(Soldiers(), e => Assert.Equal(60, e.gun.damage));
        // Tied ratings each come once.
        GameObject beanie = Engine.Prefab("Beanie");
        beanie.AddComponent<ITEM>().armor = 10;
        Engine.RegisterPrefab("Items/HELMETS/Beanie", beanie);
        room = Play.Find("Room_Parent").GetComponent<Room_Pic>();
        // After SortItems the helmet list holds four distinct entries ordered 10, 10, 25, 45, so
        // the Beanie and the other 10 each appear once.
        room.SortItems();
        Assert.Equal(4, room.helmet.Distinct().Count());
        Assert.Equal(new[] { 10, 10, 25, 45 }, room.helmet.Select(h => h.armor));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Contact_a_wall_or_a_locked_door_stops_a_moving_body_and_two_moving_bodies_are_pushed_apart_along_their_smaller_overlap()
    {
        // Reset leaves an empty scene, and the blocks and bodies below are built by hand.
        Engine.Reset();
        // Every body sinks 0.25 into this floor, less than it overlaps it sideways, so the floor pushes none.
        Block("Map", new Vector3(0, -2.5f, 30), new Vector3(100, 1.5f, 100));
        // This Map wall spans x 9 to 11, and both doors share its shape.
        Block("Map", new Vector3(10, 0, 0), new Vector3(2, 10, 10));
        // This door has a kinematic rigidbody and no constraints.
        Block("door", new Vector3(10, 0, 40), new Vector3(2, 10, 10)).AddComponent<Rigidbody>().isKinematic = true;
        Rigidbody locked = Block("door", new Vector3(10, 0, 60), new Vector3(2, 10, 10)).AddComponent<Rigidbody>();
        locked.isKinematic = true;
        locked.constraints = RigidbodyConstraints.FreezeRotationY;
        Rigidbody runner = Body(new Vector3(0, 0, 0)), a = Body(new Vector3(0, 0, 20)), b = Body(new Vector3(1, 0, 20.5f));
        Rigidbody through = Body(new Vector3(0, 0, 40)), held = Body(new Vector3(0, 0, 60));
        // Three bodies run at 30 units a second toward the wall and the two doors, while a and b
        // start overlapping and at rest.
        runner.velocity = through.velocity = held.velocity = new Vector3(30, 0, 0);
        Engine.Step(60);
        // Its box (4 wide) ends at the wall's face, x 9; the pair, 3 apart in x and 3.5 in z, part along x, half each.
        Assert.Equal(new Vector3(7, 0, 0), runner.position);
        Assert.Equal(new Vector3(-1.5f, 0, 20), a.position);
        Assert.Equal(new Vector3(2.5f, 0, 20.5f), b.position);
        // A door with no constraints would swing open; a locked one holds like the wall.
        Assert.True(through.position.x > 20);
        // The held body stops at x 7, just like the runner against the wall.
        Assert.Equal(new Vector3(7, 0, 60), held.position);
    }

    static GameObject Block(string tag, Vector3 at, Vector3 size)
    {
        GameObject g = new GameObject("Block");
        g.tag = tag;
        g.transform.position = at;
        g.AddComponent<BoxCollider>().size = size;
        return g;
    }

    static Rigidbody Body(Vector3 at)
    {
        GameObject g = new GameObject("Body");
        g.transform.position = at;
        g.AddComponent<BoxCollider>().size = new Vector3(4, 4, 4);
        Rigidbody rb = g.AddComponent<Rigidbody>();
        rb.useGravity = false;
        return rb;
    }

    [Fact]
    public void Job10_Moving_keys_ground_following_and_the_camera_follows()
    {
        Play.Fresh();
        Play.NewGame("Tester");
        Vector3 p = Pos;
        // Keys run against the world axes: W lowers z, DownArrow raises it, A raises x and
        // RightArrow lowers it, each by more than 5 in 10 frames.
        Play.Hold(KeyCode.W, 10);
        Assert.True(Pos.z < p.z - 5);
        p = Pos;
        Play.Hold(KeyCode.DownArrow, 10);
        Assert.True(Pos.z > p.z + 5);
        p = Pos;
        Play.Hold(KeyCode.A, 10);
        Assert.True(Pos.x > p.x + 5);
        p = Pos;
        Play.Hold(KeyCode.RightArrow, 10);
        Assert.True(Pos.x < p.x - 5);
        // At 1.5 above the standing height of 6.5, the player eases down by a hundredth of the gap
        // in one frame, to 7.985.
        Place(60, 8, 216);
        Engine.Step(1);
        Assert.Equal(8 - 1.5f / 100, Pos.y, 3);
        // Over the ground at z 20, the height settles at 33 within three frames.
        Place(60, 30, 20);
        Engine.Step(3);
        Assert.Equal(33, Pos.y, 3);
        Engine.Step(60);
        // After 60 frames the camera sits 90 above and 55 further in z, looking straight at the
        // player.
        Near(Pos + new Vector3(0, 90, 55), G.cam.transform.position);
        Near((Pos - G.cam.transform.position).normalized, G.cam.transform.forward, 0.001f);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void CameraPoints_new_game_intro_then_the_camera_goes_back_to_the_player()
    {
        Play.Fresh();
        StartNewGame();
        // With newgame set, 30 frames later the camera is parented to CameraPoints near its first
        // point and the HUD canvas is hidden.
        G.newgame = true;
        Engine.Step(30);
        CameraPoints cp = Play.Find("CameraPoints").GetComponent<CameraPoints>();
        Assert.Same(cp.transform, G.cam.transform.parent);
        Assert.False(G.canvas.activeSelf);
        Near(cp.points[0], G.cam.transform.localPosition, 0.5f);
        Engine.Step(60);
        // The camera then sinks more than 3 below the first point as it moves along.
        Assert.True(G.cam.transform.localPosition.y < cp.points[0].y - 3);
        // Once newgame clears, the next frame unparents the camera, shows the canvas, destroys
        // CameraPoints and restores the follow offset.
        Assert.True(StepUntil(() => !G.newgame, 100) > 0);
        Engine.Step(1);
        Assert.Null(G.cam.transform.parent);
        Assert.True(G.canvas.activeSelf);
        Assert.True(GameObject.Find("CameraPoints") == null);
        Near(Pos + new Vector3(0, 90, 55), G.cam.transform.position);
        // Back on Level0 outside a new game, there is no intro.
        Enter("Level0", false);
        Engine.Step(1);
        Assert.True(GameObject.Find("CameraPoints") == null);
        Near(Pos + new Vector3(0, 90, 55), G.cam.transform.position);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Issue6_touch_sticks_through_G_mobile_a_touch_begun_on_the_stick_moves_ended_or_canceled_releases()
    {
        Play.Fresh();
        // IsMobile is set before the new game so the touch sticks are shown.
        Engine.IsMobile = true;
        Play.NewGame("Tester");
        GameObject stick = G.c_script.Button;
        Assert.True(stick.activeInHierarchy);
        // A touch 200 from the stick's centre begins off the stick, so move stays -1.
        Touch(stick, 200, 0, TouchPhase.Began);
        Engine.Step(1);
        Assert.Equal(-1, G.mobile.move);
        foreach (TouchPhase end in new[] { TouchPhase.Ended, TouchPhase.Canceled })
        {
            Vector3 p = Pos;
            // A touch 30 off centre begins on the stick and takes index 0; 15 frames of moving
            // carry the player toward lower x and record the touch position.
            Touch(stick, 30, 0, TouchPhase.Began);
            Engine.Step(1);
            Assert.Equal(0, G.mobile.move);
            Touch(stick, 30, 0, TouchPhase.Moved);
            Engine.Step(15);
            Assert.True(Pos.x < p.x - 5, "moved to " + Pos);
            Assert.Equal(Engine.Touches[0].position, G.mobile.mob.touchPos);
            // Ending or cancelling the touch releases the stick: move returns to -1, moving and
            // speed clear, and five more frames show no drift.
            Touch(stick, 30, 0, end);
            Engine.Step(1);
            p = Pos;
            Engine.Step(5);
            Assert.Equal(-1, G.mobile.move);
            Assert.False(G.mobile.moving);
            Assert.Equal(0, G.mobile.mob.speed);
            Assert.Equal(p, Pos);
            Engine.Touches.Clear();
        }
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Job19_Tutorials_dialogue_stick_lessons_and_first_level_props()
    {
        Play.Fresh();
        Engine.IsMobile = true;
        Play.NewGame("Tester");
        Text say = Dialogue.text;
        string first = say.text;
        // Dialogue.text is shared, and its opening line must be longer than 50 characters.
        Assert.True(first.Length > 50);
        GameObject fireLesson = G.c_script.Button_fire.transform.GetChild(1).gameObject;
        Assert.False(fireLesson.activeSelf);
        // Doors are ordered by type, so doors[0] opens with the first item and doors[1] with the
        // first kill; both start frozen about y.
        FirstDoors[] doors = UnityEngine.Object.FindObjectsOfType<FirstDoors>().OrderBy(d => d.type).ToArray();
        Assert.Equal(RigidbodyConstraints.FreezeRotationY, doors[0].rb.constraints);

        ITEM gun = UnityEngine.Object.FindObjectsOfType<ITEM>().First(i => !i.equipped && i.type == 0);
        // The first lying gun is clicked at the camera's screen point for it; two frames later it
        // is worn, FirstItem is gone, only the first door is freed and the fire lesson shows.
        Engine.MousePosition = G.cam.WorldToScreenPoint(gun.transform.position);
        Engine.SetMouseButton(0, true);
        Engine.Step(1);
        Engine.SetMouseButton(0, false);
        Engine.Step(2);
        Assert.Same(gun, G.pl.gun);
        Assert.True(GameObject.Find("FirstItem") == null);
        Assert.Contains("You can pick up objects", say.text);
        Assert.Equal(RigidbodyConstraints.None, doors[0].rb.constraints);
        Assert.Equal(RigidbodyConstraints.FreezeRotationY, doors[1].rb.constraints);
        Assert.True(fireLesson.activeSelf);

        // Holding the fire stick 30 above its centre for 80 frames ends the fire lesson: l2fire
        // clears, the hint hides and the dialogue returns to text from its opening line.
        Touch(G.c_script.Button_fire, 0, 30, TouchPhase.Began);
        Engine.Step(1);
        Touch(G.c_script.Button_fire, 0, 30, TouchPhase.Stationary);
        Engine.Step(80);
        Engine.Touches.Clear();
        Engine.Step(1);
        Assert.False(G.pl.l2fire);
        Assert.False(fireLesson.activeSelf);
        Assert.False(say.text.StartsWith("You wake"));
        Assert.Contains(say.text.Substring(0, 20), first);

        FirstKill kill = Play.Find("FirstKill").GetComponent<FirstKill>();
        // Killing FirstKill's soldier shows "Good job!" and frees the second door; after that, a
        // player health of 50 reads 200 one frame later.
        kill.en.health = 0;
        Engine.Step(2);
        Assert.Equal("Good job!", kill.text.text);
        Assert.Equal(RigidbodyConstraints.None, doors[1].rb.constraints);
        G.pl.health = 50;
        Engine.Step(1);
        Assert.Equal(200, G.pl.health);

        // After the inventory hint, a helmet taken off leaves the repair hint waiting.
        UseofInven.active = false;
        // Types 1 and 2 wear the cap and vest, and the helmet is set to 5; opening the menu then
        // brings the inventory hint.
        G.center.Equip_store((GameObject)UnityEngine.Object.Instantiate(Resources.Load("Items/HELMETS/Cap")), 1);
        G.center.Equip_store((GameObject)UnityEngine.Object.Instantiate(Resources.Load("Items/ARMOR/Vest")), 2);
        G.pl.helmet.armor = 5;
        Engine.Step(1);
        Play.Click("Menu_Button");
        Engine.Step(1);
        Assert.Contains("Through your inventory", say.text);
        G.pl.helmet = null;
        Engine.Step(2);
        Assert.DoesNotContain("Maxarmor", say.text);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Stair_Script_Start_Stairs_fires_on_height_alone_End_Stairs_needs_height_and_distance()
    {
        Play.Fresh();
        Play.NewGame("Tester");
        // The player is first put high above x 60 for a frame, then beside the End_Stairs at x 20:
        // height 10 does not fire, but height 12 loads Level1 with start_stair set.
        Place(60, 20, 216);
        Engine.Step(1);
        Place(20, 10, 216);
        Engine.Step(1);
        Assert.Equal("Level0", Scene);
        Place(20, 12, 216);
        Engine.Step(1);
        Assert.Equal("Level1", Scene);
        Assert.True(G.pl.start_stair);
        // 61 frames let the bar finish; then height 0.5 at x 100 fires the Start_Stairs back to
        // Level0 with start_stair cleared and time stopped.
        Engine.Step(61);
        Place(100, 0.5f, 216);
        Engine.Step(1);
        Assert.Equal("Level0", Scene);
        Assert.False(G.pl.start_stair);
        Assert.Equal(0, Time.timeScale);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Arrival_by_the_stair_s_right_else_the_fixed_spot_and_the_level_s_enemies_Boss_first()
    {
        Play.Fresh();
        Play.NewGame("Tester");
        // With the End_Stairs turned 90 degrees, a loading frame without start_stair puts the
        // player at (6, 184) in x and z.
        Play.Find("End_Stairs").transform.eulerAngles = new Vector3(0, 90, 0);
        G.pl.loading = true;
        Engine.Step(1);
        Near(new Vector3(6, 0, 184), Vector3.Scale(Pos, new Vector3(1, 0, 1)));
        // With start_stair set in Level0, the player goes to (35, 247) instead.
        G.pl.start_stair = true;
        G.pl.loading = true;
        Engine.Step(1);
        Near(new Vector3(35, 0, 247), Vector3.Scale(Pos, new Vector3(1, 0, 1)));
        // Level50, entered without start_stair, also lands the player at (35, 247) facing 110
        // degrees, and lists its Boss first among more enemies.
        Enter("Level50", false);
        Near(new Vector3(35, 0, 247), Vector3.Scale(Pos, new Vector3(1, 0, 1)));
        Assert.Equal(110, G.player.transform.eulerAngles.y, 1);
        Assert.Equal("Boss", G.enemies[0].name);
        Assert.True(G.enemies.Count > 1);
    }

    [Fact]
    public void Ground_following_End_Stairs_lift_Start_Stairs_sink_and_the_85_cap()
    {
        Play.Fresh();
        Play.NewGame("Tester");
        // From 84.5 the height reaches the cap of 85 in two frames and goes no higher.
        Place(300, 84.5f, 300);
        Engine.Step(2);
        Assert.Equal(85, Pos.y, 3);
        Place(9, 6.5f, 216);
        Engine.Step(1);
        // Over the End_Stairs at x 9, whose top is 5 here, the player stands 6.6 above it at 11.6,
        // and 61 frames later Level1 is loaded.
        Assert.Equal(5 + 6.6f, Pos.y, 3);
        Engine.Step(61);
        Assert.Equal("Level1", Scene);
        Place(206, 6.5f, 216);
        Engine.Step(1);
        // Over the Start_Stairs at x 206, the player sinks an eighth of the way from 6.5 toward -5
        // in one frame: 6.5 - 11.5/8 = 5.0625.
        Assert.Equal(6.5f + (-5 - 6.5f) / 8, Pos.y, 3);
        // Stairs over the floor: the nearer hit, the stairs' top at 1, decides.
        GameObject step = new GameObject("End_Stairs");
        step.AddComponent<BoxCollider>().size = new Vector3(12, 2, 12);
        step.transform.position = new Vector3(100, 0, 216);
        Place(100, 6.5f, 216);
        Engine.Step(1);
        // 1 + 6.6 gives 7.6.
        Assert.Equal(1 + 6.6f, Pos.y, 3);
    }

    [Fact]
    public void Level_entry_drops_picked_up_items_and_a_loaded_save_s_dead_soldiers()
    {
        // Fresh returns the save folder, where the SCENESTATE file is written below.
        string dir = Play.Fresh();
        Play.NewGame("Tester");
        int revolver = CurrentSceneState.ItemNumber(new Vector3(175, 1, 196));
        // The revolver's number goes into pickedUp as if it had been taken.
        G.pickedUp.Add(revolver);
        // Picked up elsewhere, with the coordinates of the helmet's place in another order.
        G.pickedUp.Add(CurrentSceneState.ItemNumber(new Vector3(236, 1, 175)));
        // The save lists only Guard#1, at z 200; LoadState makes the next entry read it.
        System.IO.File.WriteAllText(dir + "/Level_Info/Tester/SCENESTATE.txt", "Level1\nenemy\nGuard#1\nX:60 Y:6 Z:200\n");
        G.LoadState = true;
        Enter("Level1", true);
        ITEM[] lying = UnityEngine.Object.FindObjectsOfType<ITEM>().Where(it => !it.equipped).ToArray();
        // Three items lie: the revolver is gone, but the helmet stays, and CurrentItems matches
        // the lying items' numbers.
        Assert.Equal(3, lying.Length);
        Assert.DoesNotContain(revolver, CurrentSceneState.CurrentItems);
        Assert.Equal(lying.Select(it => CurrentSceneState.ItemNumber(it.transform.position)).OrderBy(n => n), CurrentSceneState.CurrentItems.OrderBy(n => n));
        // Guard#2 is absent from the save and is removed, Guard#1 is moved to z 200, and LoadState
        // clears once it has been used.
        Assert.True(GameObject.Find("Guard#2") == null);
        Assert.Equal(200, Play.Find("Guard#1").transform.position.z, 0);
        Assert.False(G.LoadState);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Move_stick_lesson_shows_on_a_new_game_until_the_player_has_moved_50()
    {
        Play.Fresh();
        Engine.IsMobile = true;
        Play.NewGame("Tester");
        GameObject lesson = G.c_script.Button.transform.GetChild(1).gameObject;
        // A new game on mobile starts with l2move on and the move lesson shown.
        Assert.True(G.pl.l2move);
        Assert.True(lesson.activeSelf);
        Touch(G.c_script.Button, 0, -30, TouchPhase.Began);
        Engine.Step(1);
        Touch(G.c_script.Button, 0, -30, TouchPhase.Stationary);
        // Held 30 below centre, the stick has not carried the player far enough after 30 frames,
        // but by 70 frames l2move clears and the lesson hides.
        Engine.Step(30);
        Assert.True(G.pl.l2move);
        Engine.Step(40);
        Assert.False(G.pl.l2move);
        Assert.False(lesson.activeSelf);
    }
}
