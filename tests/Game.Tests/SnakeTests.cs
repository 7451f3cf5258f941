using UnityEngine;
using Xunit;

public class SnakeTests
{
    public SnakeTests() { Scenes.Reset(); }

    [Fact]
    public void SteeringTurnsTheHeadToThePointerAndTheBodyFollowsItsPath()
    {
        SnakeMovement snake = null;
        Scenes.Level("Underworld", () =>
        {
            Scenes.Camera();
            Scenes.Make("LevelManager").With<LevelManager>();
            snake = Scenes.Snake();
        });
        Host.PointerAt(new Vector3(5, 5, 0), true);
        Host.Frames(2);
        Assert.True(FingerFollow.canMove);
        Host.Frames(40);
        Vector3 head = snake.head.transform.position;
        Assert.True(head.x > 1 && head.y > 1, "head moved toward the pointer: " + head);
        Assert.InRange(snake.head.transform.eulerAngles.z, 40f, 50f);
        // segment 1 takes the heading the head had 11 steps earlier
        Assert.Equal(45f, snake.segment1.transform.eulerAngles.z, 1);
        Assert.Equal(0f, snake.segment5.transform.eulerAngles.z, 1);
        Assert.Equal(9, snake.GetSnake().Count);
    }
}
