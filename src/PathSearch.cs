/*
 * Searches for a walkable route by growing a tree of 10-unit steps from the origin in rounds. Each
 * node steers mostly toward the destination and branches sideways when a collider tagged Map
 * blocks it. The search ends when a node lands within 10 units of the destination, after 30
 * rounds, or once more than 150 steps were tried. The route is rebuilt by following parent indices
 * back from the final node, and failure returns a single zero point.
 */
using UnityEngine;
using System.Collections.Generic;

public class PathPoints {

	public Vector3 point;	//	point
	public int last;	//	last
	public Vector3 dir;	//	dir
}

public class PathSearch : MonoBehaviour {

	public Vector3 dest;	//	dest
	public Vector3 origin;	//	origin
	private List<PathPoints> path;	//	path

	private List<int> tc;	//	tc
	private List<int> nc;	//	nc
	private int counter;	//	counter

	private float Length = 10;	//	Length

	public Vector3[] FindPath(Vector3 Origin, Vector3 Destination) {

		counter = 0;

		origin = Origin;
		dest = Destination;
		path = new List<PathPoints>();
		path.Add(new PathPoints { point = origin, last = -1, dir = (dest - origin).normalized });

		tc = new List<int>();
		tc.Add(0);
		nc = new List<int>();

		int dst_point = 0;

		for (int loop = 0; loop < 30; loop++) {

			for (int i = 0; i < tc.Count; i++) {

				// The heading turns most of the way to the destination: a heading of (1,0,0) with
				// a target direction of (0,0,1) gives (0.17,0,0.83) before normalizing.
				Vector3 dir = path[tc[i]].dir + (((dest - path[tc[i]].point).normalized - path[tc[i]].dir) / 1.2f);	//direction from to it
				dir = dir.normalized;
				dir = new Vector3(dir.x, 0, dir.z);
				Vector3 point = path[tc[i]].point + dir * Length;

				if (CheckPoint(tc[i], ref point)) {

					path.Add(new PathPoints { point = point, last = tc[i], dir = dir });
					if ((path[path.Count-1].point - dest).magnitude < 10) {
						
						// Setting loop to 900 ends the outer loop only after the current round, so
						// later nodes in that round are still expanded and can replace dst_point.
						loop = 900;
						dst_point = path.Count - 1;

					} else nc.Add(path.Count-1);
					counter++;

				} else {

					// On a blocked step the node pulls back half a step toward its parent and
					// tries sides at 100 and 260 degrees. A side node hangs from that parent (or
					// from the origin itself), and that leg is the one checked.
					if (path[tc[i]].last != -1) path[tc[i]].point += (path[path[tc[i]].last].point - path[tc[i]].point).normalized * Length / 2;

					int from = path[tc[i]].last != -1 ? path[tc[i]].last : tc[i];
					Vector3 side = Quaternion.AngleAxis(100, Vector3.up) * dir;
					point = path[tc[i]].point + side * Length;

					if (CheckPoint(from, ref point)) {

						path.Add(new PathPoints { point = point, last = from, dir = side });
						nc.Add(path.Count - 1);
					}

					side = Quaternion.AngleAxis(260, Vector3.up) * dir;
					point = path[tc[i]].point + side * Length;

					if (CheckPoint(from, ref point)) {

						path.Add(new PathPoints { point = point, last = from, dir = side });
						nc.Add(path.Count - 1);
					}

					counter++;
				}
			}

			tc.Clear();
			tc.AddRange(nc.ToArray());
			nc.Clear();

			if (counter > 150) {

				break;
			}
		}

		// Node 0 is the origin, so a value of 0 means no node reached the destination.
		if (dst_point != 0) {

			int s = dst_point;
			List<Vector3> v3 = new List<Vector3>();

			// At most 80 points are kept, and the walk stops earlier at the origin, whose parent
			// is -1.
			for (int i = 0; i < 80; i++) {

				v3.Add(path[s].point);
				s = path[s].last;
				if (s == -1) break;
			}

			v3.Reverse();

			return v3.ToArray();
		} else {

			return new Vector3[] { Vector3.zero };
		}
	}

	/// <summary>
	/// Sweeps a sphere of radius 2, 5 units above the ground, from the candidate back to its
	/// parent; any hit tagged Map rejects the step.
	/// </summary>
	bool CheckPoint(int last, ref Vector3 point) {

		Vector3 start = path[last].point + Vector3.up * 5;
		Vector3 end = point + Vector3.up * 5;
		Vector3 dir = (end - start).normalized;

		float distance = Vector3.Distance(start, end);

		RaycastHit[] hits = Physics.SphereCastAll(new Ray(end, -dir), 2, distance);

		for (int i = 0; i < hits.Length; i++) {

			if (hits[i].collider.tag == "Map") {

				return false;
			}
		}

		return true;
	}
}
