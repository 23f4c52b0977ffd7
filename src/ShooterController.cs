/*
 * Base class for arm weapons that leaves firing to subclasses and exposes the child, target,
 * prefab, speed, cooldown and canFire as public fields for them. Start places the first child at
 * the first free arm slot of the parent PlayerArmsController and registers this component as that
 * slot's shooter. Update flips the child to match the root and aims it at targetCollider2D.
 */
using UnityEngine;

public class ShooterController : MonoBehaviour
{
    #region declaration
    private PlayerArmsController playerArmsController;
    private Transform rootTransform;
    [HideInInspector]
    public Transform childTransform;
    [HideInInspector]
    public Collider2D targetCollider2D;


    [SerializeField]
    public GameObject firePrefab;
    [SerializeField]
    public float fireSpeed=5;

    [SerializeField]
    public float timeToNextFire;
    public bool canFire=true;
    #endregion

    #region Initialization

    private void Awake()
    {
        playerArmsController = GetComponentInParent<PlayerArmsController>();
    }

    private void Start()
    {
        // childTransform is set only here, so Update and subclass firing depend on Start having
        // run and on the object having at least one child.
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

    #region ScaleFix
    private void Scale()
    {
        childTransform.localScale = new Vector2(Mathf.Abs(childTransform.localScale.x) * System.Math.Sign(rootTransform.localScale.x), childTransform.localScale.y);
    }

    #endregion

    #region Shooter

    /// <summary>
    /// Under Unity's overloaded equality, a destroyed target collider compares equal to null, so
    /// aiming then takes the else branch.
    /// </summary>
    private void RotateToTarget()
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


    #region Settlement
    private void Settlement()
    {
        foreach (var location in playerArmsController.armsLocations)
        {
            // Slots are claimed in list order, and a component that finds none free is never
            // registered on any slot.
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
        // Links the claimed slot back to this component.
        armsLocation.shooter = this;
    }

    #endregion

}
