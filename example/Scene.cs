// The host's part, as the game's scene would be in Unity: builds the scene's objects on the
// stand-in for Unity (stubs/), fills the scripts' public fields as the Inspector would, with
// blank placeholder sprites, then runs frames and reads the player's typed commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Scene
{
    /// <summary>
    /// Returned by Command for an unknown or malformed command, and appended to the text from
    /// Controls.
    /// </summary>
    const string COMMANDS = "commands: throttle V | brake V (0 to 1) | reverse | click X Y | map | pause"
        + " | move loco X Y [ANGLE] | move car N X Y [ANGLE] | run S";

    public GameMasterScript GameMaster;
    public OrdersScript Orders;
    public RunMasterScript RunMaster;
    public LocoScript Loco;
    /// <summary>
    /// Keyed by the RunMasterScript field name and filled in Build; Controls and Screen read these
    /// dictionaries to find the turnouts.
    /// </summary>
    public Dictionary<string, TurnoutScript> Turnouts = new Dictionary<string, TurnoutScript>();
    public Dictionary<string, TurntableScript> Turntables = new Dictionary<string, TurntableScript>();

    public static void Main(string[] args)
    {
        Scene scene = Build(args);
        Console.WriteLine(scene.Controls());
        Console.WriteLine(scene.Screen());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // A whitespace-only line would split into no words, so Command would fail on w[0] and
            // print the help; skipping it just waits for the next line.
            if (line.Trim().Length > 0)
            {
                // Command returns null once it has handled a command, so the new state of the
                // screen is printed; otherwise its help text is printed.
                Console.WriteLine(scene.Command(line) ?? scene.Screen());
            }
        }
    }

    // [easy|hard] [free|timed] [test], as the game's menu would set them
    public static Scene Build(params string[] args)
    {
        // Every non-asset GameObject adds itself to the engine's scene list, and NewScene clears
        // that list, so this call must come before anything is created.
        Engine.NewScene();
        // Only the exact words "hard", "timed" and "test" count; any other argument is ignored, so
        // "Hard" still gives EASY.
        Global.Difficulty = args.Contains("hard") ? Global.enumDifficulty.HARD : Global.enumDifficulty.EASY;
        Global.GameType = args.Contains("timed") ? Global.enumGameType.TIMED : Global.enumGameType.FREE_ROAM;
        Scene scene = new Scene();
        // GameMasterScript.Update takes the screen's left edge from Camera.main; here a screen
        // point equals a world point, so the train test ends once the loco's x falls below 0.
        new GameObject("Main Camera").AddComponent<Camera>();

        scene.GameMaster = new GameObject("GameMaster").AddComponent<GameMasterScript>();
        // GameMasterScript.Start hides this panel and EndGame shows it; Screen prints GAME OVER
        // only while it is active.
        scene.GameMaster.EndPanel = new GameObject("EndPanel");
        scene.GameMaster.EndText = new TMP_Text();

        scene.Orders = new GameObject("Orders").AddComponent<OrdersScript>();
        // Screen reads this list from 0 up to Global.nOrderCars, so it needs at least that many
        // entries.
        scene.Orders.Orders = Enumerable.Range(0, 6).Select(i => new TMP_Text()).ToList();
        scene.Orders.OrderHardPanel = Hidden("OrderHardPanel");
        scene.Orders.Map = Hidden("Map");
        scene.Orders.MapButton = new Button();
        scene.Orders.PauseButton = new Button();
        // Screen reports the pause button as red only when its green channel is below 1, so this
        // starting colour reads as normal.
        scene.Orders.PauseButton.image.color = new Color(1.0f, 1.0f, 1.0f, 0.33f);

        SetupMasterScript setup = new GameObject("SetupMaster").AddComponent<SetupMasterScript>();
        // Each type gets four cars numbered from the given start, so the boxes are 11 to 14, the
        // flats 21 to 24, and so on; these are the numbers that "move car N" looks for.
        setup.Boxes = Cars(11);
        setup.Flats = Cars(21);
        setup.Stocks = Cars(31);
        setup.Gondolas = Cars(41);
        // The true flag makes the prefab an asset that is kept out of the scene, so it gets no
        // Awake, FixedUpdate or Update of its own; only its copies do.
        GameObject car = new GameObject("Car", true);
        // The car sprite is 0.8 wide, so Global.classCars gives each car an offset of 0.4, and
        // CarScript puts its couplers 0.4 either side of the centre.
        car.AddComponent<SpriteRenderer>().sprite = new Sprite(0.8f, 0.3f);
        car.AddComponent<Rigidbody2D>();
        CarScript carScript = car.AddComponent<CarScript>();
        // The hinge is on the prefab itself, so Instantiate points each copy's hinge at that
        // copy's own joint.
        carScript.hinge = car.AddComponent<DistanceJoint2D>();
        carScript.coupleSoundSource = car.AddComponent<AudioSource>();
        carScript.coupleSound = new AudioClip();
        carScript.uncoupleSound = new AudioClip();
        setup.CarPrefab = car;

        GameObject loco = Body("Loco", new Vector3(0.0f, 0.0f, 0.0f));
        // The tender starts 0.6 to the right of the loco, which is the distance the drawbar below
        // then holds.
        GameObject tender = Body("Tender", new Vector3(0.6f, 0.0f, 0.0f));
        LocoScript ls = scene.Loco = loco.AddComponent<LocoScript>();
        ls.tender = tender;
        ls.throttleSlider = new Slider();
        ls.brakeSlider = new Slider();
        // The toggle calls the loco's handler only when isOn actually changes value, which is what
        // the reverse command does.
        ls.reverseToggle = new Toggle { onValueChanged = ls.OnValueChanged };
        ls.brakeImage = new Image();
        // Starts at "0" so that Screen has a speed to show before the loco first writes it.
        ls.speedText = new TMP_Text { text = "0" };
        ls.frontHinge = loco.AddComponent<DistanceJoint2D>();
        ls.rearHinge = tender.AddComponent<DistanceJoint2D>();
        ls.coupleSoundSource = loco.AddComponent<AudioSource>();
        ls.coupleSound = new AudioClip();
        ls.uncoupleSound = new AudioClip();
        ls.chuffSoundSource = loco.AddComponent<AudioSource>();
        ls.whistleSoundSource = loco.AddComponent<AudioSource>();
        loco.AddComponent<ParticleSystem>();
        ls.SpeedLimitSign = Hidden("SpeedLimitSign");
        // Setting connectedBody records the bodies' current distance, here 0.6, and the engine
        // holds that distance on every step.
        tender.AddComponent<DistanceJoint2D>().connectedBody = loco.GetComponent<Rigidbody2D>();   // the drawbar

        // the stations along the line; each turnout control and turntable inside its station
        scene.RunMaster = new GameObject("RunMaster").AddComponent<RunMasterScript>();
        scene.RunMaster.GameTimeText = new TMP_Text { text = "0:00" };
        string[] stations = { "Keeler", "Laws", "Montgomery", "Mina", "Hawthorne", "MoundHouse" };
        float[] stationX = { 0.0f, 85.0f, 140.0f, 195.0f, 275.0f, 345.0f };
        int[] turnouts = new int[stations.Length];
        foreach (var field in typeof(RunMasterScript).GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly))
        {
            // Each field is tied to the first station whose name it starts with. A GameObject,
            // turnout or turntable field that matches no station gives -1, and stationX then
            // throws.
            int s = Array.FindIndex(stations, name => field.Name.StartsWith(name));
            if (field.FieldType == typeof(GameObject))
            {
                field.SetValue(scene.RunMaster, Placed(field.Name, new Vector3(stationX[s], 0.0f, 0.0f)));
            }
            else if (field.FieldType == typeof(TurnoutScript))
            {
                TurnoutScript turnout = new GameObject(field.Name).AddComponent<TurnoutScript>();
                turnout.mainEdgeCollider = turnout.gameObject.AddComponent<EdgeCollider2D>();
                turnout.branchEdgeCollider = turnout.gameObject.AddComponent<EdgeCollider2D>();
                turnout.mainBlockEdgeCollider = turnout.gameObject.AddComponent<EdgeCollider2D>();
                turnout.branchBlockEdgeCollider = turnout.gameObject.AddComponent<EdgeCollider2D>();
                // Each station's controls sit one unit up and half a unit apart, starting 2 past
                // the station. For example, Laws' second turnout control is at (87.50, 1.00), and
                // the post-increment advances the count for the next one.
                turnout.turnoutControl = Placed(field.Name + " control", new Vector3(stationX[s] + 2.0f + 0.5f * turnouts[s]++, 1.0f, 0.0f));
                // The same object goes into the dictionary and into RunMaster's field, so Screen
                // sees the turnout that the game actually switches.
                field.SetValue(scene.RunMaster, scene.Turnouts[field.Name] = turnout);
            }
            else if (field.FieldType == typeof(TurntableScript))
            {
                // longer than the loco and tender together
                GameObject table = Placed(field.Name + " table", new Vector3(stationX[s] + 30.0f, -1.0f, 0.0f));
                table.GetComponent<SpriteRenderer>().sprite = new Sprite(1.5f, 0.1f);
                // The TurntableScript goes on the control, half a unit below the table. Screen
                // tests this object's sprite colour, and Controls prints it before the table.
                TurntableScript turntable = Placed(field.Name, new Vector3(stationX[s] + 30.0f, -1.5f, 0.0f)).AddComponent<TurntableScript>();
                turntable.turntable = table;
                turntable.loco = loco;
                turntable.tender = tender;
                field.SetValue(scene.RunMaster, scene.Turntables[field.Name] = turntable);
            }
        }

        // With no test object, GameMasterScript.Update returns at once and the game starts
        // straight away.
        if (args.Contains("test"))
        {
            TrainTestScript test = new GameObject("TrainTest").AddComponent<TrainTestScript>();
            test.Loco = loco;
            test.Tender = tender;
        }

        // Play gathers the components that exist at this moment, then runs every Awake and after
        // that every Start; GameMasterScript.Start runs the setup that places the cars.
        Engine.Play();
        return scene;
    }

    static List<SetupMasterScript.strucCar> Cars(int firstNumber) =>
        Enumerable.Range(firstNumber, 4).Select(n => new SetupMasterScript.strucCar { CarSprite = new Sprite(0.8f, 0.3f), Number = n }).ToList();

    static GameObject Hidden(string name)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// Every placed object gets a small sprite, so any code that reads its SpriteRenderer finds
    /// one. Body and the turntable replace that sprite with a sized one.
    /// </summary>
    static GameObject Placed(string name, Vector3 position)
    {
        GameObject go = new GameObject(name);
        go.transform.position = position;
        go.AddComponent<SpriteRenderer>().sprite = new Sprite(0.3f, 0.3f);
        return go;
    }

    static GameObject Body(string name, Vector3 position)
    {
        GameObject go = Placed(name, position);
        go.GetComponent<SpriteRenderer>().sprite = new Sprite(0.6f, 0.3f);
        go.AddComponent<Rigidbody2D>();
        return go;
    }

    // a typed command; null when done, else the commands it knows
    public string Command(string line)
    {
        // Removing empty entries lets words be split by several spaces. F parses with the
        // invariant culture, so "0.5" reads the same under any locale.
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        float F(int i) => float.Parse(w[i], CultureInfo.InvariantCulture);
        // A bad number gives FormatException, a missing word gives IndexOutOfRangeException, and
        // an unknown car number makes First throw InvalidOperationException; each of these returns
        // the help text.
        try
        {
            switch (w[0])
            {
                // a slider moved, like a click, takes a frame
                case "throttle": Loco.throttleSlider.value = Math.Clamp(F(1), 0.0f, 1.0f); Engine.Frame(); break;
                // Out-of-range values are clamped, so "brake 2" sets 1 and "brake -1" sets 0.
                case "brake": Loco.brakeSlider.value = Math.Clamp(F(1), 0.0f, 1.0f); Engine.Frame(); break;
                // This runs no frame: the toggle's change handler fires here, straight away.
                case "reverse": Loco.reverseToggle.isOn = !Loco.reverseToggle.isOn; break;
                // Runs one frame with the mouse button down at this point, which is both the
                // screen point and the world point.
                case "click": Engine.Frame(new Vector3(F(1), F(2), 0.0f)); break;
                case "map": Orders.ToggleMap(); break;
                case "pause": Orders.TogglePause(); break;
                case "run":
                    // Runs round(S / 0.02) frames, so "run 1" gives 50 frames and "run 0.005"
                    // gives none. While paused, the engine still calls Update in each frame but
                    // skips physics.
                    for (int i = (int)Math.Round(F(1) / Engine.FIXED_STEP); i > 0; i--)
                    {
                        Engine.Frame();
                    }
                    break;
                // With no angle given, the loco keeps its current heading. A "move" whose second
                // word is neither loco nor car falls through to the help.
                case "move" when w[1] == "loco": MoveLoco(new Vector3(F(2), F(3), 0.0f), w.Length > 4 ? F(4) : Loco.transform.eulerAngles.z); break;
                case "move" when w[1] == "car":
                    // The number is parsed as a float and then truncated, so "11.7" finds car 11.
                    Global.classCars car = Global.Cars.First(c => c.Number == (int)F(2));
                    car.GO.transform.position = new Vector3(F(3), F(4), 0.0f);
                    car.GO.transform.eulerAngles = new Vector3(0.0f, 0.0f, w.Length > 5 ? F(5) : car.GO.transform.eulerAngles.z);
                    // Zeroing the velocity keeps the car from drifting away from the place it was
                    // put.
                    car.RB2.velocity = Vector2.zero;
                    break;
                default: return COMMANDS;
            }
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is InvalidOperationException)
        {
            return COMMANDS;
        }
        return null;
    }

    // as dragging it in the scene view would: the tender behind it, at rest, and the loco set up there
    void MoveLoco(Vector3 position, float angle)
    {
        // The unit vector the loco faces: 0 degrees gives +x, and 180 degrees gives -x.
        Vector3 heading = Quaternion.Euler(0.0f, 0.0f, angle) * Vector3.right;
        Global.LocoLocation.locoLocation = position;
        // The tender's centre goes back along the heading by half the summed lengths, so the two
        // bodies end to end are centred on the given position and its trailing point.
        Global.LocoLocation.tenderLocation = position - heading * ((Loco.locoLength + Loco.tenderLength) / 2.0f);
        Global.LocoLocation.Zangle = angle;
        // Only left or right is recorded, taken from the sign of the heading's x.
        Global.LocoLocation.direction = heading.x >= 0.0f ? Vector3.right : -Vector3.right;
        // Both velocities are cleared before Setup, so the train starts at rest at its new place.
        Loco.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        Loco.tender.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        Loco.Setup();
    }

    // where to click
    public string Controls()
    {
        StringBuilder text = new StringBuilder("turnout controls:");
        foreach (var turnout in Turnouts)
        {
            // Positions print as "(x, y)" to two decimals, the form that the click command takes
            // back.
            text.Append($" {turnout.Key} {turnout.Value.turnoutControl.transform.position};");
        }
        text.Append("\nturntables (the control, then the table):");
        foreach (var turntable in Turntables)
        {
            text.Append($" {turntable.Key} {turntable.Value.transform.position} {turntable.Value.turntable.transform.position};");
        }
        return text.Append("\n" + COMMANDS).ToString();
    }

    // what the screen shows
    public string Screen()
    {
        StringBuilder text = new StringBuilder();
        // The brake reads red only when the image colour equals Color.red exactly; any other
        // colour, the default included, reads as green.
        text.AppendLine($"clock {RunMaster.GameTimeText.text}  speed {Loco.speedText.text} mph"
            + $"  brake {(Loco.brakeImage.color.Equals(Color.red) ? "red" : "green")}  reverse {(Loco.reverseToggle.isOn ? "on" : "off")}");
        text.AppendLine($"loco {Loco.transform.position} heading {Loco.transform.eulerAngles.z:F0}"
            + $"  front hinge: {Holds(Loco.frontHinge)}  rear hinge: {Holds(Loco.rearHinge)}");
        text.AppendLine($"speed limit sign: {Shows(Loco.SpeedLimitSign)}  map: {Shows(Orders.Map)}"
            + $"  hard orders: {Shows(Orders.OrderHardPanel)}  pause button: {(Orders.PauseButton.image.color.g < 1.0f ? "red" : "normal")}");
        for (int i = 0; i < Global.nOrderCars; i++)
        {
            text.AppendLine($"order {i + 1}: {Orders.Orders[i].text}");
        }
        foreach (Global.classCars car in Global.Cars)
        {
            text.AppendLine($"{Name(car.RB2)} {car.GO.transform.position} hinge: {Holds(car.CS.hinge)}");
        }
        // A turnout counts as set to the branch while its main edge collider is disabled.
        text.AppendLine("turnouts on branch: " + string.Join(" ", Turnouts.Where(t => !t.Value.mainEdgeCollider.enabled).Select(t => t.Key)));
        text.Append("turntables turning: " + string.Join(" ", Turntables.Where(t => t.Value.GetComponent<SpriteRenderer>().color.Equals(Color.red)).Select(t => t.Key)));
        if (GameMaster.EndPanel.activeSelf)
        {
            text.Append("\nGAME OVER: " + GameMaster.EndText.text);
        }
        return text.ToString();
    }

    static string Shows(GameObject go) => go.activeSelf ? "shown" : "hidden";

    /// <summary>
    /// Prints "-" when the joint is disabled or has no body, so an uncoupled hinge shows a dash.
    /// </summary>
    string Holds(DistanceJoint2D hinge) => hinge.enabled && hinge.connectedBody != null ? Name(hinge.connectedBody) : "-";

    string Name(Rigidbody2D body)
    {
        // The loco and the tender are named after their objects in lower case, that is "loco" and
        // "tender".
        if (body.gameObject == Loco.gameObject || body.gameObject == Loco.tender)
        {
            return body.gameObject.name.ToLower();
        }
        // Order cars come first in Global.Cars, so an index below nOrderCars names the car's
        // number; any later index is printed as a static car with its list position.
        int i = Global.Cars.FindIndex(c => c.RB2 == body);
        return i < Global.nOrderCars ? "car " + Global.Cars[i].Number : "static car " + i;
    }
}
