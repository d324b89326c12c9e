/*
 * Runs the player character. Each Update aims the Aim object at the cursor, turns the body and the
 * selected weapon child to face it, and reads the movement keys into moveDirection. In the
 * "BossFight" scene, Update also spends souls on right click to fire a soul projectile.
 * FixedUpdate then turns moveDirection into Rigidbody velocity and applies the dash. Taking damage
 * updates the health label, and at zero or below it shows the death screen and sets the time scale
 * to 0. Awake sets it back to 1 when TryAgain reloads the scene.
 */
using Cinemachine;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerController : MonoBehaviour
{    
    [Header("Reference to other objects")]

    public Animator animator;
    public GameObject body;
    public GameObject soulProjectile;
    public Transform shotSoulPoint;
    /// <summary>
    /// Seconds left before another soul shot. It counts down only in the BossFight scene and is set
    /// to soulFireRate after each shot.
    /// </summary>
    private float timeBtwShots;
    public float soulFireRate;
    /// <summary>
    /// Starts true, so the first dash needs no wait. The 200 starting cooldown only counts down to
    /// 0 while dash is already true.
    /// </summary>
    private bool dash = true;
    /// <summary>
    /// Counted in FixedUpdate steps, not seconds. At Unity's default 0.02 s fixed step, the 40 set
    /// after a dash is 0.8 s.
    /// </summary>
    private float dashCooldown = 200;

    [Header("Player Movement Settings")]
    public float moveSpeed;
    public Rigidbody2D theRB;
    private Vector2 moveDirection;

    public float dashSpeed;
    public float dashTime;

    [Header("Aim Settings")]

    public GameObject aim;
    public float offset;
    public Bullet bullet;

    [Header("Health Settings")]
    public int health = 5;
    public TextMeshProUGUI healthText;
    public GameObject bloodVFX;
    public GameObject deathScreen;

    [SerializeField] private LayerMask dashLayerMask;


    private void Awake()
    {
        // Time.timeScale is global and survives scene loads, so a reload after death would stay
        // frozen without this reset.
        Time.timeScale = 1f;
    }

    void Start()  
    {
        deathScreen.SetActive(false);
        healthText.text = health.ToString();
    }

    void Update()
    {
        RotateAimAndMouse();
        FlipCharacterAndGun();
        ProcessInputs();

        // Outside this scene, timeBtwShots is never decremented and no soul can be fired.
        if (SceneManager.GetActiveScene().name == "BossFight")
        {
            if (timeBtwShots <= 0)
            {
                int soulCount = FindObjectOfType<GameSession>().getSoul();
                int soulCost = soulProjectile.GetComponent<SoulProjectile>().getSoulCost();

                // The button check is true only on the press frame. Because the test is strictly
                // greater than, a cost of 4 needs at least 5 souls.
                if (Input.GetMouseButtonDown(1) && soulCount > soulCost)
                {
                    CinemachineShake.Instance.ShakeCamera(2.5f, .1f);
                    // decrease the number of souls by the soul cost.
                    FindObjectOfType<GameSession>().removeSouls(soulCost);
                    FindObjectOfType<BossSoulManager>().updateSoulText();

                    // get current gun for offsetting
                    int curWeaponNum = FindObjectOfType<WeaponSwitching>().getSelectedWeapon();
                    // Looks up the selected child of the WeaponSwitching object, so the soul
                    // spawns at the held gun's position and rotation.
                    GameObject curWeapon = FindObjectOfType<WeaponSwitching>().gameObject.transform.GetChild(curWeaponNum).GetComponent<Weapon>().gameObject;

                    Instantiate(soulProjectile, curWeapon.transform.position, curWeapon.transform.rotation);
                    timeBtwShots = soulFireRate;
                }
            }
            else
            {
                timeBtwShots -= Time.deltaTime;
            }
        }
    }

    void RotateAimAndMouse()
    {
        Vector3 mouseDirection = (GetMouseWorldPosition() - transform.position).normalized;

        // Atan2 gives the angle from the +x axis, for example 90 degrees for a cursor straight
        // above. offset is added before it is applied to the aim.
        float angle = Mathf.Atan2(mouseDirection.y, mouseDirection.x) * Mathf.Rad2Deg;

        // rotate aim object
        aim.transform.eulerAngles = new Vector3(0, 0, angle + offset);
    }

    void FlipCharacterAndGun()
    {
        Vector3 mousePosition = GetMouseWorldPosition();

        // When the cursor is exactly level in x, neither branch runs and both scales keep their
        // last values.
        if (mousePosition.x > transform.position.x)
        {
            // Only the selected weapon child is flipped, so other weapons keep whatever y scale
            // they last had.
            body.transform.localScale = new Vector2(-1, transform.localScale.y);
            // get the curwearpon selected
            int curWeaponNum =  FindObjectOfType<WeaponSwitching>().getSelectedWeapon();
            // flip only one 'child'
            FindObjectOfType<WeaponSwitching>().gameObject.transform.GetChild(curWeaponNum).transform.localScale = new Vector2(transform.localScale.x, -1);
        }
        else if (mousePosition.x < transform.position.x)
        {
            body.transform.localScale = new Vector2(1 , transform.localScale.y);
            // get the curwearpon selected
            int curWeaponNum = FindObjectOfType<WeaponSwitching>().getSelectedWeapon();
            // flip only one 'child'
            FindObjectOfType<WeaponSwitching>().gameObject.transform.GetChild(curWeaponNum).transform.localScale = new Vector2(transform.localScale.x, 1);
        }
    }

    private void FixedUpdate()
    {
        Move();
        Dash();
    }

    void ProcessInputs()
    {
        // GetAxisRaw skips input smoothing, so keyboard keys give -1, 0 or 1 at once.
        float _horizontal = Input.GetAxisRaw("Horizontal");
        float _vertical = Input.GetAxisRaw("Vertical");

        if (_horizontal == 0 && _vertical == 0)
        {
            animator.SetBool("isRunning", false);
        }
        else
        {
            animator.SetBool("isRunning", true);
        }
            

        // Normalizing keeps diagonals at the same speed: (1, 1) becomes about (0.707, 0.707).
        moveDirection = new Vector2(_horizontal, _vertical).normalized;
    }

    void Move()
    {
        // Velocity is overwritten every fixed step. The dash force added after this acts in this
        // step's simulation, but the next Move discards its effect, so a dash only pushes while
        // Dash keeps adding force.
        theRB.velocity = new Vector2(moveDirection.x * moveSpeed, moveDirection.y * moveSpeed);
    }

    public static Vector3 GetMouseWorldPosition()
    {
        Vector3 vec = GetMouseWorldPositionZ(Input.mousePosition, Camera.main);
        // z is cleared so that directions and distances to the player are taken in the XY plane
        // only.
        vec.z = 0f;
        return vec;
    }

    private static Vector3 GetMouseWorldPositionZ(Vector3 mousePosition, Camera main)
    {
        // Requires a camera tagged MainCamera for Camera.main.
        return main.ScreenToWorldPoint(mousePosition);
    }

    // Takes players health by 1
    public void damagePlayer()
    {
        animator.SetTrigger("playerHurt");
        Instantiate(bloodVFX, transform.position, Quaternion.identity);
        health -= 1;
        healthText.text = health.ToString();
        // Each call subtracts 1, including calls made after health has already reached 0.
        if(health <= 0)
        {
            deathScreen.SetActive(true);
            Time.timeScale = 0f;
        }
    }

    // Adds to healths by 1
    public void addHealth()
    {
        // There is no upper limit on health.
        health += 1;
        healthText.text = health.ToString();
    }

    // Get the health
    public int getHealth()
    {
        return health;
    }

    // try again for death screen
    public void TryAgain()
    {
        // Reloads by build index. Awake in the new instance then restores the time scale.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    // dashes
    public void Dash()
    {
        // The float starts at a whole number and drops by exactly 1 each step, so it reaches 0
        // exactly and the equality test works.
        if(dashCooldown == 0)
        {
            dash = true;
        }
        else
        {
            dashCooldown -= 1;
        }

        // While Space is held and dash is still true, force is added on every fixed step until the
        // first dashDelay finishes.
        if (dash == true && Input.GetKey(KeyCode.Space))
        {
            animator.SetTrigger("isRolling");
            theRB.AddForce(moveDirection * dashSpeed);
            // A new coroutine starts on every dashing step, and whichever finishes first clears
            // dash.
            StartCoroutine(dashDelay());
            dashCooldown = 40;

        }
    }

    // for the dash delay
    private IEnumerator dashDelay()
    {
        // WaitForSeconds uses scaled time, so it does not finish while timeScale is 0.
        yield return new WaitForSeconds(dashTime);
        dash = false;
    }

}
