/*
 * Runs ship, planet and moon components through the test engine's frames and checks their movement
 * rules against worked numbers at 60 frames per second. Ship builds a fresh scene holding one
 * configured ship. Each fact then toggles ship actions or sets state, and reads back velocity,
 * rotation, position, energy or shield after a number of frames. Near compares vectors by
 * distance, so small floating-point error passes.
 */
using System;
using GlobalData;
using UnityEngine;
using Xunit;

public class RuleTestsPhysics
{
    /// <summary>
    /// Passes when the two vectors lie within tolerance of each other, 0.001 by default.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual, float tolerance = 1e-3f)
        => Assert.True(Vector3.Distance(expected, actual) < tolerance, $"expected {expected}, got {actual}");

    /// <summary>
    /// Each call starts from Engine.Reset with a new scene that holds only this ship, which set
    /// configures right after the component is added.
    /// </summary>
    static StarShipObject Ship(Action<StarShipObject> set)
    {
        Engine.Reset();
        StarShipObject ship = null;
        Engine.LoadScene(() =>
        {
            ship = new GameObject("Ship").AddComponent<StarShipObject>();
            set(ship);
        });
        return ship;
    }

    [Fact]
    public void ThrustFollowsTheFacingIsCappedForwardOnlyAndBrakingOverridesIt()
    {
        var ship = Ship(s =>
        {
            s.Acceleration = 30; s.Weight = 2; s.SetMaxAcceleration = 12; s.MaxVelocity = 2.1f;
            s.trueRotation = 90; s.transform.rotation = Quaternion.Euler(0, 0, 90);
        });

        ship.ShipAction(ShipActionType.Forward, true);
        Engine.Frame();   // facing 90 degrees thrusts along -x; 30/2 = 15 is capped to 12 per second
        // One frame at the capped 12 per second moves 12/60 = 0.2 along -x.
        Near(new Vector2(-0.2f, 0), ship.GetVelocity());
        // Fifteen more frames would add 3.0, but the speed stops at MaxVelocity 2.1.
        Engine.Run(15 / 60f);
        Near(new Vector2(-2.1f, 0), ship.GetVelocity());

        ship.ShipAction(ShipActionType.Brake, true);
        Engine.Frame();   // slows by 30/60/2 while the speed is above 30/60
        // Braking removes 30/60/2 = 0.25 per frame, so 2.1 - 0.25 = 1.85.
        Near(new Vector2(-1.85f, 0), ship.GetVelocity());
        Engine.Run(10 / 60f);
        // Ten more frames would remove 2.5, but the speed ends at exactly zero instead of
        // reversing, hence the tight tolerance.
        Near(Vector2.zero, ship.GetVelocity(), 1e-6f);

        ship.ShipAction(ShipActionType.Brake, false);
        ship.ShipAction(ShipActionType.Forward, false);
        ship.ShipAction(ShipActionType.Backward, true);
        Engine.Frame();   // reverse is not capped: 15 per second along +x
        // 15/60 = 0.25 along +x, opposite the facing. This is above what the 12-per-second forward
        // cap would allow.
        Near(new Vector2(0.25f, 0), ship.GetVelocity());
    }

    [Fact]
    public void TurningIsCappedByMaxTurnBothKeysCancelAndRotationWraps()
    {
        var ship = Ship(s => { s.RotationAcceleration = 600; s.Weight = 10; });

        ship.ShipAction(ShipActionType.Left, true);
        Engine.Frame();   // 600/(10*0.1) is capped to 360 degrees per second
        // 360/60 = 6 degrees in one frame.
        Assert.Equal(6f, ship.trueRotation, 3);

        ship.ShipAction(ShipActionType.Right, true);
        Engine.Frame();
        // With both Left and Right held, the rotation stays at 6.
        Assert.Equal(6f, ship.trueRotation, 3);

        ship.ShipAction(ShipActionType.Left, false);
        Engine.Run(2 / 60f);
        // Right alone for two frames gives 6 - 12 = -6, which wraps to 354; the transform's z
        // follows it.
        Assert.Equal(354f, ship.trueRotation, 3);
        Assert.Equal(354f, ship.transform.rotation.eulerAngles.z, 2);

        ship.RotationAcceleration = 30;
        Engine.Frame();
        // With Right still held, 30/(10*0.1) = 30 degrees per second, or 0.5 per frame, so 354 -
        // 0.5 = 353.5.
        Assert.Equal(353.5f, ship.trueRotation, 3);
    }

    [Fact]
    public void WithAControllerTheShipMovesItselfOtherwiseItSnapsOrEasesToItsTruePosition()
    {
        StarShipObject ship = Ship(s => s.Controller = new GameObject("Pilot").AddComponent<ControllerParent>());
        ship.SetVelocity(new Vector2(3, -6));
        Engine.Frame();
        // With a controller, the ship moves by its own velocity: (3, -6)/60 = (0.05, -0.1).
        Near(new Vector3(0.05f, -0.1f, 0), ship.transform.position, 1e-5f);

        // Without a controller, the transform follows truePosition.
        ship = Ship(s => { });
        ship.truePosition = new Vector3(20, 0, 0);
        Engine.Frame();   // more than 10 away: jumps there
        Near(new Vector3(20, 0, 0), ship.transform.position, 1e-5f);
        ship.truePosition = new Vector3(23, 0, 0);
        Engine.Frame();   // otherwise eases by 5 * deltaTime of the gap
        // The gap of 3 times 5/60 gives 0.25, added to 20.
        Near(new Vector3(20.25f, 0, 0), ship.transform.position, 1e-4f);
    }

    [Fact]
    public void EnergyPaysForShieldRegenerationUntilTheShieldIsFullAndBothStopAtTheirMaximum()
    {
        var ship = Ship(s =>
        {
            s.MaxEnergyPoints = 100; s.EnergyRegenRate = 10; s.ShieldRegenCost = 4;
            s.MaxShieldPoints = 50; s.ShieldRegenRate = 30;
        });

        Engine.Run(1);
        // Energy gains 10 - 4 = 6 per second while the shield regenerates at 30. Time.fixedTime
        // gives the simulated time elapsed.
        Assert.Equal(6 * Time.fixedTime, ship.EnergyPoints, 3);
        Assert.Equal(30 * Time.fixedTime, ship.ShieldPoints, 3);

        Engine.Run(11);
        // After 12 seconds the shield is full at 50, its regeneration cost reads 0, and energy has
        // reached its cap of 100.
        Assert.Equal(50f, ship.ShieldPoints);
        Assert.Equal(0f, ship.ShieldRegenCost);
        Assert.Equal(100f, ship.EnergyPoints);

        // Full energy still pays for a shield whose regeneration costs more than energy regenerates.
        ship.ShieldPoints = 0;
        // A cost of 16 exceeds the energy regeneration rate of 10, so energy must drop even when
        // starting from full.
        ship.ShieldRegenCost = 16;
        Engine.Run(1);
        Assert.True(ship.EnergyPoints < 100f, ship.EnergyPoints.ToString());
    }

    [Fact]
    public void OrbitsArePlacedFromServerTimeCorrectedOnlyWhenDriftedAndAdvancedEachPhysicsStep()
    {
        Engine.Reset();
        PlanetObject planet = null;
        MoonObject moon = null;
        Engine.LoadScene(() =>
        {
            planet = new GameObject("Planet").AddComponent<PlanetObject>();
            planet.transform.position = new Vector3(10, 5, 0);
            planet.rotationSpeed = 0;
            moon = new GameObject("Moon").AddComponent<MoonObject>();
            moon.transform.position = new Vector3(1, 1, 0);
        });
        var start = new DateTime(2030, 1, 1, 12, 0, 0, DateTimeKind.Utc);

        // Without orbit information, SetAngle leaves the moon where it is.
        moon.SetAngle(1, start, start.AddSeconds(600));   // no orbit target: stays
        Near(new Vector3(1, 1, 0), moon.transform.position);

        moon.SetOrbitInformation(planet, 4, 10, 90);
        // SetOrbitInformation parents the moon to the planet.
        Assert.Same(planet.transform, moon.transform.parent);
        moon.SetAngle(1, start, start.AddSeconds(600));   // (600 * 10 * 0.001 + 1) mod 2 pi
        // 7 radians is more than 2π, so the expected angle wraps to 7 - 2π, about 0.717.
        float angle = 7 % (2 * Mathf.PI);
        // A point on a circle of radius 4 around the planet at (10, 5).
        Vector3 At(float a) => new Vector3(10 + 4 * Mathf.Cos(a), 5 + 4 * Mathf.Sin(a), 0);
        Near(At(angle), moon.transform.position);
        Assert.Equal(angle, moon.orbitAngle, 4);

        moon.transform.position += new Vector3(0.05f, 0, 0);
        // At the same server time, the 0.05 nudge is kept: the check does not snap the moon back
        // for this drift.
        moon.CheckOrUpdateOrbit(start, start.AddSeconds(600));
        Near(At(angle) + new Vector3(0.05f, 0, 0), moon.transform.position);
        // 100 more seconds add 100 × 10 × 0.001 = 1 radian, and the moon is moved to the new
        // place.
        moon.CheckOrUpdateOrbit(start, start.AddSeconds(700));
        Near(At(angle + 1), moon.transform.position);

        Engine.Run(1);   // 10 thousandths of a radian and 90 degrees of spin per second, at z 25
        Near(At(angle + 1 + 0.01f * Time.fixedTime) + new Vector3(0, 0, 25), moon.transform.position);
        Assert.Equal(90 * Time.fixedTime, moon.transform.rotation.eulerAngles.z, 2);
        // The planet stays where it was placed.
        Near(new Vector3(10, 5, 0), planet.transform.position);
    }
}
