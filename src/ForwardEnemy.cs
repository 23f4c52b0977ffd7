/*
 * Drives an enemy that walks toward the player and, once close, charges in a straight line. Each
 * Update aims the light at the player unless a charge is running. MoveDecider then either walks
 * on, when the enemy is farther than forwardDistance, or starts the Forward coroutine when it is
 * closer. The isForward flag is shared state: it stops a second charge from starting and holds the
 * light's aim until the charge, its idle animation and a real-time wait have all ended.
 */
using System.Collections;
using UnityEngine;

public class ForwardEnemy : Enemy
{
    [SerializeField]
    public float forwardDistanceToTravel;

    [SerializeField]
    public float forwardAfterWaitSeconds;

    [SerializeField]
    float forwardDistance;
    [SerializeField]
    float forwardSpeed;


    [SerializeField]
    UnityEngine.Rendering.Universal.Light2D light2D;

    CircleCollider2D cldr2d;

    Animator animator;
    Rigidbody2D rb2d;
    Player plyr;

    LayerMask layerMask;

    bool isForward;

    private void Awake()
    {
        // Runs the base class's Awake and Start here, before this class's Start reads
        // enemy.rigidbody2d and enemy.player.
        base.Awake();
        base.Start();
        // Only contact with the player layer ends a charge early in Forward.
        layerMask = LayerMask.GetMask("player");
        animator = GetComponent<Animator>();
        cldr2d = GetComponent<CircleCollider2D>();
    }
    private void Start()
    {


        rb2d = enemy.rigidbody2d;
        plyr = enemy.player;
    }

    // Update is called once per frame
    void Update() {
        base.Update();
        if (!isForward)
        {
            LightDirection(Direction());
        }
        MoveDecider();
    }

    void LightDirection(Vector2 direction) {
        light2D.transform.up = direction;
    }

    void MoveDecider() {
        float distanceToPlayer = Vector2.Distance(transform.position,getTargetLocation());
        // When the distance equals forwardDistance exactly, neither branch runs that frame.
        if (distanceToPlayer > forwardDistance)
        {
            RoadToPlayer(enemy.enemySpeed);
        }

        if (!isForward && distanceToPlayer < forwardDistance) {
            StartCoroutine(Forward());
        }
    }

    Vector2 getTargetLocation() {
       return plyr.playerLocation();
    }

    void RoadToPlayer(float speed)
    {
        // Velocity is only set when the base enemy allows it; otherwise the last velocity stays.
        if (enemy.isCanRoadTP)
        {
            rb2d.linearVelocity = Direction() * speed;
        }
    }
    void RoadToLocation(float speed,Vector2 direction)
    {
        // Multiplying and then dividing by deltaTime cancels out, so the velocity is direction
        // times speed.
        rb2d.linearVelocity = direction * speed * Time.deltaTime / Time.deltaTime;
    }

    Vector2 Direction() {
        return (getTargetLocation() - (Vector2)transform.position).normalized;
    }

    IEnumerator Forward() {
        isForward = true;
        animator.SetBool("isForward", true);
        Vector2 direction = Direction();
        Vector2 targetLocation = getTargetLocation();
        Vector2 firstLocation = transform.position;
        // Before moving, waits until a state tagged forward has played through once
        // (normalizedTime above 1). Direction and target were captured before this wait, so the
        // charge heads to where the player stood when it began.
        yield return new WaitUntil(() => animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 1 && animator.GetCurrentAnimatorStateInfo(0).IsTag("forward"));
        LightDirection(direction);
        // Moves until the enemy has covered forwardDistanceToTravel from its starting point, or
        // until its collider touches the player layer. For example, with 3 units it stops after 3
        // units even if it never reaches the player.
        while ( Vector2.Distance(firstLocation,transform.position) < forwardDistanceToTravel && !cldr2d.IsTouchingLayers(layerMask))
        {
            RoadToLocation(forwardSpeed,direction);
            yield return null;
        }

        rb2d.linearVelocity = Vector2.zero;
        animator.SetBool("isForward", false);
        yield return new WaitUntil(() => animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 1 && animator.GetCurrentAnimatorStateInfo(0).IsTag("idle"));
        // This is a real-time wait, so it runs out even while timeScale is 0.
        yield return new WaitForSecondsRealtime(forwardAfterWaitSeconds);
        isForward = false;
    }
}
