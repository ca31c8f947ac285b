// Test helpers: a fresh game as the program starts it (example/'s Setup), and input as a player gives it.
using System;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
    /// <summary>Starts the game as a new process would: the game's statics at their first values, the menu scene up.</summary>
    public static string Fresh(string dir = null)
    {
        foreach (Type t in typeof(G).Assembly.GetTypes())
        {
            if (t.ContainsGenericParameters) continue;
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
            if (t.TypeInitializer == null) continue;
            // Runs the static initializers again (reflection's Invoke of a type initializer does not).
            DynamicMethod init = new DynamicMethod("init", null, Type.EmptyTypes, t, true);
            ILGenerator il = init.GetILGenerator();
            il.Emit(OpCodes.Call, t.TypeInitializer);
            il.Emit(OpCodes.Ret);
            init.Invoke(null, null);
        }
        dir = dir ?? Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Example.Setup.Run(dir);
        Engine.Step(2);
        return dir;
    }

    public static GameObject Find(string name)
    {
        GameObject g = GameObject.Find(name);
        Assert.True(g != null, name + " is not in the scene");
        return g;
    }

    public static void Click(string name) { Press(Find(name)); }

    public static void Press(GameObject button)
    {
        Button b = button.GetComponent<Button>();
        Engine.Queue(() => b.onClick.Invoke());
        Engine.Step(1);
    }

    /// <summary>A mouse click at a world point's place on the screen.</summary>
    public static void Tap(Vector3 world)
    {
        Engine.MousePosition = G.cam.WorldToScreenPoint(world);
        Engine.SetMouseButton(0, true);
        Engine.Step(1);
        Engine.SetMouseButton(0, false);
        Engine.Step(1);
    }

    public static void Hold(KeyCode key, int frames)
    {
        Engine.SetKey(key, true);
        Engine.Step(frames);
        Engine.SetKey(key, false);
        Engine.Step(1);
    }

    /// <summary>A new game under that name, run until the level's loading bar is done.</summary>
    public static void NewGame(string name)
    {
        Click("New_Game");
        Find("Name_Input").GetComponent<InputField>().text = name;
        Engine.Step(1);
        Click("Done");
        Engine.Step(70);
    }
}
