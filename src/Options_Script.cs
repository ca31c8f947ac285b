/*
 * Escape hides the open menu and restores the minimap, or else toggles the options panel; SAVEGAME
 * writes the map overlay, the player and the scene state in turn.
 */
using UnityEngine;

public class Options_Script : MonoBehaviour{
    public GameObject Option_Panel;
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape)) // Escape button
        {
            // When menu_panel is showing, Escape closes MENU instead of opening options.
            if (G.center.menu_panel.activeSelf)
            {
                G.center.MENU.SetActive(false);
                G.c_script.Minimap.SetActive(true);
            }
            else
                Button_Enable();
            
        }
        

    }
    // Enablers
    public void Button_Enable()
    {
        if (Option_Panel.activeSelf)
        {
            Option_Panel.SetActive(false);
            G.c_script.Minimap.SetActive(true);
            Time.timeScale = 1;
        }
        else
        {
            Option_Panel.SetActive(true);
            G.c_script.Minimap.SetActive(false);
            // A time scale of 0 pauses time-based play while options are open.
            Time.timeScale = 0;
        }
        G.pl.SAFETY = true;
    }

    // Save Game
    public void SAVEGAME(){
        G.mapscript.SaveCurrentOverLay();
        WritePlayer.Write_Player();
        CurrentSceneState.WriteScene();
    }
}
