/*
 * Drives one enemy each frame through idle, path-following and attack states held in its flags. An
 * unseen monster periodically checks its line of sight to the player. Once seen, it queues a path
 * request in its PATH object, follows the result, and after sighting the player circles and
 * strikes it. Death is marked by health set to negative infinity, after which Update only tilts
 * the body.
 */
using UnityEngine;

[SelectionBase] //gets around the dumb b rules.//http://gamedevelopment.tutsplus.com/articles/gamedev-tidbits-fixing-annoying-unity-issues--gamedev-13665

public class Monster : MonoBehaviour {

	public bool dead;	//	dead
	public int attack_damage;	//	attack_damage
	private GameObject en;	//	en
	public Animation ani;	//	ani
	private float angle;	//	angle
	private float fire_counter;	//	fire_counter
	public Transform chest;	//	chest
	public Transform right_hand;	//	right_hand
	public Transform left_hand;	//	left_hand
	public Transform l_hip;	//	l_hip
	public Transform r_hip;	//	r_hip
	public Rigidbody rb;	//	rb

	public PATH path;	//	path
	private int path_step;	//	path_step
	public bool moving;	//	moving
	public bool move_on;	//	move_on
	public bool attacking;	//	attacking
	public bool searching;	//	searching
	public bool seen;	//	seen

	/// <summary>
	/// Frame counter for an unseen monster: sight is checked when it passes 90, and it is then
	/// reset to a random start from 0 to 49.
	/// </summary>
	private int forseen;	//	forseen

	private bool hashealthbar;	//	hashealthbar
	private GameObject healthbar;	//	healthbar
	private float starthealth;	//	starthealth
	public float health = 100;	//	health
	public float speed = 0.5f;	//	speed

	int attack_dist = 120;	//	attack_dist
	int attack_ang = 90;	//	attack_ang
	/// <summary>
	/// -1 means no delayed attack is pending; otherwise it holds the frames left before attacking
	/// begins.
	/// </summary>
	int delay_attacking = -1;	//	delay_attacking
	public int attack_rate = 5 ;
	float lastattacktime;	//	lastattacktime
	bool look_once;	//	look_once
	float Firing_Angle;	//	Firing_Angle

	private Transform droppedItem;

	/// <summary>
	/// The bar is made on the first frame health differs from its starting value, and its width
	/// follows the health fraction: 50 of 100 gives 0.5 * 4.8 = 2.4.
	/// </summary>
	private void CreateHealthBar() {

		if (!hashealthbar) {

			if (!dead && health>0 && health != starthealth && healthbar==null) {

				healthbar = Instantiate((GameObject) Resources.Load("Quad"));
				healthbar.transform.SetParent(transform);

				hashealthbar = true;
			}
		} else {

			if (healthbar != null) {

				if (health > 0 && starthealth > 0) {

					healthbar.transform.localScale = new Vector3((health / starthealth) * 4.8f, 0.67f, 1);
				}

				if (dead) {
					Destroy(healthbar);
					healthbar = null;
				}
			} else
				hashealthbar = false;
		}
	}

	private	void Update () {

		CreateHealthBar();

		// Movement sets moving on each call, so clearing it here makes the stand clip play on the
		// next frame when nothing moved.
		if (!moving) ani.Play("stand");

		moving = false;

		// DropOnDeath sets health to negative infinity, so it runs once, and that value sends
		// later frames to the dead branch.
		if (health < 1 && health > Mathf.NegativeInfinity)
			DropOnDeath();

		if (health > Mathf.NegativeInfinity) {

			if (seen) {

				if (searching)	//	searching
					SearchForPath();

				else {
					if (!move_on) {
						Vector3 distance = transform.position - G.pl.transform.position;
						if (distance.magnitude < 150) CheckSightOfAgro(0);	//looks is the player is in sight :(
					}
				look_once = false;
				}

				if (move_on) {

					MoveOnPath();
					CheckSightOfAgro(1);
				}

				DelayAttack();
				if (attacking)	//	attacking
					Attacking();
			} else {

				forseen++;
				if (forseen > 90) {	//looks in the last place where the player was seen
					forseen = (int)(Random.value * 50);
					Vector3 distance = transform.position - G.pl.transform.position;
					if (distance.magnitude < 150.0f) CheckSightOfAgro(2);	//looks is the player is in sight :(
				}
			}
		} else {
			transform.eulerAngles = new Vector3(-10, transform.eulerAngles.y, 0);
			dead = true;
		}
	}

	/// <summary>
	/// Circles the player. attack_dist shrinks by 2 on about half the frames until it is 25 or
	/// less, attack_ang drifts by small whole steps, and the target point lies attack_dist from the
	/// player at that angle.
	/// </summary>
	void Attacking() {

		if (attack_dist > 25 && Random.value < 0.5f) attack_dist -= 2;
		if (Random.value < 0.3f) attack_ang += (int)((Random.value - Random.value) * 3);

		Vector3 des = G.player.transform.position + (transform.position - G.player.transform.position).normalized * attack_dist;

		float move_dir = Mathf.Atan2(des.z - transform.position.z, des.x - transform.position.x);
		des = G.player.transform.position + new Vector3(Mathf.Cos(move_dir + attack_ang * Mathf.Deg2Rad) * attack_dist, 0, Mathf.Sin(move_dir + attack_ang * Mathf.Deg2Rad) * attack_dist);

		Vector3 distance = transform.position - des;

		if (Mathf.Abs(distance.magnitude) > 10) {

			move_dir = Mathf.Atan2(des.z - transform.position.z, des.x - transform.position.x);
			Movement(move_dir * Mathf.Rad2Deg, speed);

		}
		if ((G.pl.transform.position - transform.position).magnitude < 15) {

			ani.Play("attack");

			// The clip time modulo its length falls below the stored value when the clip restarts
			// or wraps, so damage and blood come once per attack cycle.
			if (ani["attack"].time % ani["attack"].length < lastattacktime) {

				G.pl.PlayerHitWithDamage(attack_damage);
				G.blood.transform.rotation = transform.rotation;
				G.blood.transform.position = transform.position + transform.forward * 2.5f;
				G.blood.p.Emit(13);
			}

			lastattacktime = ani["attack"].time % ani["attack"].length;
		}
	}

	void SearchForPath() {

		// A path of fewer than two points means no result yet, and look_once makes sure the
		// request is queued only once.
		if (path.path.Length < 2) {

			if (!look_once) {

				path.path = new Vector3[] { transform.position };	//make sure its is split
				path_step = 0;
				path.Origin = transform.position + Vector3.up * 3;
				path.Destination = G.pl.transform.position;
				G.pq.queue.Add(path);
				look_once = true;
			}
		} else {

			move_on = true;
			look_once = false;
			searching = false;	//	searching
		}

		// PathSearch returns a single zero point on failure, which clears look_once so the request
		// is queued again on the next frame.
		if (path.path[0] == Vector3.zero) {
			look_once = false;
			searching = true;
		}
	}

	void MoveOnPath() {
		// Paths of two points or fewer are not followed. The monster gives up when it is more than
		// 80 units from the current waypoint, and it moves to the next waypoint once within 4
		// units.
		if (path.path.Length > 2 && path_step < path.path.Length) {

			float move_dir = Mathf.Atan2(path.path[path_step].z - transform.position.z, path.path[path_step].x - transform.position.x) * Mathf.Rad2Deg;
			Movement(move_dir, speed);

			Vector3 distance = transform.position - path.path[path_step];
			if (distance.magnitude > 80) {
				move_on = false;
			}

			if ((transform.position - path.path[path_step]).magnitude < 4)
				path_step++;

		} else {

			move_on = false;
		}
	}

	/// <summary>
	/// The ray starts 4 units up and one unit toward the player. Type 0 is the idle check, type 1
	/// runs while following a path, and type 2 only marks an unseen monster as seen.
	/// </summary>
	void CheckSightOfAgro(int type) {

		RaycastHit hit;
		if (Physics.Raycast(Vector3.up * 4 + transform.position + (G.player.transform.position - transform.position).normalized, (G.player.transform.position - transform.position).normalized, out hit)) {

			if (hit.collider.tag != "Player" && hit.collider.tag != "door" && type == 0) {

				attacking = false;
				searching = true;	//	searching
				path.path = new Vector3[] { transform.position };	//make sure its is split
			}

			if (hit.collider.tag == "Player") {

				if (type == 1 && delay_attacking == -1) {

					// The circle starts at the player's current distance plus one and at the
					// current bearing. Attacking begins after DelayAttack counts down 15 frames.
					attack_dist = (int)(transform.position - G.pl.transform.position).magnitude + 1;
					attack_ang = (int)(Mathf.Atan2(G.pl.transform.position.z - transform.position.z, G.pl.transform.position.x - transform.position.x) * Mathf.Rad2Deg);
					delay_attacking = 15;
					searching = false;	//	searching
				}

				if (type == 0) {
					attacking = true;
					searching = false;	//	searching
				}

				if (type == 2) {
					seen = true;	//	seen
				}
			}
		}
	}

	void DelayAttack() {
		if (delay_attacking > -1) {

			if (delay_attacking == 0) {

				attacking = true;
				move_on = false;
			}
			delay_attacking--;
		}
	}

	public void LateUpdate() {
		if (attacking) {
			if (chest != null) {

				float angle = Mathf.Atan2(G.player.transform.position.x - transform.position.x, G.player.transform.position.z - transform.position.z) * Mathf.Rad2Deg;

				float target_angle;
				float angle_inc = 0;
				if (fire_counter > attack_rate-1)
					angle_inc = (Random.value - Random.value) * 35 - 3.4f;
				target_angle = (chest.transform.eulerAngles.y + G.AngleBetween(chest.transform.eulerAngles.y, angle + angle_inc));
				// Firing_Angle moves by the G.AngleBetween result divided by 1.3 each frame,
				// easing the chest toward the target.
				Firing_Angle += G.AngleBetween(Firing_Angle, target_angle) / 1.3f;
				chest.transform.eulerAngles = new Vector3(chest.transform.eulerAngles.x, Firing_Angle, chest.transform.eulerAngles.z);
			}
		}
	}

	/// <summary>
	/// dir is in degrees from +x toward +z, so a yaw of 90 - dir faces it. The body turns a third
	/// of the gap and moves speed per step, both scaled by deltaTime * 50, which makes one step per
	/// frame at 50 frames per second.
	/// </summary>
	public void Movement(float dir, float speed) {
		transform.eulerAngles = transform.eulerAngles + new Vector3(0, G.AngleBetween(transform.eulerAngles.y, -dir + 90) / 3, 0) * Time.deltaTime * 50;
		rb.transform.position = rb.transform.position + new Vector3(Mathf.Cos(dir * Mathf.Deg2Rad) * speed, 0, Mathf.Sin(dir * Mathf.Deg2Rad) * speed) * Time.deltaTime * 50;

		ani.Play("walk");
		ani["walk"].speed = speed / 0.5f + Time.deltaTime;

		moving = true;
	}

	void Start() {

		ani["walk"].wrapMode = WrapMode.Loop; 
		ani["walk"].layer = 0;
		ani["stand"].wrapMode = WrapMode.ClampForever;
		ani["stand"].layer = 0;
		ani["Death"].wrapMode = WrapMode.ClampForever;
		ani["Death"].speed = 2;
		// Mixing the attack clip on the chest at layer 1 lets it play over the walk and stand
		// clips at layer 0.
		if (chest != null)
			ani["attack"].AddMixingTransform(chest); 
		ani["attack"].wrapMode = WrapMode.Once;
		ani["attack"].layer = 1; 

		path = new PATH();
		path.Origin = transform.position;
		path.Destination = transform.position;
		path.path = new Vector3[1];

		starthealth = health;
	}

	void OnCollisionEnter(Collision coll) {

		if (coll.collider.tag == "door") {

			G.sounds.Play_clip(3, transform.position);
		}

		if (coll.collider.tag == "Player") {

			attacking = true;
			move_on = false;
			path.path = new Vector3[] { transform.position };
		}
	}

	/// <summary>
	/// While alive, the body stays at height 6.5 with no physics velocity, so all motion comes from
	/// Movement.
	/// </summary>
	void FixedUpdate() {
		if (!dead) {
			rb.velocity = new Vector3(0, 0, 0);
			rb.angularVelocity = new Vector3(0, 0, 0);
			rb.position = new Vector3(rb.position.x, 6.5f, rb.position.z);
		}
	}

	/// <summary>
	/// Removing itself from G.enemies keeps the spawner's count current.
	/// </summary>
	void OnDestroy() {
		if (G.enemies != null) {
			int index = G.enemies.IndexOf(this.gameObject);
			if (index > -1)
				G.enemies.RemoveAt(index);
		}
	}

	void DropOnDeath() {

		// WriteScene skips objects named DEAD, so dead monsters are not saved.
		name = "DEAD";

		ani.Stop("attack");
		dead = true;
		attacking = false;
		health = Mathf.NegativeInfinity;

		ani.Play("Death");
		ani["Death"].layer = 1;
		ani.Play("Death");
		gameObject.GetComponent<Collider>().enabled = false;
		rb.isKinematic = true;

		// Kills are counted and the body is removed after 5 seconds only when G.new_level_timer is
		// below 1.
		if (G.new_level_timer < 1) {
			G.pl.kills++;
			Destroy(gameObject, 5);
		}
	}
}
