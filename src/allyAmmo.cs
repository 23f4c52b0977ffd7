using UnityEngine;

/// <summary>
/// Player projectile: deals its Damage to the enemy it hits and is removed.
/// </summary>
public class allyAmmo : MonoBehaviour
{
    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.collider.CompareTag("enemy"))
        {
            collision.collider.GetComponent<Health>().TakeDamage(GetComponent<Damage>().getDamage());
            Destroy(gameObject);
        }
    }
}
