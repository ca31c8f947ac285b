/*
 * Keeps scene-wide references in static fields so other scripts reach the player, cameras,
 * canvases, sounds, enemy list and path queue through G, and keeps its own object alive across
 * scene loads. Awake sets the frame rate, allows only landscape rotation and creates an empty
 * pickedUp list. Start looks up named scene objects and fills the statics, so G.pl, G.c_script and
 * the rest stay null until Start has run. Update enables the orthographic camera, drives the path
 * queue, counts down new_level_timer and shows the win text once Final is set.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class G : MonoBehaviour {

    public GameObject player_slot;
    public static GameObject player;
    public static player pl;


    public static bool LoadState;
    public static Camera cam;
    public static Camera ortho_cam;
    public static GameObject canvas;
    public static GameObject canvastwo;
    public static Canvas_Script c_script;
    public static Sounds sounds;
    public static List<GameObject> map_obj;
    public static MobileControls mobile;
    public static string[] Death_Texts;
    public static string levelname;
    public static Center center;
    public static GameObject cursor_obj;
    public static bool cursor;
    public static int click_length;
    public static bool clicking;
    public static bool dropping_item;
    public static button_slot button;
    public static button_slot initial_button;
    public static button_slot over_button;
    public static ITEM highlighted_button;
    public static int new_level_timer;
    public static MapScript mapscript;
    /// <summary>
    /// Names the save folder under persistentDataPath/Level_Info that WritePlayer writes into.
    /// </summary>
    public static string PlayerFile = "player1";
    public static bool newgame = true;
    public static string scenename = "Level0";
    public PathQueuing pathQue;
    public static PathQueuing pq;
    public string gameId = "YOUR_GAME_ID";
    public static CurrentSceneState scenestate;
    /// <summary>
    /// Ids written to the save under "pickitems"; each Awake replaces the list with an empty one.
    /// </summary>
    public static List<int> pickedUp;
    private void Awake()
    {
        Application.targetFrameRate = 60;

        pickedUp = new List<int>();

        Screen.autorotateToPortrait = false;
        Screen.autorotateToPortraitUpsideDown = false;

        Screen.autorotateToLandscapeLeft = true;
       
        Screen.autorotateToLandscapeRight = true;
      

        Screen.orientation = ScreenOrientation.AutoRotation;
    }

    public static List<GameObject> enemies;
    public static bool Final;
    public GameObject wintext;
    public static blood_particle blood;
    public static ParticleSystem explosion;
    public bool enableTestMode;
    void Start () {

        // GameObject.Find returns null when no active object has the name, so each lookup here
        // then throws on GetComponent; the scene needs active objects with these exact names.
        explosion = GameObject.Find("explosion_part").GetComponent<ParticleSystem>();
        DontDestroyOnLoad(explosion.gameObject);


        blood = GameObject.Find("blood_part").GetComponent<blood_particle>();
        sounds = GameObject.Find("Audio_Clips").GetComponent<Sounds>();
        // One entry per line of the text asset; a line ending in "\r" keeps that character.
        Death_Texts = Resources.Load<TextAsset>("Death_Texts").text.Split('\n');
        mobile = this.gameObject.GetComponent<MobileControls>();
	    DontDestroyOnLoad(this.gameObject);
        ortho_cam = GameObject.Find("Ortho_cam").GetComponent<Camera>();
        ortho_cam.enabled = false;
        cam = this.gameObject.GetComponent<Camera>();
        print(Camera.main.gameObject.name);
        canvas = GameObject.Find("Canvas");
        canvastwo = GameObject.Find("CanvasTwo");
        c_script = canvas.GetComponent<Canvas_Script>();
        center = c_script.Menu_Button.GetComponent<Center>();
        mapscript = c_script.Minimap.GetComponent<MapScript>();
        // pq is only replaced when the inspector slot is filled, otherwise the static keeps its
        // earlier value.
        if (pathQue != null)
            pq = pathQue;
        player = player_slot;
        pl = player.GetComponent<player>();
    }
	void Update () {

        ortho_cam.enabled = true;
        if (pq != null)
        {
            pq.WorkPathQueue();
        }







        // Counts frames, not seconds, and stops at zero.
        if (new_level_timer > 0)
        {
            new_level_timer -= 1;
        }

        if (Final && wintext.activeSelf == false)//Completion point
        {
            wintext.SetActive(true);
        }
	}

    /// <summary>
    /// Wraps both angles into 0 to 360, then returns S minus F taken the short way round, in
    /// degrees.
    /// </summary>
    public static float AngleBetween(float F, float S)
    {
        //360 or whatever you want to restrict the angle to
        while (F > 359)
        {
        //recieves values from character moving in circular motion
            F -= 360;
        }
        while (S > 359)
        {
        //recieves the angle to point at
            S -= 360;
        }
        while (F < 0)
        {
            F += 360;
        }
        while (S < 0)
        {
            S += 360;
        }

        // F=350, S=10 takes the first branch: 370 - 350 = 20 is below 340, so the result is 20;
        // F=10, S=350 gives -20; equal angles fall through both branches and return 0.
        float Dist = 0;
        if (F > S)
        {
            if ((S + 360) - F < (F - S))
                Dist = S + 360 - F;
            else
                Dist = -(F - S);
        }
        else if (F < S)
        {
            if ((F + 360) - S < (S - F))
                Dist = -(F + 360 - S);
            else
                Dist = S - F;
        }
       
        return Dist;
    }

  
}
