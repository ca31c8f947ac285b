/*
 * Turns touches into two virtual sticks, a movement stick (mob) and a fire stick (mof), each
 * claimed by one touch index. After a short start-up delay, each frame clears the per-frame flags
 * and walks all touches. A touch that begins near a stick claims it, a moving or resting touch
 * steers the stick it owns by setting dir and speed, and the stick is freed when its touch ends,
 * is cancelled or stops driving it. player reads fields of these names through G.mobile.
 */
using UnityEngine;

public class MobileControls : MonoBehaviour
{

    bool m_use;

    public GameObject d_pl;
    /// <summary>
    /// Index into Input.touches of the touch holding the movement stick, or -1 when free; fire does
    /// the same for the fire stick.
    /// </summary>
    public int move;
    public int fire;
    public float angle;
    /// <summary>
    /// Starts at -13 and changes only through fire-stick input; player's LateUpdate uses the mouse
    /// instead while G.mobile.f_ang equals -13.
    /// </summary>
    public float f_ang;
    public Mobile_Movement_Button mob;
    public Mobile_Fire_Button mof;
    public bool moving;
    public bool firing;
    public bool up;
    public bool down;
    public bool holding;

    Vector2 pos = new Vector2();
    Vector2 lastpos = new Vector2();
    /// <summary>
    /// Update only decrements this until it drops below zero, so the first six frames (5 down to
    /// -1) read no touches.
    /// </summary>
    int counter = 5;

    void Start()
    {
        // Stops touches from also being reported as mouse input, so a touch does not also count as
        // Input.GetMouseButton(0).
        Input.simulateMouseWithTouches = false;
        move = -1;
        fire = -1;
        f_ang = -13;

    }

    void Update()
    {
        if (counter < 0)
        {
            // These flags describe only the current frame; moving and firing also decide after the
            // loop whether each stick stays claimed.
            up = false;
            down = false;
            holding = false;
            moving = false;
            firing = false;
            for (int i = 0; i < Input.touchCount; i++)
            {
                // Shifts the screen position so the screen centre is (0,0) before it is compared
                // with the sticks' local positions.
                pos = Input.touches[i].position + new Vector2(-Screen.width / 2f, -Screen.height / 2f);
                if (Input.touches[i].phase == TouchPhase.Began)
                {
                    if (move == -1)
                    {
                        Vector2 a = (pos - new Vector2(mob.transform.localPosition.x, mob.transform.localPosition.y));
                        // A stick is claimed only when a touch begins within 120 units of its
                        // centre. Once the touch is moving or held, it keeps steering it out to
                        // 300 units; other touches leave it alone.
                        if (Mathf.Abs(a.magnitude) < 120)
                        {
                            move = i;
                            moving = true;
                        }
                    }

                    if (fire == -1)
                    {
                        Vector2 b = (pos - new Vector2(mof.transform.localPosition.x, mof.transform.localPosition.y));
                        if (Mathf.Abs(b.magnitude) < 120)
                        {
                            fire = i;
                            firing = true;
                        }
                    }
                    // down is set for any touch that begins, whether or not it claimed a stick.
                    down = true;
                }

                if (Input.touches[i].phase == TouchPhase.Moved)
                {

                    Vector2 a = (pos - new Vector2(mob.transform.localPosition.x, mob.transform.localPosition.y));
                    if (i == move && Mathf.Abs(a.magnitude) < 300)
                    {
                        // Angle of the vector from the touch to the stick centre, so it points
                        // opposite the drag: a touch 50 units right of centre gives Atan2(0, -50)
                        // = 180.
                        angle = Mathf.Atan2(mob.transform.localPosition.y - pos.y, mob.transform.localPosition.x - pos.x) * Mathf.Rad2Deg;
                        mob.dir = angle;
                        mob.speed = 26;
                        moving = true;
                    }

                    Vector2 d = (pos - new Vector2(mob.transform.localPosition.x, mob.transform.localPosition.y));
                    // Any moving touch within 40 units of a stick's centre, not only the owning
                    // one, updates that stick's touchPos with the raw screen position.
                    if (Mathf.Abs(d.magnitude) < 40)
                    {
                        mob.touchPos = Input.GetTouch(i).position;
                    }

                    Vector2 c = (pos - new Vector2(mof.transform.localPosition.x, mof.transform.localPosition.y));
                    if (i == fire && Mathf.Abs(c.magnitude) < 300)
                    {
                        // Atan2 takes x first here, so this angle is measured from the y axis,
                        // unlike the move angle: a touch 50 units above centre gives Atan2(0, -50)
                        // = 180, then 195 after the 15 offset.
                        f_ang = Mathf.Atan2(mof.transform.localPosition.x - pos.x, mof.transform.localPosition.y - pos.y) * Mathf.Rad2Deg;
                        f_ang += 15;

                        mof.dir = f_ang;
                        mof.speed = 26;
                        firing = true;
                    }

                    Vector2 e = (pos - new Vector2(mof.transform.localPosition.x, mof.transform.localPosition.y));
                    if (Mathf.Abs(e.magnitude) < 40)
                    {
                        mof.touchPos = Input.GetTouch(i).position;
                    }

                    holding = true;

                }

                // A resting touch steers the same way as a moving one but leaves touchPos
                // unchanged.
                if (Input.touches[i].phase == TouchPhase.Stationary)
                {
                    Vector2 a = (pos - new Vector2(mob.transform.localPosition.x, mob.transform.localPosition.y));
                    if (i == move && Mathf.Abs(a.magnitude) < 300)
                    {
                        angle = Mathf.Atan2(mob.transform.localPosition.y - pos.y, mob.transform.localPosition.x - pos.x) * Mathf.Rad2Deg;
                        mob.dir = angle;
                        mob.speed = 26;
                        moving = true;
                    }

                    Vector2 b = (pos - new Vector2(mof.transform.localPosition.x, mof.transform.localPosition.y));
                    if (i == fire && Mathf.Abs(b.magnitude) < 300)
                    {
                        f_ang = Mathf.Atan2(mof.transform.localPosition.x - pos.x, mof.transform.localPosition.y - pos.y) * Mathf.Rad2Deg;
                        f_ang += 15;
                        mof.dir = f_ang;
                        mof.speed = 26;
                        firing = true;
                    }

                    holding = true;
                }

                if (Input.touches[i].phase == TouchPhase.Ended)
                {
                    if (i == move)
                    {
                        move = -1;
                        mob.speed = 0;
                    }
                    if (i == fire)
                    {
                        fire = -1;
                        mof.speed = 0;
                    }

                    // up is set on Ended only; a cancelled touch frees its stick without setting
                    // it.
                    up = true;
                }

                if (Input.touches[i].phase == TouchPhase.Canceled)
                {
                    if (i == move)
                    {
                        move = -1;
                        mob.speed = 0;
                    }
                    if (i == fire)
                    {
                        fire = -1;
                        mof.speed = 0;
                    }
                }
            }
            // A stick whose touch neither claimed nor steered it this frame, for instance one
            // dragged past 300 units, is released and its speed zeroed.
            if (!moving)
            {
                move = -1;
                mob.speed = 0;
            }
            if (!firing)
            {
                fire = -1;
                mof.speed = 0;
            }
            lastpos = pos;
        }
        else
        {
            counter--;
        }
       
    }

}
