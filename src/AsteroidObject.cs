using UnityEngine;

/// <summary>
/// Belt asteroid that is hidden rather than destroyed, so its belt can reuse it.
/// </summary>
public class AsteroidObject : StaticObject
{
    private AsteroidBeltObject belt;

    public delegate void AsteroidDestroyedEventHandler(GameObject destroyedAsteroid);

    public event AsteroidDestroyedEventHandler AsteroidDestroyed;
    
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Raises AsteroidDestroyed before hiding; with no subscriber the call throws.
    /// </summary>
    public void OnDestroyed()
    {
        AsteroidDestroyed(gameObject);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Sets a new orbit in place and shows the object again, without touching its orbit target or
    /// parent.
    /// </summary>
    public void RespawnAsteroid(float radius, float speed, float angle)
    {
        orbitAngle = angle;
        orbitRadius = radius;
        orbitSpeed = speed;
        gameObject.SetActive(true);
    }
}
