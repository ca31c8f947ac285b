/*
 * Keeps this GameObject, holding particle system p, alive across scene loads.
 */
using UnityEngine;

public class blood_particle:MonoBehaviour
{
    public ParticleSystem p;

    void Start()
    {
        DontDestroyOnLoad(this.gameObject);
    }
}
