/*
 * Exercises Player by building scenes through Level helpers, setting Input axes and buttons, and
 * advancing Engine.Step between assertions on velocity, position, rotation, Animator flags and
 * fields such as muki and hitFlag. The constructor resets the engine before each test. OnFloor
 * gives most tests the same grounded start before extra objects are added.
 */
using UnityEngine;
using Xunit;

/// <summary>What the player does, on objects laid out as a level holds them.</summary>
public class PlayerTests
{
    /// <summary>
    /// xUnit builds a new instance for every test, so this reset runs before each one and no scene
    /// objects carry over between tests.
    /// </summary>
    public PlayerTests() => Engine.Reset();

    /// <summary>
    /// Places a wide floor box and a player above it, then steps twice so the player has landed;
    /// the first test checks this with hitFlag.
    /// </summary>
    static Player OnFloor()
    {
        Level.Box("floor", "zimen", 0, -8, 400, 16);
        var player = Level.Player(0, 8);
        player.N = true;
        Engine.Step(2);
        return player;
    }

    /// <summary>
    /// Counts scene objects named with Unity's "(Clone)" suffix for instantiated copies, so a
    /// nonzero count shows hamo objects were spawned.
    /// </summary>
    static int Hamo() => Engine.scene.Count(g => g.name == "hamo(Clone)");

    [Fact]
    public void WalksBrakesAndJumpsFromTheGroundOnly()
    {
        var player = OnFloor();
        var body = player.GetComponent<Rigidbody2D>();
        Assert.True(player.hitFlag);
        Input.SetAxis("Horizontal", -1);
        Engine.Step(20);
        Assert.InRange(body.velocity.x, -66, -60);
        Assert.True(player.GetComponent<Animator>().GetBool("Run"));
        Assert.Equal(-1, player.transform.localScale.x);
        Input.SetAxis("Horizontal", 0);
        Engine.Step(40);
        // Forty steps with no input bring the horizontal velocity to zero within two decimals,
        // which shows the player brakes.
        Assert.Equal(0, body.velocity.x, 2);
        Input.PressButton("Jump");
        Engine.Step();
        // On the first step after Jump, the vertical velocity equals Jumppower exactly.
        Assert.Equal(player.Jumppower, body.velocity.y);
        Engine.Step(5);
        Assert.False(player.hitFlag);
        float rising = body.velocity.y;
        // A second Jump while airborne does not lift the player: the vertical velocity keeps
        // falling below the value sampled before the press.
        Input.PressButton("Jump");
        Engine.Step();
        Assert.True(body.velocity.y < rising);
    }

    /// <summary>
    /// The two cases mirror each other. way is the walking direction, the magnet sits at 60·way
    /// with its facing set to -way, and each side expects its own muki and z rotation.
    /// </summary>
    [Theory]
    [InlineData("S_l", 1, 2, 90)]
    [InlineData("S_r", -1, 6, 270)]
    public void ClingsToAMagnetWallWalksAlongItAndDropsOffItsEnd(string tag, int way, int muki, float angle)
    {
        var player = OnFloor();
        Level.Magnet(tag, 60 * way, 40, 16, 100, -way, 0);
        Input.SetAxis("Horizontal", way);
        Engine.Step(60);
        Input.SetAxis("Horizontal", 0);
        Engine.Step(10);
        Assert.Equal((muki, angle), (player.muki, player.transform.rotation.eulerAngles.z));
        // The player stops at 44·way, which is 16 units short of the magnet's x of 60·way.
        Assert.Equal(new Vector3(44 * way, 8, 0), player.transform.position);
        Input.SetAxis("Vertical", 1);
        Engine.Step(20);
        Assert.Equal((44f * way, muki), (player.transform.position.x, player.muki));
        Assert.True(player.transform.position.y > 30);
        // Steps at most 60 times until muki returns to 0, which happens above y 80, past the
        // wall's end.
        for (int i = 0; i < 60 && player.muki != 0; i++) Engine.Step();
        Assert.Equal(0, player.muki);
        Assert.True(player.transform.position.y > 80);
    }

    [Fact]
    public void JumpsOntoAMagnetCeilingAndHangsThere()
    {
        var player = OnFloor();
        // The ceiling magnet is at y 60 and faces down. After the jump the player hangs at y 44,
        // 16 below it, turned 180 degrees.
        Level.Magnet("S_s", 0, 60, 100, 16, 0, -1);
        Input.PressButton("Jump");
        Engine.Step(30);
        Assert.Equal((4, 180f), (player.muki, player.transform.rotation.eulerAngles.z));
        Assert.Equal(44, player.transform.position.y, 3);
    }

    [Fact]
    public void FireSwitchesThePoleAndTheSamePoleThrowsThePlayerOff()
    {
        var player = OnFloor();
        var sprite = player.s;
        Level.Magnet("S_l", 60, 40, 16, 100, -1, 0);
        Input.SetAxis("Horizontal", 1);
        Engine.Step(60);
        Input.SetAxis("Horizontal", 0);
        Engine.Step(20);
        Assert.Equal((2, 0, player.myred), (player.muki, Hamo(), sprite.color));
        // Fire1 clears N, switches the sprite from myred to myblue, pushes the player to (-200, 0)
        // away from the wall and spawns hamo objects.
        Input.PressButton("Fire1");
        Engine.Step(2);
        Assert.False(player.N);
        Assert.Equal(player.myblue, sprite.color);
        Assert.Equal(new Vector2(-200, 0), player.GetComponent<Rigidbody2D>().velocity);
        Assert.NotEqual(0, Hamo());
        Engine.Step(3);
        Assert.Equal(0, player.muki);
        Assert.True(player.transform.position.x < 34);
    }

    [Fact]
    public void ClimbingPolesCarryThePlayerAndMigiOrHidariThrowItOff()
    {
        // The pole at x 0 carries the player up at 32, and the one at x 100 carries it down at
        // -32.
        Level.Box("pole", "movehasira", 0, 0, 8, 200, true);
        Level.Box("pole", "hasiraDown", 100, 0, 8, 200, true);
        var player = Level.Player(3, 0);
        var body = player.GetComponent<Rigidbody2D>();
        var animator = player.GetComponent<Animator>();
        Engine.Step(5);
        Assert.Equal((0f, 32f, true), (player.transform.position.x, body.velocity.y, animator.GetBool("bou")));
        Assert.True(player.transform.position.y > 0);
        // migi throws the player right at (96, 0), and within ten steps the bou flag is cleared.
        Input.PressButton("migi");
        Engine.Step(2);
        Assert.Equal(new Vector2(96, 0), body.velocity);
        Engine.Step(10);
        Assert.False(animator.GetBool("bou"));
        player.transform.position = new Vector3(103, 0, 0);
        Engine.Step(5);
        Assert.Equal((100f, -32f, true), (player.transform.position.x, body.velocity.y, animator.GetBool("bou")));
        Input.PressButton("hidari");
        // The hidari press first goes through a step with fixedSteps set to 0; only the following
        // step is checked for (-96, 0).
        Engine.Step(1, fixedSteps: 0);
        Engine.Step();
        Assert.Equal(new Vector2(-96, 0), body.velocity);
    }

    [Fact]
    public void SpikesKillThePlayerWhoReappearsUnderTheLastCheckpoint()
    {
        var player = OnFloor();
        var body = player.GetComponent<Rigidbody2D>();
        Level.Box("flag", "Savepoint", 40, 30, 8, 60, true);
        Level.Box("spikes", "dead", 80, 2, 16, 4, true);
        Input.SetAxis("Horizontal", 1);
        // Walks right toward the spikes at x 80 until deaing is set. At that moment the player is
        // given an upward velocity of (0, 160).
        for (int i = 0; i < 100 && !player.deaing; i++) Engine.Step();
        Assert.Equal(new Vector2(0, 160), body.velocity);
        Engine.Step();
        Assert.True(player.GetComponent<Animator>().GetBool("Dead"));
        Assert.False(player.GetComponent<CircleCollider2D>().enabled);
        float lowest = 0;
        // Tracks the lowest y while deaing stays set, capped at 200 steps. The player must sink to
        // between -120 and -111 before it reappears.
        for (int i = 0; player.deaing && i < 200; i++)
        {
            lowest = Math.Min(lowest, player.transform.position.y);
            Engine.Step();
        }
        Assert.InRange(lowest, -120, -111);
        Assert.False(player.GetComponent<Animator>().GetBool("Dead"));
        // The player reappears at the flag's x of 40 and at y 22, which is 8 below the flag's y of
        // 30.
        Assert.Equal(40, player.transform.position.x);
        Assert.Equal(22, player.transform.position.y, 0);
    }
}
