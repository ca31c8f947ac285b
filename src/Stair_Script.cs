/*
 * Loads SceneTo when the player crosses a height threshold, with the rule picked by the object's
 * name. "Start_Stairs" fires when the player is below 6 units above it; "End_Stairs" fires when
 * the player is more than 11 above it and within 26 units. Both pause time, show the loading bar
 * and call the map's exit hook before loading.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Stair_Script : MonoBehaviour {

    public string SceneTo; 

	private void Update () {
        if (this.gameObject.name == "Start_Stairs")
        {
            if (G.pl.transform.position.y < this.transform.position.y + 6f)
            {
                // loading stops later frames from loading again; start_stair is set false when
                // leaving by the start stairs and true by the end stairs.
                if (!G.pl.loading == true)
                {
                    Time.timeScale = 0;
                    Loading_Bar.me.SetActive(true);
                    G.pl.start_stair = false;
                    G.mapscript.ExitSceneCalls();
                    SceneManager.LoadScene(SceneTo);
                    G.pl.loading = true;
                }
            }
        }
        else if (this.gameObject.name == "End_Stairs")
        {
            if (G.pl.transform.position.y > this.transform.position.y + 11f)
            {
                if ((this.transform.position - G.pl.transform.position).magnitude < 26)
                {
                    if (!G.pl.loading == true)
                    {
                        Time.timeScale = 0;
                        Loading_Bar.me.SetActive(true);
                        G.mapscript.ExitSceneCalls();
                        SceneManager.LoadScene(SceneTo);
                        G.pl.loading = true;
                        G.pl.start_stair = true;
                    }
                }
            }
        }
        
    }
}
