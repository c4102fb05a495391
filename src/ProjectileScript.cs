/*
 * Any trigger contact destroys the projectile. The detached trail outlives it by one particle
 * lifetime.
 */
using UnityEngine;

public class ProjectileScript : MonoBehaviour
{
    public ParticleSystem Trail;

    private void OnTriggerEnter(Collider other)
    {
        Trail.transform.parent = null; Destroy(Trail.gameObject, Trail.main.startLifetime.constant); Destroy(gameObject);
    }
}
