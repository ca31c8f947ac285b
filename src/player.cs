/*
 * Drives the player character, which persists across scene loads. It places itself by the stairs
 * after loading, animates legs and upper body on separate mixing layers, fires the held gun,
 * throws grenades, keeps itself at floor height by raycasting, and runs health and armour upkeep.
 * Update handles placement, death, regeneration, firing and height; LateUpdate turns the chest
 * toward the aim after animation has posed it; FixedUpdate applies equipment mods, reads keys or
 * the mobile stick and calls Movement. PlayerHitWithDamage takes incoming damage and resets
 * health_timer, which gates regeneration in Update.
 */
using UnityEngine;
using UnityEngine.UI;

[SelectionBase]
public class player : MonoBehaviour
{
    public GameObject en;

    public Collider collide;

    public ITEM gun;
    public ITEM helmet;
    public ITEM armor;

    public Animation ani;
    public bool moving;
    public bool firing;
    /// <summary>
    /// Set when a fire animation starts and cleared when the stand pose is restored, so the
    /// cross-fade back runs once per firing sequence.
    /// </summary>
    bool fire_ani;
    public float health = 200;
    public bool crouching;
    public bool dead;

    public int scraps = 200;

    float angle;

    float fire_angle;

    /// <summary>
    /// Grows by 50 per second while firing; a shot is taken once it passes gun.fire_rate and the
    /// fire clip has reached its end, then it resets to 0.
    /// </summary>
    public float fire_counter;

    public bool l2move = true;
    public bool l2fire = true;

    Vector2 click_vec;

    public Transform chest;
    public Transform right_hand;

    public Transform l_hip;
    public Transform r_hip;

    Rigidbody rb;

    Vector3[] pathh;

    /// <summary>
    /// Rises by 50 per second while alive and is reset to 0 by PlayerHitWithDamage; regeneration
    /// waits until it passes a threshold.
    /// </summary>
    public float health_timer;

    public float game_time = 0;

    public int deaths = 0;
    public int kills = 0;

    /// <summary>
    /// Recomputed each FixedUpdate from these base values plus helmet and armour mods.
    /// </summary>
    float player_speed = 1;
    float health_regen = 0;
    int armor_regen = 0;
    int helmet_regen = 0;

    /// <summary>
    /// Latches that let helmet and armour regeneration add only once per timing window.
    /// </summary>
    bool agen;
    bool hgen;

    /// <summary>
    /// While true, holding fire does not shoot; it is cleared on mouse release, or every frame on
    /// mobile platforms.
    /// </summary>
    public bool SAFETY;
    /// <summary>
    /// Grenades left; ThrowGrenade spends one per throw.
    /// </summary>
    public int grenadecount;
    public LineRenderer sights;
    public bool start_stair;

    void Start()
    {
        // Keeps the player object when a new scene loads.
        DontDestroyOnLoad(gameObject);

        pathh = new Vector3[100];

        // These child paths follow a fixed bone hierarchy under the first child; a rig with
        // another layout picks up different transforms.
        chest = (transform.GetChild(0)).GetChild(0);
        right_hand = ((transform.GetChild(0)).GetChild(0)).GetChild(2).GetChild(0).GetChild(0).GetChild(0);
        l_hip = (transform.GetChild(0)).GetChild(1);
        r_hip = (transform.GetChild(0)).GetChild(2);
        ani = (GetComponent<Animation>());

        ani["Death"].wrapMode = WrapMode.ClampForever;
        ani["Death"].speed = 2;
        ani["walk"].wrapMode = WrapMode.Loop;

        // Leg animations mix only the hip bones on layer 1, so they play alongside the chest-only
        // upper-body clips on the default layer 0.
        ani["walk"].AddMixingTransform(l_hip);
        ani["walk"].AddMixingTransform(r_hip);
        ani["walk"].layer = 1;

        ani["stand"].wrapMode = WrapMode.ClampForever;

        ani["stand"].AddMixingTransform(l_hip);
        ani["stand"].AddMixingTransform(r_hip);
        ani["stand"].layer = 1;

        ani["crouch"].wrapMode = WrapMode.ClampForever;
        ani["crouch"].AddMixingTransform(l_hip);
        ani["crouch"].AddMixingTransform(r_hip);
        ani["crouch"].layer = 1;



        ani["fireWithPistol"].AddMixingTransform(chest);
        ani["fireWithPistol"].wrapMode = WrapMode.ClampForever;

        ani["standWithPistol"].AddMixingTransform(chest);
        ani["standWithPistol"].wrapMode = WrapMode.ClampForever;

        ani["fireWithRifle"].AddMixingTransform(chest);
        ani["fireWithRifle"].wrapMode = WrapMode.ClampForever;

        ani["standWithRifle"].AddMixingTransform(chest);
        ani["standWithRifle"].wrapMode = WrapMode.ClampForever;

        // Each speed is its base value plus a small term from the current deltaTime; the Death
        // speed set earlier is overwritten here.
        ani["Death"].speed = 2 + Time.deltaTime * 2;
        ani["walk"].speed = 1 + Time.deltaTime * 1;
        ani["stand"].speed = 1 + Time.deltaTime * 1;
        ani["crouch"].speed = 1 + Time.deltaTime * 1;
        ani["fireWithPistol"].speed = 3 + Time.deltaTime * 1;
        ani["standWithPistol"].speed = 1 + Time.deltaTime * 1;
        ani["fireWithRifle"].speed = 1 + Time.deltaTime * 1;
        ani["standWithRifle"].speed = 1 + Time.deltaTime * 1;

        if (gun != null)
        {
            gun.transform.parent = right_hand;
            gun.transform.localPosition = new Vector3(0, 0, 0);
            gun.transform.localEulerAngles = new Vector3(0, 0, 0);

            // pistol_rifle false gets the rifle pose, matching the rifle animations chosen when
            // firing.
            if (!gun.pistol_rifle)
            {
                gun.transform.localPosition = new Vector3(-0.77f, 0.27f, -0.15f);
                gun.transform.localEulerAngles = new Vector3(356.2f, 12.3f, 16.55f);
            }
        }

        dead = false;

        rb = GetComponent<Rigidbody>();

        ani.Play("stand");
        // Starts the upper body in the pistol fire pose whatever gun is held.
        ani.Play("fireWithPistol");

    }

    /// <summary>
    /// Starts true so the first Update places the player; it is cleared at once.
    /// </summary>
    public bool loading = true;

    public Grenade_indicator gind;

    void Update()
    {
        if (loading)
        {
            loading = false;
            GameObject b = null;
            if (start_stair)
            {
                b = GameObject.Find("Start_Stairs");
            }
            else
            {
                b = GameObject.Find("End_Stairs");
            }
            if (b != null)
            {
                // Start_Stairs puts the player 13 units along its negative right axis, End_Stairs
                // 32 units along its positive right axis; height is then forced to 6.5.
                if (start_stair)
                {
                    transform.position = b.transform.position - b.transform.right * 13;
                }
                else
                {
                    transform.position = b.transform.position + b.transform.right * 32;
                }
                transform.position = new Vector3(transform.position.x, 6.5f, transform.position.z);

            }
            else
            {
                // Without the chosen stairs object, falls back to a fixed spot facing yaw 110.
                transform.position = new Vector3(35, 6.5f, 247);
                transform.eulerAngles = new Vector3(0, 110, 0);
            }
        }

        // Runs every frame while health is under 1, so the death clip is requested each frame and
        // health keeps falling.
        if (health < 1)
        {
            ani.Play("Death");
            ani["Death"].layer = 1; ani.Play("Death");
            // Health keeps falling at 60 per second after death and drives the death sequence. The
            // panel text is set once as health passes -199, and the panel is shown once health drops
            // below -200.
            health -= (Time.deltaTime * 60);
            // dead makes the death count rise once per death.
            if (!dead)
            {
                deaths++;
            }
            dead = true;
            GetComponent<Collider>().enabled = false;

            // Set on the frame that takes health past -199.
            if (health <= -199 && health + Time.deltaTime * 60 > -199)
            {
                Text deadt = G.c_script.Dead_Panel.transform.GetChild(0).GetComponent<Text>();
                // Random.value can be exactly 1, which would index one past the end; Min clamps it
                // to the last text.
                deadt.text = G.Death_Texts[Mathf.Min((int)(UnityEngine.Random.value * G.Death_Texts.Length), G.Death_Texts.Length - 1)];
            }

            // At 60 per second, health goes from 0 to below -200 in about 3.3 s.
            if (health < -200)
            {
                G.c_script.Dead_Panel.SetActive(true);
                G.c_script.Minimap.SetActive(false);
            }
        }
        else
        {
            health_timer += (Time.deltaTime * 50);
            // With no regen mods the threshold is 50, reached one second after the last hit; with
            // health_regen 0.3 it is 50 - 14.4 = 35.6, about 0.71 s.
            if (health_timer > 50 - health_regen * 48 && health < 200)
            {
                // Heals 13 per second, or 13 × (0.3 × 18 + 1) = 83.2 per second with one health
                // mod; the cap is checked before adding, so health can end a little above 200.
                health += Time.deltaTime * 13 * (health_regen*18 + 1);
            }
        }

        if (!dead)
        {

            // Releasing Space only clears crouching; pressing it throws a grenade below.
            if (Input.GetKeyUp(KeyCode.Space))
            {
                crouching = false;
            }

    
                if (gun != null)
                {
                    // Sights are hidden every frame and shown again only on frames that continue a
                    // firing sequence.
                    sights.enabled = false;
                    if (Input.GetMouseButton(0) || G.mobile.firing)
                    {

                        // No shooting while the MENU object is active or SAFETY is set.
                        if (!G.center.MENU.activeSelf && !SAFETY)
                        {

                            if (!firing)
                            {
                                if (gun.pistol_rifle)
                                {
                                    ani.Play("fireWithPistol");
                                }
                                else
                                {
                                    ani.Play("fireWithRifle");
                                }
                                firing = true;
                                fire_ani = true;
                                // Starting at 100 lets the first shot follow as soon as the fire
                                // clip ends whenever fire_rate is below 100.
                                fire_counter = 100;
                            }
                            else
                            {
                                sights.enabled = true;
                                fire_counter += Time.deltaTime * 50;
                                // Shots wait for the fire clip to reach its end; after that,
                                // fire_counter paces them.
                                if ((ani.IsPlaying("fireWithPistol") && ani["fireWithPistol"].time >= ani["fireWithPistol"].length) || (ani.IsPlaying("fireWithRifle") && ani["fireWithRifle"].time >= ani["fireWithRifle"].length))
                                {
                                    if (fire_counter > gun.fire_rate)
                                    {
                                        fire_counter = 0;
                                        // Fires along the gun's negative right axis and passes
                                        // this player's collider to on_firing.
                                        gun.on_firing(-gun.transform.right, collide);
                                    }
                                }
                            }
                        }
                    }

                    // On mobile platforms this runs every frame, so the stand pose returns as soon
                    // as the fire stick is released.
                    if (Input.GetMouseButtonUp(0) || Application.isMobilePlatform)
                    {
                        SAFETY = false;
                        if (!G.mobile.firing && fire_ani)
                        {
                            firing = false;
                            fire_ani = false;
                            if (gun.pistol_rifle)
                            {
                                ani.CrossFade("standWithPistol", 0.3f);
                            }
                            else
                            {
                                ani.CrossFade("standWithRifle", 0.3f);
                            }
                        }
                    }

                }

                if (Input.GetKeyDown(KeyCode.Space))
                {
                    ThrowGrenade();

                }

                bool success = false;
                // Casts down from 5 above the player. The nearest recognised hit decides the height:
                // the start stairs pull y toward -5, the end stairs snap to the surface +6.6, and
                // "Map" eases toward 6.5. Hits from RaycastAll are sorted nearest first.
                RaycastHit[] hits = Physics.RaycastAll(new Ray(transform.position + Vector3.up * 5, Vector3.down));
                System.Array.Sort(hits, (a, b) => a.distance.CompareTo(b.distance));
                for (int i = 0; i < hits.Length; i++)
                {
                    if (hits[i].collider.name == "Start_Stairs")
                    {
                        // Closes an eighth of the gap to -5 each frame: at y 6.5 the next y is 6.5
                        // + (-11.5 / 8) ≈ 5.06.
                        transform.position += new Vector3(0, (((-5) - transform.position.y) / 8), 0);
                        success = true;
                        break;

                    }
                    if (hits[i].collider.name == "End_Stairs")
                    {
                        transform.position = new Vector3(transform.position.x, hits[i].point.y + 6.6f, transform.position.z);
                        success = true;
                        break;
                    }
                    if (hits[i].collider.tag == "Map")
                    {
                        Vector3 new_pos = new Vector3(transform.position.x, 6.5f, transform.position.z);
                        // Closes 1/100 of the gap to 6.5 each frame.
                        transform.position += (new_pos - transform.position) / 100;
                        success = true;
                        break;
                    }
                }
                // With nothing recognised below, the player rises 1 per frame, capped at y 85.
                if (!success)
                {
                    transform.position += new Vector3(0, 1, 0);
                    if (transform.position.y > 85)
                    {
                        transform.position = new Vector3(transform.position.x, 85, transform.position.z);
                    }
                }
            
        }

    }

    /// <summary>
    /// Does nothing with no grenades left. The copy of gind is launched forward and up from 5 units
    /// ahead and removed after 0.98 s.
    /// </summary>
    public void ThrowGrenade()
    {
        if (grenadecount > 0)
        {
            GameObject a = Instantiate(gind.gameObject);
            a.GetComponent<Grenade_indicator>().rb.velocity = transform.forward * 55 + Vector3.up * 35;
            a.transform.position = transform.position + transform.forward * 5;
            Destroy(a, 0.98f);
            grenadecount -= 1;
        }

    }

    /// <summary>
    /// Runs after animation has posed the bones, so the chest rotation set here overrides the clip
    /// for that frame.
    /// </summary>
    void LateUpdate()
    {
        if (!dead)
        {
            if (Input.GetMouseButtonDown(0))
            {
                // The aim origin is the screen centre, set on press, not the clicked point.
                click_vec = new Vector2((float)Screen.width / 2, (float)Screen.height / 2);
            }

            if (Input.GetMouseButton(0) || G.mobile.firing)
            {
                // While G.mobile.f_ang equals -13, the angle comes from the cursor relative to
                // click_vec; otherwise G.mobile.f_ang is used as is.
                if (G.mobile.f_ang == -13)
                {
                    fire_angle = Mathf.Atan2(click_vec.x - Input.mousePosition.x, click_vec.y - Input.mousePosition.y) * Mathf.Rad2Deg;
                }
                else
                {
                    fire_angle = G.mobile.f_ang;
                }
                if (gun != null)
                {
                    if (!gun.pistol_rifle)
                    {
                        // The chest yaw changes by G.AngleBetween of its current yaw and
                        // fire_angle + 50.
                        chest.eulerAngles += new Vector3(0, G.AngleBetween(chest.eulerAngles.y, fire_angle + 50), 0);
                    }
                    else
                    {
                        chest.eulerAngles += new Vector3(0, G.AngleBetween(chest.eulerAngles.y, (fire_angle) + 50), 0);
                    }
                }

                // Clears pitch and roll on the root, keeping only its yaw.
                transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
            }
            else
            {
                // When not aiming, the chest eases back toward the body's yaw by a thirteenth of
                // G.AngleBetween per frame.
                chest.eulerAngles += new Vector3(0, G.AngleBetween(chest.eulerAngles.y, transform.eulerAngles.y) / 13, 0);
            }
        }
        // Counts play time every frame, dead or alive.
        game_time += Time.deltaTime;
    }

    private void FixedUpdate()
    {

        moving = false;
        // Velocity is zeroed every physics step; Movement changes the position directly.
        rb.velocity = Vector3.zero;

        if (!dead)
        {

            if (!crouching)
            {
                // Mods are summed afresh each step: codes 5, 6 and 7 add 0.2 speed, 0.3 health
                // regeneration and armour regeneration.
                player_speed = 1; health_regen = 0; armor_regen = 0; helmet_regen = 0;
                if(helmet != null)
                {
                    // The helmet reads two mod slots, hence the length check before indices 0 and
                    // 1; the armour below reads three.
                    if (helmet.helmmod != null && helmet.helmmod.Length > 1)
                    {
                        for(int i= 0; i < 2;i++)
                        {
                            if(helmet.helmmod[i] == 5)
                            {
                                player_speed += 0.2f;
                            }
                            if (helmet.helmmod[i] == 6)
                            {
                                health_regen += 0.3f;
                            }
                            if (helmet.helmmod[i] == 7)
                            {
                                helmet_regen += 10;
                            }
                        }

                    }
                    if(helmet.armor < helmet.max_armor && helmet_regen > 9)
                    {
                        // One code-7 slot gives helmet_regen 10, period t = 40 hundredths of a
                        // second and +1 armour per period; two give 20, t = 30 and +1 + 20/13 = 2.
                        int t = 50 - helmet_regen;
                        if (t < 6)
                        {
                            t = 6;
                        }
                        // True for the first 5 hundredths of each period; hgen lets only the first
                        // step in that window add armour.
                        if ((int)(Time.time * 100) % t < 5)
                        {
                            if (!hgen)
                            {
                                hgen = true;
                                helmet.armor += 1 + helmet_regen/13;
                                if (helmet.armor > helmet.max_armor)
                                {
                                    helmet.armor = helmet.max_armor;
                                }
                            }
                        }
                        else
                        {
                            hgen = false;
                        }
                    }
                }
                if (armor != null)
                {
                    if (armor.armormod != null && armor.armormod.Length > 2)
                    {
                        for (int i = 0; i < 3; i++)
                        {
                            if (armor.armormod[i] == 5)
                            {
                                player_speed += 0.2f;
                            }
                            if (armor.armormod[i] == 6)
                            {
                                health_regen += 0.3f;
                            }
                            if (armor.armormod[i] == 7)
                            {
                                armor_regen += 15;
                            }
                        }

                    }
                    // The armour needs armor_regen above 13, so one code-7 slot (15) is enough: t
                    // = 35 and +1 + 15/13 = 2 per period.
                    if (armor.armor < armor.max_armor && armor_regen > 13)
                    {
                        int t = 50 - armor_regen;
                        if (t < 6)
                        {
                            t = 6;
                        }
                        if ((int)(Time.time * 100) % t < 5)
                        {
                            if (!agen)
                            {
                                agen = true;
                                armor.armor += 1 + armor_regen / 13;
                                if (armor.armor > armor.max_armor)
                                {
                                    armor.armor = armor.max_armor;
                                }
                            }
                        }
                        else
                        {
                            agen = false;
                        }
                    }
                }
                // -1 means no direction was chosen this step.
                int move_angle = -1;
                if (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow))
                {
                    move_angle = 270;
                }
                // S or the down arrow sets 90 only when W or the up arrow has not set 270.
                if ((Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow)) && move_angle == -1)
                {
                    move_angle = 90;
                }
                // A or D alone give 0 or 180; with W or S held, move_angle shifts by half of
                // G.AngleBetween toward them.
                if (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow))
                {
                    if(move_angle != -1)
                    {
                        move_angle += (int)(G.AngleBetween(move_angle, 0) / 2);
                    }
                    else
                    {
                        move_angle = 0;
                    }
                }
                if (Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow))
                {
                    if (move_angle != -1)
                    {
                        move_angle += (int)(G.AngleBetween(move_angle, 180) / 2);
                    }
                    else
                    {
                        move_angle = 180;
                    }
                }
                if (G.mobile != null)
                {
                    if (G.mobile.moving)
                    {
                        // A mobile stick in use overrides the keyboard direction.
                        move_angle = Mathf.RoundToInt(G.mobile.angle);
                    }
                }

                if (move_angle != -1)
                    Movement(move_angle, player_speed);
            }
            // moving was cleared at the top of this step and is set only in Movement, so walk
            // plays only on steps that moved.
            if (moving)
            {
                ani.Play("walk");
            }
            else
            {
                ani.CrossFade("stand", 0.1f);
            }
        }
        else
        {
            // While dead, height eases a thirteenth of the way toward 2.11 each step.
            transform.position += new Vector3(0, (2.110f - transform.position.y) / 13, 0);
        }
    }

    public void Movement(float dir, float speed)
    {
        // Does nothing until Loading_Bar.ticker equals 60.
        if (Loading_Bar.ticker == 60)
        {
        // Turns by a third of G.AngleBetween toward yaw -dir + 90 and moves speed along (cos dir,
        // sin dir) in the XZ plane, both scaled by deltaTime × 50, which is 1 at a 0.02 s step:
        // dir 270 at speed 1 moves (0, 0, -1) and faces yaw -180.
        transform.eulerAngles += new Vector3(0, G.AngleBetween((transform.eulerAngles.y), (-dir + 90)) / 3, 0) * Time.deltaTime * 50;


                ((rb.transform.position)) += (new Vector3(Mathf.Cos(dir * Mathf.Deg2Rad) * speed, 0, Mathf.Sin(dir * Mathf.Deg2Rad) * speed)) * Time.deltaTime * 50;
                moving = true;
                // Walk speed is speed / 0.5: 2 at base speed, 2.4 with one speed mod.
                ani["walk"].speed = (speed/0.5f) + Time.deltaTime * 1;
        }
    }

    /// <summary>
    /// Plays a knock at the player's position on touching anything tagged door.
    /// </summary>
    void OnCollisionEnter(Collision coll)
    {
        if (coll.collider.tag == "door")
        {
            G.sounds.Play_clip(SoundManager.ELCLIPS.door_knock, transform.position);
        }
    }

    /// <summary>
    /// Applies damage to G.pl, not to this instance. Each worn piece loses damage / 8 armour,
    /// damage is cut by an amount that grows with the pieces' max_armor, and health loses half of
    /// what is left.
    /// </summary>
    public void PlayerHitWithDamage(float damage)
    {
        // With both pieces worn, mod sums the max_armor of each piece whose armour did not go
        // negative; a piece at exactly 0 still counts.
        if (G.pl.helmet != null && G.pl.armor != null)
        {
            G.pl.armor.armor -= (int)(damage / 8);
            G.pl.helmet.armor -= (int)(damage / 8);
            float mod = 0;
            if (G.pl.armor.armor < 0)
            {
                G.pl.armor.armor = 0;
            }
            else
            {
                mod += G.pl.armor.max_armor;
            }
            if (G.pl.helmet.armor < 0)
            {
                G.pl.helmet.armor = 0;
            }
            else
            {
                mod += G.pl.helmet.max_armor;
            }
            float sub = (100 - mod);
            if (sub < 0)
            {
                sub = 0;
            }
            // Removes damage / (1 + sub / 39), rounded. For damage 80: mod 0 gives sub 100 and
            // removes round(80 / 3.56) = 22, leaving 58; mod 61 gives sub 39 and removes 40; mod
            // 100 or more gives sub 0 and removes it all.
            damage -= Mathf.RoundToInt(damage / (1 + (sub / 39)));
        }
        else
        {
            if (G.pl.helmet != null)
            {
                // A single piece reduces damage only while its armour is not 0; the helmet uses
                // divisor 39 and the armour 65, in turn, so the armour step works on damage the
                // helmet has already cut.
                if (G.pl.helmet.armor != 0)
                {
                    G.pl.helmet.armor -= (int)(damage / 8);
                    float sub = (100 - G.pl.helmet.max_armor);
                    if (sub < 0)
                    {
                        sub = 0;
                    }
                    damage -= Mathf.RoundToInt(damage / (1 + (sub / 39)));
                }
                if (G.pl.helmet.armor < 0)
                {
                    G.pl.helmet.armor = 0;
                }
            }
            if (G.pl.armor != null)
            {
                if (G.pl.armor.armor != 0)
                {
                    G.pl.armor.armor -= (int)(damage / 8); float sub = (100 - G.pl.armor.max_armor);
                    if (sub < 0)
                    {
                        sub = 0;
                    }
                    damage -= Mathf.RoundToInt(damage / (1 + (sub / 65)));
                }
                if (G.pl.armor.armor < 0)
                {
                    G.pl.armor.armor = 0;
                }
            }
        }
        // Health loses half the reduced damage, and health_timer restarts so regeneration waits
        // again.
        G.pl.health -= damage / 2;
        G.pl.health_timer = 0;
        G.blood.transform.rotation = transform.rotation;
        G.blood.transform.position = transform.position + transform.forward * 2.5f;
        // Places G.blood 2.5 units in front of the player, facing as the player does, then calls
        // Emit(13).
        G.blood.p.Emit(13);
    }



}
