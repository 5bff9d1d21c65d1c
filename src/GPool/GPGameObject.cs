using UnityEngine;

namespace GPool {
/// <summary>
/// A pooled effect: its particle plays when the pool enables it, and once it has played the
/// object goes back to the pool.
/// </summary>
public class GPGameObject : MonoBehaviour
{
    public ParticleSystem particle;

    void Update() {
        if (!particle.isPlaying) GPoolManager.i.UnUseObject(gameObject);
    }
}
}
