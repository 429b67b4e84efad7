/*
 * Drives the game's behaviours from text commands the way the Unity editor would. It builds each
 * scene's objects by hand, fills their serialized fields through reflection, and runs frames that
 * call Start and then Update. Command parses one line and acts on the mouse, a planet or the frame
 * clock, then calls Build, which rebuilds only when the active build index has changed. Frame
 * advances Time, updates the active objects and clears the one-frame mouse input. The planets, the
 * started set and the pressed and hovered planets belong to the built scene and are reset whenever
 * a new one is built.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Does the Unity editor's part: builds the scenes' objects, runs the frames and hands on the mouse
/// and the buttons, one command at a time.
/// </summary>
public static class Editor
{
    /// <summary>
    /// The order fixes each planet's position and starting climate in BuildPlayScene, and the names
    /// of its sprites and gc fields.
    /// </summary>
    public static readonly string[] PlanetNames = { "Ice", "Fire", "Life", "Machine" };
    /// <summary>
    /// Each name is a GameObject field on a planet that Set fills and Show reads back through its
    /// activeSelf.
    /// </summary>
    private static readonly string[] IconNames = { "ColdUI", "HotUI", "Technology", "Life", "Plague", "War", "Banner" };
    public static readonly Dictionary<string, PlanetClass> planets = new Dictionary<string, PlanetClass>();
    /// <summary>
    /// Objects already sent Start; HashSet.Add returns false for a repeat, so Start goes to an
    /// object once per built scene.
    /// </summary>
    private static readonly HashSet<GameObject> started = new HashSet<GameObject>();
    /// <summary>
    /// Build index of the scene last built; -1 means none, so the next Build always builds.
    /// </summary>
    private static int builtScene;
    /// <summary>
    /// The planet that got OnMouseDown and is owed OnMouseUp on release; under is the one still
    /// owed an OnMouseExit.
    /// </summary>
    private static PlanetClass pressed;
    private static PlanetClass under;

    /// <summary>True once the win scene has loaded.</summary>
    public static bool ended;

    /// <summary>Loads the menu scene (build index 0) with the clock and the mouse at rest.</summary>
    public static void Start()
    {
        // Resetting the clock and input makes every run start alike; builtScene = -1 forces the
        // menu to be built even if index 0 was built last.
        Time.time = 0;
        Input.mousePosition = new Vector3(0, 0, 0);
        builtScene = -1;
        ended = false;
        SceneManager.LoadScene(0);
        Build();
    }

    /// <summary>
    /// Find skips inactive objects, so this throws outside the play scene; the instructions case
    /// checks first.
    /// </summary>
    public static GameController Controller => GameObject.Find("GameController").GetComponent<GameController>();

    /// <summary>
    /// Prefabs were taken out of the scene, so only instantiated rocks appear here, in creation
    /// order.
    /// </summary>
    public static IEnumerable<AsteroidClass> Rocks =>
        GameObject.scene.Select(o => o.GetComponent<AsteroidClass>()).Where(rock => rock != null);

    public static void Command(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        PlanetClass planet = null;
        if (words.Length == 0)
        {
            return;
        }
        // press and hit need a known planet as their second word, checked before the switch so
        // those cases can use planet directly; "press Moon" prints the message and returns without
        // calling Build.
        if (words[0] is "press" or "hit" && (words.Length < 2 || !planets.TryGetValue(words[1], out planet)))
        {
            Console.WriteLine("Unknown planet: " + line);
            return;
        }
        switch (words[0])
        {
            case "play":
                GameObject menu = GameObject.Find("Menu");
                if (menu == null)
                {
                    Console.WriteLine("The Play button is in the menu scene");
                }
                // The null-conditional call skips the click after the message when no menu object
                // exists.
                menu?.GetComponent<SceneDirector>().playGame();
                break;
            // A missing or non-integer count fails the when clause and falls to default; the loop
            // stops early once the win scene loads.
            case "frames" when words.Length == 2 && int.TryParse(words[1], out int count):
                for (int i = 0; i < count && !ended; i++)
                {
                    Frame();
                }
                break;
            case "press":
                // The cursor jumps to the planet's centre, so the first drag's move is measured
                // from there.
                Input.mousePosition = planet.transform.position;
                pressed = under = planet;
                planet.gameObject.SendMessage("OnMouseDown");
                break;
            // mouseMove is the jump from the previous cursor: from Ice at (-3, 3), "drag 0 0"
            // gives (3, -3), and a following "drag 1 0.5" gives (1, 0.5).
            case "drag" when words.Length == 3 && float.TryParse(words[1], out float x) &&
                             float.TryParse(words[2], out float y):
                Input.mouseMove = new Vector2(x - Input.mousePosition.x, y - Input.mousePosition.y);
                Input.mousePosition = new Vector3(x, y, 0);
                // The planet's square reaches 1 unit each way from its centre; clearing under
                // sends the exit only once. For Ice, "drag 0 0" is 3 off and sends it.
                if (under != null && (Math.Abs(x - under.transform.position.x) >= 1 ||
                                      Math.Abs(y - under.transform.position.y) >= 1))
                {
                    // The cursor has left the planet's square.
                    under.gameObject.SendMessage("OnMouseExit");
                    under = null;
                }
                Frame();
                break;
            case "release":
                // OnMouseUp goes to the pressed planet even after the cursor has left it; mouseUp
                // lasts for the one frame that follows.
                pressed?.gameObject.SendMessage("OnMouseUp");
                pressed = under = null;
                Input.mouseUp = true;
                Frame();
                break;
            case "hit":
                // The newest rock, since the scene list keeps creation order; the planet is handed
                // its collider directly, with no distance check.
                AsteroidClass rock = Rocks.LastOrDefault();
                if (rock == null)
                {
                    Console.WriteLine("No rock to hit with");
                }
                else
                {
                    planet.OnTriggerEnter2D(rock.GetComponent<Collider2D>());
                }
                break;
            // The guard keeps Controller from throwing where no active GameController exists.
            case "instructions" when GameObject.Find("GameController") != null:
                Controller.toggleInstructions();
                break;
            // Show reads play-scene objects, so elsewhere the command counts as unknown.
            case "show" when builtScene == 1:
                Show();
                break;
            default:
                Console.WriteLine("Unknown command here: " + line);
                break;
        }
        // Builds the new scene if this command, such as play, changed the active one.
        Build();
    }

    /// <summary>
    /// One frame: each behaviour of the active objects gets Start once before its first Update, then
    /// Update; the mouse move and the release last this frame only.
    /// </summary>
    public static void Frame()
    {
        // Sixty frames make one second of Time.time.
        Time.time += 1f / 60;
        // The list is taken before any Update runs; Contains drops objects that an earlier Update
        // this frame destroyed or unloaded, and objects made during the frame wait for the next
        // one.
        foreach (GameObject o in StartNew().Where(GameObject.scene.Contains))
        {
            o.SendMessage("Update");
        }
        // Cleared after the updates, so a drag or release is seen by exactly one frame.
        Input.mouseMove = Vector2.zero;
        Input.mouseUp = false;
        Build();
    }

    /// <summary>Starts the active objects not yet started, and returns the active objects.</summary>
    private static List<GameObject> StartNew()
    {
        // Inactive objects are neither started nor updated until activated.
        List<GameObject> objects = GameObject.scene.Where(o => o.activeSelf).ToList();
        foreach (GameObject o in objects.Where(started.Add))
        {
            o.SendMessage("Start");
        }
        return objects;
    }

    /// <summary>Builds the scene that has just loaded, as Unity would load it, and starts it.</summary>
    private static void Build()
    {
        // Called after every command and frame, it does nothing unless the build index changed.
        int index = SceneManager.GetActiveScene().buildIndex;
        if (index == builtScene)
        {
            return;
        }
        builtScene = index;
        // LoadScene already emptied the scene list; these references point at the old objects and
        // must go too.
        planets.Clear();
        started.Clear();
        pressed = under = null;
        if (index == 0)
        {
            new GameObject("Menu").AddComponent<SceneDirector>();
        }
        else if (index == 1)
        {
            BuildPlayScene();
        }
        else
        {
            Console.WriteLine("The win scene: every world is saved");
            // Setting ended stops the frames loop and the program's read loop.
            ended = true;
        }
        // Starting the new objects at once puts Start before the first frame's Update.
        StartNew();
    }

    /// <summary>
    /// Builds one GameController object with its audio and scene parts, a hidden prefab rock per
    /// planet type, the four planets and an EventManager, each field set by name.
    /// </summary>
    private static void BuildPlayScene()
    {
        GameObject control = new GameObject("GameController");
        GameController gc = control.AddComponent<GameController>();
        AudioControl audio = control.AddComponent<AudioControl>();
        Set(audio, "audioS", control.AddComponent<AudioSource>());
        // Twelve clips named by index, so a played clip prints "Sound n" with its index.
        Set(audio, "ac", Enumerable.Range(0, 12).Select(i => new AudioClip { name = i.ToString() }).ToArray());
        Set(gc, "AudioCon", audio);
        Set(gc, "SceneD", control.AddComponent<SceneDirector>());
        Set(gc, "instructions", new GameObject("Instructions"));
        AsteroidClass[] prefabs = PlanetNames.Select(name =>
        {
            // The prefab's tag and components are copied into each instantiated clone.
            GameObject prefab = new GameObject(name + " rock") { tag = "Asteroid" };
            GameObject.scene.Remove(prefab); // a prefab gets no frames
            prefab.AddComponent<Rigidbody2D>();
            prefab.AddComponent<Collider2D>();
            AsteroidClass rock = prefab.AddComponent<AsteroidClass>();
            Set(rock, "type", name);
            return rock;
        }).ToArray();
        // Starting climates in PlanetNames order: Ice 0, Fire 2, Life 1, Machine 1.
        int[] climates = { 0, 2, 1, 1 };
        for (int i = 0; i < PlanetNames.Length; i++)
        {
            string name = PlanetNames[i];
            GameObject body = new GameObject(name);
            // Even i goes left and i < 2 goes up: Ice (-3, 3), Fire (3, 3), Life (-3, -3), Machine
            // (3, -3), six apart, so their squares never overlap.
            body.transform.position = new Vector3(i % 2 == 0 ? -3 : 3, i < 2 ? 3 : -3, 0);
            body.AddComponent<SpriteRenderer>();
            body.AddComponent<Collider2D>();
            PlanetClass planet = body.AddComponent<PlanetClass>();
            planet.climate = climates[i];
            // Only Life and Machine start with life, and only Machine with technology.
            planet.life = name is "Life" or "Machine";
            planet.technology = name == "Machine";
            planet.gc = gc;
            Set(planet, "type", name);
            // Every planet gets the same four prefabs, in PlanetNames order.
            Set(planet, "asteroids", prefabs);
            foreach (string icon in IconNames)
            {
                Set(planet, icon, new GameObject(name + " " + icon));
            }
            // Three sprites per planet, "Ice 0" to "Ice 2"; this gc field takes the planet's name,
            // the next its lower-case name plus Planet, as in icePlanet.
            Set(gc, name, Enumerable.Range(0, 3).Select(c => new Sprite { name = name + " " + c }).ToArray());
            Set(gc, name.ToLower() + "Planet", planet);
            planets[name] = planet;
        }
        // Built after the loop, because its planet fields read from the filled planets dictionary.
        EventManager events = new GameObject("EventManager").AddComponent<EventManager>();
        Set(events, "gc", gc);
        foreach (string name in PlanetNames)
        {
            Set(events, name.ToLower() + "Planet", planets[name]);
        }
    }

    private static void Show()
    {
        foreach ((string name, PlanetClass p) in planets)
        {
            // Active icons only, in IconNames order.
            IEnumerable<string> icons = IconNames.Where(icon => Get<GameObject>(p, icon).activeSelf);
            Console.WriteLine($"{name}: climate {p.climate}, life {p.life}, technology {p.technology}, " +
                              $"charge {p.charge}, atWar {p.atWar}, diseased {p.diseased}, " +
                              $"sprite {p.GetComponent<SpriteRenderer>().sprite?.name}, icons {string.Join(" ", icons)}");
        }
        foreach (AsteroidClass rock in Rocks)
        {
            Vector3 at = rock.transform.position;
            Vector2 velocity = rock.GetComponent<Rigidbody2D>().velocity;
            Console.WriteLine($"rock {rock.type} at ({at.x}, {at.y}, {at.z}), velocity ({velocity.x}, {velocity.y})");
        }
        // Read by field, because Find cannot see the panel while it is hidden.
        Console.WriteLine("instructions " + (Get<GameObject>(Controller, "instructions").activeSelf ? "shown" : "hidden"));
    }

    /// <summary>
    /// Private fields of base classes are not found; with no matching field this returns null and
    /// Set or Get then throws.
    /// </summary>
    private static FieldInfo Field(object target, string name) =>
        target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

    /// <summary>Sets a [SerializeField] by name, as the editor's inspector does; enums by name.</summary>
    private static void Set(object target, string name, object value)
    {
        FieldInfo field = Field(target, name);
        // An enum field takes its member name as a string, such as "Fire" for a rock's type;
        // Enum.Parse throws for a name that is not a member.
        field.SetValue(target, field.FieldType.IsEnum ? Enum.Parse(field.FieldType, (string) value) : value);
    }

    public static T Get<T>(object target, string name) => (T) Field(target, name).GetValue(target);
}
