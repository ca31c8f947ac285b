using UnityEngine;
using UnityEngine.UI;

public class FirstItem : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        // The pickup prompt goes away once the player holds any gun.
        if (G.pl.gun != null)
            Destroy(gameObject);
        
    }
}
