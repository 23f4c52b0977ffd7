/*
 * Controls the player character: movement and dodging from Input System messages, stamina charges
 * that refill over time, XP and levels, and turret placement. Input callbacks only store state
 * (rawInput, dodgeDirection, dodgeBoost), and Move turns that state into rigidbody velocity on
 * each Update. A dodge spends a stamina charge, and while stamina is below 2 a single timed refill
 * runs at a time, guarded by isRegen. Reaching the XP threshold raises the level, grants a turret
 * and opens the LevelUP screen.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using UnityEngine.LightTransport;
using System.Collections.Generic;
using UnityEngine.Rendering;
using UnityEngine.Tilemaps;

public class Player : MonoBehaviour
{
    [SerializeField]
    private float xpPerLevel = 15f;

    [SerializeField]
    public float playerStamina = 2;

    [SerializeField]
    public float moveSpeed = 2.5f;
    [SerializeField]
    private float dodgeSpeed = 4.5f;

    [SerializeField]
    public float stanimaReTime = 1;

    [SerializeField]
    private float ShakeEffectDıration = .5f;

    [SerializeField]
    int rangeShake1 = 10;

    [SerializeField]
    int rangeShake2 = 10;

    /// <summary>
    /// Resting position of the stamina label, saved in Start so the shake can put the label back
    /// there.
    /// </summary>
    Vector2 textCurrentLocataion;
    private Vector2 rawInput;

    private Vector2 dodgeDirection;
 


    [SerializeField]
    private GameObject turretGameObject;

    [SerializeField]
    private Tilemap tileMap;

    [SerializeField]
    private Image levelBar;

    [SerializeField]
    private TextMeshProUGUI levelCounter;
    [SerializeField]
    private TextMeshProUGUI playerStaminaTEXT;
    [SerializeField]
    private TextMeshProUGUI playerTurretPlacement;

    private int level;
    private int turretCount = 0;

    private float currentXP;

    [SerializeField]
    public float playerDamage;
    [SerializeField]
    public float health;

    [SerializeField]
    public float playerMaxHealth;

    [SerializeField]
    public LevelUP levelUP;

    private bool dodgeBoost;

    private bool isRegen;

    public Rigidbody2D playerRigidbody2D;

    Player player;

    Collider2D playerCollider2D;
    Collider2D turretCollider2D;


    PlayerFeedback playerFeedback;

    private void Awake() {
        playerFeedback = GetComponent<PlayerFeedback>();
        playerCollider2D = GetComponent<Collider2D>();
        player = GetComponent<Player>();
        playerRigidbody2D = GetComponent<Rigidbody2D>();
    }


    void Start()
    {
        playerStaminaTEXT.text = playerStamina.ToString();
        textCurrentLocataion = playerStaminaTEXT.rectTransform.localPosition;
        levelCounter.text = 0.ToString();
        playerTurretPlacement.text = 0.ToString();
        playerRigidbody2D.angularVelocity = 0;
        playerRigidbody2D.freezeRotation = true;
    }

 
    void Update()
    {
        Move();

        StartStanaminaRegen();
    }

 

    public void increaseXP(float xPpoint)
    {
        currentXP += xPpoint;
        // The bar fill is XP over the current threshold; for example, 9 of 15 XP fills 0.6.
        float fillPerXP = 1/xpPerLevel;

        levelBar.fillAmount = currentXP * fillPerXP;

        // On reaching the threshold, XP resets to 0 and the next level needs twice as much: 15,
        // then 30, then 60.
        if (currentXP >= xpPerLevel)
        {
            increaseLevel();
            xpPerLevel *= 2;
            currentXP = 0;
            levelBar.fillAmount = currentXP;
        }
    }

    void increaseLevel()
    {
        level++;

        levelCounter.text = level.ToString();
       
        addTurret(1);

        levelUP.setActiveTrueLevelUpGameobject();
    }   

    void scalePlayer() {
        if (rawInput.x != 0 ) { 
        // Flips only the sign of the x scale to face the input direction and keeps its size. With
        // no horizontal input, the last facing stays.
        player.transform.localScale = new Vector3(Mathf.Sign(rawInput.x)*Mathf.Abs(player.transform.localScale.x),player.transform.localScale.y);
        }
    }

    void StartStanaminaRegen() {
        // Refilling stops once stamina reaches 2. Each refill adds one charge after stanimaReTime
        // real seconds.
        if (playerStamina < 2 && !isRegen)
        {
            StartCoroutine(refreshStamina());
        }
    }

    void textStanima(float value) {

        playerStaminaTEXT.text = value.ToString();
        

    }


    public Vector2 playerLocation() {
        return player.transform.position;
    }

   public void addTurret(int add) {
        turretCount = turretCount + add;
        TurretUI();
    }

    private void SpawnTurret() {
        if (turretCount > 0)
        {
            // Placing is blocked while the player touches the base layer, and the turret count is
            // only spent when a turret is placed.
            if (!playerCollider2D.IsTouchingLayers(LayerMask.GetMask("base")))
            {
                Instantiate(turretGameObject, playerLocation(), Quaternion.identity);
                turretCount--;
                TurretUI();
            }
            else
            {
                // turretCollider2D is the last turret collider reported by OnTriggerStay2D.
                StartCoroutine(turretCollider2D.GetComponent<TurretShooter>().ShowCircle());
            }
        
        }
    }
    void TurretUI()
    {
        playerTurretPlacement.text = turretCount.ToString();
    }
    private void Move() {

        scalePlayer();
        if (dodgeBoost)
        {

            // dodgeDirection already includes dodgeSpeed, so it is used directly as velocity
            // during the boost.
            playerRigidbody2D.linearVelocity = dodgeDirection;
        }
        else
        {
            playerRigidbody2D.linearVelocity = rawInput * moveSpeed;
        }

    }


    private void OnMove(InputValue value)
    {
        rawInput = value.Get<Vector2>();

    }
    private void OnDodge(InputValue value)
    {
        // With no charge left, the stamina label shakes instead of a dodge.
        if (playerStamina > 0) { 
            playerStamina--;
            textStanima(playerStamina);
            // With no movement input the direction is zero, so the dodge still costs a charge but
            // does not move the player.
            dodgeDirection = rawInput.normalized * dodgeSpeed;
            StartCoroutine(DodgeStart());
        }
        else
        {
            StartCoroutine(ShakeTextMeshPro());
        }

    }

    IEnumerator ShakeTextMeshPro() {
        float elapsedTime = 0f;

        while (elapsedTime < ShakeEffectDıration) {
            // These are integer ranges, so with 10 the offset is -10 to 9 pixels on each axis.
            float x = Random.Range(-rangeShake1, rangeShake1);
            float y = Random.Range(-rangeShake2, rangeShake2);
            playerStaminaTEXT.rectTransform.localPosition = new Vector2(textCurrentLocataion.x + x, textCurrentLocataion.y + y);
            elapsedTime += Time.deltaTime;
            yield return null;
        }
        
        playerStaminaTEXT.rectTransform.localPosition = textCurrentLocataion;
    }

    IEnumerator refreshStamina() {
        isRegen = true;
        // This is a real-time wait, so stamina still refills while timeScale is 0 during the
        // level-up screen.
        yield return new WaitForSecondsRealtime(stanimaReTime);
        playerStamina++;
        textStanima(playerStamina);
        isRegen = false;
    }


    IEnumerator DodgeStart()
    {
        dodgeBoost = true;
        playerFeedback.CameraOutZoom();
        // The boost lasts 0.1 real seconds whatever the timeScale.
        yield return new WaitForSecondsRealtime(0.1f);

        dodgeBoost = false;
    }
    /// <summary>
    /// Remembers the turret collider the player is standing in, for the base-layer branch of
    /// SpawnTurret.
    /// </summary>
    private void OnTriggerStay2D(Collider2D other) {

        if (other.GetComponent<TurretShooter>() != null)
        {
            turretCollider2D = other;
        }
    }

    private void OnTurret(InputValue value) {
        SpawnTurret();
    }

    public float getDistance(Vector2 self) {
        return Vector2.Distance(self, transform.position);
    }

}
