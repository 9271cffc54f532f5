using UnityEngine;

public static class Mathfx
{
    /// <summary>Linear interpolation from start to end, t clamped to [0, 1].</summary>
    public static float Lerp(float start, float end, float t)
    {
        return Mathf.Lerp(start, end, t);
    }

    /// <summary>
    /// Steps a damped spring (damping ratio, angular frequency in rad/s) toward target over deltaTime
    /// by implicit Euler, which stays stable for any step; velocity carries over between calls.
    /// </summary>
    public static Vector2 VectorSpring(Vector2 current, ref Vector2 velocity, Vector2 target, float damping, float frequency, float deltaTime)
    {
        float f = 1f + 2f * deltaTime * damping * frequency;
        float oo = frequency * frequency;
        float hoo = deltaTime * oo;
        float hhoo = deltaTime * hoo;
        float detInv = 1f / (f + hhoo);

        Vector2 next = (current * f + velocity * deltaTime + target * hhoo) * detInv;
        velocity = (velocity + (target - current) * hoo) * detInv;
        return next;
    }
}
