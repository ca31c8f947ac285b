/*
 * Fades the text in, raising alpha 0.001 per frame, so the pace follows frame rate.
 */
using UnityEngine;
using UnityEngine.UI;

public class Wintext : MonoBehaviour
{
    public Text text;
    private float a;
    
    void Update()
    {
        a += .001f;
        text.color = new Color(text.color.r, text.color.g, text.color.b, a);
    }
}
