// Stand-in for Unity's ParticleSystem: keeps whether it plays; no particles.
namespace UnityEngine;

public sealed class ParticleSystem : Component
{
    public bool isPlaying { get; private set; }

    public void Play() => isPlaying = true;
    public void Stop() => isPlaying = false;
    public void Clear() { }
}
