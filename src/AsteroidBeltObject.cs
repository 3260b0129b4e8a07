/*
 * Keeps an asteroid belt stocked by running a coroutine from Start that spawns one asteroid per
 * wait until maxAsteroids are active. New asteroids are cloned from the prefab array, parented to
 * the belt and subscribed to DecrementAsteroid, which moves a destroyed asteroid from the spawned
 * list to the despawned list. Later spawns reuse despawned asteroids first, and every spawn gets a
 * random angle, radius and speed around the belt.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AsteroidBeltObject : StaticObject
{
    /// <summary>
    /// Asteroids currently active in the belt; its count drives both the spawn delay and the cap
    /// check.
    /// </summary>
    List<GameObject> spawnedAsteroids = new List<GameObject>();
    List<GameObject> despawnedAsteroids = new List<GameObject>();

    public GameObject[] asteroids;

    public float beltRadius;
    public float beltSpeed;
    public float replenishSpeed;
    public float beltWidth;
    public int maxAsteroids;

    Coroutine replenishCoroutine;

    // Start is called before the first frame update
    void Start()
    {
        replenishCoroutine = StartCoroutine(ReplenishAsteroid());
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void SetBeltInfo(int maxAsteroids, float beltRadius, float beltSpeed, float replenishSpeed,
        float beltWidth)
    {
        this.beltRadius = beltRadius;
        this.beltSpeed = beltSpeed;
        this.replenishSpeed = replenishSpeed;
        this.maxAsteroids = maxAsteroids;
        this.beltWidth = beltWidth;
    }

    private IEnumerator ReplenishAsteroid()
    {
        while (true)
        {
            // Delay grows as the belt fills: 5 of 10 spawned with replenishSpeed 4 waits 0.5 * 4 =
            // 2 seconds, while an empty belt waits zero seconds.
            yield return new WaitForSeconds((float)spawnedAsteroids.Count/maxAsteroids * replenishSpeed);
            if (spawnedAsteroids.Count >= maxAsteroids)
            {
                continue;
            }

            GameObject asteroid;
            
            //select an asteroid to generate
            if (despawnedAsteroids.Count > 0)
            {
                asteroid = despawnedAsteroids[0];
                despawnedAsteroids.RemoveRange(0, 1);
            }
            else
            {
                int asteroidIndex = Random.Range(0, asteroids.Length);
                
                //create the asteroid
                asteroid = Instantiate(asteroids[asteroidIndex], Vector3.zero, Quaternion.identity,transform);
                // Subscribed only when the asteroid is first created, so a reused asteroid is
                // never subscribed twice.
                asteroid.GetComponent<AsteroidObject>().AsteroidDestroyed += DecrementAsteroid;
                asteroid.GetComponent<AsteroidObject>().SetOrbitInformation(this, orbitRadius, beltSpeed, 1);
            }

            float angle = Random.Range(0, 360);
            float randomSpeed = Random.Range(-.1f,.1f);
            float randomWidth = Random.Range(-beltWidth,beltWidth);

            // Radius and speed vary by a fraction: beltRadius 100 with randomWidth 0.1 gives
            // radius 110, and the whole-degree angle from 0 to 359 is converted to radians.
            asteroid.GetComponent<AsteroidObject>().RespawnAsteroid(beltRadius*(1+randomWidth), beltSpeed*(1+randomSpeed), 2*Mathf.PI*(angle/360));
            
            spawnedAsteroids.Add(asteroid);

        }
    }
    
    public void DecrementAsteroid(GameObject destroyedAsteroid)
    {
        spawnedAsteroids.Remove(destroyedAsteroid);
        despawnedAsteroids.Add(destroyedAsteroid);
    }
}
