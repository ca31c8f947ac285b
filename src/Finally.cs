/*
 * When the boss's health reads negative infinity and the final panel is still hidden, appends
 * deaths, kills and play time to the panel's first three Text children, then shows the panel and
 * hides the effect, so this runs once.
 */
using UnityEngine;
using UnityEngine.UI;

public class Finally : MonoBehaviour {
    public GameObject finalpanel;
    public Boss boss;
    public GameObject effect;
    void Update () {
        if (finalpanel == null)
            return;
		if (boss.health == float.NegativeInfinity && !finalpanel.activeSelf)
        {
            Text startingText = finalpanel.transform.GetChild(0).GetComponent<Text>();
            startingText.text += G.pl.deaths;

            Text startingText2 = finalpanel.transform.GetChild(1).GetComponent<Text>();
            startingText2.text += G.pl.kills;

            // Dividing by 3600 gives whole hours: 7384 gives 2 hours and 123 - 120 = 3 minutes,
            // shown as "2:3" with no zero padding.
            int hours = (int) (G.pl.game_time / 60 / 60);
            int minutes = ((int)(G.pl.game_time / 60) - hours * 60);
            Text startingText3 = finalpanel.transform.GetChild(2).GetComponent<Text>();
            startingText3.text = startingText3.text + hours + ":" + minutes;


            finalpanel.SetActive(true);
            effect.SetActive(false);
        }
	}
}
