/*
 * Spawns enemies in waves. Update takes waves[currentWaveNumber] and calls SpawnWave, which places
 * one random enemy type at a random spawn point every timeBtwnSpawns seconds. Each spawn lowers
 * the wave's numberOfEnemies. When that count reaches 0, spawning stops and canAnimate is armed.
 * Once no Enemy-tagged objects remain, a non-final wave shows the next wave's name and fires
 * "WaveComplete", and the final wave fades to scene 3 after three seconds. SpawnNextWave advances
 * the index and turns spawning back on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

[System.Serializable]
public class Wave
{
    public string waveName;
    /// <summary>
    /// Counts down during play. Because Wave is a class, this changes the entry in the waves array
    /// itself, and the count is not restored.
    /// </summary>
    public int numberOfEnemies;
    public GameObject[] typeOfEnemies;
    public float timeBtwnSpawns;
}


public class WaveSpawner : MonoBehaviour
{
    public Wave[] waves;
    public Transform[] spawnPoints;

    private Wave currentWave;
    private int currentWaveNumber;

    /// <summary>
    /// Starts at 0, so the first enemy spawns on the first frame.
    /// </summary>
    private float nextSpawnTime;

    private bool canSpawnEnemy = true;

    private bool canAnimate;

    private Animator animator;

    public TextMeshProUGUI waveName;

    // Start is called before the first frame update
    void Start()
    {
        animator = GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {        
        currentWave = waves[currentWaveNumber];
        SpawnWave();

        // Both checks are needed: the count shows all enemies of the wave were spawned, and the
        // tag search shows they are all gone.
        if(GameObject.FindGameObjectsWithTag("Enemy").Length == 0 && currentWave.numberOfEnemies == 0)
        {
            // With 3 waves, indices 0 and 1 take this branch and index 2 takes the final branch.
            if (currentWaveNumber + 1 != waves.Length)
            {
                // canAnimate lets the wave-complete trigger, or the last wave's scene load, fire
                // once per wave.
                if(canAnimate)
                {
                    waveName.text = waves[currentWaveNumber + 1].waveName;
                    animator.SetTrigger("WaveComplete");
                    canAnimate = false;                  
                }            
            }
            else if (canAnimate)
            {          
                Debug.Log("finished");
                StartCoroutine(loadNextScene());
                canAnimate = false;
            }
        }
    }

    /// <summary>
    /// Moving to the next wave depends on this call. Without it, Update keeps using the finished
    /// wave and nothing more spawns.
    /// </summary>
    private void SpawnNextWave()
    {
        currentWaveNumber++;
        canSpawnEnemy = true;
    }

    private void SpawnWave()
    {
        // canSpawnEnemy goes false when the wave's count is spent and comes back only through
        // SpawnNextWave.
        if(canSpawnEnemy && nextSpawnTime < Time.time) 
        {
            // The integer form of Random.Range excludes the upper bound, so the index is always
            // valid.
            GameObject enemyToSpawn = currentWave.typeOfEnemies[Random.Range(0, currentWave.typeOfEnemies.Length)];
            Transform spawnPoint = spawnPoints[Random.Range(0, spawnPoints.Length)];

            Instantiate(enemyToSpawn, spawnPoint.position, Quaternion.identity);
            currentWave.numberOfEnemies--;
            // The next spawn is scheduled relative to this spawn. For example, at Time.time 10
            // with 1.5 s between spawns, the next comes at 11.5.
            nextSpawnTime = Time.time + currentWave.timeBtwnSpawns;

            if(currentWave.numberOfEnemies == 0 )
            {
                canSpawnEnemy = false;

                // Arms the end-of-wave check in Update, which clears this flag after acting once.
                canAnimate = true;

            }


        }
    }

    IEnumerator loadNextScene()
    {
        yield return new WaitForSeconds(3);
        // Fades to build index 3 through the first SceneLoader found.
        FindObjectOfType<SceneLoader>().FadeToScene(3);
    }
}
