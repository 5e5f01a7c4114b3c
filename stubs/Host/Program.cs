// Stand-in for the mod loader and the game: loads the plug-ins beside it as BepInEx does, builds one level, then plays
// the game's part for the commands read from standard input, one a line (README.md lists them). Each command but
// `look` is followed by one frame of 1/60 s, in which its key, click or typed text holds.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using BepInEx;
using Photon.Pun;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

static class Program
{
    static void Main()
    {
        // Each public BaseUnityPlugin subclass with a BepInPlugin attribute, from every DLL beside
        // the host in file-name order, gets its own GameObject here; BepInEx instead reads its
        // plugins folder, orders plug-ins by their declared dependencies and adds them all to one
        // shared manager object.
        foreach (var file in Directory.GetFiles(AppContext.BaseDirectory, "*.dll").Order())
            foreach (var type in Types(file).Where(t => t.IsPublic && t.IsSubclassOf(typeof(BaseUnityPlugin)) && t.GetCustomAttribute<BepInPlugin>() != null))
                new GameObject(type.FullName).AddComponent(type);
        BuildLevel();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            try
            {
                if (Command(words, line.Trim()[words[0].Length..].Trim())) Engine.Frame();
            }
            catch (Exception e)
            {
                Console.WriteLine($"{words[0]}: {e.Message}");
            }
            Engine.key = null;
        }
    }

    static Type[] Types(string file)
    {
        try { return Assembly.LoadFrom(file).GetTypes(); }
        catch (Exception) { return []; }
    }

    static void BuildLevel()
    {
        new GameObject("Main Camera", typeof(Camera)).transform.position = new(0, 1.6f, 0);
        new GameObject("Game Manager", typeof(GameManager), typeof(AssetManager), typeof(ShopManager), typeof(EnemyDirector));
        new GameObject("UI", typeof(RectTransform), typeof(WorldSpaceUIParent), typeof(ItemInfoExtraUI), typeof(BigMessageUI));
        new GameObject("Level Generator", typeof(LevelGenerator));
        new GameObject("Cart", typeof(PhysGrabCart));
        var player = new GameObject("Player");
        var camera = new GameObject("Local Camera");
        camera.transform.SetParent(player.transform);
        var avatar = Player(player, "Player");
        var controller = player.AddComponent<PlayerController>();
        controller.cameraGameObjectLocal = camera;
        controller.playerAvatarScript = avatar;
    }

    static PlayerAvatar Player(GameObject gameObject, string name)
    {
        var avatar = gameObject.AddComponent<PlayerAvatar>();
        Field(avatar, "playerName").SetValue(avatar, name);
        avatar.playerHealth = gameObject.AddComponent<PlayerHealth>();
        return avatar;
    }

    /// <summary>An enemy (EnemyParent, Enemy, EnemyHealth, and a collider of the height if given) that wakes only when
    /// it is active.</summary>
    static GameObject Enemy(string name, int health, bool active, Vector3 position = default, float? height = null)
    {
        var enemy = new GameObject(name);
        enemy.SetActive(false);
        enemy.transform.position = position;
        enemy.AddComponent<EnemyParent>().enemyName = name;
        enemy.AddComponent<Enemy>();
        enemy.AddComponent<EnemyHealth>().health = health;
        if (height is float h) enemy.AddComponent<Collider>().size = new(0, h, 0);
        enemy.SetActive(active);
        return enemy;
    }

    static bool Command(string[] words, string rest)
    {
        float Number(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
        switch (words[0])
        {
            case "look": Look(); return false;
            case "wait":
                for (int i = (int)MathF.Round(Number(1) * 60); i > 0; i--) Engine.Frame();
                return false;
            case "enemy":
                Enemy(words[1], int.Parse(words[2]), true, new(Number(3), Number(4), Number(5)), words.Length > 6 ? Number(6) : null);
                break;
            case "hurt": Object.FindObjectsOfType<EnemyHealth>()[int.Parse(words[1])].Hurt(int.Parse(words[2]), Vector3.zero); break;
            case "setup":
                var prefab = Enemy(words[1], int.Parse(words[2]), false);
                EnemyDirector.instance.enemiesDifficulty3.Add(new EnemySetup { spawnObjects = { prefab } });
                PhotonNetwork.prefabs["Enemies/" + words[1]] = prefab;
                break;
            case "point":
                var point = new GameObject("Level Point").AddComponent<LevelPoint>();
                point.transform.position = new(Number(1), Number(2), Number(3));
                LevelGenerator.Instance.LevelPathPoints.Add(point);
                break;
            case "multiplayer":
                GameManager.instance.gameMode = 1;
                PhotonNetwork.IsMasterClient = words[1] == "host";
                break;
            case "key": Engine.key = words[1]; break;
            case "click":
                var counted = words.Length > 2 && int.TryParse(words[^1], out GUI.clickedIndex);
                GUI.clicked = counted ? rest[..rest.LastIndexOf(' ')].Trim() : rest;
                if (!counted) GUI.clickedIndex = 1;
                break;
            case "type": GUI.typed = rest; break;
            case "dead":
                var head = new GameObject("Death Head").AddComponent<PlayerDeathHead>();
                head.playerAvatar = Player(new GameObject(words[1]), words[1]);
                head.playerAvatar.dead = true;
                break;
            case "grab":
                PlayerController.instance.physGrabActive = true;
                PlayerController.instance.physGrabObject = Object.FindObjectsOfType<PlayerDeathHead>()
                    .First(h => (string)Field(h.playerAvatar, "playerName").GetValue(h.playerAvatar) == words[1]).gameObject;
                break;
            case "release":
                PlayerController.instance.physGrabActive = false;
                PlayerController.instance.physGrabObject = null;
                break;
            case "shop": SemiFunc.shop = words[1] == "on"; break;
            case "message": BigMessageUI.instance.BigMessage(rest, 2); break;
            case "extract": new GameObject("Extraction Point", typeof(ExtractionPoint)); break;
            default: Console.WriteLine("unknown command: " + words[0]); return false;
        }
        return true;
    }

    static FieldInfo Field(object target, string name) => target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);

    /// <summary>Prints the screen as text: the stand-in for a renderer.</summary>
    static void Look()
    {
        Console.WriteLine($"== screen at {Time.time:F2} s ==");
        foreach (var line in GUI.drawn) Console.WriteLine("gui " + line);
        foreach (var child in Object.FindObjectsOfType<WorldSpaceUIChild>())
            if (child.GetComponent<TextMeshProUGUI>() is { alpha: > 0 } text)
                Console.WriteLine($"text \"{text.text}\" at {child.worldPosition} {text.color} alpha {text.alpha:F2}");
        foreach (var canvas in Object.FindObjectsOfType<Canvas>().Where(c => c.renderMode == RenderMode.WorldSpace))
            Console.WriteLine($"bar at {canvas.transform.position} facing {canvas.transform.eulerAngles}: " + string.Join(" | ",
                Object.FindObjectsOfType<Graphic>().Where(g => g.transform.parent == canvas.transform).Select(g => g switch
                {
                    Image { type: Image.Type.Filled } image => $"{g.name} fill {image.fillAmount:F3} {g.color}",
                    TextMeshProUGUI text => $"{g.name} \"{text.text}\" {g.color}",
                    _ => $"{g.name} {g.color}",
                })));
        if (ItemInfoExtraUI.instance.frame == Engine.frameCount)
            Console.WriteLine($"item info \"{ItemInfoExtraUI.instance.text}\" {ItemInfoExtraUI.instance.color}");
        if (Time.time < SemiFunc.focusUntil) Console.WriteLine($"focus text \"{SemiFunc.focusText}\"");
        if (BigMessageUI.instance.message != null) Console.WriteLine($"big message \"{BigMessageUI.instance.message}\"");
        foreach (var health in Object.FindObjectsOfType<EnemyHealth>())
            Console.WriteLine($"enemy {health.enemy.EnemyParent.enemyName} {health.healthCurrent}/{health.health} at {health.transform.position}");
        foreach (var avatar in Object.FindObjectsOfType<PlayerAvatar>())
            Console.WriteLine($"player {Field(avatar, "playerName").GetValue(avatar)} {Field(avatar.playerHealth, "health").GetValue(avatar.playerHealth)} HP {(avatar.dead ? "dead" : "alive")}");
    }
}
