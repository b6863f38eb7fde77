// The host's commands: frames, held and tapped input actions, clicks on UI and OnGUI buttons, touches,
// scene loads and a printout of the game's state.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
    static void Print(string line) => EngineHost.Print(line);

    // runs one command line; false when the run should end
    public static bool Run(string line)
    {
        var p = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (p[0].ToLowerInvariant())
            {
                case "frames": Frames(int.Parse(p[1])); break;
                case "hold": Hold(p[1], p.Length > 2 ? Num(p[2]) : 1, p.Length > 3 ? Num(p[3]) : 0); break;
                case "release": Release(p[1]); break;
                case "tap": Tap(p[1]); break;
                case "click": Click(string.Join(" ", p.Skip(1))); break;
                case "touch": Touch(Num(p[1]), Num(p[2])); break;
                case "drag": Drag(Num(p[1])); break;
                case "load": SceneManager.LoadScene(p[1]); break;
                case "state": State(); break;
                case "quit": return false;
                default: Print($"unknown command: {p[0]} (frames N, hold ACTION [x [y]], release ACTION, tap ACTION, click LABEL, touch X Y, drag DX, load SCENE, state, quit)"); break;
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException)
        {
            Print($"bad command: {line.Trim()}");
        }
        return true;
    }

    static float Num(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    public static void Frames(int n)
    {
        for (int i = 0; i < n; i++)
        {
            EngineHost.Frame();
        }
    }

    // the player's input action by name (Horizontal, Rush, Fire, Jump, Reload, Melee, Pause, MousePos, TouchClick, …)
    public static InputAction Action(string name)
    {
        var input = GameCenter.instance ? GameCenter.instance.Player?.MyPlayerInput : null;
        if (input == null)
        {
            Print("no player here");
            return null;
        }
        var field = input.Daifu.GetType().GetFields().FirstOrDefault(f => f.FieldType == typeof(InputAction) && string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase));
        if (field == null)
        {
            Print($"unknown action: {name}");
            return null;
        }
        return (InputAction)field.GetValue(input.Daifu);
    }

    public static void Hold(string name, float x = 1, float y = 0)
    {
        var a = Action(name);
        if (a == null)
        {
            return;
        }
        if (a.name == "Horizontal")
        {
            EngineHost.Axes["Horizontal"] = x;
        }
        a.Press(new Vector2(x, y));
    }

    public static void Release(string name)
    {
        var a = Action(name);
        if (a == null)
        {
            return;
        }
        if (a.name == "Horizontal")
        {
            EngineHost.Axes["Horizontal"] = 0;
        }
        a.Release();
    }

    // pressed for one frame, then let go
    public static void Tap(string name)
    {
        Hold(name);
        Frames(1);
        Release(name);
    }

    // also presses the OnGUI button under the point (GUI rectangles count from the top-left corner, y down)
    public static void Touch(float x, float y)
    {
        EngineHost.PendingTouch = new Vector2(x, EngineHost.ScreenSize.y - y);
        Action("MousePos")?.Press(new Vector2(x, y));
        Tap("TouchClick");
        EngineHost.PendingTouch = null;
    }

    // the UI that takes the pointer (the menu's level list)
    static List<MonoBehaviour> Draggable() => EngineHost.FindAll<MonoBehaviour>().Where(h => h is IPointerDownHandler).ToList();

    // the pointer goes down on the list, moves its content by DX pixels for a frame, as a ScrollRect does, and comes up
    public static void Drag(float dx)
    {
        var list = Draggable();
        if (list.Count == 0)
        {
            Print("nothing to drag here");
            return;
        }
        var data = new PointerEventData();
        list.ForEach(h => ((IPointerDownHandler)h).OnPointerDown(data));
        foreach (var t in list.Select(h => (RectTransform)h.transform).Distinct())
        {
            t.anchoredPosition += Vector2.right * dx;
        }
        EngineHost.Frame();
        list.OfType<IPointerUpHandler>().ToList().ForEach(h => h.OnPointerUp(data));
    }

    // a UI button by its label (exact first, then the start of it), else an OnGUI button drawn in the next frame
    public static bool Click(string label)
    {
        if (ClickUI(label))
        {
            return true;
        }
        EngineHost.PendingClick = label;
        EngineHost.Frame();
        if (EngineHost.PendingClick == null)
        {
            return true;
        }
        EngineHost.PendingClick = null;
        if (ClickUI(label))
        {
            return true;
        }
        Print($"no button: {label}");
        return false;
    }

    static bool ClickUI(string label)
    {
        var buttons = EngineHost.FindAll<Button>().Where(b => b.enabled).ToList();
        string Label(Button b) => b.GetComponentInChildren<TMP_Text>()?.text ?? b.gameObject.name;
        var button = buttons.FirstOrDefault(b => Label(b) == label) ?? buttons.FirstOrDefault(b => Label(b).StartsWith(label));
        if (button == null)
        {
            return false;
        }
        Print($"click: {Label(button)}");
        button.onClick.Invoke();
        return true;
    }

    public static void State()
    {
        var gc = GameCenter.instance;
        Print($"scene {SceneManager.GetActiveScene().name}  time {Time.time:F2}  timeScale {Time.timeScale}");
        foreach (var t in Draggable().Select(h => (RectTransform)h.transform).Distinct())
        {
            Print($"list x={t.anchoredPosition.x:F1}");
        }
        if (!gc || !gc.Player)
        {
            return;
        }
        var d = gc.Player;
        var gun = d.HandGun;
        Print($"player x={d.transform.position.x:F2} y={d.transform.position.y:F2} health={d.myhealth.CurrentHealth}/{d.myhealth.GetMaxHealth} sun={d.AllSun} " +
              $"weapon={(d.WeaponID == 2 ? "RPG" : "霰弹枪")} ammo={gun.BulletCount - (int)Build.Get(gun, "nowbulletcount")}/{gun.BulletCount} reloading={gun.Reloading} ground={d.isground}");
        foreach (var z in EngineHost.SceneObjects.Select(o => o.GetComponent<Zombie>()).Where(z => z != null))
        {
            if (z.transform.parent == gc.recovery && !z.gameObject.activeSelf)
            {
                continue;
            }
            Print($"zombie {z.name} x={z.transform.position.x:F2} y={z.transform.position.y:F2} dead={z.isDie}{(z.gameObject.activeInHierarchy ? "" : " hidden")}");
        }
    }
}
