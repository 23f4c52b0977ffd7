using UnityEngine;

/// <summary>
/// Base of the enemies: finds its body and the player, drops its XP pickup and hurts the player on
/// contact with its own Damage.
/// </summary>
public class Enemy : MonoBehaviour
{
    [SerializeField]
    public float enemySpeed;

    [SerializeField]
    public bool isCanRoadTP = true;

    [SerializeField]
    GameObject xpPrefab;

    public Rigidbody2D rigidbody2d;

    public Player player;

    public Enemy enemy;

    Damage damage;

    // Everything is assigned here, since subclasses may hide Start with their own.
    protected void Awake()
    {
        enemy = this;
        rigidbody2d = GetComponent<Rigidbody2D>();
        player = FindFirstObjectByType<Player>();
        damage = GetComponent<Damage>();
    }

    protected void Start()
    {

    }

    protected void Update()
    {

    }

    public void dropXP(Vector3 position)
    {
        Instantiate(xpPrefab, position, Quaternion.identity);
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.collider.CompareTag("Player"))
        {
            collision.collider.GetComponent<Health>().TakeDamage(damage.getDamage());
        }
    }
}
