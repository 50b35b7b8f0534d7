/*
 * Each test builds a few objects by hand or with the Level helpers on the engine's shared static
 * scene, steps frames with Engine.Step and checks positions, animator parameters, spawned clones
 * or the active build index. The constructor resets that state first, and parallel runs are turned
 * off because every test shares it. A frame is 0.02 s, so most timing checks step to just before
 * and just after a limit.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>What the level objects do, each on a fresh scene of the stand-in.</summary>
public class LevelObjectTests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so the reset runs before every one.
    /// </summary>
    public LevelObjectTests() => Engine.Reset();

    /// <summary>
    /// A circle of radius 8 on a gravity-free body, so it stays where a test puts it, and because
    /// it has a Rigidbody2D it sets off trigger messages.
    /// </summary>
    static Rigidbody2D Body(string tag, float x, float y)
    {
        var body = Level.Thing("body", tag, x, y).AddComponent<Rigidbody2D>();
        body.gravityScale = 0;
        body.gameObject.AddComponent<CircleCollider2D>().radius = 8;
        return body;
    }

    static int Clones(string name) => Engine.scene.Count(g => g.name == name + "(Clone)");

    class Watch : MonoBehaviour
    {
        public Vector3 seen;
        /// <summary>
        /// LateUpdate runs after Update and before OnRenderObject, so seen holds the position
        /// partway through the frame.
        /// </summary>
        void LateUpdate() => seen = transform.localPosition;
    }

    [Fact]
    public void CameraStartsTheWindowAndSitsOnThePlayersScreenCell()
    {
        var camera = Level.Thing("Main Camera", "MainCamera", 0, 0);
        camera.AddComponent<CamereScript>();
        Level.Thing("Player", "Player", 500, 130);
        Engine.Step();
        Assert.Equal((640, 480, false, 60), (Screen.width, Screen.height, Screen.fullScreen, Screen.preferredRefreshRate));
        // For a player at (500, 130), the camera sits on whole screen cells: 640 = 2 × 320 and 240
        // = 1 × 240.
        Assert.Equal(new Vector3(640, 240, 0), camera.transform.position);
    }

    [Fact]
    public void ColliderTakesTheSpritesSize()
    {
        var box = Level.Box("floor", "zimen", 0, 0, 1, 1);
        var sprite = box.gameObject.AddComponent<SpriteRenderer>();
        box.gameObject.AddComponent<Collidersett>();
        Engine.Step();
        // The size changes after the first frame, so the collider must follow the sprite in a
        // later frame, not only copy it at Start.
        sprite.size = new Vector2(32, 8);
        Engine.Step();
        Assert.Equal(new Vector2(32, 8), box.size);
    }

    [Fact]
    public void PixelSnapRoundsForTheFrameAndKeepsTheFraction()
    {
        var sprite = Level.Thing("sprite", "Untagged", 10.4f, 3.6f);
        sprite.AddComponent<Pixelhogo>();
        var watch = sprite.AddComponent<Watch>();
        Engine.Step();
        // Partway through the frame the position is whole, with 10.4 becoming 10 and 3.6 becoming
        // 4; after the frame the fraction is back.
        Assert.Equal(new Vector3(10, 4, 0), watch.seen);
        Assert.Equal(new Vector3(10.4f, 3.6f, 0), sprite.transform.localPosition);
    }

    [Fact]
    public void EffectIsRemovedAfterItsTime()
    {
        var effect = Level.Thing("effect", "Untagged", 0, 0);
        effect.AddComponent<kietyaune>().kietime = 0.5f;
        // 20 frames are 0.4 s, short of the 0.5 s life; by 30 frames (0.6 s) the delayed removal
        // has run.
        Engine.Step(20);
        Assert.Contains(effect, Engine.scene);
        Engine.Step(10);
        Assert.DoesNotContain(effect, Engine.scene);
    }

    [Fact]
    public void TitleGrowsAndJumpStartsTheFirstLevelHalfASecondLater()
    {
        SceneManager.builds[0] = Level.Title;
        SceneManager.builds[1] = () => { };
        SceneManager.LoadScene(0);
        Engine.Step();
        var title = Engine.scene.Single(g => g.name == "title");
        Assert.Equal(4, title.GetComponent<SpriteRenderer>().size.y, 3);
        Input.PressButton("Jump");
        // After the press, 20 frames (0.4 s) leave index 0 active, and the 10 more that follow
        // (0.6 s in all) reach index 1.
        Engine.Step(20);
        Assert.True(title.GetComponent<Animator>().GetBool("ne"));
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Engine.Step(10);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void FlagLightsAndSpawnsItsEffectOnceForThePlayerOnly()
    {
        var flag = Level.Box("flag", "Savepoint", 0, 0, 8, 24, true).gameObject;
        var animator = flag.AddComponent<Animator>();
        flag.AddComponent<Flag>().syuba = Level.Effect("syuba");
        var stranger = Body("Untagged", 0, 0);
        Engine.Step(2);
        Assert.Equal((0, 0), (animator.GetInteger("touch"), Clones("syuba")));
        // The stranger leaves before the player arrives, so the only overlap in the next frame is
        // the player's.
        stranger.position = new Vector2(100, 0);
        var player = Body("Player", 0, 0);
        Engine.Step();
        Assert.Equal((1, 1), (animator.GetInteger("touch"), Clones("syuba")));
        Assert.Equal(flag.transform.position, Engine.scene.Single(g => g.name == "syuba(Clone)").transform.position);
        // Leaving and coming back gives a new OnTriggerEnter2D, yet the clone count stays at 1.
        player.position = new Vector2(100, 50);
        Engine.Step();
        player.position = Vector2.zero;
        Engine.Step();
        Assert.Equal(1, Clones("syuba"));
    }

    [Fact]
    public void GoalOverlayFollowsThePlayerAndTheTouchLoadsTheNextLevel()
    {
        SceneManager.builds[1] = () => { };
        var overlay = Level.Thing("anmaku", "Untagged", 0, 0);
        var goal = Level.Box("goal", "Untagged", 0, 0, 16, 24, true).gameObject;
        var animator = goal.AddComponent<Animator>();
        goal.AddComponent<Goal_script>().anmaku = overlay;
        var player = Body("Player", 500, 130);
        Engine.Step();
        // The overlay lands on the same whole cells as the camera does for a player at (500, 130).
        Assert.Equal(new Vector3(640, 240, 0), overlay.transform.position);
        player.position = Vector2.zero;
        // 90 frames are 1.8 s; the load follows within the next 20 frames, by 2.2 s.
        Engine.Step(90);
        Assert.True(animator.GetBool("cl"));
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Engine.Step(20);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void KeyOpensItsDoorForThePlayer()
    {
        var door = Level.Box("door", "zimen", 40, 0, 16, 32);
        var animator = door.gameObject.AddComponent<Animator>();
        var key = Level.Box("key", "Untagged", 0, 60, 8, 8, true).gameObject.AddComponent<keydesu>();
        (key.tobira, key.syuba) = (door.gameObject, Level.Effect("syuba"));
        door.gameObject.AddComponent<Rock>().ky = key;
        var player = Body("Player", 0, 0);
        player.velocity = new Vector2(60, 0);
        Engine.Step(40);
        // The door's left side is at 40 - 16 / 2 = 32, so the radius-8 circle stops with its
        // centre at 24, although 0.8 s at 60 would carry it to 48.
        Assert.Equal(24, player.position.x, 3);
        player.position = new Vector2(0, 60);
        Engine.Step();
        Assert.True(key.nai);
        Assert.False(key.gameObject.activeSelf);
        Assert.Equal(door.transform.position, Engine.scene.Single(g => g.name == "syuba(Clone)").transform.position);
        player.position = Vector2.zero;
        player.velocity = new Vector2(60, 0);
        Engine.Step(40);
        Assert.True(animator.GetBool("open") && door.isTrigger);
        Assert.True(player.position.x > 40);
    }

    [Fact]
    public void MovingBlockGoesToItsLastWaypointAndBackOrStaysPut()
    {
        Movementblock Block(params GameObject[] points)
        {
            var block = Level.Box("block", "zimen", 70, 5, 32, 8).gameObject;
            block.AddComponent<Rigidbody2D>().isKinematic = true;
            var mover = block.AddComponent<Movementblock>();
            (mover.movePoint, mover.speed) = (points, 40);
            return mover;
        }
        GameObject Point(float x, float y) => Level.Thing("point", "Untagged", x, y);
        var moving = Block(Point(10, 0), Point(50, 0), Point(50, 40)).transform;
        var single = Block(Point(0, 100)).transform;
        var none = Block().transform;
        int FramesTo(Vector2 target)
        {
            int frames = 0;
            for (; Vector2.Distance(moving.position, target) > 0.01f && frames < 300; frames++) Engine.Step();
            return frames;
        }
        Engine.Step();
        // After one frame, x lies between the first point's 10 and 10.8, which is 10 plus one
        // frame's move of 40 × 0.02.
        Assert.InRange(moving.position.x, 10, 10.8f);
        // The path (10, 0) to (50, 0) to (50, 40) is 80 units, which is 2 s at speed 40 or 100
        // frames, and the same again on the way back; FramesTo gives up at 300, so a stuck block
        // fails instead of hanging.
        Assert.InRange(FramesTo(new Vector2(50, 40)), 100, 105);
        Assert.InRange(FramesTo(new Vector2(10, 0)), 100, 105);
        Assert.Equal((new Vector3(0, 100, 0), new Vector3(70, 5, 0)), (single.position, none.position));
    }

    [Fact]
    public void FallingBlockDropsUnderThePlayerAndResetsWhileItDies()
    {
        var block = Level.Box("falling block", "zimen", 0, 0, 16, 16).gameObject;
        var body = block.AddComponent<Rigidbody2D>();
        var frozen = RigidbodyConstraints2D.FreezePosition | RigidbodyConstraints2D.FreezeRotation;
        (body.gravityScale, body.constraints) = (40, frozen);
        block.AddComponent<otiborukku>().ol = 1 << Level.PlayerLayer;
        Level.Box("spikes", "dead", 100, 100, 16, 16, true);
        var player = Level.Player(0, 60);
        Engine.Step(10);
        Assert.Equal(Vector2.zero, body.position);
        for (int i = 0; i < 40; i++)
        {
            Engine.Step();
            Assert.True(body.velocity.y >= -120);
        }
        // Gravity scale 40 alone adds 40 × 9.81 × 0.02 ≈ 7.85 to the speed each frame, so an exact
        // -120 after 40 frames means the speed is held there.
        Assert.Equal(-120, body.velocity.y);
        player.transform.position = new Vector3(100, 100, 0);
        Engine.Step(3);
        Assert.True(player.deaing);
        Assert.Equal((Vector2.zero, frozen), (body.position, body.constraints));
    }
}
