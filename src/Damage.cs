using UnityEngine;

/// <summary>
/// The damage that a projectile or an enemy deals.
/// </summary>
public class Damage : MonoBehaviour
{
    [SerializeField]
    private float damage;

    public float getDamage()
    {
        return damage;
    }

    public void setDamage(float damage)
    {
        this.damage = damage;
    }
}
