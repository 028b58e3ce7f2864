/*
 * Drives the example scene through Engine frames and checks the game's rules. It reads scripts'
 * fields, Animator bools and triggers, the names of sounds collected on the Sound Manager's
 * AudioSource, and which panels GameObject.Find can see. Begin, called first by every test, resets
 * the static values that outlive a load, rebuilds scene 0 and runs one frame. It then caches the
 * player and the three label scripts, presses Space unless told not to, and drops any sounds made
 * so far. With 0.02 s frames, ten frames of a held key last 0.2 s.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// the scene and the engine stand-in keep static state, so the tests run one at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    /// <summary>
    /// Begin fills these from the current load; after a restart or retry they still refer to the
    /// objects of the earlier load.
    /// </summary>
    GameObject human;
    HumanMovement player;
    displayHealth health;
    displayHealthFlask flask;
    displayCoin coin;

    // the example's scene, past the instruction screen
    void Begin(bool leaveInstructions = true)
    {
        // Engine.Load clears the scene but not these statics, and a test that opens the shop or
        // quits leaves them at 0 or true.
        Time.timeScale = 1f;
        Application.quit = false;
        SceneManager.scenes[0] = GameScene.Build;
        Engine.Load(0);
        // This first frame runs every behaviour's Start.
        Engine.Run(1);
        human = GameObject.Find("Human");
        player = human.GetComponent<HumanMovement>();
        health = Find<displayHealth>("Health symbol");
        flask = Find<displayHealthFlask>("Health flask symbol");
        coin = Find<displayCoin>("Coin symbol");
        if (leaveInstructions)
        {
            // Run clears the keys of the previous frame, so Space counts as newly pressed.
            Engine.Run(1, KeyCode.Space);
        }
        Sounds();
    }

    static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();

    /// <summary>
    /// Dead orcs stay in this list; only the prefab, outside Engine.objects, is left out.
    /// </summary>
    static OrcScript_2[] Orcs() => Engine.objects.Select(o => o.GetComponent<OrcScript_2>()).Where(o => o != null).ToArray();

    // the sounds played since the last call
    static string[] Sounds()
    {
        // Clearing after reading makes each call return only the sounds since the previous call or
        // Begin.
        var played = Find<AudioSource>("Sound Manager").played;
        var names = played.Select(c => c.name).ToArray();
        played.Clear();
        return names;
    }

    static OrcScript_2 OrcAt(float x, float y)
    {
        // This reuses the first spawned orc rather than adding one, so the other fourteen keep
        // their far-off spots.
        var orc = Orcs()[0];
        orc.transform.position = new Vector3(x, y, 0f);
        return orc;
    }

    /// <summary>
    /// This works because Find skips inactive objects.
    /// </summary>
    static bool Shown(string panel) => GameObject.Find(panel) != null;

    [Fact]
    public void InstructionScreenHoldsPlayUntilSpace()
    {
        Begin(false);
        Engine.Run(10, KeyCode.D);
        Assert.True(Shown("Instructions"));
        Assert.Equal(0f, human.transform.position.x);
        Engine.Run(1, KeyCode.Space);
        Engine.Run(10, KeyCode.D);
        Assert.False(Shown("Instructions"));
        // Ten frames of D cover 0.2 s, so reaching x = 1 means a speed of 5 units a second.
        Assert.Equal(1f, human.transform.position.x, 3);
    }

    [Fact]
    public void KeysMoveTheHumanAndSetItsAnimation()
    {
        Begin();
        Engine.Run(10, KeyCode.D, KeyCode.W);
        // Both axes reach 1, so a diagonal move is not scaled down.
        Assert.Equal("(1.00, 1.00)", human.transform.position.ToString());
        Assert.True(player.animator.bools["Move Right"]);
        Engine.Run(1, KeyCode.A);
        Assert.True(player.animator.bools["Move Left"]);
        Engine.Run(1);
        Assert.False(player.animator.bools["Move Left"]);
        Assert.Contains("Idle Left", player.animator.triggers);
        Assert.Equal(0f, player.rb.velocity.x);
    }

    [Fact]
    public void SwordHurtsThenKillsAnOrcOnce()
    {
        Begin();
        var orc = OrcAt(0.5f, 0f);
        Engine.Run(1, KeyCode.J);
        // Ten frames outlast the 0.15 s attack clip.
        Engine.Run(10);
        Assert.Equal(new[] { "sword sound", "Orc hurt" }, Sounds());
        // One swing leaves this orc at 1, and the second one kills it.
        Assert.Equal(1f, orc.health);
        Assert.Contains("isHurt", orc.animator.triggers);
        Assert.True(orc.transform.position.x > 0.5f);
        // The knockback pushed the orc out of reach, so it is put back before the second swing.
        orc.transform.position = new Vector3(0.5f, 0f, 0f);
        Engine.Run(1, KeyCode.J);
        Engine.Run(10);
        Assert.Equal(new[] { "sword sound", "Orc death" }, Sounds());
        Assert.False(orc.isAlive);
        Assert.True(orc.orcCollider.isTrigger);
        Assert.Equal(1, player.orcCount);
        // a dead orc is neither hit nor counted again
        Engine.Run(1, KeyCode.J);
        Engine.Run(10);
        Assert.DoesNotContain("Orc death", Sounds());
        Assert.Equal(1, player.orcCount);
        // the first swing after turning left hits to the left
        var left = Orcs()[1];
        // The orc is 0.75 to the left; a single A frame turns the player before the swing.
        left.transform.position = human.transform.position + new Vector3(-0.75f, 0f, 0f);
        Engine.Run(1, KeyCode.A);
        Engine.Run(1, KeyCode.J);
        Engine.Run(10);
        Assert.Equal(1f, left.health);
    }

    [Fact]
    public void FlaskHealsOnlyWithAFlaskAndHealthEightOrLess()
    {
        Begin();
        // The flask works at 8 but not at 9. Begin starts with one flask, so after the first heal
        // a third try fails even at health 5.
        health.humanHealth = 9;
        Engine.Run(1, KeyCode.K);
        Assert.Equal(new[] { "wrong" }, Sounds());
        health.humanHealth = 8;
        Engine.Run(1, KeyCode.K);
        Assert.Equal(new[] { "healing" }, Sounds());
        Assert.Equal(10, health.humanHealth);
        Assert.Equal("Health Flask: 0", flask.healthFlaskText.text);
        health.humanHealth = 5;
        Engine.Run(1, KeyCode.K);
        Assert.Equal(new[] { "wrong" }, Sounds());
        Assert.Equal(5, health.humanHealth);
    }

    [Fact]
    public void CoinsLieInARowAndGoWhenCollected()
    {
        Begin();
        // This query is lazy, so the Count below runs it again after the first coin is gone. The x
        // values step by 0.75 from the spawner at x = 1.
        var coins = Engine.objects.Where(o => o.name == "Coin(Clone)").Select(o => o.transform.position.x);
        Assert.Equal(new[] { 1f, 1.75f, 2.5f, 3.25f }, coins.ToArray());
        // Ten frames of D bring the human to x = 1, onto the first coin.
        Engine.Run(10, KeyCode.D);
        Assert.Equal(new[] { "Coin sound" }, Sounds());
        Assert.Equal(3, coins.Count());
        Assert.Equal("Coint: 1", coin.coin.text);
    }

    [Fact]
    public void EachSpawnerMakesOneOrcWhereItStands()
    {
        Begin();
        var spawners = Engine.objects.Where(o => o.GetComponent<OrcSpawner>() != null).Select(o => o.transform.position.ToString());
        Assert.Equal(15, Orcs().Length);
        // Positions compare as two-decimal strings, sorted, so the spawn order does not matter.
        Assert.Equal(spawners.OrderBy(p => p), Orcs().Select(o => o.transform.position.ToString()).OrderBy(p => p));
    }

    [Fact]
    public void OrcChasesGivesUpBeyondFourAndChasesAgain()
    {
        Begin();
        var orc = OrcAt(0.9f, 0f);
        Engine.Run(10);
        Assert.True(orc.canMoving);
        Assert.True(orc.transform.position.x < 0.85f);
        // The human at (-1, 1.5) and the orc at (4, 0) are about 5.22 apart, so the orc stops. At
        // (2, 0) the gap is about 3.35, so the chase resumes.
        human.transform.position = new Vector3(-1f, 1.5f, 0f);
        orc.transform.position = new Vector3(4f, 0f, 0f);
        Engine.Run(2);
        Assert.False(orc.aIPath.canMove);
        orc.transform.position = new Vector3(2f, 0f, 0f);
        Engine.Run(2);
        Assert.True(orc.aIPath.canMove);
    }

    [Fact]
    public void OrcHitsKnocksBackAndWaitsASecond()
    {
        Begin();
        var orc = OrcAt(0.3f, 0f);
        // Thirty-five frames are 0.7 s, enough for one hit and its knockback to the left.
        Engine.Run(35);
        Assert.Equal(9, health.humanHealth);
        Assert.Equal(new[] { "Human hurt sound" }, Sounds());
        Assert.True(human.transform.position.x < -0.3f);
        orc.transform.position = human.transform.position + new Vector3(0.3f, 0f, 0f);
        // With the orc back beside the human, 35 frames bring no second hit, but 85 frames in all,
        // 1.7 s, do.
        Engine.Run(35);
        Assert.Equal(9, health.humanHealth);
        Engine.Run(50);
        Assert.Equal(8, health.humanHealth);
    }

    [Fact]
    public void HumanBlockedByAWallPushesTheOrcBack()
    {
        Begin();
        // The left wall ends at x = -2 and the human's box reaches 0.15 from its centre. Any
        // knockback to the left would overlap the wall, so Physics undoes it and the human keeps x
        // = -1.8.
        human.transform.position = new Vector3(-1.8f, 0f, 0f);
        var orc = OrcAt(-1.5f, 0f);
        Engine.Run(30);
        Assert.Equal(9, health.humanHealth);
        Assert.Equal(-1.8f, human.transform.position.x, 3);
        Assert.True(orc.transform.position.x > -1.4f);
        Assert.False(orc.aIPath.enabled);
        Engine.Run(15);
        Assert.True(orc.aIPath.enabled);
    }

    [Fact]
    public void ShopPausesAndTradesTwoCoinsForAFlask()
    {
        Begin();
        var orc = OrcAt(0.9f, 0f);
        Engine.Run(1, KeyCode.I);
        // The shop sets the time scale to 0, so deltaTime is 0 and the orc, which moves by
        // deltaTime, stays at 0.9; keys still work because Update still runs.
        Engine.Run(20);
        Assert.True(Shown("Shop"));
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(0.9f, orc.transform.position.x);
        var shop = Find<ShopScript>("Shop");
        // Three coins buy one flask for two, leaving 1, which is too few for a second.
        coin.coinText = 3;
        shop.buyHealthFlask();
        Assert.Equal(new[] { "purchase sound" }, Sounds());
        Assert.Equal(2, flask.healthFlask);
        shop.buyHealthFlask();
        Assert.Equal(new[] { "wrong" }, Sounds());
        Assert.Equal(1, coin.coinText);
        // with the pause menu over the shop, play waits until both are closed
        Engine.Run(1, KeyCode.Escape);
        Engine.Run(20);
        Assert.Equal(0.9f, orc.transform.position.x);
        Engine.Run(1, KeyCode.I);
        Engine.Run(20);
        Assert.False(Shown("Shop"));
        Assert.Equal(0.9f, orc.transform.position.x);
        Engine.Run(1, KeyCode.Escape);
        // After the shop is closed, play resumes only once Escape closes the pause menu too.
        Engine.Run(1);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void PauseMenuFreezesTimeRestartsAndQuits()
    {
        Begin();
        Engine.Run(5, KeyCode.D);
        Engine.Run(1, KeyCode.Escape);
        // While the menu is open, holding D leaves the human at the 0.5 reached before.
        Engine.Run(5, KeyCode.D);
        Assert.True(Shown("Pause menu"));
        Assert.Equal(0.5f, human.transform.position.x, 3);
        Find<Menu>("Pause menu").restart();
        Engine.Run(1);
        // A new Human after one frame shows the scene was built again.
        Assert.NotSame(human, GameObject.Find("Human"));
        Assert.True(Shown("Instructions"));
        Assert.False(Shown("Pause menu"));
        // The new pause menu is inactive and hidden from Find, so it is looked up in
        // Engine.objects instead.
        Engine.objects.First(o => o.name == "Pause menu").GetComponent<Menu>().quit();
        Assert.True(Application.quit);
    }

    [Fact]
    public void HealthZeroLosesAndRetryReloads()
    {
        Begin();
        health.humanHealth = 1;
        OrcAt(0.3f, 0f);
        Engine.Run(30);
        Assert.Equal(new[] { "losing sound" }, Sounds());
        Assert.True(Shown("Restart"));
        Assert.False(Find<AudioSource>("Background music").isPlaying);
        Assert.False(player.enabled);
        var at = human.transform.position.x;
        // Engine.Call skips the disabled player, so holding D no longer moves it.
        Engine.Run(10, KeyCode.D);
        Assert.Equal(at, human.transform.position.x);
        Find<RestartGame>("Game Script Manager").retry();
        Engine.Run(2);
        Assert.False(Shown("Restart"));
        // The label is found again, because the health field still points at the earlier load.
        Assert.Equal("Health: 10", Find<UnityEngine.UI.Text>("Health symbol").text);
    }

    [Fact]
    public void FifteenKillsWinOnce()
    {
        Begin();
        foreach (var orc in Orcs())
        {
            orc.takeDamage(2f);
        }
        Engine.Run(5);
        Assert.True(Shown("Victory"));
        Assert.False(Find<AudioSource>("Background music").isPlaying);
        // Exactly one victory sound must have played over the five frames.
        Assert.Single(Sounds(), "victory sound");
        Assert.Equal(1f, Time.timeScale);
        // one swing that takes the count from 14 past 15 wins too
        Begin();
        // Two kills in one swing take the count from 14 to 16, past 15 without landing on it.
        player.orcCount = 14;
        foreach (var orc in Orcs().Take(2))
        {
            orc.health = 1f;
            orc.transform.position = new Vector3(0.5f, 0f, 0f);
        }
        Engine.Run(1, KeyCode.J);
        Engine.Run(10);
        Assert.True(Shown("Victory"));
    }

    [Fact]
    public void LabelsFollowTheirValues()
    {
        Begin();
        Assert.Equal("Health Flask: 1", flask.healthFlaskText.text);
        health.humanHealth = 4;
        coin.coinText = 7;
        Engine.Run(1);
        Assert.Equal("Health: 4", health.healthText.text);
        Assert.Equal("Coint: 7", coin.coin.text);
    }

    [Fact]
    public void SoundsLoadByNameAndOnlyOrcNamesPlay()
    {
        Begin();
        var sounds = Find<soundManagerScript>("Sound Manager");
        Assert.Equal("Human hurt sound", sounds.humanHurt.name);
        Assert.Equal("victory sound", sounds.victory.name);
        // The stub's Resources.Load gives null when no file of the requested name sits in
        // Resources beside the program.
        Assert.Null(sounds.background);
        sounds.playOrcSound("Orc");
        Assert.Empty(Sounds());
    }

    [Fact]
    public void PatrolOrcTurnsAtWallsAndDiesAtZero()
    {
        Begin();
        var orc = Find<OrcScript>("Patrol orc");
        // The patrol starts at (0, -4) between the small walls at x = ±3; after 30 frames it faces
        // left and is below x = 1.5.
        Engine.Run(30);
        Assert.Equal("left", orc.direction);
        Assert.True(orc.transform.position.x < 1.5f);
        orc.takeDamage(5f);
        Assert.Contains("Hurt", orc.animator.triggers);
        // Twenty frames pass the 0.3 s Hurt clip, whose backToIdle event comes on the fifteenth.
        Engine.Run(20);
        Assert.True(orc.animator.bools["isIdle"]);
        orc.takeDamage(15f);
        var at = orc.transform.position.x;
        // Once dead, the orc and its collider are disabled, and it no longer moves.
        Engine.Run(10);
        Assert.False(orc.enabled);
        Assert.False(orc.GetComponent<Collider2D>().enabled);
        Assert.Equal(at, orc.transform.position.x);
    }

    [Fact]
    public void SelectedObjectsDrawTheirGizmos()
    {
        Begin();
        Gizmos.drawn.Clear();
        foreach (var name in new[] { "Coin spawner", "Human", "Orc spawner 1" })
        {
            // Each object's first MonoBehaviour is called directly, as the host's select command
            // would do.
            Engine.Call(Engine.objects.First(o => o.name == name).components.OfType<MonoBehaviour>().First(), "OnDrawGizmosSelected");
        }
        Engine.Call(Orcs()[0], "OnDrawGizmosSelected");
        // The coin line ends at 1 + 3 × 0.75 = 3.25 for four coins. The human's circle sits at its
        // attack point (0.13, 0.07), and orc spawner 1 is at (6, 0.5). The other three gizmos come
        // from the orc spawner and the orc.
        Assert.Equal("line (1.00, 0.00) to (3.25, 0.00)", Gizmos.drawn[0]);
        Assert.Equal("circle (0.13, 0.07) radius 0.5", Gizmos.drawn[1]);
        Assert.Equal("circle (6.00, 0.50) radius 0.5", Gizmos.drawn[2]);
        Assert.Equal(6, Gizmos.drawn.Count);
    }
}
