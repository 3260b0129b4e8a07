/*
 * Moves a body in a circle around its OrbitTarget and spins it about the z-axis. FixedUpdate
 * advances the angle locally each physics step, while SetAngle and CheckOrUpdateOrbit recompute
 * the angle from elapsed server time and place the body there. SetOrbitInformation sets the target
 * and parents the body to it; without a target, FixedUpdate only spins the body.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;
using static GlobalData.GlobalVariables;

public class StaticObject : ObjectParent
{
    /// <summary>
    /// Angles are in radians; speeds are scaled by 0.001, so orbitSpeed 1 advances 0.001 radians
    /// per second.
    /// </summary>
    public float orbitRadius = 1;
    public float orbitSpeed = 1;
    public float orbitAngle = 0;
    public float orbitStartAngle = 0;
    /// <summary>
    /// Spin in degrees per second about the z-axis.
    /// </summary>
    public float rotationSpeed = 1;
    
    public StaticObject OrbitTarget;

    public bool testBool = false;
    
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void FixedUpdate()
    {
        if (OrbitTarget != null)
            OrbitUpdate();
        // Spin runs even when there is no orbit target.
        transform.Rotate(Vector3.forward, rotationSpeed * Time.deltaTime);
    }

    void OrbitUpdate()
    {
        // Inside FixedUpdate, Time.deltaTime is the fixed step, so orbitSpeed 2 with a 0.02 s step
        // adds 0.00004 radians per step.
        orbitAngle += Time.deltaTime * orbitSpeed * .001f;
        if (orbitAngle > Mathf.PI * 2)
        {
            orbitAngle %= Mathf.PI * 2;
        }

        float posX = OrbitTarget.transform.position.x + Mathf.Cos(orbitAngle) * orbitRadius;
        float posY = OrbitTarget.transform.position.y + Mathf.Sin(orbitAngle) * orbitRadius;
        Vector3 position = new Vector3(posX, posY, 25);
        transform.position = position;
    }

    public void SetAngle(float orbitStartAngle, DateTime startTime, DateTime serverTime)
    {
        if (OrbitTarget == null)
            return;
        this.orbitStartAngle = orbitStartAngle;
        // Angle from elapsed time: 1000 s at orbitSpeed 2 gives 2 radians, plus the start angle,
        // wrapped to below 2π.
        float currentAngle = ((float)(serverTime - startTime).TotalSeconds * orbitSpeed * .001f + this.orbitStartAngle) % (Mathf.PI * 2);

        Vector2 newPosition = new Vector2(
            OrbitTarget.transform.position.x + Mathf.Cos(currentAngle) * orbitRadius,
            OrbitTarget.transform.position.y + Mathf.Sin(currentAngle) * orbitRadius);

        transform.position = newPosition;
        this.orbitAngle = currentAngle;
    }

    public void SetOrbitInformation(StaticObject orbitTarget, float orbitRadius, float orbitSpeed,float rotationSpeed)
    {
        OrbitTarget = orbitTarget;
        transform.parent = orbitTarget.transform;
        this.orbitRadius = orbitRadius;
        this.orbitSpeed = orbitSpeed;
        this.rotationSpeed = rotationSpeed;
    }
    public void CheckOrUpdateOrbit(DateTime startTime, DateTime serverTime)
    {
        // Relies on orbitStartAngle, which only SetAngle stores; until then it stays at its
        // default of 0.
        float currentAngle = ((float)(serverTime - startTime).TotalSeconds * orbitSpeed * .001f + orbitStartAngle) % (Mathf.PI * 2);
        Vector2 newPosition = new Vector2(
            OrbitTarget.transform.position.x + Mathf.Cos(currentAngle) * orbitRadius,
            OrbitTarget.transform.position.y + Mathf.Sin(currentAngle) * orbitRadius);
        
        if (testBool)
        {
            Debug.Log(String.Format("{0} | {1}",startTime,serverTime));
            Debug.Log(String.Format("{0} | {1}",serverTime - startTime,(float)(serverTime - startTime).TotalSeconds));
            Debug.Log(String.Format("{0} | {1}",orbitAngle,currentAngle));
        }
        
        // Snaps only when drift exceeds 0.1 units, so small differences leave the local motion
        // undisturbed.
        if (Vector2.Distance(newPosition, transform.position) > .1f)
        {
            transform.position = newPosition;
            orbitAngle = currentAngle;
        }
    }
}
