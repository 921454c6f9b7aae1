// Stands in for the engine's part of a start: builds the launcher scene's objects (the framework
// components and the game's GameEntry), runs frames at a fixed step and turns typed commands into
// touches and clicks. Tests drive the game through it the same way.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using HedgehogTeam.EasyTouch;
using UnityEngine;
using UnityEngine.UI;
using UnityGameFramework.Runtime;

public class Launcher
{
    // Frames run at the engine's fixed step, the step the game's time service counts per frame.
    public const float FrameStep = 0.02f;

    public static readonly string[] UIGroups = { "ui", "loading", "resourceBar", "pop", "msg" };

    public GameObject Root { get; private set; }

    public Launcher(string saveFolder)
    {
        EngineLoop.Reset();
        Application.persistentDataPath = System.IO.Path.GetFullPath(saveFolder);
        System.IO.Directory.CreateDirectory(Application.persistentDataPath);
        // The atlas files hold the game's sprite packs, and the UI groups use the game's helper, as set in
        // the launcher scene.
        ResourceComponent.PlaceholderTypes[".png"] = typeof(Game.GameFramework.Extensions.Resource.SpriteSheetPack);
        Root = new GameObject("GameFramework");
        Add<BaseComponent>("Base");
        Add<EventComponent>("Event");
        Add<ResourceComponent>("Resource");
        Add<DataTableComponent>("DataTable");
        Add<SoundComponent>("Sound");
        Add<LocalizationComponent>("Localization");
        var ui = Add<UIComponent>("UI");
        ui.UIGroupNames = UIGroups;
        ui.UIGroupHelperTypeName = "Game.GameFramework.Extensions.UI.UGuiGroupHelper";
        Add<BralaVik.LocalizeComponent>("Localize");
        Add<BralaVik.SdkComponent>("Sdk");
        var procedure = Add<ProcedureComponent>("Procedure");
        procedure.availableProcedureTypeNames = new[] { "BralaVik.ProcedureLaunch", "BralaVik.ProcedurePreload", "BralaVik.ProcedureMain" };
        procedure.entranceProcedureTypeName = "BralaVik.ProcedureLaunch";
        Root.AddComponent<BralaVik.GameEntry>();
    }

    private T Add<T>(string name) where T : Component
    {
        var child = new GameObject(name);
        child.transform.SetParent(Root.transform);
        return child.AddComponent<T>();
    }

    public void Frame()
    {
        EngineLoop.Step(FrameStep);
    }

    public void Wait(float seconds)
    {
        for (float t = 0; t < seconds; t += FrameStep)
        {
            Frame();
        }
    }

    /// <summary>
    /// Presses the shown button of that name: the Nth in screen order (1 is the first), or with no
    /// N the newest. False when there is none.
    /// </summary>
    public bool Click(string name, int n = 0)
    {
        var buttons = Shown<Button>().Where(b => b.gameObject.name == name && b.interactable).ToArray();
        var button = n > 0 ? buttons.ElementAtOrDefault(n - 1) : buttons.LastOrDefault();
        if (button == null)
        {
            return false;
        }
        button.onClick.Invoke();
        Frame();
        return true;
    }

    /// <summary>Picks option N (from 0) of the shown drop-down of that name.</summary>
    public bool Choose(string name, int option)
    {
        var dropdown = Shown<Dropdown>().LastOrDefault(d => d.gameObject.name == name);
        if (dropdown == null)
        {
            return false;
        }
        dropdown.value = option;
        Frame();
        return true;
    }

    public void Touch(string phase, float x, float y)
    {
        EasyTouch.Feed(phase, new Vector2(x, y));
        Frame();
    }

    public void Swipe(float x1, float y1, float x2, float y2)
    {
        Touch("down", x1, y1);
        const int steps = 10;
        for (int i = 1; i <= steps; i++)
        {
            Touch("move", x1 + (x2 - x1) * i / steps, y1 + (y2 - y1) * i / steps);
        }
        Touch("up", x2, y2);
    }

    public static T[] Shown<T>() where T : Component
    {
        return EngineLoop.AllRootObjects.SelectMany(r => r.GetComponentsInChildren<T>(false)).Where(c => c.gameObject.activeInHierarchy).ToArray();
    }

    /// <summary>The open forms with their texts and, in battle, the state, the area left, darts, obstacles and item drops.</summary>
    public string Show()
    {
        var sb = new StringBuilder();
        foreach (var form in Shown<UIForm>())
        {
            sb.Append("[").Append(System.IO.Path.GetFileNameWithoutExtension(form.UIFormAssetName)).Append("]");
            foreach (var text in form.GetComponentsInChildren<Text>(false).Where(t => !string.IsNullOrEmpty(t.text)))
            {
                sb.Append(" ").Append(text.gameObject.name).Append("=\"").Append(text.text).Append("\"");
            }
            var buttons = form.GetComponentsInChildren<Button>(false).Select(b => b.gameObject.name).Distinct().ToArray();
            if (buttons.Length > 0)
            {
                sb.Append(" buttons: ").Append(string.Join(" ", buttons));
            }
            sb.AppendLine();
        }
        var controller = Shown<GameController>().FirstOrDefault();
        if (controller != null)
        {
            var contexts = Contexts.sharedInstance;
            var stats = BralaVik.Logic.Statistics.instance;
            sb.Append("battle: ").Append(contexts.gameInfo.hasStateInfo ? contexts.gameInfo.stateInfo.State.ToString() : "?");
            if (stats.LevelTotalPolyArea > 0)
            {
                sb.Append(" area left ").Append((100f * stats.LevelRemainPolyArea / stats.LevelTotalPolyArea).ToString("0.0", CultureInfo.InvariantCulture)).Append("%");
            }
            sb.AppendLine();
            foreach (var dart in contexts.game.GetEntities(GameMatcher.DartInfo))
            {
                sb.Append("  dart ").Append(dart.hasPosition ? dart.position.Position.ToString() : "").AppendLine();
            }
            foreach (var obstacle in contexts.game.GetEntities(GameMatcher.AllOf(GameMatcher.ShapeInfo).NoneOf(GameMatcher.MainInfo)))
            {
                sb.Append("  obstacle ").Append(obstacle.hasPosition ? obstacle.position.Position.ToString() : "").AppendLine();
            }
            foreach (var drop in Shown<BonusView>())
            {
                var entity = (GameEntity)drop.gameObject.GetEntityLink().entity;
                sb.Append("  drop ").Append(entity.itemBonus.TableID).Append(" ").Append(((Vector2)drop.transform.position).ToString()).AppendLine();
            }
        }
        return sb.ToString().TrimEnd();
    }

    /// <summary>Runs one typed command and returns what the screen holds afterwards.</summary>
    public string Run(string command)
    {
        var words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        Func<int, float> num = i => float.Parse(words[i], CultureInfo.InvariantCulture);
        string note = "";
        switch (words[0])
        {
            case "wait":
                Wait(num(1));
                break;
            case "click":
                if (!Click(words[1], words.Length > 2 ? (int)num(2) : 0))
                {
                    note = "no button " + words[1] + " on screen\n";
                }
                break;
            case "choose":
                if (!Choose(words[1], (int)num(2)))
                {
                    note = "no drop-down " + words[1] + " on screen\n";
                }
                break;
            case "touch":
                Touch(words[1], num(2), num(3));
                break;
            case "swipe":
                Swipe(num(1), num(2), num(3), num(4));
                break;
            case "tap":
                Touch("down", num(1), num(2));
                Touch("up", num(1), num(2));
                break;
            case "show":
                break;
            default:
                note = "unknown command " + words[0] + "\n";
                break;
        }
        return note + Show();
    }
}
