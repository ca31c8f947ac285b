// The host's part: stands in for Unity's player loop and the keyboard, mouse, touch screen and display.
// Reads typed commands from standard input, one a line, and prints one status line after each.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace Example
{
    /// <summary>
    /// Drives the game from typed commands: each command sets the Engine's key, mouse, touch or UI
    /// state, steps frames, then clears the input it set.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            // The save folder, and --phone to run as a phone (Application.isMobilePlatform: the touch sticks).
            string savePath = Array.Find(args, a => !a.StartsWith("--")) ?? "./saves";
            Setup.Run(savePath);
            Engine.IsMobile = Array.IndexOf(args, "--phone") >= 0;
            // One frame is stepped before the first status line, so that line already shows the
            // scene Setup.Run loaded.
            Engine.Step(1);
            Console.WriteLine(Status());
            string line;
            // The loop ends when the game asks to quit, when input runs out, or on the word quit.
            while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                // Blank lines and lines starting with # are skipped without an echo or a status
                // line.
                if (line.Length == 0 || line.StartsWith("#"))
                    continue;
                Console.WriteLine("> " + line);
                if (line == "quit")
                    break;
                // A bad number, an unknown key or a missing object throws; the message is printed
                // after "!", and the status line still follows.
                try
                {
                    Run(line);
                }
                catch (Exception e)
                {
                    Console.WriteLine("! " + e.Message);
                }
                Console.WriteLine(Status());
            }
        }

        static void Run(string line)
        {
            // Only the first space splits, so "type Ann Lee" keeps "Ann Lee" whole as the
            // argument.
            string[] w = line.Split(' ', 2);
            string arg = w.Length > 1 ? w[1].Trim() : "";
            switch (w[0])
            {
                case "frames":
                    Engine.Step(int.Parse(arg));
                    break;
                // "hold W 30" keeps W down for 30 frames, releases it, then steps one more frame
                // so the game sees the key come up.
                case "hold":
                    string[] h = arg.Split(' ');
                    KeyCode key = Key(h[0]);
                    Engine.SetKey(key, true);
                    Engine.Step(int.Parse(h[1]));
                    Engine.SetKey(key, false);
                    Engine.Step(1);
                    break;
                // A press is one frame down and one frame up.
                case "press":
                    Engine.SetKey(Key(arg), true);
                    Engine.Step(1);
                    Engine.SetKey(Key(arg), false);
                    Engine.Step(1);
                    break;
                case "click":
                    Button clicked = Need(FindButton(arg), arg);
                    // The handler is handed to Engine.Queue rather than called here, then a frame
                    // is stepped.
                    Engine.Queue(() => clicked.onClick.Invoke());
                    Engine.Step(1);
                    break;
                case "type":
                    Need(GameObject.Find("Name_Input"), "Name_Input").GetComponent<InputField>().text = arg;
                    Engine.Step(1);
                    break;
                case "aim":
                    // Aim only moves the mouse to the object's screen point and steps no frame;
                    // the next command's frames see it.
                    Engine.MousePosition = G.cam.WorldToScreenPoint(Need(GameObject.Find(arg), arg).transform.position);
                    break;
                case "tap":
                    Engine.MousePosition = G.cam.WorldToScreenPoint(Need(GameObject.Find(arg), arg).transform.position);
                    Engine.SetMouseButton(0, true);
                    Engine.Step(1);
                    Engine.SetMouseButton(0, false);
                    Engine.Step(1);
                    break;
                case "fire":
                    Engine.SetMouseButton(0, true);
                    Engine.Step(int.Parse(arg));
                    Engine.SetMouseButton(0, false);
                    Engine.Step(1);
                    break;
                case "touch":
                    string[] t = arg.Split(' ');
                    // "touch Stick 20 0 10" puts one finger 20 pixels right of Stick's screen
                    // place: Began for 1 frame, Moved for 10, Ended for 1, then a frame with no
                    // finger at all.
                    Vector2 at = ScreenPlace(Need(FindUi(t[0]), t[0]).transform) + new Vector2(float.Parse(t[1]), float.Parse(t[2]));
                    Finger(at, TouchPhase.Began, 1);
                    Finger(at, TouchPhase.Moved, int.Parse(t[3]));
                    Finger(at, TouchPhase.Ended, 1);
                    Engine.Touches.Clear();
                    Engine.Step(1);
                    break;
                case "select":
                    EventSystem.current.SetSelectedGameObject(Need(FindUi(arg), arg));
                    Engine.Step(1);
                    break;
                default:
                    Console.WriteLine("! unknown command: " + w[0]
                        + " (frames N, hold KEY N, press KEY, click NAME, type TEXT, aim NAME, tap NAME, fire N, select NAME, touch NAME DX DY N, quit)");
                    break;
            }
        }

        static KeyCode Key(string name)
        {
            // The match ignores case, so "space" gives KeyCode.Space; an unknown name throws, and
            // Main reports it.
            return Enum.Parse<KeyCode>(name, true);
        }

        static T Need<T>(T found, string name) where T : class
        {
            // A missing object becomes an ArgumentException carrying the name that was asked for,
            // which Main prints.
            if (found == null)
                throw new ArgumentException("no active object named " + name);
            return found;
        }

        // An active button by name (bag slots and save buttons share names with what they hold), or by
        // PARENT/NAME (each save button's Delete and Reset).
        static Button FindButton(string name)
        {
            // A name without a slash takes the first button of that name; "Slot/Delete" needs both
            // the button's name and its parent's. GameObject.Find is the last try.
            string[] path = name.Split('/', 2);
            foreach (Button b in UnityEngine.Object.FindObjectsOfType<Button>())
                if (path.Length == 1 ? b.gameObject.name == name
                    : b.gameObject.name == path[1] && b.transform.parent != null && b.transform.parent.name == path[0])
                    return b;
            GameObject go = GameObject.Find(name);
            return go != null ? go.GetComponent<Button>() : null;
        }

        // A button as FindButton finds it, else any active object by name.
        static GameObject FindUi(string name)
        {
            Button b = FindButton(name);
            return b != null ? b.gameObject : GameObject.Find(name);
        }

        // A UI object's place on the screen: its local positions up to the canvas, which is centred on the screen.
        static Vector2 ScreenPlace(Transform t)
        {
            // Local positions are summed up to the canvas, whose own position is not added. With a
            // button at (100,-50) under a panel at (0,200) on an 800x600 screen, the sum is
            // (400+100, 300-50+200) = (500,450).
            Vector2 p = new Vector2(Screen.width / 2f, Screen.height / 2f);
            for (; t != null && t.GetComponent<Canvas>() == null; t = t.parent)
                p += (Vector2)t.localPosition;
            return p;
        }

        // One finger on the screen at that place, in that phase, for that many frames.
        static void Finger(Vector2 at, TouchPhase phase, int frames)
        {
            // The list is cleared first, so exactly one finger is down during these frames.
            Engine.Touches.Clear();
            Engine.Touches.Add(new Touch { position = at, phase = phase });
            Engine.Step(frames);
        }

        static string Status()
        {
            string s = "[frame " + Engine.FrameCount + "] scene=" + SceneManager.GetActiveScene().name;
            player pl = G.pl;
            if (pl != null)
            {
                Vector3 p = pl.transform.position;
                // The bag count is the number of Center slots that hold an item; it stays 0
                // without a Center.
                int bag = 0;
                if (G.center != null)
                    foreach (button_slot slot in G.center.slots)
                        if (slot != null && slot.item_obj != null)
                            bag++;
                s += string.Format(" pos=({0:0.0},{1:0.0},{2:0.0}) health={3:0} scraps={4} kills={5} deaths={6} grenades={7} gun={8} bag={9}",
                    p.x, p.y, p.z, pl.health, pl.scraps, pl.kills, pl.deaths, pl.grenadecount,
                    pl.gun != null ? pl.gun.name : "-", bag);
            }
            return s + " panels=" + Panels();
        }

        static string Panels()
        {
            List<string> open = new List<string>();
            Canvas_Script cs = G.c_script;
            if (cs != null)
            {
                // Entries that are null or not active in the hierarchy are left out, so only open
                // panels are named.
                GameObject[] panels = { cs.Start_Menu, cs.New_Save_Panel, cs.Load_Panel, cs.OptionsPanel, cs.Dead_Panel, cs.Minimap,
                    G.center != null ? G.center.MENU : null, G.center != null ? G.center.STOREPANEL : null, Loading_Bar.me };
                foreach (GameObject p in panels)
                    if (p != null && p.activeInHierarchy)
                        open.Add(p.name);
            }
            // With no panel open, the field reads "-" rather than an empty string.
            return open.Count > 0 ? string.Join(",", open) : "-";
        }
    }
}
