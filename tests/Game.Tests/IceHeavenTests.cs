using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class IceHeavenTests
{
    public IceHeavenTests() { Scenes.Reset(); }

    static GameObject Obj(string name, string tag = "Untagged", GameObject parent = null, float x = 0, float y = 0)
    {
        return Scenes.Make(name, tag, parent).At(x, y);
    }

    static SnakeMovement Snake() { Scenes.Camera(); return Scenes.Snake(); }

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
            for (int i = 0; i < 4; i++)
                m.With<iTweenPath>(p => { p.pathName = "WalrusPath" + i; p.nodes = new List<Vector3> { new Vector3(-30, 20 + i), new Vector3(30, 20 + i) }; });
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
        Assert.Equal(new[] { 20f, 21, 22, 23 }, WalrusManager.instance.openPaths.ConvertAll(p => p[0].y));
        Host.Frames(5);
        // takes the first path and waits there until its emerging state ends
        Assert.Equal(new[] { 21f, 22, 23 }, WalrusManager.instance.openPaths.ConvertAll(p => p[0].y));
        Vector3 start = walrus.transform.position;
        Assert.Equal(20f, start.y, 3);
        Host.Frames(5);
        Assert.Equal(start, walrus.transform.position);
        anim.Play("Walrus_Walk");
        Host.Seconds(1);
        float dx = walrus.transform.position.x - start.x;
        Assert.Equal(0.03f * 60, Mathf.Abs(dx), 1);
        Assert.Equal(Mathf.Sign(dx), walrus.transform.forward.x, 3);

        // the head ahead on its ray: it stops, and breathes frost 2 s later
        snake.head.transform.position = walrus.transform.position + walrus.transform.forward * 5;
        Host.Frames(2);
        Vector3 stop = walrus.transform.position;
        Assert.True(anim.GetBool("Attacking"));
        Host.Seconds(1.9f);
        Assert.False(breathAnim.GetBool("Breathing"));
        Host.Seconds(0.2f);
        Assert.True(breathAnim.GetBool("Breathing"));
        Assert.Equal(stop, walrus.transform.position);
        // the breath's collider is on only in the middle of the breath
        breathAnim.Play("Breathing");
        BoxCollider2D cone = breath.GetComponent<BoxCollider2D>();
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
        Host.Seconds(0.5f);
        Assert.Equal(stop, walrus.transform.position);
        Host.Seconds(1.5f);
        Assert.Equal(-Mathf.Sign(dx), Mathf.Sign(walrus.transform.position.x - stop.x));

        // the snake frozen: seeing it, it turns round without attacking
        snake.frozen = true;
        anim.SetBool("Attacking", false);
        stop = walrus.transform.position;
        snake.head.transform.position = stop + walrus.transform.forward * 5;
        Host.Seconds(2);
        Assert.False(anim.GetBool("Attacking"));
        Assert.Equal(Mathf.Sign(dx), Mathf.Sign(walrus.transform.position.x - stop.x));

        // dying: it stops, frees its path and loses its breath
        anim.Play("Death");
        Host.Frames(2);
        Assert.Equal(4, WalrusManager.instance.openPaths.Count);
        Assert.Equal(20f, WalrusManager.instance.openPaths[3][0].y);
        Assert.True(breath == null);
        stop = walrus.transform.position;
        Host.Seconds(1);
        Assert.Equal(stop, walrus.transform.position);
    }
}
