// Jobs 11-16 and issue 6 (3, 4, 5): shooting and the gun mods, grenades, soldiers, monsters, the boss, taking
// damage and dying; the damage rules, G.AngleBetween and PathSearch.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class CombatTests
{
    [Fact]
    public void Job11_Shooting_fires_at_the_gun_rate_and_a_bullet_hurts_a_soldier_through_his_armour()
    {
        Enemy en = Aimed("Items/GUNS/Pistol");
        List<int> shots = new List<int>();
        HashSet<bullet> seen = new HashSet<bullet>();
        float hit = 0;
        for (int f = 0; f < 150; f++)
        {
            if (f == 120) Engine.SetMouseButton(0, false);
            Engine.Step(1);
            if (hit == 0 && en.health < 100.8f) hit = en.health;
            foreach (bullet b in Object.FindObjectsOfType<bullet>())
                if (b.madeby == G.pl.collide && seen.Add(b))
                {
                    shots.Add(f);
                    Assert.True(Vector3.Angle(b.direction, Vector3.forward) < 1);
                }
        }
        // Pistol fire_rate 25 at 50 a second: a shot every 30 frames while held, none after.
        Assert.Equal(new[] { 1, 31, 61, 91 }, shots);
        // Damage 20: the Cap takes 4 and leaves 14, the Vest takes 2 and leaves 7.
        Assert.Equal(100.8f - 7, hit, 3);
        Assert.True(en.helmet.armor <= 6 && en.armor.armor <= 13);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Rifles_fire_along_the_aim_in_the_grip_a_pick_up_gives_and_in_a_soldier_s_hands()
    {
        Aimed("Items/GUNS/HeavyRifle");
        bullet shot = null;
        for (int f = 0; f < 60 && shot == null; f++)
        {
            Engine.Step(1);
            shot = Object.FindObjectsOfType<bullet>().FirstOrDefault(b => b.madeby == G.pl.collide);
        }
        Assert.True(Vector3.Angle(shot.direction, Vector3.forward) < 1, "fired along " + shot.direction);
        // A soldier's rifle, once his rifle clip plays, points where a pistol in that hand would.
        Enemy guard = Object.Instantiate(Example.Prefabs.Soldier).GetComponent<Enemy>();
        guard.gun = Object.Instantiate(G.pl.gun, guard.right_hand);
        guard.gun.transform.localPosition = new Vector3(-0.77f, -0.7f, -0.15f);
        guard.gun.transform.localEulerAngles = new Vector3(356.2f, 12.3f, 16.55f);
        guard.ani.Play("fireWithRifle");
        Engine.Step(1);
        Vector3 rifle = -guard.gun.transform.right;
        guard.ani.Play("fireWithPistol");
        Engine.Step(1);
        Vector3 pistol = -guard.right_hand.right;
        Assert.True(Vector3.Angle(new Vector3(rifle.x, 0, rifle.z), new Vector3(pistol.x, 0, pistol.z)) < 1);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Job12_Grenades_Space_throws_one_that_blinks_explodes_and_kills_and_the_counter_drops()
    {
        // On Level0 as the player plays it: pick up the gun, walk on towards the guard (facing him), throw.
        Play.Fresh();
        Play.NewGame("Tester");
        Enemy en = Play.Find("Soldier#1").GetComponent<Enemy>();
        Play.Hold(KeyCode.A, 15);
        Play.Tap(Play.Find("Pistol").transform.position);
        Play.Hold(KeyCode.A, 24);
        G.pl.grenadecount = 2;
        Engine.Step(1);
        Text count = Play.Find("Grenade").GetComponentInChildren<Text>();
        Assert.Equal("2", count.text);
        Play.Hold(KeyCode.Space, 1);
        Assert.Equal("1", count.text);
        Grenade_indicator g = Object.FindObjectOfType<Grenade_indicator>();
        HashSet<Texture> blinks = new HashSet<Texture>();
        while (g != null)
        {
            blinks.Add(g.ren.material.mainTexture);
            Engine.Step(1);
        }
        Assert.Equal(3, blinks.Count);
        Engine.Step(1);
        Assert.NotNull(Object.FindObjectOfType<GrenadeDamage>());
        Assert.Equal(100 - (100 / 1.5f + 210), en.health, 3);
        Engine.Step(1);
        Assert.Equal(1, G.pl.kills);
        Assert.Equal(1, G.pl.grenadecount);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Job13_Soldiers_path_round_a_wall_fire_show_a_health_bar_die_drop_loot_and_count_the_kill()
    {
        Up(2);
        Enemy en = Only(1)[0];
        // South of the wall across the middle, as if just shot from the far side.
        en.transform.position = new Vector3(85, 6.5f, 80);
        en.seen = true;
        en.searching = true;
        Object.Destroy(Object.FindObjectOfType<spawner>().gameObject);
        int path = 0;
        bool fired = false;
        for (int f = 0; f < 400 && !(fired && G.pl.health < 200); f++)
        {
            Engine.Step(1);
            path = System.Math.Max(path, en.path.path.Length);
            fired |= Object.FindObjectsOfType<bullet>().Any(b => b.madeby == en.mycollider);
        }
        Assert.True(path > 2);
        Assert.True(en.transform.position.z > 100 && en.attacking);
        Assert.True(G.pl.health < 200);
        en.health -= 30;
        Engine.Step(2);
        Transform bar = en.GetComponentsInChildren<ControlMiniHealthBar>().Single().transform;
        Assert.Equal(70.8f / 100.8f * 4.8f, bar.localScale.x, 3);
        // Seeded so that this death drops his Cap, turned into salvage worth its 10 armour.
        Engine.Seed(1);
        en.health = 0;
        Engine.Step(1);
        Assert.Equal("DEAD", en.name);
        Assert.Equal(1, G.pl.kills);
        Assert.False(en.GetComponent<Collider>().enabled);
        ITEM salvage = Object.FindObjectsOfType<ITEM>().Single(i => i.type == 9);
        Assert.Equal(10, salvage.storecost);
        Assert.Null(en.helmet);
        Engine.Step(310);
        Assert.True(en == null);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Job14_Monsters_spawn_off_screen_up_to_ten_then_chase_and_bite()
    {
        Up(2);
        spawner sp = Object.FindObjectOfType<spawner>();
        int before = G.enemies.Count;
        sp.transform.position = G.pl.transform.position + new Vector3(0, 0, -20);
        Engine.Step(61);
        Assert.Equal(before, G.enemies.Count);
        // The player far off: the whole level is off screen and out of the monsters' reach.
        Vector3 home = G.pl.transform.position;
        G.pl.transform.position = new Vector3(96, 6.5f, 500);
        for (int f = 0; f < 300; f++)
        {
            Engine.Step(1);
            Assert.True(G.enemies.Count <= 10);
        }
        Assert.Equal(10, G.enemies.Count);
        Monster mo = G.enemies.Last().GetComponent<Monster>();
        Assert.True(mo.transform.position.z < 192);
        foreach (GameObject e in G.enemies.ToArray())
            if (e != mo.gameObject) Object.Destroy(e);
        G.pl.transform.position = home;
        mo.transform.position = home + new Vector3(-40, 0, 0);
        for (int f = 0; f < 300 && G.pl.health == 200; f++)
        {
            // The stand-in has no contact solver to keep them apart, so the player steps back from it.
            Vector3 d = G.pl.transform.position - mo.transform.position;
            d.y = 0;
            KeyCode back = Mathf.Abs(d.x) > Mathf.Abs(d.z) ? (d.x > 0 ? KeyCode.A : KeyCode.D) : (d.z > 0 ? KeyCode.S : KeyCode.W);
            Engine.SetKey(back, d.magnitude < 6);
            Engine.Step(1);
            Engine.SetKey(back, false);
        }
        Assert.Equal(200 - 8 / 2, G.pl.health);
        Assert.True((mo.transform.position - G.pl.transform.position).magnitude < 15);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Job15_Boss_spins_and_teleports_and_his_death_shows_the_win_text_the_final_panel_and_turns_the_camera()
    {
        Up(Example.Levels.Last);
        Boss boss = Play.Find("Boss").GetComponent<Boss>();
        bool jumped = false;
        for (int f = 0; f < 900 && !jumped; f++)
        {
            Vector3 was = boss.transform.position;
            Engine.Step(1);
            jumped = (boss.transform.position - was).magnitude > 10 && boss.ani.IsPlaying("attack") && boss.teli.activeSelf;
        }
        Assert.True(jumped);
        // One jump a spin: for the rest of it the boss stays where he landed.
        for (int f = 0; f < 120 && boss.ani.IsPlaying("attack"); f++)
        {
            Vector3 was = boss.transform.position;
            Engine.Step(1);
            Assert.True((boss.transform.position - was).magnitude < 10);
        }
        G.pl.deaths = 2;
        G.pl.kills = 0;
        G.pl.game_time = 3725;
        boss.health = 0;
        Engine.Step(1);
        Transform cam = G.cam.transform;
        float far = (cam.position - boss.transform.position).magnitude;
        Engine.Step(1);
        Assert.True(G.Final);
        Assert.True(Play.Find("WinText").activeSelf);
        GameObject panel = Play.Find("FinalPanel");
        Assert.Equal(new[] { "Deaths: 2", "Kills: 1", "Time: 1:2" }, Enumerable.Range(0, 3).Select(i => panel.transform.GetChild(i).GetComponent<Text>().text));
        Assert.False(Object.FindObjectOfType<Finally>().effect.activeSelf);
        Assert.True((cam.position - boss.transform.position).magnitude < far);
        Engine.Step(60);
        Assert.True(Vector3.Angle(cam.forward, boss.transform.position - cam.position) < 10);
        Assert.Equal(0.02f, Time.timeScale);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Job16_Hurt_through_the_helmet_dying_the_death_text_and_panel_and_respawn_paid_or_free()
    {
        Up(2);
        Only(0);
        Object.Destroy(Object.FindObjectOfType<spawner>().gameObject);
        ITEM helmet = Object.Instantiate((GameObject)Resources.Load("Items/HELMETS/Helmet")).GetComponent<ITEM>();
        helmet.EquipHelmet(G.player);
        Engine.Step(1);
        // The blast of an explosive bullet: Helmet (max 25) takes 6 and lets 33 of 50 through.
        G.explosion.transform.position = G.pl.transform.position;
        Engine.Step(1);
        Assert.Equal(200 - 33, G.pl.health);
        Assert.Equal(19, helmet.armor);
        G.pl.transform.position = new Vector3(100, 6.5f, 150);
        // Off the whole numbers, as a hit leaves it: the death text is still set once on the way down.
        G.pl.health = -0.45f;
        Engine.Step(1);
        Assert.True(G.pl.dead);
        Assert.Equal(1, G.pl.deaths);
        Assert.False(G.pl.collide.enabled);
        Engine.Step(201);
        Assert.True(Play.Find("Dead_Panel").activeSelf);
        Assert.False(G.c_script.Minimap.activeSelf);
        string[] shipped = Resources.Load<TextAsset>("Death_Texts").text.Split('\n');
        Assert.Contains(Play.Find("Dead_Text").GetComponent<Text>().text, shipped);
        G.pl.scraps = 399;
        Play.Click("Respawn_Pay");
        Assert.True(G.pl.dead);
        G.pl.scraps = 450;
        Play.Click("Respawn_Pay");
        Assert.False(G.pl.dead);
        Assert.Equal(50, G.pl.scraps);
        Assert.Equal(200, G.pl.health);
        Assert.False(G.c_script.Dead_Panel.activeSelf);
        Assert.True(G.c_script.Minimap.activeSelf);
        Assert.True(G.pl.collide.enabled);
        Assert.Equal(100, G.pl.transform.position.x, 3);
        G.pl.health = 0;
        Engine.Step(203);
        Play.Click("Respawn_Free");
        Assert.False(G.pl.dead);
        Assert.Equal(50, G.pl.scraps);
        Vector3 start = Play.Find("Start_Stairs").transform.position;
        Assert.Equal(new Vector3(start.x - 13, 6.5f, start.z), G.pl.transform.position);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Health_regen_starts_a_second_after_a_hit_and_the_armour_mods_speed_it_and_the_player()
    {
        Up(2);
        Only(0);
        Object.Destroy(Object.FindObjectOfType<spawner>().gameObject);
        int[] plain = Regen();
        float walked = Walk();
        ITEM vest = Object.Instantiate((GameObject)Resources.Load("Items/ARMOR/Vest")).GetComponent<ITEM>();
        vest.EquipArmor(G.player);
        vest.armormod = new[] { 5, 6, 0 };
        int[] modded = Regen();
        Assert.Equal(61, plain[0]);
        Assert.Equal(43, modded[0]);
        Assert.True(modded[1] > plain[1] * 6);
        Assert.Equal(walked * 1.2f, Walk(), 2);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Gun_mods_bounce_chain_explode_magnet_and_irratic_do_what_bullet_says()
    {
        Up(2);
        Enemy[] two = Only(2);
        Enemy a = two[0], b = two[1];
        ITEM gun = Object.Instantiate((GameObject)Resources.Load("Items/GUNS/Pistol")).GetComponent<ITEM>();
        gun.equipped = true;
        Engine.Step(1);
        Vector3 at = new Vector3(130, 7.7f, 150);
        Vector3 west = Vector3.left, north = Vector3.forward;

        // Bounce: off the north wall and back, where a plain bullet ends.
        bullet plain = Fire(gun, new Vector3(120, 7.7f, 175), north);
        gun.bounce = gun.irratic = true;
        bullet bouncy = Fire(gun, new Vector3(120, 7.7f, 175), north);
        Engine.Step(6);
        Assert.True(plain == null);
        Assert.True(bouncy.velocity.z < 0 && bouncy.transform.position.z < 189 && !bouncy.irratic);
        gun.bounce = gun.irratic = false;

        // Chain: through the first soldier on to the second.
        Place(a, new Vector3(100, 6.5f, 150), b, new Vector3(100, 6.5f, 175));
        gun.chain = true;
        Fire(gun, at, west);
        Engine.Step(12);
        Assert.True(a.health < 100.8f && b.health < 100.8f);
        gun.chain = false;

        // Magnet: 15 degrees off, a plain bullet misses and a magnetic one turns into him.
        Place(a, new Vector3(100, 6.5f, 150), b, new Vector3(20, 6.5f, 120));
        Vector3 off = Quaternion.AngleAxis(15, Vector3.up) * west;
        float ha = a.health;
        Fire(gun, at, off);
        Engine.Step(12);
        Assert.Equal(ha, a.health);
        gun.magnet = true;
        Fire(gun, at, off);
        Engine.Step(12);
        Assert.True(a.health < ha);
        gun.magnet = false;

        // Explode: the bullet stops and for 0.2 s hurts every enemy within 15, and explosion_part's blast goes off there.
        Place(a, new Vector3(100, 6.5f, 150), b, new Vector3(100, 6.5f, 160));
        float hb = b.health;
        ha = a.health;
        gun.explode = true;
        bullet boom = Fire(gun, at, west);
        Engine.Step(8);
        Assert.Equal(Vector3.zero, boom.velocity);
        Assert.Equal(boom.transform.position, G.explosion.transform.position);
        Engine.Step(12);
        Assert.True(boom == null);
        Assert.True(hb - b.health >= 3);
        Assert.True(ha - a.health > hb - b.health + 17);
        gun.explode = false;

        // Irratic (issue 6.5): the heading swings to 33 degrees either side of the aim, in turn.
        gun.irratic = true;
        bullet zig = Fire(gun, at, north);
        List<float> turns = new List<float>();
        for (int f = 0; f < 6; f++)
        {
            Engine.Step(1);
            turns.Add(Mathf.Atan2(zig.velocity.x, zig.velocity.z) * Mathf.Rad2Deg);
        }
        Assert.Contains(turns, t => Mathf.Abs(t - 33) < 0.1f);
        Assert.Contains(turns, t => Mathf.Abs(t + 33) < 0.1f);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Damage_through_helmet_and_armour_to_the_player()
    {
        Up(2);
        Only(0);
        Object.Destroy(Object.FindObjectOfType<spawner>().gameObject);
        ITEM cap = Wear("Items/HELMETS/Cap"), vest = Wear("Items/ARMOR/Vest");
        // Both: each loses 80/8; damage keeps 1 - 1/(1 + (100 - 10 - 15)/39), rounded: 53, half to health.
        Assert.Equal(26.5f, Hurt(80));
        Assert.Equal(0, cap.armor);
        Assert.Equal(5, vest.armor);
        G.pl.armor = null;
        // A worn-out helmet alone takes nothing.
        Assert.Equal(40, Hurt(80));
        G.pl.helmet = null;
        ITEM armor = Wear("Items/ARMOR/Armor");
        // Armour alone uses 65: 80 - round(80 / (1 + 70/65)) = 41.
        Assert.Equal(20.5f, Hurt(80));
        Assert.Equal(20, armor.armor);
        G.pl.armor = null;
        Assert.Equal(40, Hurt(80));
        ITEM helmet = Wear("Items/HELMETS/Helmet");
        // Explosion (explosion_part's blast) takes its full damage to health: 50 - round(50 / (1 + 75/39)).
        float before = G.pl.health;
        G.explosion.transform.position = G.pl.transform.position;
        Engine.Step(1);
        Assert.Equal(33, before - G.pl.health);
        Assert.Equal(19, helmet.armor);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Damage_through_helmet_and_armour_to_soldiers_monsters_and_the_boss()
    {
        Up(Example.Levels.Last);
        Enemy en = Object.FindObjectsOfType<Enemy>().First(e => e.helmet != null && e.armor != null);
        Monster mo = Object.Instantiate(Example.Prefabs.Monster).GetComponent<Monster>();
        Boss boss = Play.Find("Boss").GetComponent<Boss>();
        Engine.Step(1);
        // explosion_part's blast, 50: whole to a monster; to a soldier the helmet takes 10 and a third, the armour the next fifth and half.
        float h = mo.health;
        G.explosion.transform.position = mo.transform.position = new Vector3(150, 6.5f, 40);
        Engine.Step(1);
        Assert.Equal(50, h - mo.health);
        int helmet = en.helmet.armor, armor = en.armor.armor;
        h = en.health;
        en.transform.position = new Vector3(100, 6.5f, 40);
        G.explosion.transform.position = en.transform.position;
        Engine.Step(1);
        Assert.Equal(17, h - en.health, 3);
        Assert.Equal(helmet - 10, en.helmet.armor);
        Assert.Equal(armor - 6, en.armor.armor);
        // The soldier's reductions were that hit's alone: the next blast is whole again.
        mo.health = 100;
        G.explosion.transform.position = mo.transform.position;
        Engine.Step(1);
        Assert.Equal(50, mo.health);
        // A grenade's blast ignores armour: two thirds of health plus 210, the boss only health / 2.3 plus 210.
        helmet = en.helmet.armor;
        float he = en.health, hm = mo.health, hb = boss.health;
        foreach (Component c in new Component[] { en, mo, boss })
            Object.Instantiate(Example.Prefabs.Blast).transform.position = c.transform.position;
        Engine.Step(1);
        Assert.Equal(he - (he / 1.5f + 210), en.health, 2);
        Assert.Equal(hm - (hm / 1.5f + 210), mo.health, 2);
        Assert.Equal(hb - (hb / 2.3f + 210), boss.health, 2);
        Assert.Equal(helmet, en.helmet.armor);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AngleBetween_takes_the_short_way_across_0_and_360()
    {
        Assert.Equal(20, G.AngleBetween(350, 10));
        Assert.Equal(-20, G.AngleBetween(10, 350));
        Assert.Equal(80, G.AngleBetween(300, 20));
        Assert.Equal(-80, G.AngleBetween(20, 300));
        Assert.Equal(0, G.AngleBetween(45, 405));
        Assert.Equal(-20, G.AngleBetween(370, -10));
        Assert.Equal(180, G.AngleBetween(0, 180));
        Assert.Equal(-180, G.AngleBetween(180, 0));
    }

    [Fact]
    public void PathSearch_goes_round_a_wall_through_a_doorway_and_gives_zero_with_no_way_through()
    {
        Up(2);
        PathSearch ps = G.pq.ps;
        Vector3 from = new Vector3(80, 9.5f, 85), to = new Vector3(80, 6.5f, 115);
        Vector3[] path = ps.FindPath(from, to);
        Assert.True(path.Length > 2);
        Assert.Equal(from, path[0]);
        Assert.True((path.Last() - to).magnitude < 10);
        // Where it crosses the wall along z 96 to 99, it is in one of the doorways (x 48 to 66, 108 to 126).
        int i = System.Array.FindIndex(path, p => p.z > 97.5f);
        float x = path[i - 1].x + (path[i].x - path[i - 1].x) * (97.5f - path[i - 1].z) / (path[i].z - path[i - 1].z);
        Assert.True((x > 50 && x < 64) || (x > 110 && x < 124));
        // Beyond the level's outer wall.
        Assert.Equal(new[] { Vector3.zero }, ps.FindPath(from, new Vector3(85, 6.5f, 250)));
    }

    /// <summary>Arrives in level n from below, as End_Stairs of the level under it sends the player.</summary>
    static void Up(int n)
    {
        Play.Fresh();
        Play.NewGame("Tester");
        Engine.Queue(() =>
        {
            Loading_Bar.me.SetActive(true);
            G.mapscript.ExitSceneCalls();
            SceneManager.LoadScene("Level" + n);
            G.pl.loading = true;
            G.pl.start_stair = true;
        });
        Engine.Step(62);
    }

    /// <summary>Keeps the level's first count soldiers and removes the rest and the monsters.</summary>
    static Enemy[] Only(int count)
    {
        Enemy[] all = Object.FindObjectsOfType<Enemy>();
        foreach (Enemy e in all.Skip(count)) Object.Destroy(e.gameObject);
        foreach (Monster m in Object.FindObjectsOfType<Monster>()) Object.Destroy(m.gameObject);
        Engine.Step(1);
        return all.Take(count).ToArray();
    }

    /// <summary>On Level2 with one soldier 30 units +z of the player, the gun worn and the mouse held on him.</summary>
    static Enemy Aimed(string gun)
    {
        Up(2);
        Enemy en = Only(1)[0];
        Give(gun);
        en.transform.position = G.pl.transform.position + new Vector3(0, 0, 30);
        // Below the screen centre is +z, where he stands.
        Engine.MousePosition = new Vector3(Screen.width / 2, Screen.height / 2 - 100, 0);
        Engine.SetMouseButton(0, true);
        return en;
    }

    static void Give(string path)
    {
        Object.Instantiate((GameObject)Resources.Load(path)).GetComponent<ITEM>().EquipThisPlayer();
        Engine.Step(1);
    }

    static ITEM Wear(string path)
    {
        ITEM it = Object.Instantiate((GameObject)Resources.Load(path)).GetComponent<ITEM>();
        if (it.type == 1) it.EquipHelmet(G.player); else it.EquipArmor(G.player);
        return it;
    }

    static float Hurt(float damage)
    {
        G.pl.health = 200;
        G.pl.PlayerHitWithDamage(damage);
        return 200 - G.pl.health;
    }

    /// <summary>Frames from a hit to the first regenerated health, and the health regained in the second after.</summary>
    static int[] Regen()
    {
        Hurt(100);
        float low = G.pl.health;
        int f = 0;
        while (G.pl.health == low) { Engine.Step(1); f++; }
        low = G.pl.health;
        Engine.Step(10);
        return new[] { f, (int)(G.pl.health - low) };
    }

    static float Walk()
    {
        Vector3 was = G.pl.transform.position;
        Play.Hold(KeyCode.W, 12);
        Vector3 d = G.pl.transform.position - was;
        return new Vector2(d.x, d.z).magnitude;
    }

    static void Place(Enemy a, Vector3 pa, Enemy b, Vector3 pb)
    {
        a.transform.position = pa;
        b.transform.position = pb;
        Engine.Step(1);
    }

    static bullet Fire(ITEM gun, Vector3 at, Vector3 dir)
    {
        gun.transform.position = at;
        HashSet<bullet> old = new HashSet<bullet>(Object.FindObjectsOfType<bullet>());
        gun.on_firing(dir, G.pl.collide);
        Engine.Step(1);
        return Object.FindObjectsOfType<bullet>().Single(x => !old.Contains(x));
    }
}
