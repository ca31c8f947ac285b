/*
 * Drives one enemy every frame, but only while the VisibleActive component that Start adds to
 * child 1 reports visible; on each change of visibility the code shows or hides child 0, the
 * equipment and the health bar. Behaviour is held in bool flags that Update checks in turn: unseen
 * enemies run rare sight checks that set seen, searching queues the shared PATH object in
 * G.pq.queue until it holds a route, move_on walks that route, and attacking circles the player
 * and fires. Health below 1 runs DropOnDeath once, which sets health to negative infinity as the
 * dead marker, rolls loot and destroys the enemy five seconds later. LateUpdate then turns the
 * chest toward the player while attacking.
 */
using UnityEngine;

[SelectionBase]
public class Enemy : MonoBehaviour {
    public float health = 100f;
    public bool dead;
    public Collider mycollider;
    GameObject en;
    /// <summary>
    /// Equipment slots; DropOnDeath may clear one of them and hand the item to droppedItem.
    /// </summary>
    public ITEM gun, second_gun, helmet, armor;
    public Animation ani;
    float angle;
    float fire_counter;
    public float speed = 0.5f;
    public Transform chest, right_hand, left_hand, l_hip, r_hip;
    public Rigidbody rb;
    public PATH path;
    /// <summary>
    /// Index of the waypoint in path.path being walked to; SearchForPath resets it to 0 when it
    /// queues a new request.
    /// </summary>
    int path_step;
    public bool moving;
    public bool move_on, attacking, searching;
    public bool seen = false;
    /// <summary>
    /// Frames counted while unseen; a sight check runs when it passes 90.
    /// </summary>
    int forseen = 0;
    bool hashealthbar;
    VisibleActive visact;
    GameObject healthbar;
    /// <summary>
    /// Health captured in Start; no health bar is built until health differs from it.
    /// </summary>
    float starthealth;
    /// <summary>
    /// Keeps SearchForPath from queuing the same path request more than once before a route
    /// arrives.
    /// </summary>
    bool look_once;
    /// <summary>
    /// Orbit radius and angle offset in degrees that Attacking uses to choose a point around the
    /// player.
    /// </summary>
    int attack_dist = 120, attack_ang = 90;
    /// <summary>
    /// Frame countdown before an attack starts; -1 means no countdown is running.
    /// </summary>
    int delay_attacking = -1;
    /// <summary>
    /// Chest yaw kept between frames by LateUpdate so the turn toward the player is eased.
    /// </summary>
    float Firing_Angle;
    /// <summary>
    /// Builds the bar once, when the living enemy first has health that differs from starthealth,
    /// then scales its width by the health fraction. For example, 50 of 100 health gives an x scale
    /// of 0.5 * 4.8 = 2.4.
    /// </summary>
    void CreateHealthBar() {
        if (!hashealthbar) {
            if (!dead && health > 0 && health != starthealth && healthbar == null) {
                healthbar = Instantiate((GameObject)Resources.Load("Quad"));
                healthbar.transform.SetParent(transform);
                hashealthbar = true;
            }
        } else if (healthbar != null) {
            if (health > 0 && starthealth > 0) {
                healthbar.transform.localScale = new Vector3((health / starthealth) * 4.8f, 0.67f, 1f);
            }
            if (dead) {
                Destroy(healthbar);
                healthbar = null;
            }
        } else {
            // The flag was set but the bar object is gone, so clearing it lets a later call build
            // a new bar.
            hashealthbar = false;
        }
    }
    private void Update() {
        if (visact != null) {
            if (visact.visible) {
                CreateHealthBar();
                // Child 0's active state records whether the visible content is shown, so the
                // toggles run only on a change of visibility and not every frame.
                if (transform.GetChild(0).gameObject.activeSelf == false) {
                    if (gun != null) {
                        gun.gameObject.SetActive(true);
                    }
                    if (second_gun != null) {
                        second_gun.gameObject.SetActive(true);
                    }
                    if (armor != null) {
                        armor.gameObject.SetActive(true);
                    }
                    if (helmet != null) {
                        helmet.gameObject.SetActive(true);
                    }
                    if (healthbar != null) {
                        healthbar.SetActive(true);
                    }
                    transform.GetChild(0).gameObject.SetActive(true);
                }

                // Movement sets moving during the frame, and it is cleared right after this check,
                // so walking keeps playing only while something calls Movement each frame.
                if (!moving)
                    ani.Play("stand");
                moving = false;
                // DropOnDeath sets health to negative infinity, so this test is true for one frame
                // only.
                if (health < 1 && health > float.NegativeInfinity)
                    DropOnDeath();
                if (health > float.NegativeInfinity) {
                    if (seen) {
                        if (searching) {
                            SearchForPath(G.pl.transform.position);
                        } else {
                            if (!move_on) {
                                // Player within 150 units, checked on about 5% of frames.
                                Vector3 playerenemdif = transform.position - G.pl.transform.position;
                                if (playerenemdif.magnitude < 150f && Random.value < 0.05f)
                                    CheckSightOfAgro(0);
                            } else {
                                // Stops following the path once G.pl has less than 1 health.
                                if (G.pl.health < 1) {
                                    seen = false;
                                }
                            }
                            look_once = false;
                        }
                        if (move_on) {
                            MoveOnPath();
                            if (Random.value < 0.05f)
                                CheckSightOfAgro(1);
                        }
                        // The attack countdown advances on every frame the enemy has seen the
                        // player, whatever the other flags are.
                        DelayAttack();
                        if (attacking == true) {
                            Attacking();
                        }
                    } else {
                        forseen++;
                        if (forseen > 90) {
                            // Restarting from 0 to 49 places the next check 42 to 91 frames later,
                            // so enemies do not all check on the same frame.
                            forseen = (int)(Random.value * 50);
                            Vector3 playerenemdif = transform.position - G.pl.transform.position;
                            if (playerenemdif.magnitude < 150f)
                                CheckSightOfAgro(2);
                        }
                    }
                } else {
                    //ifdead
                    transform.eulerAngles = new Vector3(-10f, transform.eulerAngles.y, 0f);
                    // Dead pose is applied every frame: a -10 degree tilt and a fixed height of
                    // 1.64. FixedUpdate stops pinning the height at 6.5 once dead is true.
                    transform.position = new Vector3(transform.position.x, 1.64f, transform.position.z);
                    dead = true;
                }
            } else {
                // Hidden state: the equipment and health bar are switched off with the body.
                if (transform.GetChild(0).gameObject.activeSelf == true) {
                    if (gun != null) {
                        gun.gameObject.SetActive(false);
                    }
                    if (second_gun != null) {
                        second_gun.gameObject.SetActive(false);
                    }
                    if (armor != null) {
                        armor.gameObject.SetActive(false);
                    }
                    if (helmet != null) {
                        helmet.gameObject.SetActive(false);
                    }
                    if (healthbar != null) {
                        healthbar.SetActive(false);
                    }
                    transform.GetChild(0).gameObject.SetActive(false);
                }
            }
        }
    }
    /// <summary>
    /// Picks a point on a circle of radius attack_dist around the player, walks toward it, and
    /// fires when the counter passes the gun's fire rate. attack_dist falls by 1 on about 5% of
    /// frames but not below 25, and attack_ang drifts by up to 14 degrees either way.
    /// </summary>
    void Attacking() {
        if (attack_dist > 25 && Random.value < 0.05f) {
            attack_dist--;
        }
        if (Random.value < 0.3f) {
            attack_ang += (int)((Random.value - Random.value) * 15);
        }
        // First point: attack_dist from the player on the line toward the enemy, so ang is the
        // direction from the enemy to that point.
        var tp = G.player.transform.position + ((transform.position - G.player.transform.position).normalized * attack_dist);
        float ang = Mathf.Atan2(tp.z - transform.position.z, tp.x - transform.position.x);
        // Rotates by attack_ang around the player. Enemy 200 east of the player, attack_dist 120,
        // attack_ang 90: the first point is 120 east, ang points west (180 degrees), and 270
        // degrees puts the target 120 units toward -z of the player.
        tp = G.player.transform.position + new Vector3(Mathf.Cos(ang + (attack_ang * Mathf.Deg2Rad)) * attack_dist, 0f, Mathf.Sin(ang + (attack_ang * Mathf.Deg2Rad)) * attack_dist);
        Vector3 dif = transform.position - tp;
        // The enemy holds still once it is within 13 units of the orbit point.
        if (Mathf.Abs(dif.magnitude) > 13f) {
            ang = Mathf.Atan2(tp.z - transform.position.z, tp.x - transform.position.x);
            Movement(ang * Mathf.Rad2Deg, speed);
        }
        // The counter grows by 30 to 50 per second, so a fire_rate of 40 means a shot every 0.8 to
        // 1.33 seconds.
        fire_counter += Time.deltaTime * (30f + (Random.value * 20f));
        if (gun != null && fire_counter > gun.fire_rate) {
            Vector3 difa = transform.position - G.pl.transform.position;
            if (Mathf.Abs(difa.magnitude) < 150f) {
                RaycastHit hit;
                // The ray starts at the gun, so walls in between block the shot; the counter keeps
                // growing until the line is clear.
                if (Physics.Raycast(gun.transform.position, ((G.pl.transform.position - gun.transform.position).normalized), out hit)) {
                    if (hit.collider.tag == "Player") {
                        fire_counter = 0;
                        // Both guns fire along the primary gun's -right axis.
                        gun.on_firing(-gun.transform.right, mycollider);
                        if (second_gun != null) {
                            second_gun.on_firing(-gun.transform.right, mycollider);
                            ani.Play("doublePistol");
                        } else {
                            if (gun.pistol_rifle) {
                                ani.Play("fireWithPistol");
                            } else {
                                ani.Play("fireWithRifle");
                            }
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// A path with fewer than two points counts as not yet found: the request is queued once, and a
    /// longer path switches the enemy to move_on.
    /// </summary>
    void SearchForPath(Vector3 destination) {
        if (path != null) {
            if (path.path.Length < 2) {
                if (look_once == false) {
                    path.path = new Vector3[]{transform.position};
                    path_step = 0;
                    path.Origin = transform.position + (Vector3.up * 3);
                    path.Destination = destination;
                    G.pq.queue.Add(path);
                    look_once = true;
                }
            } else {
                move_on = true;
                look_once = false;
                searching = false;
            }

            // A first point at the origin, as in the zeroed array Start creates, clears look_once
            // and keeps searching so the request can be queued again.
            if (path.path[0] == Vector3.zero) {
                look_once = false;
                searching = true;
            }
        }
    }
    /// <summary>
    /// Needs more than two points. The enemy heads to the current waypoint, gives up if it is more
    /// than 80 units away, and moves to the next point within 4 units; past the last point move_on
    /// turns off.
    /// </summary>
    void MoveOnPath() {
        if (path.path.Length > 2 && path_step < path.path.Length) {
            float dir = Mathf.Atan2(path.path[path_step].z - transform.position.z, path.path[path_step].x - transform.position.x) * Mathf.Rad2Deg;
            Movement(dir, speed);
            Vector3 dif = transform.position - path.path[path_step];
            if (dif.magnitude > 80) {
                move_on = false;
            }
            CheckPathStep(path.path[path_step]);
            if ((transform.position - path.path[path_step]).magnitude < 4) {
                path_step++;
            }
        } else {
            move_on = false;
        }
    }
    /// <summary>
    /// Casts downward from 15 units above the point. The only effect is a log message when no hit
    /// is tagged Map.
    /// </summary>
    void CheckPathStep(Vector3 point) {
        RaycastHit[] hits = Physics.RaycastAll(point + Vector3.up * 15f, Vector3.down);
        for (int i = 0; i < hits.Length; i++) {
            if (hits[i].collider.tag == "Map") {
                return;
            }
        }
        print("point");
    }
    /// <summary>
    /// type comes from the three call sites in Update: 0 while seen and not moving, 1 while walking
    /// the path, 2 while unseen. The ray starts 4 units up and 1 unit toward the player and counts
    /// only within 100 units.
    /// </summary>
    void CheckSightOfAgro(int type) {
        var d = G.player.transform.position - transform.position;
        if (d.magnitude < 100f) {
            RaycastHit hit;
            if (Physics.Raycast(Vector3.up * 4f + transform.position + ((G.player.transform.position - transform.position).normalized), ((G.player.transform.position - transform.position).normalized), out hit)) {
                // A blocked view at type 0 drops the attack and leaves a single-point path, so
                // SearchForPath queues a new request.
                if (hit.collider.tag != "Player" && hit.collider.tag != "door" && type == 0) {
                    attacking = false;
                    searching = true;
                    path.path = new Vector3[]{transform.position};
                }
                if (hit.collider.tag == "Player") {
                    if (type == 1 && delay_attacking == -1) {
                        // Orbit radius becomes the current distance plus 25, so a player 80 units
                        // away gives 105; attack_ang takes the bearing in degrees, and the
                        // countdown starts at 15.
                        attack_dist = (int)(transform.position - G.pl.transform.position).magnitude + 25;
                        attack_ang = (int)(Mathf.Atan2(G.pl.transform.position.z - transform.position.z, G.pl.transform.position.x - transform.position.x) * Mathf.Rad2Deg);
                        delay_attacking = 15;
                        searching = false;
                    }
                    if (type == 0) {
                        attacking = true;
                        searching = false;
                    }
                    if (type == 2) {
                        seen = true;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Counts down on each call and starts the attack when it reaches 0, then falls to -1. Starting
    /// from 15, the attack begins on the 16th call.
    /// </summary>
    void DelayAttack() {
        if (delay_attacking > -1) {
            if (delay_attacking == 0) {
                attacking = true;
                move_on = false;
            }
            delay_attacking -= 1;
        }
    }
    /// <summary>
    /// Runs after animation, so the chest yaw set here overrides the animated pose.
    /// </summary>
    public void LateUpdate() {
        if (attacking) {
            // Atan2 of (dx, dz) gives a yaw measured from +z, the axis eulerAngles.y uses.
            float ang_p = Mathf.Atan2((G.player.transform.position.x - transform.position.x), (G.player.transform.position.z - transform.position.z)) * Mathf.Rad2Deg;
            float r = 0;
            if (gun != null && fire_counter > gun.fire_rate - 1) {
                // Near a shot, aim is jittered between -38.4 and 31.6 degrees.
                r =	((Random.value - Random.value)) * 35f - 3.4f;
            }
            float angle_to = chest.transform.eulerAngles.y + G.AngleBetween(chest.transform.eulerAngles.y, ang_p + 53 + r);
            Firing_Angle += G.AngleBetween(Firing_Angle, angle_to) / 1.3f;
            chest.transform.eulerAngles = new Vector3(chest.transform.eulerAngles.x, Firing_Angle, chest.transform.eulerAngles.z);
        }
    }
    /// <summary>
    /// dir is a math angle in degrees on the x-z plane (0 = +x, toward +z); -dir + 90 turns it into
    /// a yaw. Position moves speed * 50 units per second, so 0.5 gives 25, and the walk clip plays
    /// at about speed / 0.5.
    /// </summary>
    public void Movement(float dir, float speed) {
        transform.eulerAngles += new Vector3(0, G.AngleBetween(transform.eulerAngles.y, -dir + 90) / 3, 0) * Time.deltaTime * 50;
        rb.transform.position += new Vector3(Mathf.Cos(dir * Mathf.Deg2Rad) * speed, 0, Mathf.Sin(dir * Mathf.Deg2Rad) * speed) * Time.deltaTime * 50;
        ani.Play("walk");
        ani["walk"].speed = speed / 0.5f + Time.deltaTime;
        moving = true;
    }
    /// <summary>
    /// Layer 0 holds the full-body clips; the layer 1 clips are mixed only from the chest down its
    /// hierarchy, so shooting poses combine with walking legs.
    /// </summary>
    void Start() {
        ani["walk"].wrapMode = WrapMode.Loop;
        ani["walk"].layer = 0;
        ani["stand"].wrapMode = WrapMode.ClampForever;
        ani["stand"].layer = 0;
        ani["Death"].wrapMode = WrapMode.ClampForever;
        ani["Death"].speed = 2f;
        ani["fireWithPistol"].AddMixingTransform(chest);
        ani["fireWithPistol"].wrapMode = WrapMode.ClampForever;
        ani["fireWithPistol"].layer = 1;
        ani["standWithPistol"].AddMixingTransform(chest);
        ani["standWithPistol"].wrapMode = WrapMode.ClampForever;
        ani["standWithPistol"].layer = 1;
        ani["doublePistol"].AddMixingTransform(chest);
        ani["doublePistol"].wrapMode = WrapMode.ClampForever;
        ani["doublePistol"].layer = 1;
        ani["fireWithRifle"].AddMixingTransform(chest);
        ani["fireWithRifle"].wrapMode = WrapMode.ClampForever;
        ani["fireWithRifle"].layer = 1;
        ani["standWithRifle"].AddMixingTransform(chest);
        ani["standWithRifle"].wrapMode = WrapMode.ClampForever;
        ani["standWithRifle"].layer = 1;
        // A one-point zeroed path makes the first SearchForPath queue a request.
        path = new PATH();
        path.Origin = transform.position;
        path.Destination = transform.position;
        path.path = new Vector3[1];
        if (mycollider == null)
            mycollider = GetComponent<Collider>();
        starthealth = health;
        // Update and FixedUpdate read visact, so this must run before either one.
        visact = transform.GetChild(1).gameObject.AddComponent<VisibleActive>();
        rb.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotation;
    }
    private void OnCollisionEnter(Collision coll) {
        if (coll.collider.tag == "door") {
            G.sounds.Play_clip(SoundManager.ELCLIPS.door_knock, transform.position);
        }
        // Touching the player starts an attack at once and drops the current path.
        if (coll.collider.tag == "Player") {
            attacking = true;
            move_on = false;
            path.path = new Vector3[]{transform.position};
        }
    }
    /// <summary>
    /// While alive and visible, velocity is cleared and height held at 6.5 every physics step;
    /// motion comes only from Movement moving the transform.
    /// </summary>
    void FixedUpdate() {
        if (!dead) {
            if (visact.visible) {
                rb.velocity = new Vector3(0f, 0f, 0f);
                rb.angularVelocity = new Vector3(0f, 0f, 0f);
                rb.position = new Vector3(rb.position.x, 6.5f, rb.position.z);
            }
        }
    }
    ITEM droppedItem;
    /// <summary>
    /// Disables the collider, makes the body kinematic, then rolls for at most one item slot.
    /// Chances: gun 20%, helmet 0.8 × 0.13 ≈ 10.4%, armor about 9%; a chosen empty slot drops
    /// nothing.
    /// </summary>
    void DropOnDeath() {
        ani.Stop("attack");
        dead = true;
        name = "DEAD";
        attacking = false;
        health = float.NegativeInfinity;
        ani.Play("Death");
        ani["Death"].layer = 1;
        ani.Play("Death");
        GetComponent<Collider>().enabled = false;
        rb.isKinematic = true;
        if (G.new_level_timer < 1f) {
            G.pl.kills++;
            if (Random.value < 0.2f) {
                if (gun != null) {
                    gun.equipped = false;
                    droppedItem = gun;
                    gun = null;
                }
            } else if (Random.value < 0.13f) {
                if (helmet != null) {
                    helmet.equipped = false;
                    // Low armor is raised to between one and two thirds of max: with max 90, any
                    // value under 30 becomes 30 to 60.
                    if (helmet.armor < helmet.max_armor / 3) {
                        helmet.armor = Mathf.RoundToInt((Random.value * (helmet.max_armor / 3)) + helmet.max_armor / 3);
                    }
                    droppedItem = helmet;
					helmet = null;
				}
            } else if (Random.value < 0.13f) {
                if (armor != null) {
                    armor.equipped = false;
                    if (armor.armor < armor.max_armor / 3) {
                        armor.armor = Mathf.RoundToInt((Random.value * (armor.max_armor / 3)) + armor.max_armor / 3);
                    }
                    droppedItem = armor;
					armor = null;
				}
			}
            GameObject SalvagePick = null;
            // About 80% of dropped items are swapped for a SalvagePick priced by
            // EventControl.amountfromitem, and the item itself is destroyed.
            if (Random.value > 0.2f && droppedItem != null) {
                SalvagePick = Instantiate((GameObject)Resources.Load("Items/SalvagePick"));
                SalvagePick.GetComponent<ITEM>().equipped = false;
                SalvagePick.GetComponent<ITEM>().storecost = EventControl.amountfromitem(droppedItem);
                SalvagePick.transform.position = transform.position;
                Destroy(droppedItem.gameObject);
            }
			Destroy(gameObject, 5f);
            // Consumables drop only when no item or salvage did, with a 13% grenade chance and
            // each perk at a small chance further down the chain.
            if (droppedItem == null && SalvagePick == null) {
                if (Random.value < 0.13f) {
                    CreateGrenade();
                } else if (Random.value < 0.01f) {
                    CreateMod("bounce", "bounce");
                } else if (Random.value < 0.01f) {
                    CreateMod("chain", "chain");
                } else if (Random.value < 0.005f) {
                    CreateMod("speed", "speed");
                } else if (Random.value < 0.01f) {
                    CreateMod("healthregen", "healthregen");
                } else if (Random.value < 0.01f) {
                    CreateMod("armorregen", "armorregen");
                } else if (Random.value < 0.005f) {
                    CreateMod("explosive", "explosive");
                } else if (Random.value < 0.005f) {
                    CreateMod("magnetic", "magnetic");
                }
            }
        }
    }
    /// <summary>
    /// Detaches a dropped item still inside this enemy's hierarchy so it is not under the enemy
    /// when the enemy is destroyed.
    /// </summary>
    private void OnDestroy() {
        if (droppedItem != null) {
            if (droppedItem.transform.root == transform) {
                droppedItem.transform.SetParent(null);
            }
        }
    }
    /// <summary>
    /// Spawns the perk prefab loaded from Items/PERKS/ plus file, names it name, and places it at
    /// the enemy.
    /// </summary>
    void CreateMod(string name, string file) {
        var perk = Instantiate((GameObject)Resources.Load("Items/PERKS/" + file));
        perk.GetComponent<ITEM>().equipped = false;
        perk.name = name;
        perk.transform.position = transform.position;
    }
    void CreateGrenade() {
        var grenade = Instantiate((GameObject)Resources.Load("Items/Grenade_PickUp"));
        grenade.GetComponent<ITEM>().equipped = false;
        grenade.transform.position = transform.position;
    }
    float timerCheck;
	/// <summary>
	/// timerCheck gains 1.5 on average per call, so the check runs about every 667 calls; with no
	/// Map surface below, the enemy is destroyed.
	/// </summary>
	void CheckForInsideMap() {
        timerCheck += Random.value + Random.value + Random.value;
        if (timerCheck > 1000) {
            print("checked");
            timerCheck = 0;
            RaycastHit[] hits = Physics.RaycastAll(transform.position + Vector3.up * 15f, Vector3.down);
            for (int i = 0; i < hits.Length; i++) {
                if (hits[i].collider.tag == "Map") {
                    return;
                }
            }
            Destroy(gameObject);
        }
    }
}
