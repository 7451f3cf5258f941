using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class CreatureTests
{
    public CreatureTests() { Scenes.Reset(); }

    static GameObject Circle(string name, string tag, float x, float y, float r, bool trigger = true)
    {
        GameObject go = Scenes.Make(name, tag).At(x, y);
        go.With<CircleCollider2D>(c => { c.radius = r; c.isTrigger = trigger; });
        return go;
    }

    static float Len(Vector3 v) { return new Vector2(v.x, v.y).magnitude; }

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
            Host.State<AllowGrubMovement>(anim, "Grub_Spawn");
            anim.Play("Grub_Spawn");
            grub.With<GrubAnimation>();
            move = grub.With<EnemyMovement>(m =>
            {
                m.enabled = false;
                m.rotationSpeed = 1; m.minMovementSpeed = 2; m.maxMovementSpeed = 3; m.minTimer = 1; m.maxTimer = 2;
                m.minDirLength = 3; m.maxDirLength = 4; m.distanceToCheck = 4;
            });
        });
        // spawn positions: inside the bounds, clear of the knot (1.5 x its radius), pushed 20 away from the head
        var places = new List<Vector3> { grub.transform.position };
        for (int i = 0; i < 99; i++) places.Add(GrubSpawnManager.instance.choosePosition());
        foreach (Vector3 p in places)
        {
            Assert.InRange(Len(p), 1.5f - 1e-3f, 8f);
            Assert.True(Vector2.Distance(p, head.transform.position) >= 19.99f, "near the head: " + p);
        }
        Vector3 start = grub.transform.position;
        Host.Frames(20);
        Assert.Equal(start, grub.transform.position); // still spawning
        anim.Play("Grub_Idle");
        Assert.True(move.enabled);
        // a segment ahead reflects it back
        Host.Frames(3);
        Vector3 dir = (grub.transform.position - start).normalized;
        Circle("Segment 3", "Segment", 0, 0, 0.5f).transform.position = grub.transform.position + dir * 0.9f;
        Vector3 last = grub.transform.position;
        Host.Frame();
        Assert.True(Vector3.Dot(grub.transform.position - last, dir) < 0, "not reflected");
        // wanders, turns back at the bounds
        float maxR = 0, travelled = 0;
        last = grub.transform.position;
        for (int i = 0; i < 1000; i++)
        {
            Host.Frame();
            maxR = Mathf.Max(maxR, Len(grub.transform.position));
            travelled += Vector3.Distance(last, grub.transform.position);
            last = grub.transform.position;
        }
        Assert.True(travelled > 20, "travelled " + travelled);
        Assert.True(maxR < 8 + 0.15f, "left the bounds: " + maxR);
        // the head close by stops it
        head.transform.position = grub.transform.position + new Vector3(1, 0, 0);
        Host.Frame();
        last = grub.transform.position;
        Host.Frames(10);
        Assert.Equal(last, grub.transform.position);
        Assert.Equal(Vector2.Distance(head.transform.position, last), anim.GetFloat("Proximity"), 3);
        head.transform.position = new Vector3(0, 25, 0);
        Host.Frames(10);
        Assert.NotEqual(last, grub.transform.position);
        // dead: movement off
        anim.Play("Death");
        Host.Frame();
        Assert.False(move.enabled);
    }
}
