// The host's part: builds what Unity's editor prefabs would hold. Here, the humanoid rig shared by
// the player, the soldiers, the monsters and the boss, and its animation clips.
using UnityEngine;

namespace Example
{
    /// <summary>
    /// The humanoid rig of SCENES.md §2. Child 0 "Body" is the rig root. Its child 0 is "Chest", which holds
    /// "Head", the left arm and the right arm, and its children 1 and 2 are "L_Hip" and "R_Hip". Each arm is a
    /// chain of four bones ending in the hand. Child 1 "Mesh" carries the Renderer whose visibility wakes a
    /// soldier's AI. An Animation on the root holds the named clips, and a RiflePose the rifle clips' pose.
    /// The caller adds the collider and the Rigidbody.
    /// </summary>
    public static class Rig
    {
        public static readonly string[] PlayerClips = { "Death", "walk", "stand", "crouch", "fireWithPistol", "standWithPistol", "fireWithRifle", "standWithRifle" };
        public static readonly string[] SoldierClips = { "walk", "stand", "Death", "fireWithPistol", "standWithPistol", "doublePistol", "fireWithRifle", "standWithRifle", "attack" };
        public static readonly string[] MonsterClips = { "walk", "stand", "Death", "attack" };

        public static GameObject Humanoid(string name, string[] clips)
        {
            return Humanoid(new GameObject(name), clips);
        }

        /// <summary>
        /// Builds the rig under root (a scene object or an Engine.Prefab asset). The shoulders turn 40 degrees,
        /// so a gun's -right (the way it fires) meets the aim of the chest's +50 (player) or +53 (enemy) offset.
        /// The fire clips last 0.5 s; the others last 1 s.
        /// </summary>
        public static GameObject Humanoid(GameObject root, string[] clips)
        {
            Transform body = Bone("Body", root.transform, Vector3.zero);
            Transform chest = Bone("Chest", body, new Vector3(0, 1.5f, 0));
            Bone("Head", chest, new Vector3(0, 1.5f, 0));
            foreach (string side in new[] { "L", "R" })
            {
                Transform t = Bone(side + "_Shoulder", chest, new Vector3(0, 0.5f, side == "L" ? 0.8f : -0.8f));
                t.localEulerAngles = new Vector3(0, 40, 0);
                t = Bone(side + "_Arm", t, new Vector3(0, -0.3f, 0));
                t = Bone(side + "_Forearm", t, new Vector3(0, -0.3f, 0));
                Bone(side + "_Hand", t, new Vector3(0, -0.2f, 0));
            }
            Bone("L_Hip", body, new Vector3(0, -1, 0.5f));
            Bone("R_Hip", body, new Vector3(0, -1, -0.5f));
            Transform mesh = Bone("Mesh", root.transform, Vector3.zero);
            mesh.gameObject.AddComponent<MeshFilter>().sharedMesh = new Mesh();
            mesh.gameObject.AddComponent<MeshRenderer>();
            Animation ani = root.AddComponent<Animation>();
            foreach (string c in clips)
                ani.AddClip(new AnimationClip { name = c, length = c.StartsWith("fire") ? 0.5f : 1f }, c);
            RiflePose pose = root.AddComponent<RiflePose>();
            pose.ani = ani;
            pose.arm = chest.GetChild(2);
            return root;
        }

        /// <summary>The hand at the end of an arm: side 1 is the left, side 2 the right (Chest.child2.child0.child0.child0).</summary>
        public static Transform Hand(GameObject root, int side)
        {
            return root.transform.GetChild(0).GetChild(0).GetChild(side).GetChild(0).GetChild(0).GetChild(0);
        }

        static Transform Bone(string name, Transform parent, Vector3 local)
        {
            Transform t = new GameObject(name).transform;
            t.SetParent(parent, false);
            t.localPosition = local;
            return t;
        }
    }

    /// <summary>
    /// The pose of the rifle clips (fireWithRifle, standWithRifle), applied after the clips advance as Unity
    /// applies a clip's curves: while one plays, the right shoulder is turned so that a rifle in the game's
    /// grip (yaw 12.3 with its offset, as player.Start and Room_Pic set it) fires along the aim, where a pistol
    /// held in the hand fires. Otherwise the shoulder keeps the pistol pose, turned 40 degrees.
    /// </summary>
    public class RiflePose : MonoBehaviour
    {
        public Animation ani;
        public Transform arm;
        static readonly Quaternion Pistol = Quaternion.Euler(0, 40, 0);
        static readonly Quaternion Rifle = Pistol * Quaternion.Inverse(Quaternion.Euler(356.2f, 12.3f, 16.55f));

        void LateUpdate()
        {
            arm.localRotation = ani.IsPlaying("fireWithRifle") || ani.IsPlaying("standWithRifle") ? Rifle : Pistol;
        }
    }
}
