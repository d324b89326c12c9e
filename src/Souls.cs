/*
 * A wandering soul pickup. It heads for a random point inside the minX..maxX and minY..maxY box,
 * waits startWaitTime seconds once within 0.2 units of it, then picks a new point. When the player
 * touches it, it adds a soul through the Logic component on the GameLogic-tagged object, plays an
 * effect, and removes itself.
 */
using UnityEngine;

public class Souls : MonoBehaviour
{
    [Header("Health Settings")]
    public GameObject soulTakenVFX;

    [Header ("Move Settings")]
    private Vector2 moveSpot;
    public float moveSpeed;
    /// <summary>
    /// Starts at 0, so the first arrival picks a new spot without waiting.
    /// </summary>
    private float waitTime;
    public float startWaitTime;
    public float minX;
    public float maxX;
    public float minY;
    public float maxY;

    // Start is called before the first frame update
    void Start()
    {
        // The float form of Random.Range includes both ends, so the target can lie on the box
        // edges.
        moveSpot = new Vector2(Random.Range(minX, maxX), Random.Range(minY, maxY));
    }

    // Update is called once per frame
    void Update()
    {
        transform.position = Vector2.MoveTowards(transform.position, moveSpot, moveSpeed * Time.deltaTime);

        // MoveTowards never overshoots, so the 0.2 radius lets the waiting start just before the
        // soul arrives.
        if(Vector2.Distance(transform.position, moveSpot) < 0.2f)
        {
            if(waitTime <= 0)
            {
                moveSpot = new Vector2(Random.Range(minX, maxX), Random.Range(minY, maxY));
                waitTime = startWaitTime;
            }
            else
            {
                // The wait only counts down while the soul is near its target.
                waitTime -= Time.deltaTime;
            }
        }

    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            // Requires an object tagged GameLogic that carries a Logic component.
            GameObject.FindGameObjectWithTag("GameLogic").GetComponent<Logic>().addSouls();
            Instantiate(soulTakenVFX, transform.position, Quaternion.identity);
            Destroy(gameObject);
        }
    }
}
