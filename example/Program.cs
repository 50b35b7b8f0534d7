// The start: does Unity's part for the scripts in src/ on the stand-in in stubs/UnityEngine. It holds the build
// list, reads one command a line from standard input, steps the frames and prints what the screen would show.
using UnityEngine;
using UnityEngine.SceneManagement;

// Build index 0 is the title; 1 and 2 both run Level.Stage, so either index builds the same
// layout.
SceneManager.builds[0] = Level.Title;
SceneManager.builds[1] = Level.Stage;
SceneManager.builds[2] = Level.Stage;
// LoadScene clears the engine and builds at once, so the title's objects exist before any command;
// their Start runs in the first stepped frame.
SceneManager.LoadScene(0);
// A line holds one command, and both axes are set back to 0 after it, so only one axis is ever
// non-zero and diagonal input cannot be given.
var held = new Dictionary<string, (string axis, float value)>
{
    ["right"] = ("Horizontal", 1), ["left"] = ("Horizontal", -1), ["up"] = ("Vertical", 1), ["down"] = ("Vertical", -1),
};
// A button stays down for one frame only, because Engine.Step clears pressed buttons at the end of
// each frame: "jump 5" has Jump down in the first of its five frames.
var pressed = new Dictionary<string, string> { ["jump"] = "Jump", ["fire"] = "Fire1", ["migi"] = "migi", ["hidari"] = "hidari" };
int frame = 0;
for (string line; (line = Console.ReadLine()) != null;)
{
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0) continue;
    // The optional second word is the frame count: "right 10" steps 10 frames, while "right" or
    // "right x" steps one.
    int n = words.Length > 1 && int.TryParse(words[1], out var count) ? count : 1;
    if (held.TryGetValue(words[0], out var hold)) Input.SetAxis(hold.axis, hold.value);
    else if (pressed.TryGetValue(words[0], out var button)) Input.PressButton(button);
    else if (words[0] != "wait")
    {
        // An unknown word steps nothing and prints no status, so frame stays put.
        Console.WriteLine($"unknown command: {words[0]}");
        continue;
    }
    Engine.Step(n);
    frame += n;
    Input.SetAxis("Horizontal", 0);
    Input.SetAxis("Vertical", 0);
    // The title scene has no object tagged Player, so there only the frame and scene index are
    // printed.
    var player = GameObject.FindGameObjectWithTag("Player")?.GetComponent<Player>();
    var camera = GameObject.FindGameObjectWithTag("MainCamera")?.transform.position;
    // Positions show at most one decimal ("0.#"): 12.34 prints as 12.3 and -130 as -130; pole is N
    // when player.N is true, otherwise S.
    Console.WriteLine($"frame {frame} scene {SceneManager.GetActiveScene().buildIndex}" + (player == null ? "" :
        $" player ({player.transform.position.x:0.#}, {player.transform.position.y:0.#}) muki {player.muki} pole {(player.N ? "N" : "S")}" +
        $" grounded {player.hitFlag} dying {player.deaing} camera ({camera?.x}, {camera?.y})"));
}

/// <summary>The scenes as Unity's scene files would hold them, built in code; one screen cell is 320x240.</summary>
public static class Level
{
    public const int PlayerLayer = 8, Ground = 9;

    public static GameObject Thing(string name, string tag, float x, float y, int layer = 0)
    {
        var g = new GameObject(name) { tag = tag, layer = layer };
        g.transform.position = new Vector3(x, y, 0);
        return g;
    }

    /// <summary>
    /// Solid boxes go on layer Ground (9) and triggers on layer 0, so a mask of 1 &lt;&lt; Ground =
    /// 512, like the player's l, meets solid boxes but not triggers made here unless their layer is
    /// set again.
    /// </summary>
    public static BoxCollider2D Box(string name, string tag, float x, float y, float width, float height, bool trigger = false)
    {
        var box = Thing(name, tag, x, y, trigger ? 0 : Ground).AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.isTrigger = trigger;
        return box;
    }

    /// <summary>A zimen block whose face is a magnet: a trigger strip tagged with the pole and the side it faces.</summary>
    public static void Magnet(string tag, float x, float y, float width, float height, float faceX, float faceY)
    {
        Box("block", "zimen", x, y, width, height);
        bool wall = faceX != 0;
        // The face is a 4-unit strip centred on the side that faceX, faceY point to: Magnet("S_s",
        // -55, -30, 40, 16, 0, -1) puts it at (-55, -38), 40 by 4, along the bottom; a non-zero
        // faceX makes it 4 wide and the block's full height.
        var face = Box("magnet", tag, x + faceX * width / 2, y + faceY * height / 2, wall ? 4 : width, wall ? height : 4, true);
        // Box left the trigger face on layer 0; on Ground it is hit by rays masked to Ground,
        // since Physics2D.Raycast counts triggers.
        face.gameObject.layer = Ground;
    }

    /// <summary>An effect template, held outside the running scene as a prefab is.</summary>
    public static GameObject Effect(string name)
    {
        // The template gets a life of 0.5 s and is taken out of Engine.scene, so it never starts
        // or touches anything; only its Instantiate copies, which join the scene, run.
        var effect = new GameObject(name);
        effect.AddComponent<kietyaune>().kietime = 0.5f;
        Engine.scene.Remove(effect);
        return effect;
    }

    public static Player Player(float x, float y)
    {
        var g = Thing("Player", "Player", x, y, PlayerLayer);
        g.AddComponent<Rigidbody2D>().gravityScale = 0;
        g.AddComponent<CircleCollider2D>().radius = 8;
        g.AddComponent<Animator>();
        var sprite = new GameObject("sprite");
        sprite.transform.parent = g.transform;
        sprite.AddComponent<Pixelhogo>();
        // Children grc1 to grc3 sit at local x -5, 0 and 5 and y -9, one unit below the bottom of
        // the radius-8 circle.
        for (int i = 1; i <= 3; i++)
        {
            var probe = new GameObject("grc" + i);
            probe.transform.parent = g.transform;
            probe.transform.localPosition = new Vector3(5 * (i - 2), -9, 0);
        }
        var player = g.AddComponent<Player>();
        player.s = sprite.AddComponent<SpriteRenderer>();
        player.speed = 60;
        player.Jumppower = 200;
        player.l = 1 << Ground;
        player.myred = new Color(1, 0, 0);
        player.myblue = new Color(0, 0, 1);
        player.hamo = Effect("hamo");
        return player;
    }

    public static void Title()
    {
        var title = Thing("title", "Untagged", 0, 0);
        title.AddComponent<SpriteRenderer>().size = new Vector2(320, 0);
        title.AddComponent<Animator>();
        title.AddComponent<titte>();
        title.AddComponent<shuto>();
    }

    public static void Stage()
    {
        Thing("Main Camera", "MainCamera", 0, 0).AddComponent<CamereScript>();
        Player(-130, -84).N = true;
        // The floor's box starts at zero size; as the tests show, Collidersett gives it the
        // sprite's size, here 640 by 16 centred at x 160, so it spans -160 to 480.
        var floor = Box("floor", "zimen", 160, -100, 0, 0);
        floor.gameObject.AddComponent<SpriteRenderer>().size = new Vector2(640, 16);
        floor.gameObject.AddComponent<Collidersett>();
        Magnet("S_s", -55, -30, 40, 16, 0, -1);
        var flag = Box("flag", "Savepoint", -100, -80, 8, 24, true).gameObject;
        flag.AddComponent<Animator>();
        flag.AddComponent<Flag>().syuba = Effect("syuba");
        var door = Box("door", "zimen", 20, -76, 16, 32).gameObject;
        door.AddComponent<Animator>();
        var key = Box("key", "Untagged", -10, -84, 8, 8, true).gameObject.AddComponent<keydesu>();
        (key.tobira, key.syuba) = (door, Effect("syuba"));
        door.AddComponent<Rock>().ky = key;
        Box("pole", "movehasira", 140, -40, 8, 100, true);
        Box("spikes", "dead", 160, -90, 8, 4, true);
        Magnet("S_l", 60, -40, 16, 100, -1, 0);
        var falling = Box("falling block", "zimen", 100, -40, 16, 16);
        var body = falling.gameObject.AddComponent<Rigidbody2D>();
        (body.gravityScale, body.constraints) = (40, RigidbodyConstraints2D.FreezePosition | RigidbodyConstraints2D.FreezeRotation);
        falling.gameObject.AddComponent<otiborukku>().ol = 1 << PlayerLayer;
        // Kinematic, so its body moves only through MovePosition, never by velocity or gravity.
        var moving = Box("moving block", "zimen", 230, -60, 32, 8).gameObject;
        moving.AddComponent<Rigidbody2D>().isKinematic = true;
        var mover = moving.AddComponent<Movementblock>();
        (mover.movePoint, mover.speed) = (new[] { Thing("point", "Untagged", 230, -60), Thing("point", "Untagged", 230, 20) }, 30);
        var goal = Box("goal", "Untagged", 290, -80, 16, 24, true).gameObject;
        goal.AddComponent<Animator>();
        goal.AddComponent<Goal_script>().anmaku = Thing("anmaku", "Untagged", 0, 0);
    }
}
