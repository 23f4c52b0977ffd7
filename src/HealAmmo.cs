/*
 * On hitting a Player-tagged collider that has Health, heals it by that Health's healthDiskHealth
 * and destroys itself; any other hit leaves it in place.
 */
using UnityEngine;

public class HealAmmo : allyAmmo
{
    void Start()
    {
        
    }

    private void OnCollisionEnter2D(Collision2D collision) {
        if (collision.collider.CompareTag("Player")) { 
            Health health = collision.collider.GetComponent<Health>();
            if (health != null) { 
                health.getHeal(health.healthDiskHealth);
                Destroy(gameObject);
            }
        }
    }
}
