/*
 * Arm weapon that claims the first free arm slot of its parent PlayerArmsController in Start. Each
 * frame it aims its first child at the current target and fires when an object tagged enemy stays
 * inside its trigger. Each shot instantiates the fire prefab at the child and gives it velocity
 * toward the enemy position sampled at trigger time. canFire then blocks further shots for
 * timeToNextFire seconds. Scale keeps the child's horizontal flip matched to the root's facing.
 */
using System.Collections;
using UnityEngine;

public class Shooter : MonoBehaviour
{
    #region declaration
    private PlayerArmsController playerArmsController;
    private Collider2D targetCollider2D;
    private Transform childTransform;
    private Transform rootTransform;


    [SerializeField]
    private GameObject firePrefab;
    [SerializeField]
    private float fireSpeed=5;

    [SerializeField]
    private float timeToNextFire;
    private bool canFire=true;
    #endregion

    #region Initialization

    private void Awake()
    {
        playerArmsController = GetComponentInParent<PlayerArmsController>();
    }

    private void Start()
    {
        childTransform = transform.GetChild(0);
        rootTransform = transform.root;
        Settlement();

    }
    #endregion

    // Update is called once per frame
    void Update()
    {
        Scale();
        RotateToTarget();
    }


    #region Collision

    private void OnTriggerStay2D(Collider2D other)
    {
        // OnTriggerStay2D runs every physics step, so canFire is what limits firing to one shot
        // per cooldown.
        if (other.CompareTag("enemy")&&canFire)
        {
            targetCollider2D = other;
            Vector2 enemyPosition = other.transform.position;
            StartCoroutine(FireToEnemy(enemyPosition));
        }
    }

    #endregion

    #region Shooter

    public void RotateToTarget()
    {
        if (targetCollider2D != null)
        {
            childTransform.right = (targetCollider2D.transform.position - childTransform.position).normalized;
        }
        else
        {
            childTransform.right = Vector2.zero;
        }
    }

    #endregion

    IEnumerator FireToEnemy(Vector3 enemyPosition)
    {
        var createdFire = Instantiate(firePrefab,childTransform.position, Quaternion.identity);
        Rigidbody2D fireRB = createdFire.GetComponent<Rigidbody2D>(); 
 
        Vector2 normilized = (enemyPosition - childTransform.position).normalized;

        // The direction is fixed when the shot is fired, so the projectile does not follow a
        // moving enemy.
        fireRB.linearVelocity = normilized * fireSpeed;
        canFire = false;
        // canFire is cleared before the wait. Even with timeToNextFire at 0, the coroutine only
        // resumes a frame later.
        yield return new WaitForSeconds(timeToNextFire);
        canFire = true;


    }

    #region ScaleFix
    private void Scale()
    {
        // Only the sign of the root's x scale is copied and the child keeps its own magnitude.
        // Example: root x of -2 and child x of 3 gives child x of -3.
        childTransform.localScale = new Vector2(Mathf.Abs(childTransform.localScale.x) * System.Math.Sign(rootTransform.localScale.x), childTransform.localScale.y);
    }

    #endregion

    #region Settlement
    public void Settlement()
    {
        // Takes the first slot whose isArmsActive is false, moves the child there and marks the
        // slot taken. If every slot is already active, the arm stays where it is.
        foreach (var location in playerArmsController.armsLocations)
        {
            if (location.isArmsActive == false)
            {
                transform.GetChild(0).transform.position = location.armsLocation.position;
                location.isArmsActive = true;
                FillShooterField(location);
                return;
            }
        } 
    }

    private void FillShooterField(PlayerArmsController.ArmsLocation armsLocation)
    {

    }

    #endregion

}
