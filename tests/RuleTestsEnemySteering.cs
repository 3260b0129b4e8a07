using System;
using System.Reflection;
using UnityEngine;
using Xunit;

public class RuleTestsEnemySteering
{
    static readonly FieldInfo Velocity = typeof(EnemyAI).GetField("velocity", BindingFlags.Instance | BindingFlags.NonPublic);

    [Fact]
    public void SteeringHelpersActInsideTheirRangesAndAimWhereTheyPredict()
    {
        Engine.Reset();
        Scenes.BuildLab();
        Engine.Frame();
        var ai = Engine.FindPath("EnemyShip").GetComponent<EnemyAI>();
        ai.enabled = false;
        void Is(float turned, Vector3 velocity, (float turned, Vector3 velocity) actual)
        {
            Assert.Equal(turned, actual.turned, 2);
            Assert.True(Vector3.Distance(velocity, actual.velocity) < 1e-3f, $"velocity {actual.velocity}, expected {velocity}");
        }
        // One call of a helper on the lab ship placed at pos, facing rot degrees, moving at vel:
        // the degrees it turned and its velocity afterwards.
        (float turned, Vector3 velocity) After(Vector3 pos, float rot, Vector3 vel, Action helper)
        {
            ai.transform.SetPositionAndRotation(pos, Quaternion.Euler(0, 0, rot));
            Velocity.SetValue(ai, vel);
            helper();
            return (Mathf.DeltaAngle(rot, ai.transform.eulerAngles.z), (Vector3)Velocity.GetValue(ai));
        }
        const float thrust = 10f / 60f;   // thrust / mass * deltaTime, per call

        Is(-3f, new Vector3(10, 0, 0), After(Vector3.zero, 0, new Vector3(10, 0, 0), ai.TurnTowardsVelocity));
        Is(0f, Vector3.zero, After(Vector3.zero, 0, Vector3.zero, ai.TurnTowardsVelocity));

        // A threat behind inside evadeDistance: the mirrored point lies ahead, so the ship thrusts away.
        Is(0f, new Vector3(0, thrust, 0), After(Vector3.zero, 0, Vector3.zero, () => ai.Evade(new Vector3(0, -5, 0))));
        Is(0f, Vector3.zero, After(Vector3.zero, 0, Vector3.zero, () => ai.Evade(new Vector3(0, -15, 0))));

        // Intercept aims where the target will be: 5 s ahead when slow for the distance, distance / speed otherwise.
        Is(0f, new Vector3(0, thrust, 0), After(Vector3.zero, 0, Vector3.zero, () => ai.Intercept(new Vector3(10, 10, 0), new Vector3(-2, 0, 0))));
        Is(0f, new Vector3(0, 4 + thrust, 0), After(Vector3.zero, 0, new Vector3(0, 4, 0), () => ai.Intercept(new Vector3(6, 8, 0), new Vector3(-2.4f, 0, 0))));

        // The first wander point lies wanderRadius to the right (+x); facing it, the ship thrusts.
        Is(0f, new Vector3(thrust, 0, 0), After(Vector3.zero, -90, Vector3.zero, ai.Wander));
        // Away from the origin it lies to the right of the ship itself.
        typeof(EnemyAI).GetField("wanderAngle", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(ai, 0f);
        Is(0f, new Vector3(thrust, 0, 0), After(new Vector3(50, 50, 0), -90, Vector3.zero, ai.Wander));

        // The AIBase (layer 8, in obstacleMask) 8 units ahead: the ship turns 3 degrees towards a point to its right;
        // facing away, nothing.
        Is(-3f, Vector3.zero, After(new Vector3(-40, 22, 0), 0, Vector3.zero, ai.DodgeObstacle));
        Is(0f, Vector3.zero, After(new Vector3(-40, 22, 0), 180, Vector3.zero, ai.DodgeObstacle));
    }
}
