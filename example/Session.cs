// The engine's part for the scripts in src/: the main menu (scene 0), each scene built in code
// with its serialized fields filled as the scene would, and the event system that turns a typed
// line into a call on a manager or on an item of one of its holders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using Mirror;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Session
{
    const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    /// <summary>The editor's prefab fields and the script each prefab carries.</summary>
    static readonly Dictionary<string, Type> editorPrefabs = new Dictionary<string, Type>
    {
        ["boardItemPref"] = typeof(BoardItemScript),
        ["headerPrefab"] = typeof(HeaderButtonScript),
        ["questionPrefab"] = typeof(BoardButtonScript),
        ["lineupPrefab"] = typeof(LineUpItemScript),
    };
    /// <summary>The game's prefab fields and the script each prefab carries.</summary>
    static readonly Dictionary<string, Type> gamePrefabs = new Dictionary<string, Type>
    {
        ["boardItemPrefab"] = typeof(BoardItemScript),
        ["headerPrefab"] = typeof(HeaderButtonScript),
        ["questionPrefab"] = typeof(BoardButtonScript),
        ["playerLobbyItemPrefab"] = typeof(PlayerItemScript),
        ["playerItemPrefab"] = typeof(PlayerItemScript),
        ["playerHostItemPrefab"] = typeof(PlayerItemScript),
        ["lineupPrefab"] = typeof(TMP_Text),
    };
    /// <summary>The objects that are off when a scene starts.</summary>
    static readonly string[] editorHidden = { "boardPanel", "standardSettingsPanel", "questionEditPanel", "categorieNamePanel", "createUI" };
    static readonly string[] gameHidden = { "nameInputFeld", "loadingScreen", "hostPanel", "playerPanel", "hostQuestionPanel", "questionPanel", "decideCorrectness", "givePointsBtn" };
    /// <summary>Distinct colours for the scripts' Color fields.</summary>
    static readonly Color[] palette = { new Color(0.2f, 0.4f, 1f), new Color(0.5f, 0.5f, 0.5f), new Color(0.2f, 0.8f, 0.2f), new Color(0.3f, 0.3f, 0.3f), new Color(1f, 0.8f, 0f) };
    static readonly string[] grids = { "boardHolder", "hostBoardHolder", "playerBoardHolder" };

    readonly TextWriter output;
    readonly Dictionary<string, MonoBehaviour> screens = new Dictionary<string, MonoBehaviour>();
    Dictionary<string, Type> prefabs;
    string[] hidden;
    int colours;
    int players;
    string current;

    public Session(TextWriter output)
    {
        this.output = output;
        MainMenu();
    }

    /// <summary>The manager of the screen the lines are for; null in the main menu.</summary>
    public MonoBehaviour Manager => current == null ? null : screens[current];

    void MainMenu()
    {
        Directory.CreateDirectory(Application.persistentDataPath + "/Boards");
        output.WriteLine("main menu: editor, host, join, quit");
    }

    /// <summary>Carries out one line and ends the frame; false for quit.</summary>
    public bool Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        if (current != null) SceneManager.SetActiveScene(Manager.gameObject.scene);
        try
        {
            switch (words[0])
            {
                case "quit": return false;
                case "editor": Open("editor", typeof(CreateScript)); break;
                case "host": Open("host", typeof(SpielManager)); break;
                case "join": Open("p" + ++players, typeof(SpielManager)); break;
                case "as": current = screens.ContainsKey(words[1]) ? words[1] : throw new ArgumentException("no screen " + words[1]); break;
                case "menu": Manager.gameObject.scene.buildIndex = 0; break;
                case "click": Click(words); break;
                case "type": Type(line, words); break;
                case "show": Show(); break;
                case "wait": Engine.Wait(float.Parse(words[1])); break;
                default: output.WriteLine("unknown command: " + words[0]); break;
            }
        }
        catch (Exception e)
        {
            output.WriteLine("error: " + ((e as TargetInvocationException)?.InnerException ?? e).Message);
        }
        Engine.EndFrame();
        foreach (string screen in screens.Keys.ToList())
        {
            if (screens[screen].gameObject.scene.buildIndex != 0) continue;
            if (screens[screen] is NetworkBehaviour participant) NetworkServer.Leave(participant);
            screens.Remove(screen);
            output.WriteLine(screen + " is back in the main menu");
            if (current != screen) continue;
            current = null;
            MainMenu();
        }
        return true;
    }

    static Dictionary<string, Type> PrefabsOf(Type managerType)
    {
        return managerType == typeof(CreateScript) ? editorPrefabs : gamePrefabs;
    }

    void Open(string screen, Type managerType)
    {
        prefabs = PrefabsOf(managerType);
        hidden = managerType == typeof(CreateScript) ? editorHidden : gameHidden;
        colours = 0;
        SceneManager.SetActiveScene(new Scene());
        var manager = new GameObject("Manager") { tag = "Manager" };
        var script = (MonoBehaviour)manager.AddComponent(managerType);
        Fill(script, null);
        foreach (string grid in grids)
        {
            (Field(script, grid) as Transform)?.gameObject.AddComponent<GridLayoutGroup>();
        }
        if (script is CreateScript create)
        {
            manager.AddComponent<AudioSource>();
            ((TMP_Dropdown)Field(script, "typeDropdown")).onValueChanged.AddListener(create.ChangeQuestionType);
        }
        if (script is NetworkBehaviour participant)
        {
            participant.isServer = screen == "host";
            NetworkServer.Join(participant);
        }
        screens[screen] = script;
        current = screen;
        script.GetType().GetMethod("Start", Members).Invoke(script, null);
    }

    /// <summary>The fields a scene fills: public ones not hidden, and private ones marked SerializeField.</summary>
    static IEnumerable<FieldInfo> Serialized(Type type)
    {
        return type.GetFields(Members | BindingFlags.DeclaredOnly)
            .Where(f => f.IsPublic ? !f.IsDefined(typeof(HideInInspector)) : f.IsDefined(typeof(SerializeField)));
    }

    /// <summary>
    /// Fills each serialized field with an object of its type named after the field, as a child of
    /// parent; in the manager, as a child of the panel that its Header names ("Board Panel" is
    /// boardPanel, "Lobby" lobbyPanel, "HostUI" hostPanel).
    /// </summary>
    void Fill(Component script, Transform parent)
    {
        Transform group = parent;
        foreach (FieldInfo field in Serialized(script.GetType()))
        {
            if (parent == null && field.GetCustomAttribute<HeaderAttribute>() is HeaderAttribute header)
            {
                string name = header.header.Replace(" ", "");
                name = char.ToLower(name[0]) + (name.EndsWith("UI") ? name[1..^2] : name[1..]);
                group = ((Field(script, name) ?? Field(script, name + "Panel")) as GameObject)?.transform;
            }
            Type type = field.FieldType;
            if (type == typeof(Color))
            {
                field.SetValue(script, palette[colours++ % palette.Length]);
            }
            if (type.IsArray)
            {
                field.SetValue(script, Array.CreateInstance(type.GetElementType(), 0));
            }
            if (type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type)) continue;
            var gameObject = new GameObject(field.Name);
            gameObject.transform.SetParent(group);
            gameObject.SetActive(!hidden.Contains(field.Name));
            if (prefabs.TryGetValue(field.Name, out Type prefabScript))
            {
                var component = gameObject.AddComponent(prefabScript);
                if (prefabScript.Assembly == typeof(IManager).Assembly) Fill(component, gameObject.transform);
            }
            object value = type == typeof(GameObject) ? gameObject
                : gameObject.GetComponents<Component>().FirstOrDefault(type.IsInstanceOfType) ?? gameObject.AddComponent(type);
            field.SetValue(script, value);
        }
    }

    public static object Field(object target, string name)
    {
        return target.GetType().GetField(name, Members)?.GetValue(target);
    }

    /// <summary>An item of one of the manager's holders.</summary>
    GameObject Item(string holder, string index)
    {
        return ((Transform)Field(Manager, holder)).GetChild(int.Parse(index)).gameObject;
    }

    /// <summary>Whether the words go on with HOLDER INDEX and a name.</summary>
    bool IsItem(string[] words)
    {
        return words.Length >= 4 && Field(Manager, words[1]) is Transform && int.TryParse(words[2], out _);
    }

    /// <summary>click METHOD [ARG], or click HOLDER INDEX METHOD.</summary>
    void Click(string[] words)
    {
        if (IsItem(words))
        {
            MonoBehaviour script = Item(words[1], words[2]).GetComponents<MonoBehaviour>().First(c => c.GetType().GetMethod(words[3]) != null);
            script.GetType().GetMethod(words[3]).Invoke(script, null);
            return;
        }
        MethodInfo method = Manager.GetType().GetMethod(words[1]);
        if (method == null) throw new MissingMethodException("no button " + words[1]);
        object[] args = method.GetParameters().Select(p => Convert.ChangeType(words[2], p.ParameterType)).ToArray();
        method.Invoke(Manager, args);
    }

    /// <summary>type FIELD TEXT, or type HOLDER INDEX FIELD TEXT; a dropdown takes a number.</summary>
    void Type(string line, string[] words)
    {
        object target = Manager;
        int skip = 2;
        if (IsItem(words))
        {
            target = Item(words[1], words[2]).GetComponents<MonoBehaviour>().First(c => Field(c, words[3]) != null);
            skip = 4;
        }
        string[] parts = line.Trim().Split(' ', skip + 1, StringSplitOptions.RemoveEmptyEntries);
        string text = parts.Length > skip ? parts[skip] : "";
        switch (Field(target, words[skip - 1]))
        {
            case TMP_Dropdown dropdown: dropdown.value = int.Parse(text); break;
            case TMP_InputField input: input.text = text; break;
            default: throw new MissingFieldException("no input " + words[skip - 1]);
        }
    }

    /// <summary>Prints the screen: each element shown with its state, each holder's items, then what is off in a shown panel.</summary>
    void Show()
    {
        var off = new List<string>();
        output.WriteLine("[" + current + "]");
        foreach (FieldInfo field in Serialized(Manager.GetType()))
        {
            object value = field.GetValue(Manager);
            GameObject gameObject = value as GameObject ?? (value as Component)?.gameObject;
            if (gameObject == null || PrefabsOf(Manager.GetType()).ContainsKey(field.Name)) continue;
            if (!gameObject.activeInHierarchy)
            {
                if (gameObject.transform.parent?.gameObject.activeInHierarchy != false) off.Add(field.Name);
                continue;
            }
            output.WriteLine(field.Name + Describe(value, false));
            if (value is not Transform holder) continue;
            for (int i = 0; i < holder.childCount; i++)
            {
                output.WriteLine("  [" + i + "]" + Describe(holder.GetChild(i).gameObject));
            }
        }
        if (Manager.GetComponent<AudioSource>() is AudioSource audio) output.WriteLine("audio" + Describe(audio, false));
        output.WriteLine("off: " + string.Join(", ", off));
    }

    /// <summary>A colour under the name of the manager's Color field that holds it, if one does.</summary>
    string Colour(Color colour)
    {
        FieldInfo field = Manager.GetType().GetFields(Members).FirstOrDefault(f => f.FieldType == typeof(Color) && colour.Equals(f.GetValue(Manager)));
        return field?.Name ?? (colour.Equals(Color.white) ? "white" : colour.Equals(Color.black) ? "black" : colour.Equals(Color.red) ? "red" : colour.ToString());
    }

    /// <summary>An item: its own texts, inputs and colours, then those of its active children.</summary>
    string Describe(GameObject item)
    {
        string text = string.Concat(item.GetComponents<Component>().Select(c => Describe(c, true)));
        for (int i = 0; i < item.transform.childCount; i++)
        {
            GameObject child = item.transform.GetChild(i).gameObject;
            if (child.activeSelf) text += " " + child.name + Describe(child);
        }
        return text;
    }

    string Describe(object element, bool colour)
    {
        switch (element)
        {
            case TMP_Text text: return " \"" + text.text + "\"" + (colour && !text.color.Equals(Color.white) ? " " + Colour(text.color) : "");
            case TMP_InputField input: return " [" + input.text + "]";
            case TMP_Dropdown dropdown: return " value " + dropdown.value;
            case RawImage image: return " " + image.GetComponent<RectTransform>().sizeDelta.x + " x " + image.GetComponent<RectTransform>().sizeDelta.y;
            case Image image: return " " + Colour(image.color);
            case AudioSource audio:
                AudioClip[] playing = audio.Playing();
                return playing.Length == 0 ? " silent" : " plays " + string.Join(", ", playing.Select(c => c.name + " (" + c.length.ToString("0.##") + " s)"));
            default: return "";
        }
    }
}
