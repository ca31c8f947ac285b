/*
 * Drives the object around the track points in order, looping. Each frame it turns a thirteenth
 * toward the current point at its own height, moves 0.3 units forward, and advances once the
 * rigidbody is within 1 unit.
 */
using UnityEngine;

public class Train : MonoBehaviour {

    public Rigidbody rb;
    public Vector3[] track;
    public int slot;

	// Update is called once per frame
	void Update () {
        Vector3 look_point = track[slot] + Vector3.up * this.transform.position.y;
        transform.forward += ((look_point - this.transform.position).normalized  - transform.forward) / 13f;
        transform.position += transform.forward * 0.3f;
        if ((rb.position - look_point).magnitude < 1f)
        {
            slot += 1;
            
            if (slot >= track.Length)
            {
                slot = 0;
            }
        }

    }
}
