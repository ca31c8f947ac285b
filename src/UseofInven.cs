/*
 * Runs a step-by-step inventory tutorial in Level1 using the static step counter. Update advances
 * step when its condition is met, playing a sound each time: scene items all collected, menu
 * opened, two clicks, a worn gun with chain set, salvage done once, and a final click. SetActives
 * then shows only the hint for the current step.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class UseofInven : MonoBehaviour
{
    /// <summary>
    /// Starts at -2, and SetActives moves it to -1 only while Level1 is the active scene.
    /// </summary>
    public static int step = -2;
    public static bool active = true;
    public GameObject collectitems;
    public GameObject open;
    public GameObject weapon;
    public GameObject armor;
    public GameObject salvage;
    public GameObject weaponmod;
    public GameObject goodluck;

    float timer = 0;

    bool press = false;
    /// <summary>
    /// Lets a UI button advance the click steps like a left click; the flag is cleared when a step
    /// uses it.
    /// </summary>
    public void pressed()
    {
        press = true;
    }

    void Update()
    {

        // Once a tutorial has ended, active stays false across instances, so step jumps to 6 and
        // any later copy destroys itself.
        if (!active)
        {
            step = 6;
        }

        // Step stays -1 while CurrentItems is null; the list is refreshed before its count is
        // read.
        if (step == -1 && CurrentSceneState.CurrentItems != null) // Join
        {
            CurrentSceneState.GetCurrentItems();
            if (CurrentSceneState.CurrentItems.Count == 0)
            {
                step++;
                G.sounds.Play_clip(1);
            }
        }

        if (step == 0 && G.center.MENU.activeSelf) // first open
        {
            step++;
            timer = 0;
            G.sounds.Play_clip(2);
        }

        if (step == 1 || step == 2)
        {
            if (G.center.MENU.activeSelf)
            {
                if (press || Input.GetMouseButtonDown(0))
                {
                    press = false;
                    step++;
                    G.sounds.Play_clip(2);
                }
            }
        }

        if (step == 3)
        {
            // With no gun worn, the step waits.
            if (G.pl.gun != null && G.pl.gun.chain)
            {
                step++;
                G.sounds.Play_clip(1);
            }
        }

        if (step == 4)
        {

            if (EventControl.salvageonce) //sal
            {
                step++;
                G.sounds.Play_clip(1);
            }
        }

        if (step == 5)
        {
            if (press || Input.GetMouseButtonDown(0))
            {
                press = false;
                step++;
                G.sounds.Play_clip(2);
            }
        }
        if (step == 6)
        {
            active = false;
            Destroy(gameObject, 3f);


        }




        SetActives();
    }

    void SetActives() // Sets so the scripts don't overlap with each other and the game
    {
        // All hints are hidden first, so at most one shows, and none shows outside Level1 or at
        // step 6.
        collectitems.SetActive(false);
        open.SetActive(false);
        weapon.SetActive(false);
        armor.SetActive(false);
        salvage.SetActive(false);
        weaponmod.SetActive(false);
        goodluck.SetActive(false);
        if (SceneManager.GetActiveScene().name == "Level1") //SceneNaming
        {
            if (step == -2)
                step = -1;
            if (step == -1)
                collectitems.SetActive(true);
            if (step == 0) //open
                open.SetActive(true);
            if (step == 1) //weapon
                weapon.SetActive(true);
            if (step == 2) //armor
                armor.SetActive(true);
            if (step == 3) //weaponmod
                weaponmod.SetActive(true);
            if (step == 4) //salvage in inven 
                salvage.SetActive(true);
            if (step == 5) //goodluck
                goodluck.SetActive(true);

        }

    }
}
