// The host's part: builds what Unity's editor prefabs would hold. These are the items under the Resources
// paths that src/ loads, and the prefabs that fields hold (soldier, monster, grenade and blast, wall_base,
// props). Art is blank placeholders.
using System.Collections.Generic;
using UnityEngine;

namespace Example
{
    public static class Prefabs
    {
        public static GameObject Grenade, Blast, Soldier, Monster, WallBase, Quad, Bullet;
        public static GameObject[] WallProps, CenterProps, Decals;
        public static ITEM[] Guns, Helmets, Armors;

        /// <summary>Makes and registers every prefab. The host runs this inside Engine.Build.</summary>
        public static void Register()
        {
            // Gun ratings (damage / fire_rate * 10, x7 for a shotgun) are 8, 13, 25, 30, 40. They are distinct,
            // so Room_Pic.ItemSortSub orders them without repeats.
            Guns = new[] {
                Gun("Pistol", 20, 25, 0, true, 60), Gun("Revolver", 40, 30, 0, true, 120), Gun("Rifle", 30, 12, 2, false, 250),
                Gun("Shotgun", 15, 35, 1, false, 300), Gun("HeavyRifle", 60, 15, 0, false, 450) };
            Helmets = new[] { Wear("HELMETS", "Cap", 1, 10), Wear("HELMETS", "Helmet", 1, 25), Wear("HELMETS", "HeavyHelmet", 1, 45) };
            Armors = new[] { Wear("ARMOR", "Vest", 2, 15), Wear("ARMOR", "Armor", 2, 30), Wear("ARMOR", "HeavyArmor", 2, 50) };
            string[] perks = { "magnetic", "bounce", "", "chain", "explosive", "speed", "healthregen", "armorregen" };
            for (int kind = 0; kind < perks.Length; kind++)
                if (perks[kind] != "")
                    Item("Items/PERKS/", perks[kind], 3, 150).fire_type = kind;
            Item("Items/", "SalvagePick", 9, 0);
            Item("Items/", "Grenade_PickUp", 10, 0);

            Bullet = Asset("bullet");
            TrailRenderer trail = Bullet.AddComponent<TrailRenderer>();
            trail.enabled = false;
            Bullet.AddComponent<bullet>().trail = trail;
            Engine.RegisterPrefab("items/bullet", Bullet);

            Quad = Asset("Quad");
            Quad.AddComponent<ControlMiniHealthBar>();
            Engine.RegisterPrefab("Quad", Quad);

            WallBase = WallBaseCube();
            MakeGrenade();
            Soldier = Body("Soldier", Rig.SoldierClips, new Vector3(4, 10, 4));
            Enemy en = Soldier.AddComponent<Enemy>();
            en.ani = Soldier.GetComponent<Animation>();
            en.rb = Soldier.GetComponent<Rigidbody>();
            en.chest = Soldier.transform.GetChild(0).GetChild(0);
            en.left_hand = Rig.Hand(Soldier, 1);
            en.right_hand = Rig.Hand(Soldier, 2);
            en.l_hip = Soldier.transform.GetChild(0).GetChild(1);
            en.r_hip = Soldier.transform.GetChild(0).GetChild(2);
            Monster = Body("Monster", Rig.MonsterClips, new Vector3(5, 9, 5));
            Monster mo = Monster.AddComponent<Monster>();
            mo.ani = Monster.GetComponent<Animation>();
            mo.rb = Monster.GetComponent<Rigidbody>();
            mo.chest = Monster.transform.GetChild(0).GetChild(0);
            mo.attack_damage = 8;
            mo.attack_rate = 5;
            mo.speed = 0.8f;
            mo.health = 60;

            WallProps = new[] { Asset("Lamp"), Asset("Pipes"), Asset("Fan") };
            WallProps[2].AddComponent<rotating>();
            CenterProps = new[] { Asset("Crate"), Asset("Barrel") };
            foreach (GameObject p in CenterProps)
                p.AddComponent<BoxCollider>().size = new Vector3(6, 16, 6);
            Decals = new[] { Asset("Stain"), Asset("Scorch") };
        }

        /// <summary>A blank asset: a GameObject with an empty mesh and a plain material.</summary>
        static GameObject Asset(string name)
        {
            GameObject g = Engine.Prefab(name);
            g.AddComponent<MeshFilter>().sharedMesh = new Mesh();
            g.AddComponent<MeshRenderer>();
            return g;
        }

        /// <summary>An ITEM registered at folder + name. The object is named after its file, as saves reload items by name.</summary>
        static ITEM Item(string folder, string name, int type, int cost)
        {
            GameObject g = Asset(name);
            ITEM it = g.AddComponent<ITEM>();
            it.type = type;
            it.storecost = cost;
            // A prefab counts as equipped: the game's code clears the flag on what it lays on the floor.
            it.equipped = true;
            Engine.RegisterPrefab(folder + name, g);
            return it;
        }

        static ITEM Gun(string name, float damage, int fire_rate, int fire_type, bool pistol, int cost)
        {
            ITEM it = Item("Items/GUNS/", name, 0, cost);
            it.damage = damage;
            it.fire_rate = fire_rate;
            it.fire_type = fire_type;
            it.pistol_rifle = pistol;
            AudioSource aud = it.gameObject.AddComponent<AudioSource>();
            aud.clip = new AudioClip { name = name + "_shot", length = 0.3f };
            aud.playOnAwake = false;
            return it;
        }

        static ITEM Wear(string folder, string name, int type, int armor)
        {
            ITEM it = Item("Items/" + folder + "/", name, type, armor * 8);
            it.armor = armor;
            it.max_armor = armor;
            return it;
        }

        /// <summary>
        /// The grenade (player.gind) and its blast. The stand-in has no floor contact, so the grenade falls
        /// through the floor for its 0.98 s. Its blast is therefore a tall box (60 high) that reaches from where
        /// the grenade ends up to the height of the units around it.
        /// </summary>
        static void MakeGrenade()
        {
            Blast = Engine.Prefab("Explosion");
            Blast.AddComponent<BoxCollider>().size = new Vector3(30, 60, 30);
            AudioSource boom = Blast.AddComponent<AudioSource>();
            boom.clip = new AudioClip { name = "explosion", length = 0.5f };
            Blast.AddComponent<GrenadeDamage>().explosion = boom;

            Grenade = Asset("Grenade");
            Grenade.AddComponent<BoxCollider>().size = new Vector3(1.5f, 1.5f, 1.5f);
            GameObject marker = new GameObject("Marker");
            marker.transform.SetParent(Grenade.transform, false);
            marker.AddComponent<MeshRenderer>();
            Grenade_indicator gi = Grenade.AddComponent<Grenade_indicator>();
            gi.tex = new Texture[] { new Texture2D(1, 1), new Texture2D(1, 1), new Texture2D(1, 1) };
            gi.ren = Grenade.GetComponent<Renderer>();
            gi.rb = Grenade.AddComponent<Rigidbody>();
            gi.xplosion = Blast;
        }

        /// <summary>
        /// A soldier or monster root: the humanoid rig, tag "enemy", a box collider that spans y 1.5 to 11.5
        /// at the units' height of 6.5, and a Rigidbody without gravity. Nothing stands on a floor in the
        /// stand-in, and the scripts pin the height themselves.
        /// </summary>
        static GameObject Body(string name, string[] clips, Vector3 size)
        {
            GameObject g = Rig.Humanoid(Engine.Prefab(name), clips);
            g.tag = "enemy";
            g.AddComponent<BoxCollider>().size = size;
            g.AddComponent<Rigidbody>().useGravity = false;
            return g;
        }

        /// <summary>Room_Pic.wall_base: a unit cube centred on the origin, with uv, and three material slots.</summary>
        static GameObject WallBaseCube()
        {
            GameObject g = Engine.Prefab("wall_base");
            List<Vector3> v = new List<Vector3>();
            List<Vector2> uv = new List<Vector2>();
            for (int i = 0; i < 8; i++)
            {
                v.Add(new Vector3((i & 1) - 0.5f, ((i >> 1) & 1) - 0.5f, ((i >> 2) & 1) - 0.5f));
                uv.Add(new Vector2(i & 1, (i >> 1) & 1));
            }
            Mesh m = new Mesh { name = "cube" };
            m.vertices = v.ToArray();
            m.uv = uv.ToArray();
            g.AddComponent<MeshFilter>().sharedMesh = m;
            g.AddComponent<MeshRenderer>().materials = new[] { new Material(), new Material(), new Material() };
            return g;
        }
    }
}
