// A stand-in for the Unity engine: the UI types (text, images, buttons, input fields) and the event system.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Canvas : Behaviour { }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public struct ColorBlock
    {
        public Color normalColor;
    }

    public class Selectable : Behaviour
    {
        public ColorBlock colors = new ColorBlock { normalColor = Color.white };
    }

    /// <summary>A click's listeners. Each may carry an object argument, which Instantiate points at the copy.</summary>
    public class ButtonClickedEvent
    {
        internal List<KeyValuePair<Delegate, Object>> calls = new List<KeyValuePair<Delegate, Object>>();
        public void AddListener(Action call) { calls.Add(new KeyValuePair<Delegate, Object>(call, null)); }
        public void AddListener(Action<GameObject> call, GameObject argument) { calls.Add(new KeyValuePair<Delegate, Object>(call, argument)); }
        public void Invoke()
        {
            foreach (KeyValuePair<Delegate, Object> c in calls.ToArray())
            {
                if (c.Key is Action) ((Action)c.Key)();
                else ((Action<GameObject>)c.Key)((GameObject)c.Value);
            }
        }
    }

    public class Button : Selectable
    {
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        internal override Component CloneFor(GameObject owner)
        {
            Button b = (Button)base.CloneFor(owner);
            b.onClick = new ButtonClickedEvent();
            // The copy keeps every listener, including plain ones added with AddListener(Action),
            // unlike Unity, where Instantiate carries over only listeners set in the editor and
            // not those added from code at run time.
            b.onClick.calls.AddRange(onClick.calls);
            return b;
        }
        internal override void AfterClone(Dictionary<Object, Object> map)
        {
            for (int i = 0; i < onClick.calls.Count; i++)
            {
                Object n;
                if (onClick.calls[i].Value != null && map.TryGetValue(onClick.calls[i].Value, out n))
                    onClick.calls[i] = new KeyValuePair<Delegate, Object>(onClick.calls[i].Key, n);
            }
        }
    }

    public class InputField : Selectable
    {
        public string text = "";
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour
    {
        static EventSystem last;
        GameObject selected;
        public static EventSystem current
        {
            get { if (last == null) { List<EventSystem> l = Engine.Components<EventSystem>(); last = l.Count > 0 ? l[0] : null; } return last; }
            set { last = value; }
        }
        public GameObject currentSelectedGameObject { get { return selected; } }
        public void SetSelectedGameObject(GameObject go) { selected = go; }
    }
}

namespace UnityEngine
{
    public struct UILineInfo { public int startCharIdx; public int height; public float topY, leading; }
}
