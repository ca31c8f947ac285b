/*
 * Each frame fills five text slots with the save name, the scene name plus "-20", hours and
 * minutes played, kills and deaths, but only when exactly five slots are assigned.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class StatsScript : MonoBehaviour
{
    public Text[] stats; 
    void Update()
    {
        if (stats.Length == 5)
        {
            stats[0].text = G.PlayerFile;
            stats[1].text = SceneManager.GetActiveScene().name + "-20";
            // game_time is in seconds, so 3725 gives hr 1 and mins 2 and shows "1:02".
            int hr = (int)((G.pl.game_time / 60) / 60);
            int mins = (int)((G.pl.game_time / 60)) - hr * 60;
            string zero = "0";
            // Minutes under 10 get a leading zero.
            if (mins > 9)
                zero = string.Empty;

            stats[2].text = "Timeplayed: " + hr + ":" + zero + mins;
            stats[3].text = "Kills: " + G.pl.kills;
            stats[4].text = "Deaths: " + G.pl.deaths;
        }
    }
}
