using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keeps the enemy's health bar filled at its health over its starting health.
/// </summary>
public class EnemyHealtBar : MonoBehaviour
{
    [SerializeField]
    Image healthBar;

    Health health;
    float startingHealth;

    void Start()
    {
        health = GetComponent<Health>();
        startingHealth = health.health;
    }

    void Update()
    {
        healthBar.fillAmount = health.health / startingHealth;
    }

    public void deleteBar()
    {
        Destroy(healthBar.gameObject);
    }
}
