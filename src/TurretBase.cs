/*
 * Inspector-set turret data: the projectile prefab, damage, projectile speed, and rateOfFire,
 * which TurretShooter waits for in seconds between shots.
 */
using UnityEngine;

public class TurretBase : Base
{
    [SerializeField]
    private int turretMode = 0;

    [SerializeField]
    public GameObject firePrefab;
    [SerializeField]
    public float damage;
    [SerializeField]
    public float fireSpeed=5;
    [SerializeField]
    public float rateOfFire=0.5f;
}
