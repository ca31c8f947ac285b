using UnityEngine;

/// <summary>
/// The loading bar under the Canvas. Its object starts active so that Awake can record it in me,
/// and Awake hides it again; GeneratedRoom and the stairs show it before a scene load.
/// </summary>
public class Loading_Bar : MonoBehaviour {

    public static GameObject me;
    public static int ticker;

    private void Awake()
    {
        me = this.gameObject;
        this.gameObject.SetActive(false);
    }

    private void OnEnable()
    {
        ticker = 0;
    }

    /// <summary>
    /// Counts frames, not seconds, because timeScale is 0 after a stair. At 60 time runs again and
    /// the bar hides itself, so ticker stays 60 until the next load.
    /// </summary>
    private void Update()
    {
        ticker++;
        if (ticker == 60)
        {
            Time.timeScale = 1;
            this.gameObject.SetActive(false);
        }
    }
}
