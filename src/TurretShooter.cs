/*
 * Turret firing logic. Each frame it collects enemy-layer colliders overlapping its circle
 * collider and, when off cooldown, shoots one projectile from the turret's own position. Prefab,
 * speed and delay are read from a TurretBase on this object or a parent. Start scales the first
 * child, a range indicator, to the collider's diameter and sets the layer filter. ShowCircle
 * briefly enables the first SpriteRenderer found on this object or its children.
 */
using System.Collections;
using System.Collections.Generic;
using Unity.Mathematics;
using UnityEngine;

public class TurretShooter : MonoBehaviour
{
    #region declaration
    TurretBase propertyShooter;
    Transform transformRadiusCircle;
    SpriteRenderer spriteRenderer;
    CircleCollider2D circleCollider2D;
    ContactFilter2D contactFilter;

    private bool canFire = true;

    #endregion


    private void Awake()
    {
        spriteRenderer = GetComponentInChildren<SpriteRenderer>();
        circleCollider2D = GetComponent<CircleCollider2D>();
        propertyShooter = GetComponentInParent<TurretBase>();


    }

    private void Start()
    {
        transformRadiusCircle = transform.GetChild(0);
        SyncWithColliderR();
        ContactFilterSettings();
    }

    void Update()
    {
        Shooter();
    }

    #region ContactFilter
    private void ContactFilterSettings()
    {
        contactFilter.useLayerMask = true;
        // With useLayerMask set, Overlap reports only colliders on the enemy layer.
        contactFilter.SetLayerMask(LayerMask.GetMask("enemy"));
    }
    #endregion

    #region SyncWithCollider

    private void SyncWithColliderR()
    {
        Vector2 size = transformRadiusCircle.localScale;
        // The indicator's scale is set to the circle's diameter. Example: radius 3 gives a local
        // scale of 6 on both axes.
        size.y = (circleCollider2D.radius*2);
        size.x = (circleCollider2D.radius * 2);
        transformRadiusCircle.localScale= size;
    }

    #endregion

    #region Shooter
    private void Shooter()
    {
        // A new list is made each frame, and Overlap fills it with every filtered collider
        // touching the circle.
        List<Collider2D> collider2Ds = new List<Collider2D>();
        circleCollider2D.Overlap(contactFilter, collider2Ds);

        if (canFire && collider2Ds.Count>0)
        {
            Vector3 enemyPosition;
            // A single enemy is shot without any distance check.
            if (collider2Ds.Count==1)
            {
                enemyPosition = collider2Ds[0].transform.position;
                StartCoroutine(FireToEnemy(enemyPosition));
                return;
            }
            var nearestEnemy = collider2Ds[0];
            float distanceToNearestEnemy = Vector2.Distance(transform.position, nearestEnemy.transform.position);
            foreach (var target2D in collider2Ds)
            {
                // The first collider in list order whose object has an EnemyHealtBar is shot at
                // once and the search stops. Such an enemy therefore wins over closer ones.
                if(target2D.gameObject.TryGetComponent(out EnemyHealtBar enemyHealtBar))
                {


                    enemyPosition = target2D.transform.position;
                    StartCoroutine(FireToEnemy(enemyPosition));
                    return;
                }

                var currentTargetDistance = Vector2.Distance(transform.position, target2D.transform.position);
                // The strict comparison keeps the earlier collider on ties. The first element is
                // compared with itself without effect.
                if (distanceToNearestEnemy > currentTargetDistance)
                {
                    nearestEnemy = target2D;
                    distanceToNearestEnemy= Vector2.Distance(transform.position, nearestEnemy.transform.position);
                }
            }
            enemyPosition = nearestEnemy.transform.position;
            StartCoroutine(FireToEnemy(enemyPosition));
        }
    }

    /// <summary>
    /// The direction runs from the turret to the position sampled in Shooter and is set once.
    /// canFire stays false for rateOfFire seconds, so 0.5 allows at most two shots per second.
    /// </summary>
    IEnumerator FireToEnemy(Vector3 enemyPosition)
    {
        var createdFire = Instantiate(propertyShooter.firePrefab, transform.position, Quaternion.identity);
        Rigidbody2D fireRB = createdFire.GetComponent<Rigidbody2D>(); 

        Vector2 normilized = (enemyPosition - transform.position).normalized;

        fireRB.linearVelocity = normilized * propertyShooter.fireSpeed;
        canFire = false;
        yield return new WaitForSeconds(propertyShooter.rateOfFire);
        canFire = true;


    }

    #endregion


    #region Animator
    /// <summary>
    /// Must be started as a coroutine. It shows the renderer for half a second, and an earlier
    /// overlapping call can hide it sooner.
    /// </summary>
    public IEnumerator ShowCircle()
    {
        spriteRenderer.enabled = true;
        yield return new WaitForSeconds(0.5f);
        spriteRenderer.enabled = false;


    }
    #endregion


}
