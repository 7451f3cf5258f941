/*
 * Builds small Ice, Heaven and Tutorial levels inside Scenes.Level callbacks, wires enemy and
 * scenery components onto fresh objects, then steps the host with Host.Frames and Host.Seconds and
 * asserts animator parameters, positions, sorting layers and manager lists. Objects made in a
 * setup callback are captured into locals declared before it, so later steps can reach them. Many
 * steps call Animator.Play twice in a row to run one state's enter and exit, so the order of those
 * calls matters. Shared singletons (WalrusManager, RabbitManager and LevelManager instances) are
 * read and, in some tests, set directly between steps.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class IceHeavenTests : SceneTest
{
    /// <summary>
    /// Makes a named, tagged object through Scenes.Make and places it at (x, y); it defaults to
    /// "Untagged", no parent and the origin.
    /// </summary>
    static GameObject Obj(string name, string tag = "Untagged", GameObject parent = null, float x = 0, float y = 0)
    {
        return Scenes.Make(name, tag, parent).At(x, y);
    }

    /// <summary>
    /// Every level here that needs a snake also gets a camera, made first; the returned
    /// SnakeMovement exposes head, segment4 and frozen to the tests.
    /// </summary>
    static SnakeMovement Snake() { Scenes.Camera(); return Scenes.Snake(); }
    /// <summary>
    /// Maps any angle into [0, 360). C#'s % keeps the sign of the dividend, so the second modulo is
    /// needed: -30 gives -30, then 330, then 330; 400 gives 40.
    /// </summary>
    static float Wrap(float degrees) { return ((degrees % 360) + 360) % 360; }

    // False until about s seconds from now, true just after.
    static void Until(float s, System.Func<bool> check)
    {
        // Checks at s - 0.1 and s + 0.1 seconds after the call. Time adds up across calls, so two
        // calls in a row measure from where the first one left off.
        Host.Seconds(s - 0.1f);
        Assert.False(check());
        Host.Seconds(0.2f);
        Assert.True(check());
    }

    [Fact]
    public void WalrusWalksItsPathStopsToBreatheFrostTurnsWhenSnakeFrozenAndFreesItsPath()
    {
        SnakeMovement snake = null;
        GameObject walrus = null, breath = null;
        Animator anim = null, breathAnim = null;
        Scenes.Level("Ice", () =>
        {
            snake = Snake();
            GameObject m = Obj("WalrusManager");
            // Four horizontal paths from x -30 to 30 at y 20, 21, 22 and 23, so the y of a path's
            // first node identifies it in the assertions below.
            for (int i = 0; i < 4; i++)
                m.With<iTweenPath>(p => { p.pathName = "WalrusPath" + i; p.nodes = new List<Vector3> { new Vector3(-30, 20 + i, 0), new Vector3(30, 20 + i, 0) }; });
            m.With<WalrusManager>();
            walrus = Obj("Walrus");
            walrus.layer = 8;
            anim = walrus.With<Animator>();
            walrus.With<CircleCollider2D>();
            walrus.With<BoxCollider2D>();
            Obj("Splash", parent: walrus);
            breath = Obj("Frost Breath", parent: walrus);
            breath.layer = 8;
            breathAnim = breath.With<Animator>();
            breath.With<BoxCollider2D>(b => b.enabled = false);
            GameObject h1 = Obj("Hole 1", x: 40), h2 = Obj("Hole 2", x: -40);
            h1.With<CircleCollider2D>(); h2.With<CircleCollider2D>();
            walrus.With<WalrusAnimation>(w => { w.iceHole1 = h1; w.iceHole2 = h2; });
            Host.State<AllowWalrusMovement>(anim, "Walrus_Emerge");
            Host.State<StopWalrusAttack>(anim, "Walrus_Attack");
            Host.State<StopFrostBreath>(breathAnim, "Breathing", 1f);
            anim.Play("Walrus_Emerge");
        });
        // openPaths is projected to each path's first-node y; before any frame runs, all four are
        // open.
        Assert.Equal(new[] { 20f, 21, 22, 23 }, WalrusManager.instance.openPaths.ConvertAll(p => p[0].y));
        Host.Frames(5);
        // takes the first path and waits there until its emerging state ends
        Assert.Equal(new[] { 21f, 22, 23 }, WalrusManager.instance.openPaths.ConvertAll(p => p[0].y));
        // The walrus has taken the y 20 path and sits at its start while the emerge state lasts;
        // five more frames leave it there.
        Vector3 start = walrus.transform.position;
        Assert.Equal(20f, start.y, 3);
        Host.Frames(5);
        Assert.Equal(start, walrus.transform.position);
        anim.Play("Walrus_Walk");
        Host.Seconds(1);
        float dx = walrus.transform.position.x - start.x;
        // After a second of walking the expected distance is 0.03 × 60 = 1.8 units, compared to
        // one decimal place.
        Assert.Equal(0.03f * 60, Mathf.Abs(dx), 1);
        // The walrus's forward axis points along its travel: its x equals the sign of the distance
        // walked.
        Assert.Equal((float)System.Math.Sign(dx), walrus.transform.TransformDirection(Vector3.forward).x, 3);

        // the head ahead on its ray: it stops, and breathes frost 2 s later
        snake.head.transform.position = walrus.transform.position + walrus.transform.TransformDirection(Vector3.forward) * 5;
        Host.Frames(2);
        Vector3 stop = walrus.transform.position;
        Assert.True(anim.GetBool("Attacking"));
        // Breathing is still false at 1.9 s and true at 2.1 s, and the walrus has not moved during
        // that wait.
        Until(2, () => breathAnim.GetBool("Breathing"));
        Assert.Equal(stop, walrus.transform.position);
        // the breath's collider is on only in the middle of the breath
        breathAnim.Play("Breathing");
        BoxCollider2D cone = breath.GetComponent<BoxCollider2D>();
        // Times add up inside the Breathing state: the cone is off at 0.2 s, on at 0.5 s and off
        // again at 0.8 s.
        Host.Seconds(0.2f);
        Assert.False(cone.enabled);
        Host.Seconds(0.3f);
        Assert.True(cone.enabled);
        Host.Seconds(0.3f);
        Assert.False(cone.enabled);
        breathAnim.Play("Idle");
        Assert.False(breathAnim.GetBool("Breathing"));

        // the attack ends: it turns round (1 s) and walks back
        snake.head.transform.position = Vector3.zero;
        anim.Play("Walrus_Attack");
        anim.Play("Walrus_Idle");
        Assert.False(anim.GetBool("Attacking"));
        // At 0.5 s it is still turning in place; by 2 s it has walked the opposite way from its
        // first walk.
        Host.Seconds(0.5f);
        Assert.Equal(stop, walrus.transform.position);
        Host.Seconds(1.5f);
        Assert.Equal(-(float)System.Math.Sign(dx), (float)System.Math.Sign(walrus.transform.position.x - stop.x));

        // the snake frozen: seeing it, it turns round without attacking
        snake.frozen = true;
        stop = walrus.transform.position;
        snake.head.transform.position = stop + walrus.transform.TransformDirection(Vector3.forward) * 5;
        Host.Seconds(2);
        Assert.False(anim.GetBool("Attacking"));
        Assert.Equal((float)System.Math.Sign(dx), (float)System.Math.Sign(walrus.transform.position.x - stop.x));

        // dying: it stops, frees its path and loses its breath
        anim.Play("Death");
        Host.Frames(2);
        // On death its path (y 20) goes back on the end of the open list, after 21, 22 and 23, and
        // the Frost Breath child is destroyed; Unity's == null is true for destroyed objects.
        Assert.Equal(new[] { 21f, 22, 23, 20 }, WalrusManager.instance.openPaths.ConvertAll(p => p[0].y));
        Assert.True(breath == null);
        stop = walrus.transform.position;
        Host.Seconds(1);
        // A dead walrus stays where it stopped for the whole second.
        Assert.Equal(stop, walrus.transform.position);
    }

    // Heaven's and Ice's bounds (only their radius is read) and a firefly landed on the ground.
    static Animator Firefly(float x, float y, bool tutorial = false)
    {
        Obj("EnemyBounds").With<CircleCollider2D>(c => { c.radius = 30; c.enabled = false; });
        GameObject fly = Obj("Firefly", x: x, y: y);
        Animator anim = fly.With<Animator>();
        fly.With<SpriteRenderer>();
        fly.With<CircleCollider2D>(c => c.isTrigger = true);
        // The tutorial flag decides whether the firefly walks off or stays put, as the tutorial
        // test checks.
        fly.With<FireflyAnimationNew>(f => f.isTutorial = tutorial);
        Host.State<FireflyMovementNew>(anim, "Firefly_Walking");
        Host.State<FireflyBursting>(anim, "Firefly_Flying");
        anim.Play("Firefly_Walking");
        return anim;
    }

    [Fact]
    public void FireflyTakesOffWhenTheHeadStaysNearBurstsAtTheSunAndBouncesOffSegmentsAndBounds()
    {
        SnakeMovement snake = null;
        GameObject fly = null;
        Animator anim = null;
        Scenes.Level("Heaven", () =>
        {
            snake = Snake();
            Obj("Sun");
            // Placed at (100, 100), but Heaven moves it: the check needs max(|x|, |y|) of at least
            // 7 with |x| < 20 and |y| < 23; (5, 8) passes, (5, 5) fails.
            anim = Firefly(100, 100);
            fly = anim.gameObject;
        });
        Host.Frames(1);
        Vector3 p = fly.transform.position;
        // Heaven places it off the middle of the screen
        Assert.True(System.Math.Max(Mathf.Abs(p.x), Mathf.Abs(p.y)) >= 7 && Mathf.Abs(p.x) < 20 && Mathf.Abs(p.y) < 23, "at " + p);
        // the head near it for 3 s (its collider off: no bounce): it takes off
        snake.head.GetComponent<Collider2D>().enabled = false;
        snake.head.transform.position = p;
        // With the head on it, TakingOff is false at 2.9 s and true at 3.1 s, and Landing stays
        // false.
        Until(3, () => anim.GetBool("TakingOff"));
        Assert.False(anim.GetBool("Landing"));
        // taking off: it turns to the Sun and shakes in place
        anim.Play("Firefly_TakingOff");
        p = fly.transform.position;
        Host.Seconds(1);
        Vector3 q = fly.transform.position;
        // Shaking moves it, but by less than 2 units in a second; its up axis is within 20° of the
        // way to the Sun at the origin.
        Assert.True(q != p && (q - p).magnitude < 2, "shook to " + q);
        Assert.InRange(Vector3.Angle(fly.transform.up, Vector3.zero - q), 0, 20);
        // flying: to the Sun, and near it, it lands
        anim.Play("Firefly_Flying");
        Host.Frames(1);
        // Flying puts its sprite at sorting order 4.
        Assert.Equal(4, fly.GetComponent<SpriteRenderer>().sortingOrder);
        Assert.False(anim.GetBool("Landing"));
        // After 3.5 s of flying it has landed exactly on the Sun, with TakingOff cleared.
        Host.Seconds(3.5f);
        Assert.True(anim.GetBool("Landing"));
        Assert.False(anim.GetBool("TakingOff"));
        Assert.Equal(Vector3.zero, fly.transform.position);
        // walking, it bounces off a segment, then back from the bounds
        anim.Play("Firefly_Walking");
        // A trigger segment on top of it at (20, 20) pushes it outward within two frames, so both
        // coordinates grow past 20.
        fly.transform.position = new Vector3(20, 20, 0);
        Obj("Segment", "Segment", x: 20, y: 20).With<CircleCollider2D>(c => c.isTrigger = true);
        Host.Frames(2);
        q = fly.transform.position;
        Assert.True(q.x > 20 && q.y > 20, "bounced to " + q);
        Host.Seconds(3);
        Vector3 r = fly.transform.position;
        // (20, 20) is about 28.3 from the origin, close to the 30 radius, so within 3 s it turns
        // back: it stays within 30.1 and both coordinates shrink.
        Assert.True(r.magnitude < 30.1f && r.x < q.x && r.y < q.y, "turned back at " + r);
        // outside the bounds, heading further out: it turns back once and comes in
        fly.transform.position = new Vector3(-22, 22, 0);
        // The private randomPoint field is set by reflection to (-40, 40), further out than the
        // fly at (-22, 22), about 31.1 from the origin; within a second it must be back inside 30.
        typeof(FireflyAnimationNew).GetField("randomPoint", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(fly.GetComponent<FireflyAnimationNew>(), new Vector3(-40, 40, 0));
        Host.Seconds(1);
        Assert.True(fly.transform.position.magnitude < 30, "stuck at " + fly.transform.position);
    }

    [Fact]
    public void FireflyInTheTutorialStaysWhereItIsPutAndInIceTakesOffFromFurther()
    {
        Animator anim = null;
        Scenes.Level("Tutorial", () =>
        {
            Snake();
            // the tutorial's RabbitManager after two kills (its Start, not run here, would register it)
            RabbitManager.instance = Obj("RabbitManager").With<RabbitManager>(r => { r.enabled = false; r.rabbitsKilled = 2; });
            anim = Firefly(3, 4, true);
        });
        // A tutorial firefly keeps its spot (3, 4) for a second, scaled to 1.1 on x and y and
        // turned off zero on z.
        Host.Seconds(1);
        Transform t = anim.transform;
        Assert.Equal(new Vector3(3, 4, 0), t.position);
        Assert.Equal(new Vector3(1.1f, 1.1f, 1), t.localScale);
        Assert.NotEqual(0f, t.eulerAngles.z);

        SnakeMovement snake = null;
        Scenes.Level("Ice", () => { snake = Snake(); anim = Firefly(10, 10); });
        // The head is re-placed every frame because the walking fly moves; it stays 6 units to its
        // right for 155 frames until TakingOff is set.
        for (int i = 0; i < 155; i++)
        {
            snake.head.transform.position = anim.transform.position + new Vector3(6, 0, 0);
            Host.Frames(1);
        }
        Assert.True(anim.GetBool("TakingOff"));
    }

    [Fact]
    public void CrowsTakeHomeWaypointsAttackTheMiddleSegmentGoHomeAndGiveBackTheirWaypoint()
    {
        SnakeMovement snake = null;
        CrowManager crows = null;
        GameObject[] crow = new GameObject[2];
        Scenes.Level("Heaven", () =>
        {
            snake = Snake();
            Obj("EnemyBounds").With<CircleCollider2D>(c => { c.radius = 30; c.enabled = false; });
            // Three waypoints for two crows; each crow takes one from the list at start, leaving
            // one.
            crows = Obj("CrowManager").With<CrowManager>(m => m.waypoints = new List<GameObject> { Obj("W0", x: 10, y: 10), Obj("W1", x: -10, y: 10), Obj("W2", x: 10, y: -10) });
            for (int i = 0; i < 2; i++)
            {
                crow[i] = Obj("Crow " + i, "Enemy");
                crow[i].With<Animator>();
                crow[i].With<CircleCollider2D>(c => c.isTrigger = true);
                crow[i].With<EnemyMovement>(e => { e.minMovementSpeed = 2; e.minTimer = 1; e.minDirLength = 1; e.maxDirLength = 2; e.rotationSpeed = 1; });
                crow[i].With<CrowAnimation>(c => { c.movementSpeed = 4; c.rotationSpeed = 1; });
            }
        });
        // each crow starts at a waypoint of its own, taken from the manager's list
        Assert.Single(crows.waypoints);
        Vector3[] home = { crow[0].transform.position, crow[1].transform.position };
        // The set holds both homes, the remaining waypoint and the three original positions; its
        // count stays 3 only if all of them lie on those three positions.
        var spots = new HashSet<Vector3> { home[0], home[1], crows.waypoints[0].transform.position };
        spots.UnionWith(new[] { new Vector3(10, 10, 0), new Vector3(-10, 10, 0), new Vector3(10, -10, 0) });
        Assert.Equal(3, spots.Count);
        Host.Seconds(1);
        Assert.NotEqual(home[0], crow[0].transform.position);
        Animator a0 = crow[0].GetComponent<Animator>();
        EnemyMovement m0 = crow[0].GetComponent<EnemyMovement>();

        // attack: at the middle segment, until called off
        Vector3 target = snake.segment4.transform.position;
        float before = Vector3.Distance(crow[0].transform.position, target);
        crows.CallAttack();
        Host.Seconds(1);
        Assert.Equal(before - 6, Vector3.Distance(crow[0].transform.position, target), 1);
        // Attacking turns the crow's EnemyMovement off.
        Assert.True(a0.GetBool("Attacking") && !m0.enabled);
        crows.CallDisengage();
        // Eight seconds after CallDisengage both crows have stopped attacking and wander again.
        Host.Seconds(8);
        for (int i = 0; i < 2; i++)
        {
            Assert.False(crow[i].GetComponent<Animator>().GetBool("Attacking"));
            Assert.True(crow[i].GetComponent<EnemyMovement>().enabled);
        }
        // attacking again, touching the snake sends it home by itself
        crows.CallAttack();
        Host.Seconds(3);
        // Three seconds into a second attack, crow 0 has stopped attacking but its movement is
        // still off while it heads home; six seconds later its movement is back on.
        Assert.False(a0.GetBool("Attacking") || m0.enabled);
        Host.Seconds(6);
        Assert.True(m0.enabled);
        // a destroyed crow gives its waypoint back
        Object.Destroy(crow[0]);
        Host.Frames(1);
        // The destroyed crow's home is added back to the waypoints, after the one already there,
        // at index 1.
        Assert.Equal(home[0], crows.waypoints[1].transform.position);
    }

    [Fact]
    public void OwlsChargeBySideTheirLightningGoesOutwardThenTheyRechargeAndAnEatenOwlFreesItsPlace()
    {
        OwlRespawnManager spots = null;
        Animator[] owl = new Animator[2];
        Scenes.Level("Heaven", () =>
        {
            Snake();
            Scenes.Audio();
            // Owls take the positions in list order, so owl 0 goes to (-8, 5) and owl 1 to (8, 5),
            // and the list is emptied; a negative x gives LeftSide.
            spots = Obj("OwlRespawnManager").With<OwlRespawnManager>(m => m.positions = new List<Vector3> { new Vector3(-8, 5, 0), new Vector3(8, 5, 0) });
            for (int i = 0; i < 2; i++)
            {
                GameObject o = Obj("Owl " + i, "Enemy");
                owl[i] = o.With<Animator>();
                o.With<CircleCollider2D>();
                o.With<Enemy>(e => { e.numSegments = 1; e.segmentSprite = Host.Prefab("Owl Segment", g => g.With<SpriteRenderer>()); });
                o.With<OwlAnimation>();
                Host.State<LightningActivation>(owl[i], "Owl_Attack");
                foreach (string side in new[] { "Left", "Right" })
                {
                    GameObject cell = Obj("Owl_Lightning_" + side, parent: o);
                    Host.State<LightningDeactivation>(cell.With<Animator>(), "Lightning");
                    cell.With<LightningAnimation>(l => { l.isRight = side == "Right"; l.enabled = false; });
                }
            }
        });
        Host.Frames(1);
        Assert.Equal(new Vector3(-8, 5, 0), owl[0].transform.position);
        Assert.Equal(new Vector3(8, 5, 0), owl[1].transform.position);
        Assert.Empty(spots.positions);
        Assert.True(owl[0].GetBool("LeftSide") && !owl[1].GetBool("LeftSide"));
        // the left owl charges after 5 s, the right one after 10 s
        Until(5, () => owl[0].GetBool("isCharging"));
        Assert.True(owl[0].GetBool("isAttacking"));
        Assert.False(owl[1].GetBool("isCharging"));
        Host.Seconds(5);
        Assert.True(owl[1].GetBool("isCharging") && owl[1].GetBool("isAttacking"));

        // the attack places its cells beside it and sends them outward
        owl[0].Play("Owl_Attack");
        // The cells sit 1.25 either side of the owl at (-8, 5), raised 0.25 and at z -0.1: x -9.25
        // and -6.75.
        Transform left = owl[0].transform.GetChild(0), right = owl[0].transform.GetChild(1);
        Assert.Equal(new Vector3(-9.25f, 5.25f, -0.1f), left.position);
        Assert.Equal(new Vector3(-6.75f, 5.25f, -0.1f), right.position);
        Assert.False(left.GetComponent<Animator>().GetBool("isWaiting"));
        Host.Seconds(0.5f);
        // Half a second later each cell has moved 6 units outward: -9.25 to -15.25 and -6.75 to
        // -0.75.
        Assert.Equal(-15.25f, left.position.x, 3);
        Assert.Equal(-0.75f, right.position.x, 3);
        // the left cell's lightning ends: the owl de-charges, the cells wait, and it charges 10 s later
        left.GetComponent<Animator>().Play("Lightning");
        left.GetComponent<Animator>().Play("Lightning_Waiting");
        Assert.True(owl[0].GetCurrentAnimatorStateInfo(0).IsName("Owl_Decharge"));
        Assert.False(owl[0].GetBool("isCharging") || owl[0].GetBool("isAttacking"));
        Assert.True(left.GetComponent<Animator>().GetBool("isWaiting") && right.GetComponent<Animator>().GetBool("isWaiting"));
        // A waiting cell stays where it is, and the owl's next charge comes between 9.9 s and 10.1
        // s after the decharge.
        Host.Seconds(9.9f);
        Assert.Equal(-0.75f, right.position.x, 3);
        Assert.False(owl[0].GetBool("isCharging"));
        Host.Seconds(0.2f);
        Assert.True(owl[0].GetBool("isCharging"));

        // eaten, the owl frees its place
        Obj("Consume", x: -8, y: 5).With<CircleCollider2D>(c => c.isTrigger = true).gameObject.With<ConsumeColliderScript>();
        Host.Frames(1);
        Assert.True(owl[0].GetCurrentAnimatorStateInfo(0).IsName("Death"));
        Assert.Equal(new[] { new Vector3(-8, 5, 0) }, spots.positions);
    }

    [Fact]
    public void WolvesTakeTheirPlaceAndChargeAfter5sOnTheLeftOr10sOnTheRightAndAgain10sAfterInvokeMe()
    {
        WolfRespawnManager spots = null;
        Animator[] wolf = new Animator[2];
        Scenes.Level("Ice", () =>
        {
            // Wolf 0 takes (9, -4) on the right and wolf 1 takes (-9, -4) on the left.
            spots = Obj("WolfRespawnManager").With<WolfRespawnManager>(m => m.positions = new List<Vector3> { new Vector3(9, -4, 0), new Vector3(-9, -4, 0) });
            for (int i = 0; i < 2; i++)
            {
                wolf[i] = Obj("Wolf " + i, "Enemy").With<Animator>();
                wolf[i].gameObject.With<WolfAnimation>();
            }
        });
        Host.Frames(1);
        Assert.Equal(new Vector3(9, -4, 0), wolf[0].transform.position);
        Assert.Equal(new Vector3(-9, -4, 0), wolf[1].transform.position);
        Assert.Empty(spots.positions);
        // The left wolf charges at 5 s. The second Until starts at 5.1 s, so it checks the right
        // wolf at 9.9 s and 10.1 s, its 10 s mark.
        Until(5, () => wolf[1].GetBool("isCharging"));
        Assert.True(wolf[1].GetBool("isAttacking"));
        Until(4.9f, () => wolf[0].GetBool("isCharging"));
        Assert.True(wolf[0].GetBool("isAttacking"));
        // de-charged, InvokeMe has it charge again 10 s later
        wolf[0].SetBool("isCharging", false);
        wolf[0].GetComponent<WolfAnimation>().InvokeMe();
        Until(10, () => wolf[0].GetBool("isCharging"));
    }

    [Fact]
    public void WhaleMovesEvery3sUntilTheBossWakesThenActivatesFacingAwayAttacksAndLungesAtTheHead()
    {
        SnakeMovement snake = null;
        Animator whale = null;
        Scenes.Level("Ice", () =>
        {
            Scenes.Make("LevelManager").With<LevelManager>();
            snake = Snake();
            GameObject w = Obj("Whale", x: 6, y: 0);
            whale = w.With<Animator>();
            w.With<SpriteRenderer>();
            w.With<WhaleAnimation>();
            Host.State<WhaleMovingTransition>(whale, "Whale_Moving");
            Host.State<WhaleActivationTransition>(whale, "Whale_Activation");
            Host.State<WhaleLunge>(whale, "Whale_Attack");
            Host.State<WhaleAttackTransition>(whale, "Whale_Attack");
            Host.State<WhaleLayerChange>(whale, "Whale_Dive");
            Host.State<DestroyWhale>(whale, "Whale_Death");
            whale.Play("Whale_Idle");
        });
        Transform t = whale.transform;
        Host.Frames(1);
        // DistanceToSnake reads 6 for a whale placed at x 6.
        Assert.Equal(6f, whale.GetFloat("DistanceToSnake"), 3);
        Until(3, () => whale.GetBool("Moving"));
        // moving turns it by 90 to 270 degrees; done, it moves again 3 s later
        float z = t.eulerAngles.z;
        whale.Play("Whale_Moving");
        // Entering Whale_Moving turns it by 90 to 270 degrees; Wrap handles a negative difference,
        // so going from 350 to 80 counts as 90.
        Assert.InRange(Wrap(t.eulerAngles.z - z), 90, 270);
        whale.Play("Whale_Idle");
        Assert.False(whale.GetBool("Moving"));
        Until(3, () => whale.GetBool("Moving"));

        // the boss awake: it activates facing away from the head (30 degrees off), on the Bat layer meanwhile
        LevelManager.instance.bossActivated = true;
        snake.head.transform.position = new Vector3(0, 4, 0);
        Host.Frames(1);
        Assert.True(whale.GetBool("Activate"));
        whale.Play("Whale_Activation");
        // The check accepts two headings, 30° either side of 180 once shifted by 90: z of 240 or
        // 300, to two decimals.
        Assert.Equal(30f, Mathf.Abs(Wrap(t.eulerAngles.z - 90) - 180), 2);
        SpriteRenderer sr = whale.GetComponent<SpriteRenderer>();
        // The sprite is on the Bat layer during activation and back on Whale once it leaves, with
        // Activate cleared.
        Assert.Equal("Bat", sr.sortingLayerName);
        whale.Play("Whale_Idle");
        Assert.False(whale.GetBool("Activate"));
        Assert.Equal("Whale", sr.sortingLayerName);
        // then it attacks 3 s later, lunges 3 s into the attack and turns towards the head
        Until(3, () => whale.GetBool("Attacking"));
        whale.Play("Whale_Attack");
        // off is the angle between the whale's up axis and the head when the attack starts; by 2.9
        // s it has shrunk by over 20°, and Lunge turns on between 2.9 s and 3.1 s.
        float off = Vector3.Angle(t.up, snake.head.transform.position - t.position);
        Host.Seconds(2.9f);
        Assert.False(whale.GetBool("Lunge"));
        Assert.True(Vector3.Angle(t.up, snake.head.transform.position - t.position) < off - 20);
        Host.Seconds(0.2f);
        Assert.True(whale.GetBool("Lunge"));
        whale.Play("Whale_Idle");
        Assert.False(whale.GetBool("Lunge"));
        // the boss asleep again: no more attacking
        LevelManager.instance.bossActivated = false;
        LevelManager.instance.levelComplete = true;
        Host.Seconds(3.1f);
        Assert.False(whale.GetBool("Attacking"));
        Assert.True(whale.GetBool("LevelComplete"));
        // diving: on the Ground layer, in front; and dying removes it
        whale.Play("Whale_Dive");
        Assert.Equal("Ground", sr.sortingLayerName);
        Assert.Equal(4, sr.sortingOrder);
        whale.Play("Whale_Death");
        Assert.Equal("Whale", sr.sortingLayerName);
        whale.Play("Whale_Gone");
        Host.Frames(1);
        Assert.True(whale == null);
    }

    // The thunderbird, its wings and its circle: their animators.
    static Animator[] Thunderbird()
    {
        // The returned array is ordered bird, left wing, right wing, circle. The wings carry the
        // "Left Wing" and "Right Wing" tags and each wing is given both wings.
        GameObject b = Obj("Thunderbird");
        GameObject[] w = { Obj("Left", "Left Wing", b), Obj("Right", "Right Wing", b) };
        Animator[] a = { b.With<Animator>(), w[0].With<Animator>(), w[1].With<Animator>(), Obj("Circle", parent: b).With<Animator>() };
        foreach (GameObject g in w)
        {
            g.With<SpriteRenderer>();
            g.With<WingAnimation>(x => { x.leftWing = w[0]; x.rightWing = w[1]; });
        }
        b.With<ThunderBirdAnimation>(x => { x.myLeftWing = w[0]; x.myRightWing = w[1]; });
        a[3].gameObject.With<ThunderBirdCircleAnimation>();
        Host.State<DestroyThunderbird>(a[0], "Death");
        return a;
    }

    [Fact]
    public void ThunderbirdWakesWithTheBossItsWingsAttackInTurnAndItSleepsWhenBothWingsDeactivate()
    {
        Animator[] a = null;
        Scenes.Level("Heaven", () => { Scenes.Make("LevelManager").With<LevelManager>(); Snake(); a = Thunderbird(); });
        Animator bird = a[0], left = a[1], right = a[2], circle = a[3];
        WingAnimation[] wing = { left.GetComponent<WingAnimation>(), right.GetComponent<WingAnimation>() };
        // stationary, the wings idle every 10 s
        Host.Seconds(10.1f);
        Assert.True(left.GetBool("Idle"));
        left.Play("Idle");
        Host.Frames(1);
        Assert.False(left.GetBool("Idle"));
        Assert.Equal("Stationary", wing[0].wingState);
        Assert.False(bird.GetBool("Activating"));
        // the boss awake: activating, then activated
        LevelManager.instance.bossActivated = true;
        // After the boss wakes, the left wing is activating by 0.4 s, but the bird only between
        // 0.4 s and 0.6 s.
        Host.Seconds(0.4f);
        Assert.True(left.GetBool("Activating"));
        Assert.False(bird.GetBool("Activating"));
        Host.Seconds(0.2f);
        Assert.True(bird.GetBool("Activating"));
        // Entering Activating on the bird and both wings sets Activated on all three and clears
        // Activating within two frames.
        foreach (Animator x in new[] { bird, left, right }) x.Play("Activating");
        Host.Frames(2);
        Assert.True(bird.GetBool("Activated") && left.GetBool("Activated") && right.GetBool("Activated"));
        Assert.False(bird.GetBool("Activating") || left.GetBool("Activating"));
        // the left wing's timer: the bird readies its left attack at 5, the wing attacks at 0
        Host.Seconds(4.1f);
        Assert.True(bird.GetBool("Left Attack"));
        Assert.Equal("Activated", wing[0].wingState);
        Host.Seconds(5);
        Assert.Equal("Attacking", wing[0].wingState);
        Assert.True(left.GetBool("Attacking"));
        Assert.Equal("Activated", wing[1].wingState);
        // its retracting animation events
        wing[0].IAmRetracting(1);
        bird.GetComponent<ThunderBirdAnimation>().LeftRetract(1);
        Host.Frames(1);
        Assert.False(left.GetBool("Attacking") || bird.GetBool("Left Attack"));
        wing[0].IAmRetracting(0);
        Host.Frames(1);
        Assert.Equal("Activated", wing[0].wingState);
        // then the right wing's turn, 9 s on
        Host.Seconds(9);
        Assert.Equal("Attacking", wing[1].wingState);
        Assert.Equal("Activated", wing[0].wingState);
        wing[1].IAmRetracting(1);
        Host.Frames(1);
        wing[1].IAmRetracting(0);
        // the boss asleep: both wings deactivate, then the bird
        LevelManager.instance.bossActivated = false;
        // With the boss asleep, within four frames both wings and then the bird deactivate;
        // IAmStationary(1) clears the bird's Deactivating.
        Host.Frames(4);
        Assert.True(left.GetBool("Deactivating") && right.GetBool("Deactivating"));
        Assert.True(bird.GetBool("Deactivating"));
        Assert.False(bird.GetBool("Activated"));
        bird.GetComponent<ThunderBirdAnimation>().IAmStationary(1);
        Assert.False(bird.GetBool("Deactivating"));
        LevelManager.instance.levelComplete = true;
        Host.Frames(1);
        // LevelComplete reaches the bird, the left wing and the circle; Death then Gone destroys
        // the bird a frame later.
        Assert.True(bird.GetBool("LevelComplete") && left.GetBool("LevelComplete") && circle.GetBool("LevelComplete"));
        bird.Play("Death");
        bird.Play("Gone");
        Host.Frames(1);
        Assert.True(bird == null);
    }

    [Fact]
    public void MovingRabbitWalksInsideTheBoundsAndBouncesOffSegmentsAndTheMiddleTheOtherIdlesAndTheKnotGoes()
    {
        Animator rabbit = null, still = null, knot = null;
        GameObject middle = null;
        Scenes.Level("Heaven", () =>
        {
            GameObject bounds = Obj("EnemyBounds");
            // The bounds radius is 12; the Middle object waits at x -30 until Bounce moves it.
            bounds.With<CircleCollider2D>(c => { c.radius = 12; c.enabled = false; });
            middle = Obj("Middle", "Middle", x: -30);
            middle.With<CircleCollider2D>();
            GameObject r = Obj("Rabbit", x: 5, y: 5);
            rabbit = r.With<Animator>();
            r.With<SpriteRenderer>(s => s.sortingOrder = 3);
            r.With<CircleCollider2D>(c => c.isTrigger = true);
            r.With<MovingRabbitAnimation>(m => m.bounds = bounds);
            still = Obj("Stationary Rabbit").With<Animator>();
            still.gameObject.With<StationaryRabbitAnimation>();
            knot = Obj("Knot").With<Animator>();
            Host.State<DestroyKnot>(knot, "Knot_Untie");
        });
        Host.Frames(1);
        Assert.True(still.GetBool("Idling"));
        // HeadProximity reads 5, with no snake made in this setup.
        Assert.Equal(5f, rabbit.GetFloat("HeadProximity"));
        Transform t = rabbit.transform;
        Assert.Equal(new Vector3(5, 5, 0), t.position);
        rabbit.Play("Rabbit_Movement");
        float far = 0;
        // Over 30 one-second steps the rabbit must stay within 12.1 of the origin and cover more
        // than 30 units in all.
        for (int i = 0; i < 30; i++)
        {
            Vector3 p = t.position;
            Host.Seconds(1);
            Assert.True(t.position.magnitude < 12.1f, "out at " + t.position);
            far += (t.position - p).magnitude;
        }
        Assert.True(far > 30, "walked " + far);
        // The sorting order set to 3 at setup is 0 once the rabbit has moved.
        Assert.Equal(0, rabbit.GetComponent<SpriteRenderer>().sortingOrder);
        // bouncing off a segment or the Middle, it heads the other way each time
        Transform seg = Obj("Segment", "Segment").With<CircleCollider2D>().transform;
        Vector3 d1 = Bounce(t, seg), d2 = Bounce(t, seg), d3 = Bounce(t, middle.transform);
        // A negative dot product between two bounce directions means the second points the
        // opposite way from the first.
        Assert.True(Vector3.Dot(d1, d2) < 0 && Vector3.Dot(d2, d3) < 0, d1 + " " + d2 + " " + d3);
        // Untying the knot destroys the Middle object within a frame.
        knot.Play("Knot_Untie");
        Host.Frames(1);
        Assert.True(middle == null);
    }

    // Puts the rabbit on an obstacle near the middle; returns where it heads in the next frames.
    static Vector3 Bounce(Transform rabbit, Transform obstacle)
    {
        // Both are stacked on (1, -1) so the rabbit starts touching the obstacle; its move over
        // four frames is the bounce direction.
        obstacle.position = rabbit.position = new Vector3(1, -1, 0);
        Host.Frames(4);
        Vector3 d = rabbit.position - new Vector3(1, -1, 0);
        // The obstacle goes back out to (-30, 0), with a frame to end the contact, so the next
        // bounce starts clean.
        obstacle.position = new Vector3(-30, 0, 0);
        Host.Frames(1);
        return d;
    }

    [Fact]
    public void HeavenStarsFadeOutSwapToTheNextSpriteAndFadeBackIn()
    {
        SpriteRenderer sky = null;
        Sprite[] stars = { new Sprite("Stars 1"), new Sprite("Stars 2"), new Sprite("Stars 3") };
        Scenes.Level("Heaven", () => sky = Obj("Stars").With<SpriteRenderer>(s => s.gameObject.With<HeavenStarsAnimation>(h => { h.starPiece1 = stars[0]; h.starPiece2 = stars[1]; h.starPiece3 = stars[2]; })));
        Host.Frames(1);
        // The first sprite is one of the three, and i records which one so the next two can be
        // predicted with wrap-around: i = 2 leads to stars[0].
        int i = System.Array.IndexOf(stars, sky.sprite);
        Assert.True(i >= 0);
        Host.Seconds(6.9f);
        Assert.Equal(1f, sky.color.a);
        // after 7 s it fades out (1.25 s), then shows the next sprite and fades in (2.5 s)
        Host.Seconds(1.3f);
        // At 8.2 s the sprite is almost invisible but not yet swapped; five frames later it shows
        // the next one.
        Assert.True(sky.color.a < 0.02f, "alpha " + sky.color.a);
        Assert.Equal(stars[i], sky.sprite);
        Host.Frames(5);
        Assert.Equal(stars[(i + 1) % 3], sky.sprite);
        Host.Seconds(2.6f);
        Assert.True(sky.color.a > 0.98f, "alpha " + sky.color.a);
        // Eleven more seconds give one more full cycle, to the sprite after that.
        Host.Seconds(11);
        Assert.Equal(stars[(i + 2) % 3], sky.sprite);
    }

    [Fact]
    public void GradientRevealsItsBaseTextureOutwardFromTheOriginIntoTheSprite()
    {
        // a plain coloured base texture (read the same at every pixel)
        Texture2D image = new Texture2D(1, 1, TextureFormat.ARGB32, false);
        Color c = new Color(0.2f, 0.4f, 0.6f, 1);
        image.SetPixel(0, 0, c);
        SpriteRenderer sr = null;
        Scenes.Level("Heaven", () => sr = Obj("Gradient").With<SpriteRenderer>(s => s.gameObject.With<Gradient>(g => g.baseTexture = image)));
        Host.Frames(1);
        // The private newTexture is read by reflection: it is a new texture, not the base, and at
        // first it shows almost nothing, with pixel (0, 0) below 0.2 alpha and (100, 0) clear.
        Texture2D shown = (Texture2D)typeof(Gradient).GetField("newTexture", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(sr.GetComponent<Gradient>());
        Assert.NotSame(image, shown);
        Assert.NotNull(sr.sprite);
        Assert.True(shown.GetPixel(0, 0).a < 0.2f && shown.GetPixel(100, 0).a == 0);
        // 0.5 units a second: at 0.2 s the first 80 pixels are shown, the edge fades in, beyond is clear
        Host.Frames(9);
        // Pixel (50, 50) is about 70.7 pixels from the origin, inside 80, so it shows the base
        // colour exactly.
        Assert.Equal(c, shown.GetPixel(50, 50));
        Assert.InRange(shown.GetPixel(200, 0).a, 0.3f, 0.5f);
        Assert.Equal(0f, shown.GetPixel(300, 0).a);
    }

    [Fact]
    public void ThunderbirdInTheTutorialWaitsForItsAwakeningNotForTheBoss()
    {
        Animator[] a = null;
        Scenes.Level("Tutorial", () =>
        {
            // The boss is awake and the level complete from the start, yet neither may affect the
            // tutorial thunderbird.
            Scenes.Make("LevelManager").With<LevelManager>(l => { l.bossActivated = true; l.levelComplete = true; });
            Snake();
            RabbitManager.instance = Obj("RabbitManager").With<RabbitManager>(r => r.enabled = false);
            a = Thunderbird();
        });
        Host.Seconds(1);
        Assert.False(a[0].GetBool("Activating") || a[1].GetBool("Activating"));
        Assert.False(a[0].GetBool("LevelComplete") || a[1].GetBool("LevelComplete") || a[3].GetBool("LevelComplete"));
        // Only the RabbitManager's awakenThunderbird flag sets Activating on the bird and both
        // wings, within 0.6 s.
        RabbitManager.instance.awakenThunderbird = true;
        Host.Seconds(0.6f);
        Assert.True(a[0].GetBool("Activating") && a[1].GetBool("Activating") && a[2].GetBool("Activating"));
    }
}
