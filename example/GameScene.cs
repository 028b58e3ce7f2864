/*
 * Builds the whole game scene in code. It makes a sound manager and a music source, then a canvas
 * whose label objects carry a Text beside their script and whose shop, pause, victory and restart
 * panels start inactive. It then makes the player with its body, box, animation events and
 * references to those panels, a coin prefab with its spawner, an orc prefab with fifteen spawners,
 * six walls and a patrol orc. Make places and optionally parents each object, Box adds a sized box
 * collider, and Animate turns (trigger, time, method) triples into an Animator's clips.
 */
using System.Linq;
using Pathfinding;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's scene, as the Unity editor would hold it: the objects that the scripts look up by
/// name, the prefabs, the animation events and the values set in the inspector.
/// </summary>
public static class GameScene
{
    /// <summary>
    /// Masks handed to the scripts below are 1 shifted by these numbers, so 1 &lt;&lt; 8 is 256 for
    /// the human, 1 &lt;&lt; 9 is 512 for orcs and 1 &lt;&lt; 10 is 1024 for walls.
    /// </summary>
    const int humanLayer = 8;
    const int orcLayer = 9;
    const int wallLayer = 10;

    public static void Build()
    {
        var soundManager = Make("Sound Manager", 0f, 0f);
        soundManager.AddComponent<AudioSource>();
        soundManager.AddComponent<soundManagerScript>();
        // plays on awake
        Make("Background music", 0f, 0f).AddComponent<AudioSource>().isPlaying = true;

        // the labels and the panels
        var canvas = Make("Canvas", 0f, 0f);
        // The Text goes on the same object as its label script, because the host's Show prints the
        // Text of every canvas child that has one.
        var coin = Make("Coin symbol", 0f, 0f, canvas).AddComponent<displayCoin>();
        coin.coin = coin.gameObject.AddComponent<Text>();
        var health = Make("Health symbol", 0f, 0f, canvas).AddComponent<displayHealth>();
        health.healthText = health.gameObject.AddComponent<Text>();
        var flask = Make("Health flask symbol", 0f, 0f, canvas).AddComponent<displayHealthFlask>();
        flask.healthFlaskText = flask.gameObject.AddComponent<Text>();
        var shop = Make("Shop", 0f, 0f, canvas);
        shop.AddComponent<ShopScript>();
        var instructions = Make("Instructions", 0f, 0f, canvas);
        var menu = Make("Pause menu", 0f, 0f, canvas);
        menu.AddComponent<Menu>();
        var victory = Make("Victory", 0f, 0f, canvas);
        var restart = Make("Restart", 0f, 0f, canvas);
        // Inactive objects are skipped by GameObject.Find, so these four panels cannot be found by
        // name until something activates them; Instructions stays active and visible.
        foreach (var hidden in new[] { shop, menu, victory, restart })
        {
            hidden.SetActive(false);
        }
        // The restart panel is handed over by reference here, since Find cannot return it while it
        // is inactive.
        Make("Game Script Manager", 0f, 0f).AddComponent<RestartGame>().restartUI = restart;

        // the player
        var human = Make("Human", 0f, 0f);
        human.layer = humanLayer;
        var player = human.AddComponent<HumanMovement>();
        player.rb = human.AddComponent<Rigidbody2D>();
        // AddForce divides by mass, so an impulse of 4 on the human gives a velocity of 2.
        player.rb.mass = 2f;
        Box(human, 0.3f, 0.3f);
        // Each attack clip calls endAttack 0.15 s after its trigger is set; with 0.02 s frames
        // that is the eighth frame, counting the frame that set the trigger.
        player.animator = Animate(human, ("Attack Left", 0.15f, "endAttack"), ("Attack Right", 0.15f, "endAttack"), ("Attack Behind", 0.15f, "endAttack"));
        // As a child, the attack point follows the human, because a child's position is its
        // parent's position plus its local offset.
        player.attackPoint = Make("Attack point", 0f, 0f, human).transform;
        player.enemyLayer = 1 << orcLayer;
        // the right-facing offsets, as the player starts facing right
        player.x = 0.13f;
        player.y = 0.07f;
        player.shop = shop;
        player.instructionUI = instructions;
        player.menu = menu;
        player.victory = victory;

        // a row of coins
        var coinPrefab = Make("Coin", 0f, 0f);
        // Without isTrigger, this bodiless box would undo any move of the human into it; as a
        // trigger, overlapping it calls OnTriggerEnter2D instead.
        Box(coinPrefab, 0.3f, 0.3f).isTrigger = true;
        coinPrefab.AddComponent<CoinScript>();
        var coinSpawner = Make("Coin spawner", 1f, 0f).AddComponent<CointSpawnerScript>();
        // Prefab takes the template out of the scene, so only the spawner's copies count as coins
        // in play.
        coinSpawner.coinPrefab = Engine.Prefab(coinPrefab);
        coinSpawner.numberOfCoin = 4;
        coinSpawner.horizontalDirect = 1;

        // 15 orcs in groups of three along the way
        var orc = Make("Orc", 0f, 0f);
        orc.layer = orcLayer;
        var orcScript = orc.AddComponent<OrcScript_2>();
        orcScript.rb = orc.AddComponent<Rigidbody2D>();
        orcScript.orcCollider = Box(orc, 0.3f, 0.3f);
        // Both isAttacking events land in one clip, orcEndAttack at 0.5 s and then lockOrcAttack
        // at 0.6 s. Both isHurt events share a clip too.
        orcScript.animator = Animate(orc, ("isIdle", 0f, "setAlive"), ("isAttacking", 0.5f, "orcEndAttack"), ("isAttacking", 0.6f, "lockOrcAttack"),
            ("isHurt", 0f, "setEndHurtingFalse"), ("isHurt", 0.25f, "setEndHurtingTrue"));
        orcScript.aIPath = orc.AddComponent<AIPath>();
        orcScript.aIPath.target = human.transform;
        orcScript.humanLayer = 1 << humanLayer;
        orcScript.orcPos = orc.transform;
        // The template leaves the scene, but every spawner below still gets this same object as
        // its prefab.
        Engine.Prefab(orc);
        for (int i = 0; i < 15; i++)
        {
            // i / 3 picks a group, 5 units apart from x = 6, and i % 3 gives y = 0.5, 0 or -0.5,
            // with the middle orc shifted 0.5 right. So i = 0 gives (6, 0.5), i = 4 gives (11.5,
            // 0) and i = 14 gives (26, -0.5).
            float x = 6f + 5f * (i / 3) + (i % 3 == 1 ? 0.5f : 0f);
            Make("Orc spawner " + (i + 1), x, (1 - i % 3) * 0.5f).AddComponent<OrcSpawner>().orcPrefab = orc;
        }

        // the arena's walls, and a patrol orc between two of them
        foreach (var (x, y, width, height) in new[] { (-2.5f, 0f, 1f, 6f), (30.5f, 0f, 1f, 6f), (14f, 2.5f, 34f, 1f), (14f, -2.5f, 34f, 1f), (-3f, -4f, 1f, 1f), (3f, -4f, 1f, 1f) })
        {
            // Each tuple is a centre and a size. The left wall spans x from -3 to -2, the top and
            // bottom walls run from -3 to 31, and the two small boxes at x = ±3 flank the patrol
            // orc at (0, -4).
            Box(Make("Wall", x, y), width, height).gameObject.layer = wallLayer;
        }
        var patrol = Make("Patrol orc", 0f, -4f).AddComponent<OrcScript>();
        patrol.rb = patrol.gameObject.AddComponent<Rigidbody2D>();
        Box(patrol.gameObject, 0.3f, 0.3f);
        patrol.sr = patrol.gameObject.AddComponent<SpriteRenderer>();
        patrol.animator = Animate(patrol.gameObject, ("Hurt", 0.3f, "backToIdle"));
        patrol.colliderLayer = 1 << wallLayer;
    }

    /// <summary>
    /// The position is set before parenting, and SetParent keeps the local value, so a child ends
    /// at its parent's position plus (x, y); every child here uses (0, 0) and sits on its parent.
    /// </summary>
    static GameObject Make(string name, float x, float y, GameObject parent = null)
    {
        var made = new GameObject(name);
        made.transform.position = new Vector3(x, y, 0f);
        if (parent != null)
        {
            made.transform.SetParent(parent.transform);
        }
        return made;
    }

    static Collider2D Box(GameObject owner, float width, float height)
    {
        var box = owner.AddComponent<Collider2D>();
        box.size = new Vector2(width, height);
        return box;
    }

    // the clips' animation events: trigger, time in the clip, method
    static Animator Animate(GameObject owner, params (string trigger, float time, string method)[] events)
    {
        var animator = owner.AddComponent<Animator>();
        // GroupBy keeps the given order within a trigger, and the stub's Animator stops at the
        // first event not yet due, so a trigger's times must be listed in ascending order.
        foreach (var clip in events.GroupBy(e => e.trigger))
        {
            animator.clips[clip.Key] = clip.Select(e => (e.time, e.method)).ToArray();
        }
        return animator;
    }
}
