/*
 * Bundles a camera size, x and y clamp values and a snake-length range into one object. The values
 * are set once in the constructor and only read back through the getters.
 */
using UnityEngine;

public class ZoomConfig
{
    private float cameraSize;
    private float xClamp;
    private float yClamp;
    private int minSnakeLength;
    private int maxSnakeLength;

    public ZoomConfig(float cameraSize, float xClamp, float yClamp, int minSnakeLength, int maxSnakeLength)
    {
        this.cameraSize = cameraSize;
        this.xClamp = xClamp;
        this.yClamp = yClamp;
        this.minSnakeLength = minSnakeLength;
        this.maxSnakeLength = maxSnakeLength;
    }

    public float GetCameraSize()
    {
        return this.cameraSize;
    }

    public float GetXClamp()
    {
        return this.xClamp;
    }

    public float GetYClamp()
    {
        return this.yClamp;
    }

    /// <summary>
    /// The length bounds are stored as int but returned widened to float.
    /// </summary>
    public float GetMinSnakeLength()
    {
        return this.minSnakeLength;
    }

    public float GetMaxSnakeLength()
    {
        return this.maxSnakeLength;
    }
}
