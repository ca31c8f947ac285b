/*
 * Moves a projectile across the horizontal plane, raycasting ahead each physics step and reacting
 * by tag to what it would hit. Enemies take damage through their armour, the player takes damage,
 * doors are pushed, and walls either stop or reflect it. Flags set on the bullet turn on
 * modifiers: bounce, chain to nearby enemies, explode with area damage, magnet homing and a zigzag
 * path. FixedUpdate runs them in a fixed order: area damage, lifetime, raycast and collision,
 * move, homing, zigzag. Chain, homing and zigzag pick targets by index into the shared G.enemies
 * list.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class bullet : MonoBehaviour {
    public bool bounce;
    public bool chain;
    public bool explode;
    public bool magnet;
    public bool irratic;
    /// <summary>
    /// The starting heading; the zigzag mode rotates this rather than the current velocity, so the
    /// zigzag stays centred on the original line.
    /// </summary>
    public Vector3 direction;
    public bool degradation;
    public int damage;
    public Vector3 velocity;
    /// <summary>
    /// The shooter's collider: a ray hitting it is ignored, and its "Player" tag decides whether
    /// the modifiers target enemies or the player.
    /// </summary>
    public Collider madeby;
    /// <summary>
    /// Lifetime in seconds, set in Start: base 0.5, plus 0.3 for irratic and 0.2 for bounce, so a
    /// bouncing zigzag bullet lasts 1.0 s.
    /// </summary>
    public float particle_time;

    public TrailRenderer trail;
    /// <summary>
    /// The trail is cleared in Start; the first Update only raises this counter, and the trail is
    /// switched on from the second Update onward.
    /// </summary>
    private int trailwait;
    /// <summary>
    /// A bouncing wall hit raises this twice, once in the collision handler and once in the bounce
    /// code.
    /// </summary>
    private int checker = 0;
    /// <summary>
    /// Rotating index into G.enemies for homing; it persists between steps so each scan resumes
    /// where the last stopped.
    /// </summary>
    private int magcheck = 0;
    private Transform maglock;
    private bool exploding;
    /// <summary>
    /// Chain jumps left; each successful jump uses one.
    /// </summary>
    private int count = 5;
    /// <summary>
    /// Index of the enemy hit before the current one, excluded from the next chain target; -1
    /// excludes nothing.
    /// </summary>
    private int lasthit = -1;
	// Use this for initialization
	void Start () {
        trail.Clear();
        particle_time = 0.5f;
        
        if (irratic == true)
        {
            particle_time += 0.3f;
        }

        if (bounce == true)
        {
            particle_time += 0.2f;
        }
        // Only the direction of this survives, because FixedUpdate rescales velocity before using
        // it.
        velocity = direction * 500;
        this.gameObject.tag = "Bullet";
        // Chaining is kept only for bullets fired by the player.
        if (madeby.tag != "Player")
        {
            chain = false;
        }

    }
    // Update is called once per frame
    void Update () {
        if (trailwait > 0)
        {
            trail.enabled = true;
        }
        else
        {
            trailwait += 1;
        }
    }

    private float irt;
    private bool vers = false;

    /// <summary>
    /// Applies a hit's effects by the collider's tag; a hit on madeby is skipped so the shooter
    /// cannot hit itself.
    /// </summary>
    private void WhatHappensOnCollisionTag(Collider coll, Vector3 point)
    {
        bool baddy = false;

        //DONT HIT ME CODE
        if (baddy == false && coll != madeby)
        {
            //ENEMIES
            if (coll.tag == "enemy")
            {
                // Enemy, then Monster, then Boss are tried in turn; only Enemy and Boss have
                // armour to strip.
                Enemy villian = coll.gameObject.GetComponent<Enemy>();


                if (villian != null)
                {
                    if (villian.helmet != null)
                    {
                        // Integer division, damage 30 against helmet armour 10: armour drops by 6
                        // to 4 and damage by 10 to 20, then body armour drops by 4 and damage by
                        // 10 to 10; the helmet step runs first and lowers what the body step sees.
                        if (villian.helmet.armor != 0)
                        {
                            villian.helmet.armor -= damage / 5;
                            this.damage -= damage / 3;
                        }
                        // Clamping to zero makes the != 0 check above skip broken armour on later
                        // hits.
                        if (villian.helmet.armor < 0)
                        {
                            villian.helmet.armor = 0;
                        }
                    }
                    if (villian.armor != null)
                    {
                        if (villian.armor.armor != 0)
                        {
                            villian.armor.armor -= damage / 5;
                            this.damage -= damage / 2;
                        }
                        if (villian.armor.armor < 0)
                        {
                            villian.armor.armor = 0;
                        }
                    }

                    // Every bullet hit puts the enemy into searching and seen state, whatever the
                    // damage.
                    villian.searching = true;
                    villian.seen = true;
                    villian.health -= damage;
                }
                else
                {
                    Monster bigvillian = coll.gameObject.GetComponent<Monster>();
                    if (bigvillian != null)
                    {
                        bigvillian.health -= damage;
                    }
                    else
                    {
                        Boss bossvillian = coll.gameObject.GetComponent<Boss>();

                        if (bossvillian != null)
                        {
                            if (bossvillian.helmet != null)
                            {
                                if (bossvillian.helmet.armor != 0)
                                {
                                    bossvillian.helmet.armor -= damage / 5;
                                    this.damage -= damage / 3;
                                }
                                if (bossvillian.helmet.armor < 0)
                                {
                                    bossvillian.helmet.armor = 0;
                                }
                            }
                            if (bossvillian.armor != null)
                            {
                                if (bossvillian.armor.armor != 0)
                                {
                                    bossvillian.armor.armor -= damage / 5;
                                    this.damage -= damage / 2;
                                }
                                if (bossvillian.armor.armor < 0)
                                {
                                    bossvillian.armor.armor = 0;
                                }
                            }

                            bossvillian.searching = true;
                            bossvillian.seen = true;
                            bossvillian.health -= damage;
                        }
                    }
                }

                // Blood particles are emitted 2.5 units ahead along the bullet's facing.
                G.blood.transform.rotation = this.transform.rotation;
                G.blood.transform.position = this.transform.position + (this.transform.forward * 2.5f);
                G.blood.p.Emit(13);
                // ChainMod runs before the chain check, so a failed jump that clears chain gets
                // the bullet destroyed on this same hit.
                ChainMod((coll).gameObject);
                if (chain == false)
                {
                    // An explosive bullet stops moving and sets exploding, so ExplosionMod deals
                    // area damage every step until the delayed Destroy 0.2 s later.
                    if (explode == true)
                    {
                        exploding = true;
                        G.explosion.transform.position = this.transform.position;
                        G.explosion.Emit(20);
                        velocity = Vector3.zero;
                        Destroy(this.gameObject, 0.2f);
                    }
                    else
                    {
                        Destroy(this.gameObject);
                    }
                }

                else
                {
                    // A chaining explosive leaves a frozen copy exploding at the hit point with
                    // chain off, while this bullet flies on to its next target.
                    if (explode == true)
                    {
                        GameObject newbullet = Instantiate(this.gameObject);
                        bullet b = newbullet.GetComponent<bullet>();
                        b.chain = false;
                        b.exploding = true;
                        G.explosion.transform.position = this.transform.position;
                        G.explosion.Emit(20);
                        b.velocity = Vector3.zero;
                        Destroy(newbullet, 0.2f);
                        G.sounds.Play_clip(6, this.transform.position);


                    }
                }
            }

            //PLAYER
            if (coll.tag == "Player")
            {
                if (explode == true)
                {
                    exploding = true;
                    G.explosion.transform.position = this.transform.position;
                    G.explosion.Emit(20);
                    velocity = Vector3.zero;
                    Destroy(this.gameObject, 0.2f);
                    G.sounds.Play_clip(6, this.transform.position);
                }
                else
                {
                    Destroy(this.gameObject);
                }
                // Destroy is deferred to the end of the frame, so the player still takes the
                // damage.
                G.pl.PlayerHitWithDamage(damage);
            }

            // SINGLE LAYER HIT
            if (coll.tag == "Untagged")
            {
                // Untagged colliders stop plain bullets; bouncing or explosive ones keep flying
                // through them.
                if (bounce == false && explode == false)
                {
                    Destroy(this.gameObject);
                }
            }
            if (coll.tag == "door")
            {

                // Doors always remove the bullet; the push is velocity times 30, about 9000 for a
                // speed of 300, applied at the hit point.
                Destroy(this.gameObject);
                Rigidbody door = coll.GetComponent<Rigidbody>();
                if (door != null)
                {
                    door.AddForceAtPosition(velocity * 30, point);
                }
            }

            //WALL COLLIDER
            if (coll.gameObject.tag == "Map")
            {

                // The actual reflection of a bouncing bullet happens in FixedUpdate; here it only
                // counts the bounce and loses its zigzag.
                if (bounce == false)
                {
                    if (explode == true)
                    {
                        exploding = true;
                        G.explosion.transform.position = this.transform.position;
                        G.explosion.Emit(20);
                        velocity = Vector3.zero;
                        Destroy(this.gameObject, 0.2f);
                        G.sounds.Play_clip(6, this.transform.position);
                    }
                    else
                    {
                        Destroy(this.gameObject);
                    }
                }
                else
                {


                    checker += 1;
                    irratic = false;
                }

            }
        }
    }

    void FixedUpdate () {
        // Once exploding, only the area damage runs each step, leaving the bullet frozen until its
        // delayed Destroy.
        ExplosionMod();

        if (exploding == true)
        {

        }
        else
        {
            // Inside FixedUpdate Time.deltaTime returns the fixed step, so lifetime counts physics
            // time.
            particle_time -= Time.deltaTime;
            if (particle_time < 0)
            {
                Destroy(this.gameObject);
            }
            RaycastHit hit;
            hit = new RaycastHit();


            // Y is dropped after normalising, so speed is 300 times the horizontal share: (0, 0.6,
            // 0.8) becomes (0, 0, 240); a flat velocity gets exactly 300.
            velocity = new Vector3(velocity.normalized.x, 0, velocity.normalized.z) * 300f;
            Vector3 next_point = this.transform.position + velocity * Time.deltaTime;

            // The ray spans exactly this step's travel, so thin colliders between steps are still
            // caught.
            if (Physics.Raycast(this.transform.position, (next_point - this.transform.position).normalized, out hit, Vector3.Distance(next_point, this.transform.position)))
            {
                WhatHappensOnCollisionTag(hit.collider, hit.point);



                //Bouncing code
                if (hit.collider.gameObject.tag == "Map" && bounce == true)
                {
                    // Bouncing normal calculation
                    float wallangle = Mathf.Atan2(hit.normal.z, hit.normal.x) * Mathf.Rad2Deg;
                    // The bounce angle mirrors the heading about the wall normal: heading 0 into a
                    // normal of 180 gives AngleBetween(180, 180) = 0 and a bounce of 180, sending
                    // the bullet straight back.
                    float bulletangle = Mathf.Atan2(velocity.z, velocity.x) * Mathf.Rad2Deg;
                    float bounceangle = G.AngleBetween(wallangle, bulletangle + 180) * 2 + 180;
                    velocity = Quaternion.AngleAxis(bounceangle, Vector3.up) * velocity;
                    // Snapping to the hit point makes this step's move start from the wall
                    // surface.
                    this.transform.position = hit.point;
                    checker += 1;
                    irratic = false;

                    G.sounds.Play_clip(4, G.cam.transform.position, 0.3f);
                }
            }

            velocity = new Vector3(velocity.normalized.x, 0, velocity.normalized.z) * 300f;
            // A bullet marked for Destroy above still moves this step, since Destroy is deferred.
            this.transform.position += velocity * Time.deltaTime;
            MagneticMod();
            IrraticMod();
        }
    }

    /// <summary>
    /// Player bullets scan G.enemies for an enemy within 50 units with an enemy-tagged collider in
    /// line, lock on, and turn a third of the gap per step while it lies within 80 degrees. Enemy
    /// bullets turn half the gap toward the player each step with no angle limit.
    /// </summary>
    private void MagneticMod(){ 
        if (magnet == true)
        {
            if (madeby.tag == "Player")
            {
                // Three enemies are scanned per step once locked and ten while searching, so an
                // unlocked bullet covers 30 enemies in three steps.
                int s = 3;
                if (maglock == null)
                {
                    s = 10;
                }
                for (int i = 0; i < s; i++)
                {
                    magcheck += 1;
                    // The index is wrapped before it is used; an empty enemy list is skipped.
                    if (magcheck >= G.enemies.Count)
                    {
                        magcheck = 0;
                    }
                    if (magcheck < G.enemies.Count && G.enemies[magcheck] != null)
                    {
                        Vector3 distance = G.enemies[magcheck].transform.position - this.transform.position;
                        if (distance.magnitude < 50)
                        {
                            RaycastHit hit;
                            hit = new RaycastHit();
                            // The ray only has to reach some enemy-tagged collider first, not
                            // necessarily this enemy.
                            if (Physics.Raycast(this.transform.position, (G.enemies[magcheck].transform.position - this.transform.position).normalized, out hit, 100))
                            {

                                if (hit.collider.tag == "enemy")
                                {

                                    maglock = G.enemies[magcheck].transform;
                                    break;
                                }
                            }
                        }
                    }
                }

                if (maglock != null)
                {
                    float bulletangle = Mathf.Atan2(velocity.z, velocity.x) * Mathf.Rad2Deg;
                    Vector3 normalized_direction = (maglock.transform.position - this.transform.position).normalized;
                    float targetangle = Mathf.Atan2(normalized_direction.z, normalized_direction.x) * Mathf.Rad2Deg;
                    if (Mathf.Abs(G.AngleBetween(bulletangle, targetangle)) < 80)
                    {
                        // AngleBetween(target, bullet) is bullet minus target, and a positive turn
                        // about up lowers the Atan2 angle: bullet 30 and target 0 give a 10 degree
                        // turn, leaving the heading at 20.
                        velocity = Quaternion.AngleAxis(G.AngleBetween(targetangle, bulletangle) / 3, Vector3.up) * velocity;
                    }
                }


            }
            else
            {
                float bulletangle = Mathf.Atan2(velocity.z, velocity.x) * Mathf.Rad2Deg;
                Vector3 normalized_direction = (G.pl.transform.position - this.transform.position).normalized;
                float targetangle = Mathf.Atan2(normalized_direction.z, normalized_direction.x) * Mathf.Rad2Deg;
                // With halving, bullet 30 and player at 0 leave the heading at 15.
                velocity = Quaternion.AngleAxis(G.AngleBetween(targetangle, bulletangle) / 2, Vector3.up) * velocity;
            }
        }
    }
    /// <summary>
    /// While exploding, each step takes 3 health from every Enemy or Monster within 15 units for
    /// player bullets, or 3 from the player for enemy bullets; at a 0.02 s step the 0.2 s fuse
    /// gives about 10 ticks, 30 damage.
    /// </summary>
    private void ExplosionMod()
    {    
        if (exploding == true)
        {

            if (madeby.tag == "Player")
            {
                for (int i = 0; i < G.enemies.Count; i++)
                {
                    if (G.enemies[i] != null)
                    {
                        Vector3 distance = this.transform.position - G.enemies[i].transform.position;

                        if (distance.magnitude < 15)
                        {

                            Enemy enem = G.enemies[i].GetComponent<Enemy>();
                            if (enem != null)
                            {

                                enem.health -= 3f;
                            }

                            else
                            {
                                Monster monster = G.enemies[i].GetComponent<Monster>();
                                if (monster != null)
                                {

                                    monster.health -= 3f;
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                if ((this.transform.position - G.pl.transform.position).magnitude < 15)
                {
                    G.pl.PlayerHitWithDamage(3f);
                }
            }
        }
    }
    /// <summary>
    /// Picks a nearby enemy other than the one just hit and the previous one, and if a ray toward
    /// it meets an enemy-tagged collider within 100 units, retargets at speed 300, uses a jump and
    /// drops zigzag and homing. A blocked ray, a target too far away or no jumps left clears chain;
    /// when no candidate is found at all, chain stays on and the course is kept.
    /// </summary>
    private void ChainMod(GameObject hitobj)
    {
        if (chain)
        {
            if(count > 0) { 
                // IndexOf gives -1 when the hit object is not in G.enemies, which then excludes
                // nothing.
                int hitting = G.enemies.IndexOf(hitobj);
                int closest = GetNearbyEnemy(hitting, lasthit);
                if (closest != -13 && G.enemies[closest] != null)
                {
                Vector3 distance = G.enemies[closest].transform.position - this.transform.position;
                if (distance.magnitude < 100f)
                {
                    RaycastHit hit;
                    hit = new RaycastHit();
                    if (Physics.Raycast(this.transform.position, (G.enemies[closest].transform.position - this.transform.position).normalized, out hit, 100))
                    {

                        if (hit.collider.tag == "enemy")
                        {
                            velocity = (G.enemies[closest].transform.position - this.transform.position).normalized * 300f;
                            // The enemy just hit becomes the next jump's second exclusion, so the
                            // bullet does not bounce straight back to it.
                            lasthit = hitting;
                            count-=1;
                            irratic = false;
                            magnet = false;
                        }
                        else
                        {
                            chain = false;
                        }
                    }
                    else
                    {
                        chain = false;
                    }
                }
                    else
                    {
                        chain = false;
                    }
                }
            }
            else
            {
                chain = false;
            }
        }
    }
    /// <summary>
    /// Every 0.025 s the velocity alternates between the original direction turned +33 and -33
    /// degrees. Player bullets also snap straight at the nearest enemy when it is within 15 units
    /// and within 40 degrees.
    /// </summary>
    private void IrraticMod()
    {

        if (irratic == true)
        {
            irt += Time.deltaTime;
            if (irt >= 0.025f)
            {
                if (vers == true)
                {
                    velocity = Quaternion.AngleAxis(33f, Vector3.up) * direction;
                    vers = false;
                }
                else
                {
                    velocity = Quaternion.AngleAxis(-33f, Vector3.up) * direction;
                    vers = true;
                }
                irt = 0;
            }
            if (madeby.tag == "Player")
            {
                // Index 0 comes back when nothing qualifies, so enemy 0 is then tested by distance
                // instead.
                int closest = GetClosestEnemy(-1, -1);
                if (G.enemies[closest] != null)
                {
                    float dist = (this.transform.position - G.enemies[closest].transform.position).magnitude;
                    if (dist < 15)
                    {

                        float bulletangle = -Mathf.Atan2(velocity.z, velocity.x) * Mathf.Rad2Deg;
                        float enemyangle = Mathf.Atan2(this.transform.position.z - G.enemies[closest].transform.position.z, this.transform.position.x - G.enemies[closest].transform.position.x) * Mathf.Rad2Deg;
                        if (Mathf.Abs(G.AngleBetween(bulletangle, enemyangle)) < 40)
                        {
                            // Multiplying the enemy-to-bullet direction by -300 aims the bullet
                            // straight at the enemy at speed 300.
                            velocity = (this.transform.position - G.enemies[closest].transform.position).normalized * -300f;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Linear scan skipping null entries, the two excluded indices and objects named "DEAD";
    /// anything 9999 or more away is never chosen, and index 0 is the default.
    /// </summary>
    private int GetClosestEnemy(int not, int nott)
    {
        float dist = 9999f;
        int closest = 0;
        for (int i = 0; i < G.enemies.Count; i++)
        {
            if (G.enemies[i] != null)
            {
                if (i != not && i != nott && G.enemies[i].name != "DEAD")
                {
                    float new_dist = (this.transform.position - G.enemies[i].transform.position).magnitude;
                    if (new_dist < dist)
                    {
                        dist = new_dist;
                        closest = i;
                    }
                }
            }
        }
        return closest;
    }

    /// <summary>
    /// Walks forward from a random start with wraparound over at most 25 entries, returning the
    /// first non-null, non-excluded enemy within 50 units, or -13 when none is found.
    /// </summary>
    private int GetNearbyEnemy(int not, int nott)
    {
        if (G.enemies != null && G.enemies.Count > 0)
        {
            // Truncation toward zero with 4 enemies: value 0.1 gives -0.6 to 0 and a start of 1,
            // while value 1.0 gives 3, whose successor 4 wraps to 0.
            int scala = (int)(UnityEngine.Random.value * G.enemies.Count - 1);
            int scalaplus = scala + 1;
            if (scalaplus >= G.enemies.Count || scalaplus < 0)
            {
                scalaplus = 0;
            }
            for (int i = 0; i < 25; i++)
            {
                if (G.enemies[scalaplus] != null)
                {
                    if (scalaplus != not)
                    {
                        if (scalaplus != nott)
                        {
                            if ((this.transform.position - G.enemies[scalaplus].transform.position).magnitude < 50)
                            {
                                return scalaplus;
                            }
                        }
                    }
                }
                scalaplus += 1;

                if (scalaplus >= G.enemies.Count || scalaplus < 0)
                {
                    scalaplus = 0;
                }
            }
            
        }
        return -13;
    }


}
