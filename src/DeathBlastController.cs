/*
 * Short-lived particle effect for a destroyed piece. It destroys itself 0.5 s after Start, and
 * SetColor sets the particles' start color from a Vector3 read as red, green, blue.
 */
using UnityEngine;

public class DeathBlastController : MonoBehaviour
{
    ParticleSystem particle;
    float duration = 0.5f;

    void Start()
    {
        Destroy(gameObject, duration);
    }

    public void SetColor(Vector3 color)
    {
        if (particle == null)
        {
            particle = GetComponent<ParticleSystem>();
        }

        Color c = Color.black;
        c.r = color.x;
        c.g = color.y;
        c.b = color.z;
        var mainModule = particle.main;
        mainModule.startColor = c;
    }
}
