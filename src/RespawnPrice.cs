using UnityEngine;
using UnityEngine.UI;

public class RespawnPrice : MonoBehaviour
{
    Text price;
    /// <summary>
    /// 0 shows a fixed "0", 2 shows the player's current scraps, and 1 leaves the text as it is.
    /// </summary>
    public int type = 0;
    // Start is called before the first frame update
    void Start()
    {
        price = gameObject.GetComponent<Text>();
    }

    // Update is called once per frame
    void Update()
    {
        if (type == 0)
            price.text = "0";
        if (type == 1)
        {

        }
        if (type == 2)
            price.text = string.Empty + G.pl.scraps;

    }
}
