/*
 * Flag-driven ship control. ShipAction sets the input flags, and each frame VirtualUpdate turns
 * them into changes to Velocity and trueRotation. The base class then moves the transform.
 * FixedUpdate runs the base energy and shield upkeep.
 */
using UnityEngine;

public class ShipObject : DynamicObject
{
    public bool Accelerating;
    public bool Reverse;
    public bool Left;
    public bool NegativeLeft;
    public bool Braking;

    public float SetMaxTurn = 360f;
    public float SetMaxAcceleration = 10000;

    private void Update()
    {
        VirtualUpdate();
    }

    private void FixedUpdate()
    {
        VirtualFixedUpdate();
    }


    public override void VirtualUpdate()
    {
        // Only one linear action runs per frame, with priority brake, then forward, then reverse.
        if (Braking)
            Brake();

        else if (Accelerating)
            AccelForward();

        else if (Reverse)
            AccelBackward();

        // Turning needs exactly one direction flag; both set or neither set means no turn.
        if (Left && !NegativeLeft)
            TurnLeft();

        else if (!Left && NegativeLeft)
            TurnNegativeLeft();

        base.VirtualUpdate();
    }

    public virtual void AccelForward()
    {
        // Adding 90 degrees makes zero rotation point along +y, matching transform.up: z = 0 gives
        // 90 degrees, which is direction (0, 1).
        float angle = (transform.rotation.eulerAngles.z + 90f) * Mathf.Deg2Rad;
        // Acceleration per unit of weight, capped at SetMaxAcceleration: 500 / 10 gives 50.
        float magnitude = Mathf.Min(SetMaxAcceleration,  Acceleration / Weight);
        Velocity += Time.deltaTime * magnitude * new Vector2(Mathf.Cos(angle), Mathf.Sin(angle));

        if (Velocity.magnitude > MaxVelocity)
            Velocity = Velocity.normalized * MaxVelocity;
    }

    public virtual void AccelBackward()
    {
        float angle = (transform.rotation.eulerAngles.z + 90f) * Mathf.Deg2Rad;
        // Reverse thrust has no SetMaxAcceleration cap; both directions clamp speed to
        // MaxVelocity.
        Velocity += new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) * -Acceleration * Time.deltaTime / Weight;

        if (Velocity.magnitude > MaxVelocity)
            Velocity = Velocity.normalized * MaxVelocity;
    }

    public virtual void Brake()
    {
        // Velocity is zeroed when speed minus Acceleration * deltaTime would go below zero.
        // Otherwise the ship slows opposite its motion by Acceleration * deltaTime / Weight.
        if (Velocity.magnitude - Acceleration * Time.deltaTime < 0.0f)
            Velocity = Vector2.zero;

        else
            Velocity += Acceleration * Time.deltaTime * -Velocity.normalized / Weight;
    }

    public virtual void TurnNegativeLeft()
    {
        // Turn rate in degrees per second is RotationAcceleration / (Weight * 0.1), capped at
        // SetMaxTurn: 100 / (20 * 0.1) gives 50. A rate that is not positive leaves the rotation
        // alone.
        var magnitude = Mathf.Min(SetMaxTurn, RotationAcceleration / (Weight * 0.1f));

        if (magnitude > 0)
            trueRotation += -magnitude * Time.deltaTime;
    }

    public virtual void TurnLeft()
    {
        var magnitude = Mathf.Min(SetMaxTurn, RotationAcceleration / (Weight * 0.1f));

        // Adding to trueRotation turns counter-clockwise about z; VirtualUpdate later wraps the
        // angle.
        if (magnitude > 0)
            trueRotation += magnitude * Time.deltaTime;
    }

    public virtual void IsAccel(bool cond)
    {
        Accelerating = cond;
    }

    public virtual void IsBrake(bool cond)
    {
        Braking = cond;
    }

    public virtual void IsDecel(bool cond)
    {
        Reverse = cond;
    }

    public virtual void IsLeft(bool cond)
    {
        Left = cond;
    }

    public virtual void IsNegativeLeft(bool cond)
    {
        NegativeLeft = cond;
    }

    /// <summary>
    /// Each flag is set to toggle and stays that way until another call clears it; Shoot changes
    /// nothing here.
    /// </summary>
    public void ShipAction(GlobalData.ShipActionType action, bool toggle)
    {
        switch(action)
        {
            case GlobalData.ShipActionType.Forward:
                IsAccel(toggle);
                break;

            case GlobalData.ShipActionType.Backward:
                IsDecel(toggle);
                break;

            case GlobalData.ShipActionType.Brake:
                IsBrake(toggle);
                break;

            case GlobalData.ShipActionType.Left:
                IsLeft(toggle);
                break;

            case GlobalData.ShipActionType.Right:
                IsNegativeLeft(toggle);
                break;

            case GlobalData.ShipActionType.Shoot:

                break;
        }
    }
}
