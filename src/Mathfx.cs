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
        // Implicit Euler: v' = v + dt * (-2 damping frequency v' - frequency^2 (x' - target)), x' = x + dt v'.
        float dampingTerm = 1f + 2f * deltaTime * damping * frequency;
        float stiffnessTerm = deltaTime * frequency * frequency;
        float inverse = 1f / (dampingTerm + deltaTime * stiffnessTerm);

        Vector2 next = (current * dampingTerm + velocity * deltaTime + target * (deltaTime * stiffnessTerm)) * inverse;
        velocity = (velocity + (target - current) * stiffnessTerm) * inverse;
        return next;
    }
}
