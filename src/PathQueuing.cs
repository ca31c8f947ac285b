/*
 * Serves monster path requests one per call. Each call advances slot through the queue, writes the
 * PathSearch result into that PATH and removes it, so the requesting monster finds the result in
 * its own PATH object.
 */
using UnityEngine;
using System.Collections.Generic;

public class PathQueuing : MonoBehaviour {

	public List<PATH> queue;	//	queue
	public PathSearch ps;	//	ps
	public int slot;	//	slot

	// Use this for initialization
	void Start () {
		queue = new List<PATH>();
	}

	public void WorkPathQueue() {
		slot++;
		if (slot > queue.Count - 1) slot = 0;

		if (queue.Count > 0 && queue[slot] != null) {

			queue[slot].path = ps.FindPath(queue[slot].Origin, queue[slot].Destination);
			queue.RemoveAt(slot);
		}
	}
}

public class PATH {
	public Vector3 Origin;	//	Origin
	public Vector3 Destination;	//	Destination
	public Vector3[] path;	//	path
}
