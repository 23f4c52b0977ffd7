/*
 * Tracks hit points for either the player or an enemy, chosen by the isPlayer flag. For the
 * player, Start copies the starting health from Player and sizes the UI bar against its full
 * width; for an enemy, Start fetches the Enemy component used for XP drops. TakeDamage subtracts,
 * refreshes the bar and shows a floating number on enemies. It then either calls Die or flashes
 * the sprite. Die drops XP and removes an enemy with its bar, or destroys the player and opens the
 * death menu.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Health : MonoBehaviour
{
    [SerializeField]
    ParticleSystem deathEffectParticle;

    [SerializeField]
    public float health;

    [SerializeField]
    RectTransform rectTransform;

    [SerializeField]
    bool isPlayer;
    [SerializeField]
    bool partecule;
    [SerializeField]
    public float healthDiskHealth;
    ParticleSystem deathEffectParticleInstance;
    Image healthBarColor;
    float fullWidth;
    Player player;
    Enemy enemy;

    DamageFlash damageFlash;

    FloatingDamageTextController floatingDamageText;
    private void Awake()
    {
        floatingDamageText = GetComponent<FloatingDamageTextController>();
    }
    private void Start()
    {
        damageFlash = GetComponent<DamageFlash>();
        if (isPlayer)
        {
            healthBarColor = rectTransform.GetComponent<Image>();
            player = GetComponent<Player>();
            health = player.health;
            fullWidth = rectTransform.rect.width;
            updateHealthUI();
        }
        else
        {
            enemy = GetComponent<Enemy>();
        }
        
    }
    public void TakeDamage(float damage)
    {
        health -= damage;

        updateHealthUI();

        // Any exception thrown while showing the floating number is swallowed, so the health check
        // and death steps below still run.
        try
        {
            if (this.gameObject.CompareTag("enemy"))
            {
                floatingDamageText.showDamage(damage);
            }
            
        }
        catch (System.Exception)
        {
        }
        if (health <= 0)
        {
            
            if (partecule)
            {
                deathEffectSpawn();
            }
            Die();
        }
        else
        {
            damageFlash.DamageFlasherCaller();
        }
    }

    public void getHeal(float hp) {
        // Adds hp only when the result stays below the maximum; otherwise health is set to the
        // maximum. With max 100: health 90 plus 20 gives 100, and health 50 plus 20 gives 70.
        if (player.playerMaxHealth != health && health+hp < player.playerMaxHealth)
        {
            health += hp;
        }
        else
        {
            health = player.playerMaxHealth ;
        }
        updateHealthUI();
    }

    private void updateHealthUI() {
        if (isPlayer)
        {
            // Width scales linearly with health. A 300-pixel bar with max 100 gives 3 pixels per
            // point, so 40 health draws 120 pixels.
            float ratio = fullWidth / player.playerMaxHealth;
            float currentWidth = health * ratio;
            rectTransform.sizeDelta = new Vector2(currentWidth, rectTransform.sizeDelta.y);
        }
        
    }

    public void Die()
    {
        if (this.gameObject.CompareTag("enemy"))
        {

            // 1. Enemy'ye göre XP üret
            enemy.dropXP(transform.position);

            // 2. Enemy'nin health bar'ını sil
            EnemyHealtBar ownBar = GetComponent<EnemyHealtBar>();
            if (ownBar != null)
            {
                ownBar.deleteBar();
            }

            // 3. Enemy GameObject'ini sil
            Destroy(gameObject);
        }
        else if (isPlayer)
        {
            // For the player, Start reads Player from this same object, so this destroys the
            // player's own GameObject.
            Destroy(player.gameObject);
            FindFirstObjectByType<DeathMenu>().onOffMenu(true);

        }


    }
    void deathEffectSpawn()
    {

        deathEffectParticleInstance = Instantiate(deathEffectParticle, transform.position,Quaternion.identity);
    }

}
