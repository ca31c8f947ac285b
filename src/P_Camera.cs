/*
 * Moves the camera each frame. In the final phase it drifts toward the object named Boss and turns
 * to face it; otherwise it sits at a fixed offset from the player, looks at it and tilts by
 * Angoff.
 */
using UnityEngine;

public class P_Camera : MonoBehaviour
{

    public int Angoff;
    public int Zoff = 55;
    public int Yoff = 90;
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

        if (G.Final)
        {
            GameObject b = GameObject.Find("Boss");
            Quaternion a;
            Vector3 dir = b.transform.position - transform.position;
            a = Quaternion.LookRotation(dir.normalized);
            // Turns halfway toward the boss each frame.
            transform.rotation = Quaternion.Slerp(transform.rotation, a, 0.5f);

            // Closes 1/90 of the gap to a point 25 above and 5 along z from the boss per frame.
            transform.position += (b.transform.position + new Vector3(0, 25, 5) - transform.position) / 90f;
        }
        else
        {
            if (!G.newgame)
            {
                transform.position = new Vector3(G.player.transform.position.x, G.player.transform.position.y + Yoff, G.player.transform.position.z + Zoff);
                transform.LookAt(G.player.transform.position);
                transform.rotation *= Quaternion.AngleAxis(Angoff, Vector3.right);
            }
        }

    }

}
