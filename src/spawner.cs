/*
 * Once a second, while off screen and with fewer than 10 entries in G.enemies, spawns a random
 * prefab at its spot already marked seen. It then jumps to the first random point found whose
 * ground lies below height 6.
 */
using UnityEngine;

public class spawner : MonoBehaviour {

	public GameObject[] mo;	//	mo
	public bool visable;	//	visable
	float timer;	//	timer

	void Update() {

		timer += Time.deltaTime;

		if (timer > 1) {

			if (!visable && G.enemies.Count < 10) {

				// Random.value can be 1, so the index is clamped to the last prefab.
				int index = Mathf.Min((int)(Random.value * mo.Length), mo.Length - 1);
				GameObject c = Instantiate(mo[index]);
				c.transform.position = transform.position;
				c.GetComponent<Monster>().seen = true;

				G.enemies.Add(c);
			}

			for (int i = 0; i < 15; i++) {

				int rx = (int)(Random.value * 550);
				int rz = (int)(Random.value * 550);
				RaycastHit hit = new RaycastHit();
				if (Physics.Raycast(new Vector3(rx, 50, rz), Vector3.down, out hit)) {

					if (hit.point.y < 6) {

						transform.position = new Vector3(rx, 6, rz);
						break;
					}
				}
			}

			timer = 0;
		}
	}

	void OnBecameVisible() {
		visable = true;
	}

	void OnBecameInvisible() {
		visable = false;
	}

}
