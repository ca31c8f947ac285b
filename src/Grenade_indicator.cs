/*
 * Runs a thrown grenade. It cycles three textures, holds a child marker flat near ground height
 * below itself, adds extra fall speed each physics step, and spawns an explosion in its place when
 * destroyed.
 */
using UnityEngine;


public class Grenade_indicator : MonoBehaviour {
	public Texture[]   tex;
	public Renderer    ren;
	public GameObject  xplosion;
	public Rigidbody   rb;
	public Vector3     indOffset;
	private float      times;
	private int		   texslot;
	void Start() {
		ren.material.mainTexture = tex[0];
		Physics.IgnoreCollision(gameObject.GetComponent<Collider>(), G.pl.GetComponent<Collider>());
	}

	void Update() {

		times += Time.deltaTime;

		// Advances a frame every third of a second over tex[0..2], so tex needs at least three
		// entries.
		if(times > 0.33333f) {
			times = 0f;
			texslot++;
			if(texslot > 2) {
				texslot = 0;
			}
			ren.material.mainTexture = tex[texslot];
		}

		transform.GetChild(0).localPosition = Vector3.zero;
		transform.GetChild(0).position = new Vector3(transform.position.x, 0.2f, transform.position.z) + indOffset;
		transform.GetChild(0).rotation = Quaternion.identity;

	}
	void FixedUpdate() {
		rb.velocity += new Vector3(0f, -2f, 0f);
	}

	void OnDestroy() {
		GameObject explosion = Instantiate(xplosion);
		// The explosion, like the grenade, ignores collisions with the player.
		Physics.IgnoreCollision(explosion.GetComponent<Collider>(), G.pl.GetComponent<Collider>());
		explosion.transform.position = transform.position;
	}
}
