/*
 * Plays its explosion sound on creation and destroys itself 0.1 s after the clip ends. On each
 * collision it damages the first of Enemy, Monster or Boss found on the hit object.
 */
using UnityEngine;

public class GrenadeDamage : MonoBehaviour
{

    public AudioSource explosion;
    // Use this for initialization
    void Start()
    {
        explosion.Play();
        Destroy(gameObject, explosion.clip.length + 0.1f);
    }

    private void OnCollisionEnter(Collision coll)
    {
        Enemy e = coll.collider.gameObject.GetComponent<Enemy>();
        if (e != null)
        {
            // Takes two-thirds of current health plus 210: at 300 health, 300 - (200 + 210) leaves
            // -110.
            e.health -= (e.health / 1.5f + 210);
        }
        else
        {
            Monster m = coll.collider.gameObject.GetComponent<Monster>();
            if (m != null)
            {
                m.health -= (m.health / 1.5f + 210);
            }
            else
            {
                Boss b = coll.collider.gameObject.GetComponent<Boss>();
                if (b != null)
                {
                    // A Boss loses health / 2.3 plus 210 rather than health / 1.5.
                    b.health -= (b.health / 2.3f + 210);
                }
            }
        }
    }
}
