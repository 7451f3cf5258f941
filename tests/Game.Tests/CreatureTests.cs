using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

public class CreatureTests : SceneTest
{
    /// <summary>
    /// Builds a tagged object at (x, y) with a circle collider of radius r. Colliders are triggers
    /// by default; bounds and keep-out zones pass false.
    /// </summary>
    static GameObject Circle(string name, string tag, float x, float y, float r, bool trigger = true)
    {
        GameObject go = Scenes.Make(name, tag).At(x, y);
        go.With<CircleCollider2D>(c => { c.radius = r; c.isTrigger = trigger; });
        return go;
    }

    /// <summary>
    /// Distance from the origin in the XY plane. The Vector3 converts to a Vector2, so z is
    /// dropped.
    /// </summary>
    static float Len(Vector3 v) { return Vector2.Distance(v, new Vector2(0, 0)); }

    [Fact]
    public void GrubIsPlacedInTheRingAwayFromTheHeadAndWandersWithinTheBounds()
    {
        GameObject grub = null, head = null;
        EnemyMovement move = null;
        Animator anim = null;
        Host.Build(() =>
        {
            Circle("EnemyBounds", "Untagged", 0, 0, 8, false);
            Circle("KeepOutZone", "Keep Out", 0, 0, 1, false);
            head = Scenes.Make("Head", "Head").At(0, 25);
            Scenes.Make("GrubSpawnManager").With<GrubSpawnManager>();
            grub = Circle("Grub", "Enemy", 0, 0, 0.5f);
            anim = grub.With<Animator>();
            // The AllowGrubMovement behaviour sits on Grub_Spawn. The test relies on leaving that
            // state to switch movement on, which is checked after Grub_Idle plays.
            Host.State<AllowGrubMovement>(anim, "Grub_Spawn");
            anim.Play("Grub_Spawn");
            grub.With<GrubAnimation>();
            move = grub.With<EnemyMovement>(m =>
            {
                // Off at build so the spawn phase can be checked for zero movement; nothing in the
                // test turns it back on directly.
                m.enabled = false;
                m.rotationSpeed = 1; m.minMovementSpeed = 2; m.maxMovementSpeed = 3; m.minTimer = 1; m.maxTimer = 2;
                m.minDirLength = 3; m.maxDirLength = 4; m.distanceToCheck = 4;
            });
        });
        // spawn positions: inside the bounds, clear of the knot (1.5 x its radius), pushed 20 away from the head
        var places = new List<Vector3> { grub.transform.position };
        // The built grub's own position plus 99 fresh draws gives 100 samples.
        for (int i = 0; i < 99; i++) places.Add(GrubSpawnManager.instance.choosePosition());
        foreach (Vector3 p in places)
        {
            // The 1e-3 slack lets a position land exactly on the 1.5 edge despite float rounding.
            // The upper limit is the bounds radius 8.
            Assert.InRange(Len(p), 1.5f - 1e-3f, 8f);
            // The head is at (0, 25), so 19.99 rather than 20 allows for rounding at the minimum
            // push.
            Assert.True(Vector2.Distance(p, head.transform.position) >= 19.99f, "near the head: " + p);
        }
        Vector3 start = grub.transform.position;
        Host.Frames(20);
        // Exact equality: not even a sub-pixel drift is allowed during Grub_Spawn.
        Assert.Equal(start, grub.transform.position); // still spawning
        anim.Play("Grub_Idle");
        Assert.True(move.enabled);
        // a segment ahead reflects it back
        Host.Frames(3);
        Vector3 dir = (grub.transform.position - start).normalized;
        // Grub and segment radii are both 0.5, so at 0.9 apart (less than 1.0) the colliders
        // already overlap when the next frame runs.
        Circle("Segment 3", "Segment", 0, 0, 0.5f).transform.position = grub.transform.position + dir * 0.9f;
        Vector3 last = grub.transform.position;
        Host.Frame();
        // A negative dot means this frame's step has a component against the previous heading.
        Assert.True(Vector3.Dot(grub.transform.position - last, dir) < 0, "not reflected");
        // wanders, turns back at the bounds
        float maxR = 0, travelled = 0;
        last = grub.transform.position;
        for (int i = 0; i < 1000; i++)
        {
            Host.Frame();
            maxR = System.Math.Max(maxR, Len(grub.transform.position));
            travelled += Vector3.Distance(last, grub.transform.position);
            last = grub.transform.position;
        }
        Assert.True(travelled > 20, "travelled " + travelled);
        // The 0.15 slack past radius 8 allows for the step taken before it turns back.
        Assert.True(maxR < 8 + 0.15f, "left the bounds: " + maxR);
        // outside the bounds, heading further out: it turns back once and comes in
        grub.transform.position = new Vector3(0, 8.5f, 0);
        // Sets the private target to (0, 12), beyond the grub at 8.5, so it starts out heading
        // further from the bounds.
        typeof(EnemyMovement).GetField("newPos", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(move, new Vector3(0, 12, 0));
        Host.Seconds(0.5f);
        Assert.True(Len(grub.transform.position) < 8, "stuck at " + grub.transform.position);
        // the head close by stops it
        head.transform.position = grub.transform.position + new Vector3(1, 0, 0);
        // One frame for the head's proximity to take effect before the resting position is
        // recorded.
        Host.Frame();
        last = grub.transform.position;
        Host.Frames(10);
        Assert.Equal(last, grub.transform.position);
        // The Proximity parameter must equal the 2D head-to-grub distance to 3 decimals. With the
        // head placed 1 to the side, that is 1.
        Assert.Equal(Vector2.Distance(head.transform.position, last), anim.GetFloat("Proximity"), 3);
        head.transform.position = new Vector3(0, 25, 0);
        Host.Frames(10);
        Assert.NotEqual(last, grub.transform.position);
        // dead: movement off
        anim.Play("Death");
        Host.Frame();
        Assert.False(move.enabled);
    }

    [Fact]
    public void MothCirclesAFreeOutpostAndFreesItWhenItDies()
    {
        GameObject moth = null;
        MothBulbAnimation bulb = null;
        OutpostManager outposts = null;
        Host.Build(() =>
        {
            outposts = Scenes.Make("OutpostManager").With<OutpostManager>(o =>
            {
                o.openOutposts = new List<GameObject>();
                o.outpost1 = Scenes.Make("Outpost1").At(10, 0); o.outpost2 = Scenes.Make("Outpost2").At(-10, 0);
                // Outposts 3 to 8 are one shared object, so the list the manager fills can hold
                // the same outpost several times.
                o.outpost3 = o.outpost4 = o.outpost5 = o.outpost6 = o.outpost7 = o.outpost8 = Scenes.Make("Outpost").At(0, 10);
            });
            moth = Scenes.Make("Moth", "Enemy");
            moth.With<Animator>();
            moth.With<MothAnimation>();
            bulb = Scenes.Make("Bulb", "Untagged", moth).With<MothBulbAnimation>(b => b.animationDeterminant = 5);
            bulb.gameObject.With<Animator>();
        });
        // Assumes the first moth always picks outpost1.
        GameObject outpost = outposts.outpost1;
        Host.Frame();
        Assert.DoesNotContain(outpost, outposts.openOutposts);
        // The assert expects 8 entries minus the one this moth took.
        Assert.Equal(7, outposts.openOutposts.Count);
        int left = bulb.animationDeterminant;
        Host.Frame();
        // Once counting has begun it drops by one per frame.
        Assert.Equal(left - 1, bulb.animationDeterminant);
        Host.Frames(5);
        // Five more frames would take it to left - 6, which is below zero since left is at most 5.
        // Reaching exactly 0 therefore also checks that it stops there.
        Assert.Equal(0, bulb.animationDeterminant);
        // circles its outpost at radius 4, 80 degrees a second
        Vector3 from = moth.transform.position - outpost.transform.position;
        Host.Seconds(1);
        Vector3 to = moth.transform.position - outpost.transform.position;
        Assert.Equal(4f, to.magnitude, 2);
        // 0 decimal places: the swept angle must round to 80.
        Assert.Equal(80f, Vector3.Angle(from, to), 0);
        // a second moth takes the next free outpost
        GameObject moth2 = Object.Instantiate(moth);
        Host.Frame();
        Assert.Equal(4f, Vector3.Distance(moth2.transform.position, outposts.outpost2.transform.position), 2);
        // dead: stops and frees the outpost once
        moth.GetComponent<Animator>().Play("Death");
        Host.Frame();
        Vector3 at = moth.transform.position;
        Host.Frames(5);
        Assert.Equal(at, moth.transform.position);
        // The freed outpost is appended at the end. The count is back to 7: 8, minus two taken,
        // plus one freed.
        Assert.Equal(outpost, outposts.openOutposts[outposts.openOutposts.Count - 1]);
        Assert.Equal(7, outposts.openOutposts.Count);
    }


    [Fact]
    public void BatInTheLevelFlashesItsConeTakesOffAndReturnsToRest()
    {
        SnakeMovement snake = null;
        BatAnimation bat = null;
        SnakeDetection cone = null;
        Animator anim = null;
        Color calm = new Color(1, 1, 1, 0.3f), flash = new Color(1, 0, 0, 0.6f);
        Scenes.Level("Underworld", () =>
        {
            Scenes.Camera();
            Scenes.Make("LevelManager").With<LevelManager>();
            Scenes.Audio();
            Scenes.Analytics();
            snake = Scenes.Snake();
            GameObject b = Circle("Bat", "Enemy", 3, 3, 1);
            anim = b.With<Animator>();
            Host.State<AllowBatMovement>(anim, "Bat_Landing");
            Host.State<BatIdleEntry>(anim, "Bat_Landing");
            bat = b.With<BatAnimation>();
            GameObject c = Circle("Vision Cone", "Ignore", 0, 0, 1);
            c.transform.parent = b.transform;
            // The cone's world position is (3, 0), 3 below the bat at (3, 3).
            c.transform.position = new Vector3(3, 0, 0);
            c.With<SpriteRenderer>();
            c.With<Animator>();
            cone = c.With<SnakeDetection>(d => { d.defaultColor = calm; d.flashColor = flash; });
        });
        SpriteRenderer coneSprite = cone.GetComponent<SpriteRenderer>();
        Host.PointerAt(new Vector3(9, 0, 0), true);
        Host.Seconds(0.5f);
        Assert.NotEqual(calm, coneSprite.color); // the head is in the cone: it flashes
        Assert.Equal(BatAnimation.BatState.idle, bat.GetState());
        // After 1.7 s in total it has not yet left idle; by 1.8 s it has taken off.
        Host.Seconds(1.2f);
        Assert.Equal(BatAnimation.BatState.idle, bat.GetState());
        Host.Seconds(0.1f);
        Assert.Equal(BatAnimation.BatState.flying, bat.GetState());
        Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("Bat_TakeOff"));
        Host.Seconds(0.5f);
        // The flash ends once the bat is flying.
        Assert.Equal(calm, coneSprite.color);
        // the head passes through the flying bat
        Host.PointerAt(new Vector3(3, 3, 0), true);
        Host.Seconds(1.5f);
        // Within 1.4 of a bat of radius 1 the head overlaps it. Neither the collision count nor
        // the reversing flag may change.
        Assert.True(Vector3.Distance(snake.head.transform.position, bat.transform.position) < 1.4f);
        Assert.Equal(0, AnalyticsManager.instance.timesCollided);
        Assert.False(FingerFollow.reversingDirection);
        // back to rest
        anim.Play("Bat_Flying");
        anim.Play("Bat_Landing");
        Assert.Equal(BatAnimation.BatState.flying, bat.GetState());
        anim.Play("Bat_Land_End");
        Assert.Equal(BatAnimation.BatState.idle, bat.GetState());
        Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("Bat_Idle"));
        Assert.True(cone.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Bat_Vision_Idle"));
    }


    /// <summary>
    /// n points spaced 1 apart along x, starting at (x, y).
    /// </summary>
    static List<GameObject> Points(int n, float x, float y)
    {
        var l = new List<GameObject>();
        for (int i = 0; i < n; i++) l.Add(Scenes.Make("Spawn" + i).At(x + i, y));
        return l;
    }

    [Fact]
    public void MouseTakesASpawnPointWalksAndStopsByItsTimersAndFreesThePoint()
    {
        MouseSpawnManager spawns = null;
        MouseAnimation mouse = null;
        Host.Build(() =>
        {
            Circle("EnemyBounds", "Untagged", 0, 0, 40, false);
            Circle("Knot Collider", "Middle", 0, 0, 5, false);
            Scenes.Make("Head", "Head").At(0, -30);
            var p = Points(10, 20, 20);
            spawns = Scenes.Make("MouseSpawnManager").With<MouseSpawnManager>(m =>
            {
                m.spawnPoints = new List<GameObject>();
                m.spawnIn1 = p[0]; m.spawnIn2 = p[1]; m.spawnIn3 = p[2]; m.spawnIn4 = p[3]; m.spawnIn5 = p[4];
                m.spawnIn6 = p[5]; m.spawnIn7 = p[6]; m.spawnIn8 = p[7]; m.spawnIn9 = p[8]; m.spawnIn10 = p[9];
            });
            GameObject go = Scenes.Make("Mouse", "Enemy");
            go.With<Animator>();
            mouse = go.With<MouseAnimation>();
        });
        Animator anim = mouse.GetComponent<Animator>();
        Host.Frame();
        Vector3 spawn = mouse.transform.position;
        GameObject point = spawns.spawnIn1;
        // Finds which point the mouse took. spawnIn1 stays the default if none matches.
        foreach (GameObject p in new[] { spawns.spawnIn1, spawns.spawnIn2, spawns.spawnIn3, spawns.spawnIn4, spawns.spawnIn5, spawns.spawnIn6, spawns.spawnIn7, spawns.spawnIn8, spawns.spawnIn9, spawns.spawnIn10 })
            if (p.transform.position == spawn) point = p;
        Assert.DoesNotContain(point, spawns.spawnPoints);
        Assert.Equal(9, spawns.spawnPoints.Count);
        float idleAt = mouse.timeToIdle;
        // The walking time is drawn between 10 and 19 s.
        Assert.InRange(idleAt, 10, 19);
        Assert.True(anim.GetBool("Start Walking"));
        // Walking begins between 0.46 s and 0.56 s after spawning.
        Host.Seconds(0.46f);
        Assert.Equal(spawn, mouse.transform.position);
        Host.Seconds(0.1f);
        Assert.True(anim.GetBool("Walk"));
        Vector3 a = mouse.transform.position;
        Host.Frame();
        // One frame's travel at 1 unit a second, to 4 decimals.
        Assert.Equal(1f * Host.FrameTime, Vector3.Distance(a, mouse.transform.position), 4);
        // stops once its walking time is up, idles, walks again 4 s after stopping
        Host.Seconds(idleAt - 0.6f);
        Assert.True(anim.GetBool("Walk"));
        Host.Seconds(0.1f);
        Assert.True(anim.GetBool("Stop Walking"));
        a = mouse.transform.position;
        Host.Seconds(1);
        Assert.True(anim.GetBool("Idle"));
        Host.Seconds(2.8f);
        Assert.Equal(a, mouse.transform.position);
        Host.Seconds(0.8f);
        // About 3.8 s after the stop it is still idle; by about 4.6 s it has moved.
        Assert.NotEqual(a, mouse.transform.position);
        // dead: the point is free again, once
        anim.Play("Death");
        Host.Frames(5);
        // All 10 points are back after five frames, with no duplicate added.
        Assert.Equal(10, spawns.spawnPoints.Count);
        Assert.Contains(point, spawns.spawnPoints);
        Assert.False(mouse.alive);
    }


    [Fact]
    public void LizardHidesWhenItSeesTheSnakeAndFreesItsPointWhenItDies()
    {
        LizardSpawnManager spawns = null;
        LizardAnimation lizard = null;
        GameObject seg = null;
        Host.Build(() =>
        {
            Circle("EnemyBounds", "Untagged", 0, 0, 40, false);
            Scenes.Make("Head", "Head").At(0, -30);
            var p = Points(6, 20, 20);
            spawns = Scenes.Make("LizardSpawnManager").With<LizardSpawnManager>(m =>
            {
                m.spawnPoints = new List<GameObject>();
                m.spawnIn1 = p[0]; m.spawnIn2 = p[1]; m.spawnIn3 = p[2]; m.spawnIn4 = p[3]; m.spawnIn5 = p[4]; m.spawnIn6 = p[5];
            });
            GameObject go = Circle("Lizard", "Enemy", 0, 0, 0.5f);
            go.With<Animator>();
            Transform from = Scenes.Make("Start View", "Untagged", go).At(0, 1).transform;
            Transform to = Scenes.Make("End View", "Untagged", go).At(0, 6).transform;
            lizard = go.With<LizardAnimation>(l => { l.startView = from; l.endView = to; });
            seg = Scenes.Make("Segment 2", "Segment").At(0, 100);
        });
        Animator anim = lizard.GetComponent<Animator>();
        Host.Frame();
        GameObject point = spawns.spawnIn1;
        foreach (GameObject p in new[] { spawns.spawnIn1, spawns.spawnIn2, spawns.spawnIn3, spawns.spawnIn4, spawns.spawnIn5, spawns.spawnIn6 })
            if (p.transform.position == lizard.transform.position) point = p;
        // The points are made at y = 20, so this also checks that one was actually taken.
        Assert.Equal(20, point.transform.position.y);
        Assert.Equal(5, spawns.spawnPoints.Count);
        Assert.DoesNotContain(point, spawns.spawnPoints);
        Host.Frames(2);
        Assert.True(anim.GetBool("Walk"));
        // a segment off the Segment layer, or out of the line of sight, is not seen
        seg.With<CircleCollider2D>(c => c.radius = 4);
        // On the default layer, so it is not seen even while overlapping.
        seg.transform.position = lizard.transform.position;
        Host.Seconds(1);
        Assert.True(anim.GetBool("Walk"));
        // Now on layer 10, but moved 30 along its facing, well past the view points.
        seg.layer = 10;
        seg.transform.position = lizard.transform.position + lizard.transform.up * 30;
        Host.Seconds(1);
        Assert.True(anim.GetBool("Walk"));
        // seen for half a second: it camouflages and stops
        seg.transform.position = lizard.transform.position;
        Host.Seconds(0.4f);
        Assert.True(anim.GetBool("Walk"));
        Host.Seconds(0.2f);
        // Between 0.4 s and 0.6 s of sight it goes down, which matches the half-second rule.
        Assert.False(anim.GetBool("Walk"));
        Assert.True(anim.GetBool("Dissappear"));
        Vector3 hidden = lizard.transform.position;
        // underground for 5 s at least, and while the snake is in sight; back up in 1.9 s, then walking;
        // its periodic check keeps its target while the other enemies are far from it and from the target
        Scenes.Make("Grub", "Enemy").At(-30, 0);
        FieldInfo target = typeof(LizardAnimation).GetField("randNewTargetPoint", BindingFlags.NonPublic | BindingFlags.Instance);
        object aim = target.GetValue(lizard);
        // The target must not change on any of the 300 frames.
        for (int i = 0; i < 300; i++) { Host.Frame(); Assert.Equal(aim, target.GetValue(lizard)); }
        Assert.True(anim.GetBool("Dissappear"));
        Assert.Equal(hidden, lizard.transform.position);
        seg.transform.position = new Vector3(0, 100, 0);
        Host.Frames(2);
        Assert.True(anim.GetBool("Reappear"));
        // Back up in 1.9 s: not walking at 1.8 s, walking by 2.0 s.
        Host.Seconds(1.8f);
        Assert.False(anim.GetBool("Walk"));
        Host.Seconds(0.2f);
        Assert.True(anim.GetBool("Walk"));
        hidden = lizard.transform.position;
        Host.Frames(10);
        // Walking speed is 1.5 units a second, measured over 10 frames.
        Assert.Equal(1.5f * 10 * Host.FrameTime, Vector3.Distance(hidden, lizard.transform.position), 3);
        // out of sight for 5 s, a glimpse shorter than half a second no longer sends it down
        Host.Seconds(3.2f);
        seg.transform.position = lizard.transform.position;
        Host.Seconds(0.3f);
        Assert.True(anim.GetBool("Walk"));
        seg.transform.position = new Vector3(0, 100, 0);
        // dead: the point is free again, once
        anim.Play("Death");
        Host.Frames(5);
        Assert.Equal(6, spawns.spawnPoints.Count);
        Assert.Contains(point, spawns.spawnPoints);
    }


    [Fact]
    public void ToadAimsChargesFiresAtTheHeadAndHopsToAFreeNeighbour()
    {
        ToadSpawnManager nodes = null;
        ToadAnimation toad = null;
        GameObject head = null;
        GameObject shot = Host.Prefab("Toad Projectile", go =>
        {
            go.With<SpriteRenderer>();
            go.With<CircleCollider2D>(c => { c.radius = 0.2f; c.isTrigger = true; });
            go.With<ToadProjectile>(p => { p.Speed = 10; p.Lifetime = 1.5f; });
        });
        Host.Build(() =>
        {
            head = Circle("Head", "Head", 0, -50, 0.5f);
            nodes = Scenes.Make("ToadSpawnManager").With<ToadSpawnManager>(m =>
            {
                m.Nodes = new GameObject[6];
                for (int i = 0; i < 6; i++)
                    m.Nodes[i] = Scenes.Make("Node" + i).At(10 * Mathf.Cos(i * 60 * Mathf.Deg2Rad), 10 * Mathf.Sin(i * 60 * Mathf.Deg2Rad));
            });
            GameObject go = Scenes.Make("Toad", "Enemy");
            go.With<Animator>();
            Scenes.Make("Projectile Spawn", "Untagged", go).At(0.3f, 1);
            toad = go.With<ToadAnimation>(t =>
            {
                t.ProjectilePrefab = shot; t.rangeEnter = 6; t.rangeExit = 8; t.rotationSpeed = 5; t.moveSpeed = 5;
                t.aimTimer = 1; t.chargeTimer = 0.5f;
            });
        });
        Animator anim = toad.GetComponent<Animator>();
        Host.Frame();
        int n = System.Array.FindIndex(nodes.Nodes, x => x.transform.position == toad.transform.position);
        Assert.True(n >= 0);
        Assert.DoesNotContain(nodes.Nodes[n], nodes.OpenNodes);
        Assert.DoesNotContain(n, nodes.indexOfNodes);
        Vector3 pos = toad.transform.position;
        // Its up points at the origin, opposite to its position on the ring.
        Assert.Equal(1f, Vector3.Dot(toad.transform.up, pos.normalized * -1), 3); // faces the middle
        Host.Seconds(1);
        Assert.Equal(ToadAnimation.toadState.Idle, toad.curState);
        // the head in range: it turns to it, charges after its aim time, fires along its facing
        Vector3 toHead = Quaternion.AngleAxis(40, Vector3.forward) * (pos.normalized * -1);
        head.transform.position = pos + toHead * 4;
        Host.Seconds(0.5f);
        Assert.Equal(ToadAnimation.toadState.Aim, toad.curState);
        Assert.Equal(1f, Vector3.Dot(toad.transform.up, toHead), 3);
        // 1.06 s in total is just past aimTimer 1.
        Host.Seconds(0.56f);
        Assert.True(anim.GetBool("Charge"));
        Assert.Null(GameObject.Find("Toad Projectile"));
        GameObject p = null;
        // Waits up to 28 frames for the charge (chargeTimer 0.5) to release the shot.
        for (int i = 0; i < 28 && p == null; i++) { Host.Frame(); p = GameObject.Find("Toad Projectile"); }
        Assert.Equal(toad.transform.GetChild(0).position, p.transform.position); // from its spawn point
        Host.Frame();
        // it hops to its free left neighbour, freeing its node
        int left = (n + 5) % 6;
        Assert.Contains(nodes.Nodes[n], nodes.OpenNodes);
        Assert.DoesNotContain(nodes.Nodes[left], nodes.OpenNodes);
        // OpenNodes and indexOfNodes are kept parallel: same length, and the same position for the
        // freed node.
        Assert.Equal(nodes.OpenNodes.Count, nodes.indexOfNodes.Count);
        Assert.Equal(nodes.OpenNodes.IndexOf(nodes.Nodes[n]), nodes.indexOfNodes.IndexOf(n));
        // the projectile hits the head: stops, hides, goes 3 s later
        Host.Seconds(0.5f);
        // The projectile radius 0.2 plus the head radius 0.5 gives 0.7, plus up to one frame of
        // travel.
        Assert.True(Vector3.Distance(p.transform.position, head.transform.position) < 0.8f);
        Vector3 hit = p.transform.position;
        Host.Seconds(0.5f);
        Assert.Equal(hit, p.transform.position);
        Assert.False(p.GetComponent<SpriteRenderer>().enabled);
        Host.Seconds(2);
        // Still there 2.5 s after the hit, gone by 3 s.
        Assert.NotNull(p);
        Host.Seconds(0.5f);
        // Unity's == reports a destroyed object as null, so Assert.Null would not do here.
        Assert.True(p == null);
        Assert.Equal(nodes.Nodes[left].transform.position, toad.transform.position);
        // a projectile that hits nothing ends after its lifetime
        head.transform.position = new Vector3(0, -50, 0);
        GameObject miss = (GameObject)Object.Instantiate(shot, Vector3.zero, Quaternion.identity);
        Host.Seconds(1.4f);
        // Speed 10 for 1.4 s gives 14 along y with no rotation.
        Assert.Equal(14f, miss.transform.position.y, 0);
        Host.Seconds(0.2f);
        // Lifetime 1.5: present at 1.4 s, gone by 1.6 s.
        Assert.True(miss == null);
        // dead: its node is free again, once
        int open = nodes.OpenNodes.Count;
        anim.Play("Death");
        Host.Frames(3);
        Assert.Equal(open + 1, nodes.OpenNodes.Count);
        Assert.Contains(nodes.Nodes[left], nodes.OpenNodes);
    }


    [Fact]
    public void SalamanderSleepsUntilTheBossIsActivatedThenCirclesAndAttacks()
    {
        LevelManager level = null;
        SalamanderAnimation sal = null;
        Animator fire = null;
        Host.Build(() =>
        {
            level = Scenes.Make("LevelManager").With<LevelManager>();
            GameObject go = Scenes.Make("Salamander", "Enemy");
            go.With<Animator>();
            sal = go.With<SalamanderAnimation>();
            GameObject f = Scenes.Make("Fireball", "Enemy", go);
            fire = f.With<Animator>();
            f.With<Fireball>();
        });
        Animator anim = sal.GetComponent<Animator>();
        // No Idle at 9.85 s, Idle by 9.95 s.
        Host.Seconds(9.85f);
        Assert.False(anim.GetBool("Idle"));
        Host.Seconds(0.1f);
        Assert.True(anim.GetBool("Idle")); // its idle every 10 s while asleep
        Assert.Equal(0f, sal.transform.eulerAngles.z);
        level.bossActivated = true;
        Host.Frame();
        Assert.True(anim.GetBool("Activating"));
        Host.Seconds(1.5f);
        Assert.False(anim.GetBool("Activating"));
        Assert.Equal(SalamanderAnimation.SalamanderStates.Walking, sal.myState);
        Host.Frame();
        Assert.True(anim.GetBool("Walking"));
        float z = sal.transform.eulerAngles.z;
        Host.Seconds(1);
        // A turn of 90 degrees a second, with the % 360 keeping the expected angle in the Euler
        // range.
        Assert.Equal((z + 90) % 360, sal.transform.eulerAngles.z, 1);
        // attacks 10 s after waking up, then every 7 to 10 s
        int attacks = 0;
        // Waking happened about 1.5 s earlier. Over roughly 30 s the attacks fall at 10, 17–20 and
        // 24–30 s, with a fourth only at the shortest gaps.
        for (int i = 0; i < 30 * 50; i++)
        {
            Host.Frame();
            if (anim.GetBool("Attacking")) attacks++;
        }
        Assert.InRange(attacks, 3, 4);
        // the attack animation's events: it stands still while attacking, and the fireball follows it
        sal.CheckIfAttacking(1);
        z = sal.transform.eulerAngles.z;
        Host.Frames(10);
        Assert.Equal(z, sal.transform.eulerAngles.z);
        Assert.True(fire.GetBool("Attacking"));
        sal.CheckIfAttacking(0);
        Host.Frame();
        Assert.False(fire.GetBool("Attacking"));
        Assert.NotEqual(z, sal.transform.eulerAngles.z);
        // boss deactivated: back to sleep
        level.bossActivated = false;
        Host.Frame();
        Assert.True(anim.GetBool("Deactivate"));
        Assert.Equal(SalamanderAnimation.SalamanderStates.Asleep, sal.myState);
        z = sal.transform.eulerAngles.z;
        Host.Seconds(1);
        Assert.Equal(z, sal.transform.eulerAngles.z);
        // level complete: everything off
        level.bossActivated = true;
        // Both flags are set, so level complete must win over an active boss.
        level.levelComplete = true;
        Host.Frame();
        Assert.True(anim.GetBool("Level Complete"));
        foreach (string b in new[] { "Idle", "Activating", "Deactivate", "Walking", "Attacking" }) Assert.False(anim.GetBool(b));
    }


    [Fact]
    public void PuffinsGatherRoundAWaypointByCountAndGoHomeOnTheManagersTimers()
    {
        var wps = new List<GameObject>();
        GameObject prefab = Host.Prefab("Puffin", go =>
        {
            go.tag = "Enemy";
            go.With<Enemy>();
            go.With<Animator>();
            go.With<PuffinAnimation>(p => { p.movementSpeed = 8; p.rotationSpeed = 1; p.radiusOfWaypoint = 2; p.angleDiffPerSec = 90; });
            go.With<EnemyMovement>(m => { m.minMovementSpeed = m.maxMovementSpeed = 1; m.minTimer = m.maxTimer = 1; m.minDirLength = m.maxDirLength = 2; m.rotationSpeed = 1; });
        });
        Host.Build(() =>
        {
            Scenes.Analytics();
            Circle("EnemyBounds", "Untagged", 0, 0, 60, false);
            Circle("Knot Collider", "Middle", 0, 0, 2, false).layer = 12;
            Scenes.Make("Head", "Head").At(0, -50);
            // Waypoints at (20, 0), (40, 0), (20, 20) and (40, 20); i / 2 is integer division.
            for (int i = 0; i < 4; i++) wps.Add(Scenes.Make("Waypoint" + i).At(20 + 20 * (i % 2), 20 * (i / 2)));
            Scenes.Make("PuffinManager").With<PuffinManager>(m => { m.puffinWayPoints = wps; m.gatherTime = 3; m.disperseTime = 3; });
            Scenes.Make("EnemyPrefabManager").With<EnemyPrefabManager>(m => m.puffinPrefab = prefab);
            // Three puffins for four waypoints leaves one waypoint never used as a home.
            Scenes.Make("EnemyManager").With<EnemyManager>(m => { m.enemyTypes = new[] { "Puffin" }; m.howManyofeach = new[] { 3 }; });
        });
        Host.Frames(2);
        var puffins = new List<PuffinAnimation>();
        foreach (GameObject go in GameObject.FindGameObjectsWithTag("Enemy")) puffins.Add(go.GetComponent<PuffinAnimation>());
        Assert.Equal(3, puffins.Count);
        var homes = new List<GameObject>();
        foreach (PuffinAnimation p in puffins) homes.Add(wps.Find(w => Vector3.Distance(w.transform.position, p.transform.position) < 0.1f));
        Assert.Equal(3, new HashSet<GameObject>(homes).Count);
        Assert.DoesNotContain(null, homes);
        // dispersed for 3 s, then all are told to gather; one is eaten on the way
        Host.Seconds(3);
        foreach (PuffinAnimation p in puffins) Assert.Equal(PuffinAnimation.State2.Gathering, p.myState);
        PuffinAnimation eaten = puffins[0];
        puffins.RemoveAt(0);
        eaten.GetComponent<Animator>().Play("Death");
        // The manager is told at once, so only two are counted for gathering.
        PuffinManager.instance.RemovePuffin(eaten.GetComponent<Enemy>().getName());
        // the other two gather at 0 and 180 degrees round one waypoint; the 3 s count only once all have arrived
        Host.Seconds(3.2f);
        Vector3 a = puffins[0].transform.position, b = puffins[1].transform.position;
        Vector3 mid = (a + b) / 2;
        Assert.Contains(wps, w => w.transform.position == mid);
        // At 0 and 180 degrees on radius 2 they sit 4 apart along x.
        Assert.Equal(new Vector3(4, 0, 0), a.x > b.x ? a - b : b - a);
        foreach (PuffinAnimation p in puffins) Assert.Equal(PuffinAnimation.State2.Gathered, p.myState);
        Host.Seconds(3);
        foreach (PuffinAnimation p in puffins) Assert.NotEqual(PuffinAnimation.State2.Gathered, p.myState);
        Host.Seconds(3);
        for (int i = 0; i < 2; i++)
        {
            Assert.Equal(PuffinAnimation.State2.Random, puffins[i].myState);
            Assert.True(puffins[i].GetComponent<EnemyMovement>().enabled);
            // homes[i + 1] because puffins lost its first entry while homes did not.
            Assert.True(Vector3.Distance(homes[i + 1].transform.position, puffins[i].transform.position) < 3);
        }
        // the eaten one's home is given back when it goes
        EnemyManager.RemoveEnemy(eaten.GetComponent<Enemy>().getName());
        Host.Frame();
        Vector3 unused;
        // Two draws should return exactly the eaten puffin's home and the unused waypoint. The set
        // ignores which order they come in.
        var free = new HashSet<GameObject> { PuffinManager.instance.GetHomeWayPoint(out unused), PuffinManager.instance.GetHomeWayPoint(out unused) };
        Assert.Contains(homes[0], free);
        Assert.Contains(wps.Find(w => !homes.Contains(w)), free);

        // a knot off the origin in the way: it circles round the knot, not the origin, and leaves once it faces its gathering point, at any turn rate
        PuffinAnimation puffin = null;
        GameObject knot = null;
        Scenes.Level("Ice", () =>
        {
            Circle("EnemyBounds", "Untagged", 0, 0, 60, false);
            knot = Circle("Knot Collider", "Middle", 36, 10, 2, false);
            knot.layer = 12;
            Scenes.Make("PuffinManager").With<PuffinManager>(m => { m.puffinWayPoints = new List<GameObject> { Scenes.Make("Waypoint").At(28, 14) }; m.gatherTime = 5; m.disperseTime = 0.5f; });
            puffin = ((GameObject)Object.Instantiate(prefab)).GetComponent<PuffinAnimation>();
        });
        // The level was rebuilt, so the new puffin is registered with the new manager by hand.
        PuffinManager.instance.GetReference(puffin);
        puffin.GetComponent<EnemyMovement>().enabled = false;
        puffin.angleDiffPerSec = 300; // 6 degrees a frame
        Host.Frame();
        // Starts at (42, 7), about 6.7 from the knot at (36, 10).
        Vector3 last = puffin.transform.position = new Vector3(42, 7, 0);
        for (int i = 0; i < 500 && puffin.myState != PuffinAnimation.State2.Gathered; i++)
        {
            Host.Frame();
            // Each step stays under 0.5, and the puffin stays over 2.5 from the centre of the knot
            // of radius 2.
            Assert.True(Vector3.Distance(last, puffin.transform.position) < 0.5f && Vector3.Distance(knot.transform.position, puffin.transform.position) > 2.5f, "at " + puffin.transform.position);
            last = puffin.transform.position;
        }
        // The 0-degree gathering point: waypoint (28, 14) plus radius 2 along x.
        Assert.Equal(new Vector3(30, 14, 0), puffin.transform.position);
    }


    [Fact]
    public void OttersTakeSpawnPointsMoveJumpOrDiveAndFreeThemWhenTheyDie()
    {
        OtterSpawnManager spawns = null;
        SnakeMovement snake = null;
        GameObject hole = null;
        Animator[] o = new Animator[3];
        Host.Build(() =>
        {
            Circle("EnemyBounds", "Ignore", 0, 0, 40, false).layer = 2;
            Circle("Knot Collider", "Keep Out", 0, 0, 3, false);
            Scenes.Camera();
            snake = Scenes.Snake();
            var p = Points(6, -8.2f, -8);
            // Six points 1.2 apart from x = -8.2 to -2.2, all at y = -8.
            for (int i = 0; i < 6; i++) p[i].transform.position = new Vector3(-8.2f + 1.2f * i, -8, 0);
            spawns = Scenes.Make("OtterSpawnManager").With<OtterSpawnManager>(m =>
            {
                m.spawnPoints = new List<GameObject>();
                m.spawnPoint1 = p[0]; m.spawnPoint2 = p[1]; m.spawnPoint3 = p[2]; m.spawnPoint4 = p[3]; m.spawnPoint5 = p[4]; m.spawnPoint6 = p[5];
            });
            hole = Circle("Water Hole", "Water Hole", 0, 100, 2);
            for (int i = 0; i < 3; i++)
            {
                GameObject go = Circle("Otter" + i, "Enemy", 0, 0, 0.5f);
                go.layer = 2;
                o[i] = go.With<Animator>();
                go.With<SpriteRenderer>();
            }
            o[0].gameObject.With<NewOtterAnimation>();
            o[1].gameObject.With<OtterAnimation>(a => { a.iceHoles = new List<GameObject>(); a.jumpPoint1 = a.jumpPoint2 = a.jumpPoint3 = a.jumpPoint4 = hole; });
            o[2].gameObject.With<OtterAnimationMk3>();
        });
        Host.Frame();
        // Three of the six are taken.
        Assert.Equal(3, spawns.spawnPoints.Count);
        foreach (Animator a in o) Assert.Equal(-8, a.transform.position.y, 0);
        Vector3 start = o[0].transform.position;
        CircleCollider2D c0 = o[0].GetComponent<CircleCollider2D>(), c2 = o[2].GetComponent<CircleCollider2D>();
        // NewOtter sees the snake ahead: turns away, takes off, flies 15 once in the air
        Host.Seconds(1.5f);
        Assert.True(o[0].GetBool("StartJumping"));
        Assert.False(c0.enabled);
        o[0].Play("NewOtter_InAir");
        Host.Seconds(2);
        Assert.False(o[0].GetBool("StartJumping"));
        Assert.True(c0.enabled);
        Assert.True(Vector3.Distance(start, o[0].transform.position) >= 15);
        // OtterAnimation, touched by a segment once, later flees the head into the water hole, submerges, emerges once it is 10 away
        GameObject touch = Circle("Segment 9", "Segment", o[1].transform.position.x, o[1].transform.position.y, 0.5f);
        // One frame of contact only, then the segment is removed.
        Host.Frame();
        Object.Destroy(touch);
        // The hole is 4 below the otter and the head 2.5 to its right.
        hole.transform.position = o[1].transform.position + new Vector3(0, -4, 0);
        snake.head.transform.position = o[1].transform.position + new Vector3(2.5f, 0, 0);
        Host.Seconds(1);
        Assert.True(o[1].GetBool("Submerged"));
        snake.head.transform.position = new Vector3(0, 20, 0);
        Host.Frames(3);
        Assert.True(o[1].GetBool("Idle"));
        // Mk3 walks as its animator says, jumps 15 with its colliders off
        o[2].Play("Otter_Walking");
        Vector3 a2 = o[2].transform.position;
        Host.Frame();
        // Walking speed is 1.8 units a second.
        Assert.Equal(1.8f * Host.FrameTime, Vector3.Distance(a2, o[2].transform.position), 3);
        Assert.Equal(Vector2.Distance(o[2].transform.position, snake.head.transform.position), o[2].GetFloat("HeadProximity"), 3);
        o[2].Play("Otter_TakingOff");
        a2 = o[2].transform.position;
        Host.Seconds(2);
        Assert.True(o[2].GetBool("FacingJumpDestination"));
        o[2].Play("Otter_Jumping");
        Host.Seconds(2);
        Assert.False(c2.enabled);
        Assert.Equal(0f, o[2].GetFloat("SunProximity"), 3);
        Assert.Equal(15f, Vector2.Distance(a2, o[2].transform.position), 2);
        o[2].Play("Otter_Landing");
        Host.Frame();
        Assert.True(c2.enabled);
        // NewOtter's wanted point outside the bounds is turned back inside along the ray off the bounds' edge
        o[0].transform.position = new Vector3(0, -35, 0);
        // The bounds edge is at y = -40. A wanted point at (0, -50), with 20 passed, must come
        // back as (0, -15): 20 from the otter at -35, toward the middle.
        object back = typeof(NewOtterAnimation).GetMethod("EnemyBoundsCheck", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .Invoke(o[0].GetComponent<NewOtterAnimation>(), new object[] { new Vector3(0, -50, 0), 20f });
        Assert.Equal(new Vector3(0, -15, 0), back);
        Assert.DoesNotContain("Error: RAYCAST DIDN'T HIT ENEMYBOUNDS", Host.Logs);
        foreach (Animator a in o) a.Play("Death");
        Host.Frames(3);
        // All six points are back, each once.
        Assert.Equal(6, spawns.spawnPoints.Count);
    }
}
