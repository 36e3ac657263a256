/*
 * Spawns hit and player-death particle effects at this object's own position, parented under the
 * scene's Effects object. Each effect is removed once its particles have played out.
 */
using UnityEngine;

public class HitEffect : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem hitEffect;
    [SerializeField]
    private ParticleSystem playerDieEffect;

    private GameObject effect;

    private void Start()
    {
        effect = GameObject.Find("Effects");
    }

    public void PlayHitEffect()
    {
        if (hitEffect != null)
        {
            ParticleSystem instance = Instantiate(hitEffect, transform.position, Quaternion.identity, effect.transform);
            // The lifetime is the system's duration plus the longest particle start lifetime, so
            // the last particles finish before removal.
            Destroy(instance.gameObject, instance.main.duration + instance.main.startLifetime.constantMax);
        }
    }

    public void PlayerDieEffect()
    {
        if (playerDieEffect != null)
        {
            ParticleSystem instance = Instantiate(playerDieEffect, transform.position, Quaternion.identity, effect.transform);
            Destroy(instance.gameObject, instance.main.duration + instance.main.startLifetime.constantMax);
        }
    }
}
