/*
 * Runs a boss enemy each frame through health-bar upkeep, a timed spin that teleports it, and a
 * flag-driven state machine built on seen, searching, move_on and attacking. While unseen, it
 * raycasts toward the player now and then until the player is visible. Once seen, blocked sight
 * queues a path request (SearchForPath), which it then walks (MoveOnPath). Sightings while walking
 * arm a countdown (DelayAttack) that switches it to Attacking, where it circles the player and
 * fires. LateUpdate turns the chest after animation. Health set to float.NegativeInfinity marks it
 * dead.
 */
using UnityEngine;
[SelectionBase]
public class Boss : MonoBehaviour {

	public bool dead = false;
	public Collider mycollider;
	GameObject en;
	public ITEM gun;
	public ITEM second_gun;
	public ITEM helmet;
	public ITEM armor;
	public Animation ani; // p = player; e = enemy;
	float angle;
	float fire_counter;
	public Transform chest;
	public Transform right_hand;
	public Transform left_hand;
	public Transform l_hip;
	public Transform r_hip;
	public Rigidbody rb;
	public PATH path;
	int path_step;
	public bool moving;
	public bool move_on;
	public bool attacking;
	public bool searching;
	public bool seen;
	/// <summary>
	/// Frames counted while unseen; drives the periodic sight check.
	/// </summary>
	int forseen;
	bool hashealthbar;
	public GameObject teli;
	public spawner spawn;

	GameObject healthbar;
	public float health = 100;
	float starthealth;
	public float speed = 0.5f;//Maximum = 1.5f
	
	int attack_dist = 120;
	/// <summary>
	/// Degrees added to the bearing from the player when picking the circling point; drifts
	/// randomly while attacking.
	/// </summary>
	int attack_ang = 90; //this must be the entering angle within 180 degrees; pos values
	/// <summary>
	/// Frames left before attacking starts; -1 means no countdown is running.
	/// </summary>
	int delay_attacking = -1;
	float waitafterfiring = 0.0f;
	bool look_once = false;
	float Firing_Angle = 0.0f;
	bool teleported;

	ITEM droppedItem;

	void CreateHealthBar(){
		if(!hashealthbar){
			// The bar appears only after the first damage, because health must differ from
			// starthealth (set in Start), so a full-health boss shows none.
			if(!dead && health > 0.0f && health != starthealth && healthbar == null){
				healthbar = (GameObject)Instantiate (Resources.Load("Quad"));
				healthbar.transform.SetParent(this.transform);
				hashealthbar = true;
			}
		} else {
			if(healthbar != null){
				if(health > 0.0f && starthealth > 0.0f){
					// Width is 4.8 at full health, scaled by the fraction left: 50 of 100 gives
					// 2.4.
					healthbar.transform.localScale = new Vector3(((health/starthealth)*4.8f),
					                                             0.67f, 1);
				}
				if(dead){
					Destroy(healthbar);
					healthbar = null;
				}
			} else{
				// If the bar was destroyed elsewhere, clearing the flag lets it be created again.
				hashealthbar = false;
			}
		}
	}//end of CreateHealthBar

	void BossMovement(){
		// Reset to 0 on each shot, so a spin can't start within 0.75 s of firing.
		waitafterfiring += Time.deltaTime; //spin attack
		if(waitafterfiring > 0.75f){
			// Time.time % 13 cycles from 0 to 13 s; the spin starts once the phase passes a
			// threshold between 5 and 10, rolled again each frame.
			if(Time.time % 13f > 5f + Random.value*5f){
				if(!ani.IsPlaying("attack")){
					ani.Play ("attack");
				}
			}
		}
		if(ani.IsPlaying("attack")){ //spin attack
			// Teleports once the animation passes about half its length; it keeps trying each
			// frame until one spot is found, then stays until the next spin.
			if(ani["attack"].time >= ani["attack"].length/1.9f && !teleported){
				// At most 15 spots are tried per frame.
				for(int i = 0; i < 15; i++){
					int x;
					int z;
					//Teleportation
					if((G.pl.transform.position - transform.position).magnitude < 100){
						x = (int)(Random.value*550f);
						z = (int)(Random.value*550f);
						RaycastHit rch = new RaycastHit();
						if(Physics.Raycast(new Vector3(x,50f,z), -Vector3.up, out rch)){
							// Only a ground hit below height 6 is accepted, and the boss is then
							// placed at height 6.
							if(rch.point.y < 6f){
								transform.position = new Vector3 (x, 6f, z);
								teleported = true;
								break;
							}
						}
					} else{
						float rand = Random.value*360f*Mathf.Deg2Rad;
						// The x and z offsets each draw their own distance between 30 and 120, so
						// the spot is only roughly on a ring.
						x = (int)(G.pl.transform.position.x + Mathf.Cos(rand)*(30f+Random.value*90f));
						z = (int)(G.pl.transform.position.z + Mathf.Sin(rand)*(30f+Random.value*90f));
						RaycastHit rch = new RaycastHit();
						if(Physics.Raycast(new Vector3(x,50f,z), -Vector3.up, out rch)){
							if(rch.point.y < 6f){
								transform.position = new Vector3 (x, 6f, z);
								teleported = true;
								break;
							}
						}
					}
				}
			}
			teli.SetActive(true);
			// Playing doublePistol on the same layer stops the spin, so each frame has a 1% chance
			// of ending it early.
			if(Random.value < 0.01f){
				ani.Play("doublePistol");
			}
		} else{
			teli.SetActive(false);
			// Cleared so the next spin can teleport again.
			teleported = false;
		}
	} // end of Boss Movement

	void Update () {
		CreateHealthBar();
		// moving is still set from the previous frame's Movement call, so stand plays only when
		// the boss did not move last frame.
		if(!moving){
			ani.Play("stand");
		}
		moving = false;
		// Runs only once, because DropOnDeath sets health to NegativeInfinity and the dead branch
		// below takes over.
		if(health < 1.0f && health > float.NegativeInfinity){
			DropOnDeath();
		}
		if(health > float.NegativeInfinity){
			BossMovement();
			if(seen){
				if(searching){
					SearchForPath(G.pl.transform.position);
				} else{
					if(!move_on){
						if((transform.position - G.pl.transform.position).magnitude < 150){
							// Checked only when the boss is not walking a path and is within 150
							// units of the player.
							CheckSightOfAgro(0);//once per branch
						}
					} else{ //once per branch
						if(G.pl.health < 1.0f){
							seen = false;
						}
					}
					// Cleared outside searching so the next search can queue a fresh request.
					look_once = false;
				}
				if(move_on){
					MoveOnPath();
					CheckSightOfAgro(1); //constatnt
				}
				DelayAttack(); //constatnt
				if(attacking){
					Attacking(); //constant
				}
			} else{ //not seen
				forseen++;
				// After 90 frames the counter restarts at a random 0–49, so unseen checks come
				// every 41–90 frames.
				if(forseen > 90){ 
					forseen = (int)(Random.value*50);
					if((transform.position - G.pl.transform.position).magnitude < 150){
						CheckSightOfAgro(2);//rarely
					}
				}
			}
		} else{
			// Runs every frame after death: tilts and lowers the body, removes the spawner
			// component and G.enemies from index 1 on, and keeps time at 2% speed.
			transform.eulerAngles = new Vector3(-10f, transform.eulerAngles.y, 0f);
			transform.position = new Vector3 (transform.position.x, 1.64f, transform.position.z);
			dead = true;
			Destroy (spawn);
			for(int i = 1; i < G.enemies.Count; i++){
				Destroy (G.enemies[i]);
			}
			Time.timeScale = 0.02f;
		}
	}

	//Section 3 of Update
	void Attacking(){
		// The circling distance shrinks by 1 with 5% chance per frame, down to 25.
		if(attack_dist > 25){
			if(Random.value < 0.05f){
				attack_dist--;
			}
		}
		if(Random.value < 0.3f){
			// Drifts by a random whole number from -14 to 14 degrees.
			attack_ang += (int)(((Random.value - 
			                      Random.value)*15));
		}
		// First finds the point attack_dist from the player along the player-to-boss line, then
		// rotates attack_ang degrees from that bearing to get the circling spot.
		Vector3 target = G.player.transform.position + 
			(transform.position - 
			 G.player.transform.position).normalized*attack_dist;
		float angle = Mathf.Atan2 (target.z - transform.position.z, target.x - transform.position.x);
		target = G.player.transform.position + new Vector3(Mathf.Cos(angle+attack_ang*Mathf.Deg2Rad)*attack_dist,
		                                                0f,
		                                                Mathf.Sin(angle+attack_ang*Mathf.Deg2Rad)*attack_dist);
		// The boss stops stepping within 13 units of the spot.
		if(Mathf.Abs ((transform.position - target).magnitude) > 13){
			angle = Mathf.Atan2 (target.z - transform.position.z, target.x - transform.position.x);
			Movement (angle*Mathf.Rad2Deg, speed);
		}
		// Grows 30–50 per second; with a fire_rate of 20, shots come about every 0.4–0.67 s.
		fire_counter += Time.deltaTime*(30 + Random.value*20);
		if(gun!=null){
			if (fire_counter > gun.fire_rate) {
				if (Mathf.Abs ((transform.position - G.pl.transform.position).magnitude) < 150) {
					RaycastHit ray = new RaycastHit();
					// Fires only if the first thing hit from the gun toward the player carries the
					// Player tag, so cover blocks shots.
					if(Physics.Raycast(gun.transform.position, (G.pl.transform.position - gun.transform.position).normalized, out ray)){
						if (ray.collider.tag == "Player")  {
							fire_counter = 0;
							waitafterfiring= 0.0f;
							gun.on_firing(-gun.transform.right, mycollider);
							if(second_gun!=null){
								second_gun.on_firing (-gun.transform.right, mycollider);
								ani.Play ("doublePistol");
							} else{
								if(gun.pistol_rifle){
									ani.Play ("fireWithPistol");
								} else{
									ani.Play ("fireWithRifle");
								}
							}
						}
					}
				}
			}
		}
	} //end of attacking "Section 3"

	//Section 2 of Update
	void SearchForPath(Vector3 destination){
		if (path != null) {
			// Fewer than 2 points means no usable path yet. Start leaves a single element, so the
			// first search always sends a request.
			if (path.path.Length < 2) {
				if(!look_once){ //once per  "branch"; ie already required
					path.path = new Vector3[]{transform.position};
					path_step = 0;
					// The route starts 3 units above the boss.
					path.Origin = transform.position + Vector3.up*3f;
					path.Destination = destination;
					G.pq.queue.Add(path);
					// Stops the same request being queued every frame.
					look_once = true;
				}
			} else {
				// With 2 or more points, the boss stops searching and starts walking.
				move_on = true;
				look_once = false;
				searching = false;
			}
			// A first point equal to Vector3.zero sends the boss back to searching and allows a
			// new request.
			if(path.path[0] == Vector3.zero){ //once per
				look_once = false;
				searching = true;
			}
		}
	} //end of search for path "Section 2"

	//Section 4 of Update
	void MoveOnPath(){
		// Only paths with more than 2 points are walked; shorter ones clear move_on.
		if (path.path.Length > 2) {
			if (path_step < path.path.Length) {
				float angle = Mathf.Atan2 (path.path [path_step].z - transform.position.z, 
				                           path.path [path_step].x - transform.position.x)*Mathf.Rad2Deg;
				Movement (angle, speed);
				// Drifting more than 80 units from the current waypoint abandons the path.
				if ((transform.position - path.path [path_step]).magnitude > 80) {
					move_on = false;
				}
				// Coming within 4 units of a waypoint advances to the next one.
				if ((transform.position - path.path [path_step]).magnitude < 4) {
					path_step++;
				}
			} else {
				move_on = false;
			}
		} else {
			move_on = false;
		}
	}

	//Section 5 of Update
	void CheckSightOfAgro(int type){ //0 = when searching
		RaycastHit rh;
		// The ray starts 4 units up and 1 unit toward the player, so it leaves the boss's own
		// collider.
		if(Physics.Raycast (Vector3.up*4f+transform.position + ((G.player.transform.position - 
		                                                         transform.position)).normalized,
		                    (G.player.transform.position - transform.position).normalized, 
		                    out rh)){
			// A hit on anything but the player or a door blocks sight. For type 0 this drops
			// attacking and resets the path so a new search begins.
			if(rh.collider.tag != "Player"){
				if(rh.collider.tag != "door"){
					if(type == 0){
						attacking = false;
						searching = true;
						path.path = new Vector3[]{transform.position};
					}
				}
			}
			if(rh.collider.tag == "Player"){ //Boss view of player
				if(type == 1){
					if(delay_attacking == -1){
						// Starts circling 25 units beyond the current distance, at the player's
						// present bearing, once the 15-frame countdown ends.
						attack_dist = (int)(transform.position - G.pl.transform.position).magnitude + 25;
						attack_ang = (int)(Mathf.Atan2(G.pl.transform.position.z - transform.position.z,
						                               G.pl.transform.position.x - transform.position.x)*Mathf.Rad2Deg);
						delay_attacking = 15;
						searching = false;
					}
				}
				if(type == 0){
					attacking = true;
					searching = false;
				}
				if(type == 2){
					seen = true;
				}
			}
		}
	} //end of CheckSightOfAgro

	//Section 6 of Update
	void DelayAttack(){
		if(delay_attacking > -1){
			if(delay_attacking == 0){
				attacking = true;
				move_on = false;
			}
			delay_attacking--;
		}
	} //end of 	DelayAttack()

	public void LateUpdate(){
		// Runs after animation, so the chest yaw set here overrides the animated upper-body pose.
		if (attacking) {
			float angleToPlayer = Mathf.Atan2(G.player.transform.position.x - transform.position.x,
			                                  G.player.transform.position.z - transform.position.z)*
				Mathf.Rad2Deg;
			float spread = 0f;
			if (gun != null) {
				// Spread is added only close to the next shot. (Random.value - Random.value)*35 -
				// 3.4 gives a value between about -38.4 and 31.6 degrees.
				if (fire_counter > gun.fire_rate - 1) {
					spread = ((Random.value - Random.value) * 35f) - 3.4f;
				}
			}
			float angle = chest.eulerAngles.y + G.AngleBetween(chest.eulerAngles.y, angleToPlayer + 53 + spread);
			// Each frame covers the share of the gap that dividing by 1.3 gives, easing the chest
			// toward the aim.
			Firing_Angle += G.AngleBetween (
				Firing_Angle, angle) / 1.3f;
			chest.eulerAngles = new Vector3(chest.eulerAngles.x,
			                                Firing_Angle,
			                                chest.eulerAngles.z);
		}
	}

	/// <summary>
	/// dir is a math angle in the x-z plane (0 = +x, 90 = +z); -dir + 90 turns it into a yaw
	/// heading.
	/// </summary>
	public void Movement(float dir, float speed){
		transform.eulerAngles = transform.eulerAngles + new Vector3(0f, G.AngleBetween(transform.eulerAngles.y, 
		                                                                               -dir + 90),0f)/3f*Time.deltaTime*50f;
		// Moves speed*50 units per second: speed 0.5 gives 25 units per second, bypassing physics.
		rb.transform.position += new Vector3 (Mathf.Cos (dir * Mathf.Deg2Rad),
		                                      0f,
		                                      Mathf.Sin (dir * Mathf.Deg2Rad)) * speed
			* Time.deltaTime * 50f;
		ani.Play ("walk");
		// Walk playback speed is 1 at speed 0.5 and scales with speed.
		ani ["walk"].speed = (speed / 0.5f + Time.deltaTime);
		moving = true;
	}
	void Start () {
		// Layer 0 holds full-body walk and stand. The layer-1 clips mixed on the chest overlay
		// upper-body firing on top of them.
		ani ["walk"].wrapMode = WrapMode.Loop;
		ani ["walk"].layer = 0;
		ani ["stand"].wrapMode = WrapMode.ClampForever;
		ani ["stand"].layer = 0;
		ani["Death"].wrapMode = WrapMode.ClampForever;
		ani["Death"].speed = 2f;
		
		ani ["fireWithPistol"].AddMixingTransform (chest);
		ani ["fireWithPistol"].wrapMode = WrapMode.ClampForever;
		ani ["fireWithPistol"].layer = 1;
		
		ani ["standWithPistol"].AddMixingTransform (chest);
		ani ["standWithPistol"].wrapMode = WrapMode.ClampForever;
		ani ["standWithPistol"].layer = 1;

		ani ["doublePistol"].AddMixingTransform (chest);
		ani ["doublePistol"].wrapMode = WrapMode.ClampForever;
		ani ["doublePistol"].layer = 1;

		ani ["fireWithRifle"].AddMixingTransform (chest);
		ani ["fireWithRifle"].wrapMode = WrapMode.ClampForever;
		ani ["fireWithRifle"].layer = 1;
		
		ani ["standWithRifle"].AddMixingTransform (chest);
		ani ["standWithRifle"].wrapMode = WrapMode.ClampForever;
		ani ["standWithRifle"].layer = 1;

		ani ["attack"].wrapMode = WrapMode.ClampForever;
		ani ["attack"].layer = 1;
		
		path = new PATH ();
		path.Origin = transform.position;
		path.Destination = transform.position;
		// A single default element keeps path.path non-null and shorter than 2, so SearchForPath
		// requests a route.
		path.path = new Vector3[1];
		if (mycollider == null) {
			mycollider = gameObject.GetComponent<Collider>();
		}
		starthealth = health;
	}

	void OnCollisionEnter(Collision coll){
		if(coll.collider.tag == "door"){
			G.sounds.Play_clip(SoundManager.ELCLIPS.door_knock, transform.position);
		}
		// Touching the player forces attack mode and drops the current path.
		if(coll.collider.tag == "Player"){
			attacking = true;
			move_on = false;
			path.path = new Vector3[]{transform.position};
		}
	}
	void FixedUpdate(){ 
		if (!dead) {
			// Each physics step while alive cancels physics motion and holds the body at height
			// 6.5; movement goes through the transform.
			rb.velocity = new Vector3 (0f, 0f, 0f);
			rb.angularVelocity = new Vector3 (0f, 0f, 0f);
			rb.position = new Vector3 (rb.position.x, 6.5f, rb.position.z);
		}
	}

	void DropOnDeath(){
		G.Final = true;
		ani.Stop ("attack");
		dead = true;
		attacking = false;
		// NegativeInfinity fails the Update health tests, so this runs once and the death branch
		// follows.
		health = float.NegativeInfinity;
		ani.Play ("Death");
		// Death moves to layer 1 and is played again so it runs on that layer.
		ani["Death"].layer = 1;
		ani.Play ("Death");
		gameObject.GetComponent<Collider> ().enabled = false;
		rb.isKinematic = true;
		// The kill counts only while G.new_level_timer is below 1.
		if(G.new_level_timer < 1){
			G.pl.kills++;
		}
	}

	void OnDestroy(){
		if(droppedItem != null){
			// Unparents the dropped item if it still sits under the boss, so destroying the boss
			// doesn't take it along.
			if(droppedItem.transform.root == this.transform){
				droppedItem.transform.SetParent(null);
			}
		}
	}

	void CreateMod(string name, string file){
		// Loads a perk prefab from Resources, unequipped and named as given, at the boss's
		// position.
		GameObject mod = (GameObject)GameObject.Instantiate (Resources.Load ("Items/PERKS/" + file));
		mod.GetComponent<ITEM> ().equipped = false;
		mod.name = name;
		mod.transform.position = transform.position;
	}

	void CreateGrenade(){
		GameObject grenade = (GameObject)GameObject.Instantiate (Resources.Load ("Items/Grenade_PickUp"));
		grenade.GetComponent<ITEM> ().equipped = false;
		grenade.transform.position = transform.position;
	}
}
