/*
 * Applies a blast's damage to any enemy, monster, boss or player its collider touches, then plays
 * a hit sound and emits blood from the shared G.blood emitter. For enemies, bosses and the player,
 * worn helmet and body armor cut the damage and lose armor themselves. A non-master blast plays a
 * randomly pitched sound at start and removes itself shortly after. A master blast does neither.
 * The collider held in madeby is skipped by both damage branches, so whatever caused the blast is
 * not hurt by it.
 */
using UnityEngine;

public class Explosion : MonoBehaviour {

	public int   damage = 50;
	public bool  master;
	public Collider madeby;
	private float time;
	private AudioSource a;
    void Start() {
		time = 0f;

		if(!master) {
			a = gameObject.GetComponent<AudioSource>();
			if(a == null) {
				a = gameObject.AddComponent<AudioSource>();
			}
			a.clip  = G.sounds.clips[9];
			// Pitch falls between 0.5 and 1.0.
			a.pitch = 0.5f + Random.value / 2f;
            a.volume = 0.5f;

            a.Play();
		}

		print(madeby);
	}

	void Update() {

		// Time advances 50 units per second, so a non-master blast passes 10 and is destroyed
		// after about 0.2 seconds.
		time += Time.deltaTime * 50f;

		if(time > 10f && !master) {
			Destroy(gameObject);
		}

	}

	void OnCollisionEnter(Collision coll) {
		// The reductions below belong to this one hit.
		int damage = this.damage;
		// if an enemy is hit
		if(coll.collider.tag == "enemy" && !(madeby == coll.collider)) {

			Enemy e = coll.collider.gameObject.GetComponent<Enemy>();
			if(e != null) {

				if(e.helmet != null) {
					if(e.helmet.armor != 0) {
						// Integer division throughout. For damage 50 and an enemy wearing both
						// pieces, the helmet loses 10 and damage drops to 34. The body armor then
						// loses 6 and damage drops to 17. A piece already at 0 armor gives no
						// reduction.
						e.helmet.armor -= damage / 5;
						damage         -= damage / 3;
					}

					if(e.helmet.armor < 0) {
						e.helmet.armor = 0;
					}

				}

				if(e.armor != null) {
					if(e.armor.armor != 0) {
						e.armor.armor -= damage / 5;
						damage        -= damage / 2;
					}

					if(e.armor.armor < 0) {
						e.armor.armor = 0;
					}

				}

                e.health -= damage;
			}
			else {
				// Monster and Boss are read from coll.gameObject, the object of the hit rigidbody,
				// while Enemy is read from the collider's own object.
				Monster m = coll.gameObject.GetComponent<Monster>();
				if(m != null) {
					m.health -= damage;
				}
				else {
					Boss b = coll.gameObject.GetComponent<Boss>();
					if(b != null) {

						if(b.helmet != null) {
							if(b.helmet.armor != 0) {
								b.helmet.armor -= damage / 5;
								damage         -= damage / 3;
							}

							if(b.helmet.armor < 0) {
								b.helmet.armor = 0;
							}
						}

						if(b.armor != null) {
							if(b.armor.armor != 0) {
								b.armor.armor -= damage / 5;
								damage        -= damage / 2;
							}

							if(b.armor.armor < 0) {
								b.armor.armor = 0;
							}
						}

						// Every hit also switches the boss into its searching and seen states.
						b.searching = true;
						b.seen      = true;
						b.health   -= damage;
					}
				}

			}

			// BLOOD!!!
			G.sounds.Play_clip(6, transform.position, 0.8f + Random.value * 0.3f, 0.5f + Random.value * 0.5f);

			G.blood.transform.rotation = transform.rotation;
			G.blood.transform.position = transform.position + transform.forward * 2.5f;

			G.blood.p.Emit(13);
		}
		// if player is hit
		if(coll.collider.tag == "Player" && !(madeby == coll.collider)) {

			player p = coll.collider.gameObject.GetComponent<player>();

			// The reductions read G.pl's gear, while the health loss goes to the hit object's
			// player component.
			if(G.pl.helmet != null) {
				if(G.pl.helmet.armor != 0) {
					G.pl.helmet.armor -= damage / 8;

					// A lower max_armor gives a larger armor_level and a smaller cut. For damage
					// 50 and max_armor 61, armor_level is 39, the divisor is 2, and 25 is removed.
					// For max_armor 100 or more, the divisor is 1 and all the damage is removed.
					float armor_level = 100f - G.pl.helmet.max_armor;
					if(armor_level < 0f) {
                        armor_level = 0f;
                    }
                    damage -= Mathf.RoundToInt(damage / (1f + armor_level / 39f));
				}

				if(G.pl.helmet.armor < 0) {
					G.pl.helmet.armor = 0;
				}

			}

			if(G.pl.armor != null) {
				if(G.pl.armor.armor != 0) {
					G.pl.armor.armor -= damage / 8;

					float armor_level = 100f - G.pl.armor.max_armor;
					if(armor_level < 0f) {
                        armor_level = 0f;
                    }
                    damage -= Mathf.RoundToInt(damage / (1f + armor_level / 65f));
				}

				if(G.pl.armor.armor < 0) {
					G.pl.armor.armor = 0;
				}
			}



			p.health -= damage;

			// Resets health_timer on every hit.
			p.health_timer = 0f;
			// BLOOD!!!	
			G.sounds.Play_clip(6, transform.position, 1f, 0.8f + Random.value * 0.3f);

			G.blood.transform.rotation = transform.rotation;
			G.blood.transform.position = transform.position + transform.forward * 2.5f;

			G.blood.p.Emit(13);
		}
	}
}
