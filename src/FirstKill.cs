/*
 * Keeps a text label at an offset from a tracked enemy each physics step, and removes the label
 * once that enemy object is gone.
 */
using UnityEngine;
using UnityEngine.UI;

public class FirstKill : MonoBehaviour
{
    public Enemy en; // Follow;
    public Text text;
    public Vector3 offset;
    private bool one = false;
    private void FixedUpdate()
    {
        if(en == null)
        {
            Destroy(gameObject);
        }
        else
        {
            transform.position = en.transform.position + offset;
            if (en.health <= 0)
                if (!one)
                {
                    G.sounds.Play_clip(1);
                    // The flag stops the sound replaying every step.
                    one = true;
                    text.text = "Good job!";
                }
        }
    }
}
