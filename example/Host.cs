// The host's part: builds in code what the engine's scene and prefab files would hold, then runs frames with commands from stdin.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace EvviTro.Example
{
    public static class Host
    {
        public const string Usage = "usage: keys [KEY...] | pad N X Y [south] | run N | click NAME | show";

        public static GameObject enemy, burstEnemy, bigEnemy;
        private static GameObject distraction, scorePopup, deathEffect, controller;
        private static readonly List<Gamepad> pads = new List<Gamepad>();

        // Per scene: button, the object whose method it calls, the method, the CanvasGroup it sits in.
        private static readonly (string button, string target, string method, string group)[][] buttons =
        {
            new (string, string, string, string)[]
            {
                ("Start", "Main Menu", "StartGame", null), ("Credits", "Main Menu", "ShowCredits", null),
                ("Controls", "Main Menu", "ShowControls", null), ("Quit", "Main Menu", "QuitGame", null),
                ("Back", "Main Menu", "GoBack", "Credits"), ("Back", "Main Menu", "GoBack", "Controls"),
            },
            new (string, string, string, string)[]
            {
                ("Retry", "Game Over", "ReloadScene", "Game Over"), ("Menu", "Game Over", "LoadMenu", "Game Over"),
            },
        };

        public static void Main()
        {
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            Setup();
            Engine.Boot();
            // The first picture is drawn after the first frame.
            Engine.Frame();
            Show();
            string line;
            while (!Engine.Quit && (line = Console.ReadLine()) != null)
            {
                if (!Command(line.Split(' ', StringSplitOptions.RemoveEmptyEntries)))
                {
                    Console.WriteLine(Usage);
                }
            }
        }

        /// <summary>
        /// Registers the scenes and, once a process, makes the prefabs (before any scene is loaded).
        /// </summary>
        public static void Setup()
        {
            Engine.Scenes = new Action[] { Menu, Level };
            if (enemy != null)
            {
                return;
            }
            GameObject manager = Make("Manager");
            Add<Manager>(manager, "spawnRate", AnimationCurve.Linear(0, 3, 120, 1), "enemyLimit", AnimationCurve.Linear(0, 6, 120, 20));
            manager.AddComponent<Screenshots>();
            Engine.Resources["Manager"] = manager;

            scorePopup = Make("Score Popup");
            Add<ScorePopup>(scorePopup, "timeOnScreen", 1f);
            Text("Popup Text").transform.SetParent(scorePopup.transform);
            deathEffect = Effect("Death Effect");
            enemy = EnemyPrefab("Enemy", 1, 0.4f, 0.5f);
            burstEnemy = EnemyPrefab("Burst Enemy", 2, 0.4f, 1f);
            bigEnemy = EnemyPrefab("Big Enemy", 5, 0.8f, 0.3f);

            distraction = Make("Distraction");
            Add<CircleCollider2D>(distraction, "radius", 2f);
            Add<Distraction>(distraction, "animRenderer", distraction.AddComponent<SpriteRenderer>(), "frameRate", 0.1f,
                "animation", new[] { new Sprite("distraction 0"), new Sprite("distraction 1"), new Sprite("distraction 2") },
                "attractEffect", Effect("Attract Effect"));

            controller = Make("Controller");
            controller.AddComponent<PlayerInput>();
            controller.AddComponent<ControllerInput>();
        }

        private static void Menu()
        {
            Add<MainMenu>(Make("Main Menu"), "creditsScreen", Make("Credits").AddComponent<CanvasGroup>(),
                "controlsScreen", Make("Controls").AddComponent<CanvasGroup>());
            Add<HighscoreUI>(Make("Highscore UI"), "highScoreCount", Text("Highscore"));
        }

        private static void Level()
        {
            GameObject one = Player("Player 1", -5f, Key.W, Key.S, Key.A, Key.D, Key.Space);
            GameObject two = Player("Player 2", 5f, Key.UpArrow, Key.DownArrow, Key.LeftArrow, Key.RightArrow, Key.Enter);
            Set(one.GetComponent<PlayerMovement>(), "otherPlayerCollider", two.GetComponent<Collider2D>());
            Set(two.GetComponent<PlayerMovement>(), "otherPlayerCollider", one.GetComponent<Collider2D>());

            GameObject zone = Make("Capture Zone", 0, 0, "CaptureZone");
            Add<CircleCollider2D>(zone, "radius", 1.5f);
            Add<SpriteRenderer>(zone, "sprite", new Sprite("capture zone"));
            zone.AddComponent<CaptureZone>();

            GameObject body = Body("Amalgamation", "Amalgamation", 0.8f);
            Add<AmalgamationMovement>(body, "acceleration", 2f, "deceleration", 2f, "scorePopup", scorePopup, "deathEffect", deathEffect);

            // Spawns within 1.5 of (0, 4), so at least 2.5 from the zone's centre: clear of its reach.
            Add<EnemySpawner>(Make("Enemy Spawner", 0, 4), "enemy", enemy, "burstEnemy", burstEnemy, "bigEnemy", bigEnemy, "spawnRadius", 1.5f);

            GameObject camera = Make("Main Camera");
            camera.transform.position = new Vector3(0, 0, -10);
            camera.AddComponent<Camera>();
            Add<FollowCamera>(camera, "boundary", new Vector2(20, 12), "targets", new[] { one.transform, two.transform });

            Add<MusicPlayer>(Make("Music"), "normalMusic", Music("Normal Music", 1f, true), "amalgamationMusic", Music("Amalgamation Music", 0f, true),
                "normalStinger", Music("Normal Stinger", 1f, false), "amalgamationStinger", Music("Amalgamation Stinger", 1f, false));

            Add<ScoreUI>(Make("Score UI"), "scoreCount", Text("Score"));
            Add<HighscoreUI>(Make("Highscore UI"), "highScoreCount", Text("Highscore"));
            foreach (GameObject player in new[] { one, two })
            {
                GameObject bar = Make("Charging Bar " + player.name.Last());
                Add<ChargingBar>(bar, "playerMovement", player.GetComponent<PlayerMovement>(), "chargingBar", bar.AddComponent<Image>());
            }

            GameObject over = Make("Game Over");
            over.AddComponent<CanvasGroup>();
            Add<GameOver>(over, "scoreText", Text("Final Score"));

            GameObject assigner = Make("Input Assigner");
            assigner.AddComponent<PlayerInputManager>();
            Add<InputAssigner>(assigner, "controllerPrefab", controller);
        }

        private static GameObject Player(string name, float x, params Key[] keys)
        {
            GameObject player = Body(name, "Player", 0.5f);
            player.transform.position = new Vector3(x, 0, 0);
            Add<InputHandler>(player, "move", InputActionReference.Create(new InputAction(keys[0], keys[1], keys[2], keys[3])),
                "distract", InputActionReference.Create(new InputAction(keys[4])));
            Add<PlayerMovement>(player, "acceleration", 2f, "deceleration", 4f, "distraction", distraction);
            return player;
        }

        // What a player and the merged body share.
        private static GameObject Body(string name, string tag, float radius)
        {
            GameObject body = Make(name, 0, 0, tag);
            Add<CircleCollider2D>(body, "radius", radius);
            body.AddComponent<Rigidbody2D>();
            body.AddComponent<SpriteRenderer>();
            Add<SpriteAnimator>(body, "sprites", Frames(name));
            body.AddComponent<AudioSource>();
            return body;
        }

        private static GameObject EnemyPrefab(string name, int score, float radius, float speed)
        {
            GameObject prefab = Make(name, 0, 0, "Enemy");
            Add<CircleCollider2D>(prefab, "radius", radius);
            prefab.AddComponent<SpriteRenderer>();
            Add<SpriteAnimator>(prefab, "sprites", Frames(name));
            Add<NavMeshAgent>(prefab, "speed", speed);
            Add<Enemy>(prefab, "score", score, "agentMovement", prefab.AddComponent<AgentMovement>(), "scorePopup", scorePopup);
            return prefab;
        }

        private static GameObject Effect(string name)
        {
            GameObject effect = Make(name);
            Add<SpriteRenderer>(effect, "sprite", new Sprite(name.ToLower()));
            Add<SelfDestructTimer>(effect, "time", 1f);
            return effect;
        }

        // Two blank frames for every state.
        private static AnimationSprites Frames(string name)
        {
            AnimationSprites frames = ScriptableObject.CreateInstance<AnimationSprites>();
            foreach (FieldInfo field in typeof(AnimationSprites).GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(f => f.FieldType == typeof(Sprite[])))
            {
                field.SetValue(frames, new[] { new Sprite($"{name} {field.Name} 0"), new Sprite($"{name} {field.Name} 1") });
            }
            return frames;
        }

        private static AudioSource Music(string name, float volume, bool playOnAwake)
        {
            return Add<AudioSource>(Make(name), "clip", new AudioClip(name), "volume", volume, "playOnAwake", playOnAwake);
        }

        private static TextMeshProUGUI Text(string name) => Make(name).AddComponent<TextMeshProUGUI>();

        private static GameObject Make(string name, float x = 0, float y = 0, string tag = "Untagged")
        {
            var go = new GameObject(name) { tag = tag };
            go.transform.position = new Vector3(x, y, 0);
            return go;
        }

        private static T Add<T>(GameObject go, params object[] fields) where T : Component => Set(go.AddComponent<T>(), fields);

        /// <summary>
        /// Sets serialized fields by name, private or not, the way the editor would.
        /// </summary>
        private static T Set<T>(T target, params object[] fields)
        {
            for (int i = 0; i < fields.Length; i += 2)
            {
                FieldInfo field = null;
                for (Type t = target.GetType(); field == null; t = t.BaseType)
                {
                    field = t.GetField((string)fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                }
                field.SetValue(target, fields[i + 1]);
            }
            return target;
        }

        public static GameObject Find(string name) => Engine.Objects.FirstOrDefault(o => o.name == name);

        /// <summary>
        /// One command; false when it is unknown or its words are off.
        /// </summary>
        public static bool Command(params string[] words)
        {
            switch (words.FirstOrDefault())
            {
                case "keys":
                    var keys = new Key[words.Length - 1];
                    for (int i = 0; i < keys.Length; i++)
                    {
                        if (!Enum.TryParse(words[i + 1], true, out keys[i]) || !Enum.IsDefined(keys[i]))
                        {
                            return false;
                        }
                    }
                    Keyboard.current.Hold(keys);
                    return true;
                case "pad" when words.Length >= 4 && int.TryParse(words[1], out int n) && n > 0
                    && float.TryParse(words[2], out float x) && float.TryParse(words[3], out float y):
                    while (pads.Count < n)
                    {
                        pads.Add(new Gamepad());
                    }
                    pads[n - 1].Input(new Vector2(x, y), words.Length > 4 && words[4] == "south");
                    return true;
                case "run" when words.Length == 2 && int.TryParse(words[1], out int frames):
                    for (int i = 0; i < frames && !Engine.Quit; i++)
                    {
                        Engine.Frame();
                    }
                    return true;
                case "click" when words.Length == 2:
                    return Click(words[1]);
                case "show":
                    Show();
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// A button sitting in a group that is not interactable does not respond. False for a name
        /// that this scene has no button for.
        /// </summary>
        public static bool Click(string name)
        {
            var matches = buttons[SceneManager.GetActiveScene().buildIndex].Where(b => b.button == name).ToList();
            foreach (var button in matches)
            {
                if (button.group == null || Find(button.group).GetComponent<CanvasGroup>().interactable)
                {
                    Find(button.target).SendMessage(button.method);
                    break;
                }
            }
            return matches.Count > 0;
        }

        public static void Show()
        {
            Console.WriteLine($"scene {SceneManager.GetActiveScene().buildIndex}, screen {Screen.width}x{Screen.height}");
            foreach (GameObject go in Engine.Objects)
            {
                SpriteRenderer sprite = go.GetComponent<SpriteRenderer>();
                if (sprite && sprite.enabled && sprite.sprite)
                {
                    Console.WriteLine($"sprite {go.name} {(Vector2)go.transform.position} {sprite.sprite.name}");
                }
                if (go.GetComponent<TMP_Text>() is TMP_Text text)
                {
                    Console.WriteLine($"text {go.name}: {text.text}");
                }
                if (go.GetComponent<CanvasGroup>() is CanvasGroup group)
                {
                    Console.WriteLine($"group {go.name}: alpha {group.alpha:0.00}");
                }
                if (go.GetComponent<Image>() is Image image)
                {
                    Console.WriteLine($"fill {go.name}: {image.fillAmount:0.00}");
                }
                if (go.GetComponent<Camera>() is Camera camera)
                {
                    Console.WriteLine($"camera {(Vector2)go.transform.position} size {camera.orthographicSize:0.00}");
                }
                if (go.GetComponent<AudioSource>() is AudioSource audio && audio.isPlaying)
                {
                    Console.WriteLine($"audio {go.name}: volume {audio.volume:0.00}");
                }
            }
        }
    }
}
