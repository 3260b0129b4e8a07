using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Drives an enemy ship through a state machine. The ship moves by its own velocity field rather
/// than a Rigidbody, and the states steer it through Move and TurnTowardsTarget.
/// </summary>
public class EnemyAI : MonoBehaviour
{
    public float thrust;        // The thrust force created by the ship's engines.
    public float mass;         // The mass of the ship. Used to calculate told long it takes for the ship to turn.
    public float speed;        // Used to store the projectile's speed.
    public float maxSpeed;
    [SerializeField] float angularSpeed;  // The turn speed for the ship.
    public float angleTolerance;   // The permitted margin of error for beginning thrust. Try 5 degrees.
    public float chaseDistance;
    public float attackDistance;
    public GameObject bulletPrefab;  // To hold the bullet prefab.
    public GameObject specialBulletPrefab;
    public Transform player;  // The player object.
    public string currState;
    public States currentState;

    public List<Vector2> waypoints = new List<Vector2>();  // Holds the waypoints.
    public int currentWaypoint = 0;   // Stores the current waypoint index.
    public float waypointBuffer = 10f; // The distance to the enemy will remain certain distance to the waypoint to mark it as reached.
    public float attackDelay = 1f;      // How long until next time the unit fires.
    public float timeOfLastAttack;  // Used in Attacking state to keep track of when the unit last fired.
    public float minimumBreakingDistance = 5f;  // Used to find out what's the breaking distance when turning around.
    public float galaxyRadius = 100f;
    float predictionTime = 1f;
    float distanceTolerance = 1f;

    public Vector3 roamTarget;
    public GameObject[] AIBases;
    public GameObject[] Hyperlanes;

    public float evadeDistance = 10f;
    public float wanderRadius = 10f;
    public float wanderDistance = 10f;
    public float wanderJitter = 1f;
    public float obstacleAvoidanceDistance = 10f;
    public LayerMask obstacleMask;

    public float angleThreshold;

    Vector3 velocity;

    float wanderAngle;

    void Start()
    {
        AIBases = GameObject.FindGameObjectsWithTag("AIBase");

        Hyperlanes = GameObject.FindGameObjectsWithTag("Hyperlane");

        // Heavier ships relative to thrust get a wider threshold. With mass 1 and thrust 1 it is
        // 90 degrees; with mass 1 and thrust 9 it is 18 degrees.
        angleThreshold = 180 * mass / (thrust + mass);

        //Switch to Idle
        SetState(new Idle(this));
    }

    void Update()
    {
        // Position is integrated by hand from velocity, so nothing moves the ship unless Thrust
        // has changed velocity.
        transform.position += velocity * Time.deltaTime;

        currentState.Tick();
    }

    /// <summary>
    /// Exits the old state before entering the new one. currentState is null only on the first
    /// call, which is why the exit call uses the null-conditional operator.
    /// </summary>
    public void SetState(States states)
    {
        currentState?.OnStateExit();
        currentState = states;
        currState = states.ToString();
        currentState.OnStateEnter();
    }

    /// <summary>
    /// Upper limit, in seconds, on how far ahead Intercept projects the target.
    /// </summary>
    const float maxPrediction = 5f;

    // Movement: Transform
    public void TurnTowardsTarget(Vector3 target)
    {
        Vector3 direction = target - transform.position;

        // The 90 is subtracted because the ship's nose is its local up axis while Atan2 measures
        // from the x axis.
        float targetAngle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg - 90;

        Quaternion wantedRot = Quaternion.Euler(new Vector3(0f, 0f, targetAngle));

        transform.rotation = Quaternion.RotateTowards(transform.rotation, wantedRot, angularSpeed * Time.deltaTime);
    }

    // Movement: Physics
    public void Move(Vector3 target)
    {
        Debug.DrawLine(transform.position, target, Color.green);
        Debug.DrawLine(transform.position, transform.position + velocity, Color.yellow);

        Vector3 directionToTarget = (target - transform.position).normalized;
        Vector3 currentDirection = velocity.normalized;
        Vector3 oppositeCurrentDirection = -1 * currentDirection;

        // Angle between creatures right (our rotation) and direction to target.
        float angleToTarget = Vector3.SignedAngle(transform.up, directionToTarget, transform.forward);
        float angleToOpposite = Vector3.SignedAngle(transform.up, oppositeCurrentDirection, transform.forward);

        // Bunch of things to copy in to kind of iffy if statement
        float distanceToTarget = Vector3.Distance(target, transform.position);
        // This is the stopping distance v²/(2a) with a = thrust/mass. For speed 10, thrust 5 and
        // mass 1 it gives 100/10 = 10.
        float breakingDistance = velocity.magnitude * velocity.magnitude / (2 * thrust / mass);
        Vector3 futurePos = transform.position + velocity * predictionTime;
        float futureDistanceToTarget = Vector3.Distance(target, futurePos);

        if (futureDistanceToTarget > distanceTolerance) // With small values the guy is just spinning around like mad
        {
            // If the ship is moving opposite of the target OR if it's close enough to the target for breaking.
            if (Vector3.Dot(currentDirection, directionToTarget) < 0 || distanceToTarget < breakingDistance)
            {
                if (Mathf.Abs(angleToOpposite) < angleTolerance)
                    Thrust(1);
                else
                    TurnTowardsTarget(transform.position + oppositeCurrentDirection);
            }
            else
            {
                if (Mathf.Abs(angleToTarget) < angleTolerance)
                    Thrust(1);
                else
                    TurnTowardsTarget(transform.position + directionToTarget);
            }
        }
        else
        {
            // Inside the tolerance the ship thrusts straight ahead without steering.
            Thrust(1);
            return;
        }
    
    }

    /// <summary> Direction: 1 = forwards, -1 = backwards, 0 = no movement.</summary>
    public void Thrust(int direction)
    {
        if (direction == 0) return;

        float acceleration = direction * thrust / mass;
        velocity += acceleration * Time.deltaTime * transform.up;

        float speed = velocity.magnitude;
        // The speed clamp keeps the direction and only caps the magnitude at maxSpeed.
        if (speed > maxSpeed)
            velocity = velocity.normalized * maxSpeed;
    }

    public void TurnTowardsVelocity()
    {
        // A zero velocity has no direction, so the ship does not turn at all.
        if (velocity.magnitude > 0)
        {
            TurnTowardsTarget(transform.position + velocity);
        }
    }

    public void DodgeObstacle()
    {
        // Use raycast to dodge the obstacle.
        RaycastHit2D hitObstacle = Physics2D.Raycast(transform.position, transform.up, obstacleAvoidanceDistance, obstacleMask);
        if (hitObstacle)
        {
            Vector3 hitToSelf = hitObstacle.point - (Vector2)transform.position;

            // Crossing with the z axis gives a vector perpendicular to the line to the hit point,
            // which steers the ship sideways past the obstacle.
            Vector3 avoidance = Vector3.Cross(hitToSelf, Vector3.forward).normalized;

            Move(transform.position + avoidance * obstacleAvoidanceDistance);
        }
    }

    public void Wander()
    {
        Vector3 wanderBuffer = velocity.normalized * wanderDistance;

        Vector3 wanderTarget = new Vector3(0, -1, 0) * wanderRadius;
        wanderTarget = SetAngle(wanderTarget, wanderAngle);
        wanderAngle += Random.Range(-1f, 1f) * wanderJitter;

        Vector3 target = transform.position + wanderBuffer + wanderTarget;
        Move(target);
    }

    /// <summary>
    /// Keeps the vector's length and sets its direction to angle, which is in radians.
    /// </summary>
    Vector3 SetAngle(Vector3 vector, float angle)
    {
        float length = vector.magnitude;
        vector.x = Mathf.Cos(angle) * length;
        vector.y = Mathf.Sin(angle) * length;

        return vector;
    }

    public void Evade(Vector3 target)
    {
        Vector3 targetDistance = target - transform.position;

        float distance = targetDistance.magnitude;

        if (distance < evadeDistance)
        {
            // Moves to the point mirrored away from the target; the ship only does this inside
            // evadeDistance.
            Move(transform.position - targetDistance);
        }
    }

    public void Intercept(Vector3 target, Vector3 targetVelocity)
    {
        Vector3 targetDistance = target - transform.position;

        float distance = targetDistance.magnitude;

        float speed = velocity.magnitude;

        float prediction;

        // Predicts distance/speed seconds ahead, capped at maxPrediction. At distance 50, speed 5
        // gives 10 seconds, which caps to 5; speed 20 gives 2.5 seconds.
        if (speed <= distance / maxPrediction)   // If the agent is slow compared to the distance, cap the prediction at maxPrediction.
        {
            prediction = maxPrediction;
        }
        else
        {
            prediction = distance / speed;
        }

        // If the speed that the agent is going is smaller than the distance to the target divided by maxPrediction,
        // we predict maxPrediction ahead. If it's not then we predict distance divided by speed ahead.

        Vector3 expectedTarget = target + targetVelocity * prediction;

        Move(expectedTarget);

    }
}
