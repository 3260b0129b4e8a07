/*
 * Shared movement and resource state for ships and stations. Each frame VirtualUpdate moves by
 * Velocity. With a Controller the transform moves directly; without one, truePosition advances and
 * the transform is smoothed toward it. Each physics step runs EnergyUpdate and then ShieldUpdate,
 * and shield regeneration drains energy through ShieldRegenCost until the shield is full.
 */
using UnityEngine;

public class DynamicObject : ObjectParent
{
    /// <summary>
    /// Choosing direct movement versus interpolation in VirtualUpdate depends only on whether this
    /// is null.
    /// </summary>
    public ControllerParent Controller = null;

    public SpriteRenderer Renderer;
    public int SpriteId;


    public float Acceleration;
    public float BaseMaxVelocity;
    public float MaxVelocity;
    public float RotationAcceleration;


    protected Vector2 Velocity;
    public float Weight;

    public int BaseHullPoints { get; set; }
    public float MaxHullPoints { get; set; }
    public float HullPoints { get; set; }

    public float MaxShieldPoints { get; set; }
    public float ShieldRegenRate { get; set; }
    public float ShieldRegenCost { get; set; }
    public float ShieldPoints { get; set; } = 0.0f;

    public float MaxEnergyPoints { get; set; }
    public float EnergyRegenRate { get; set; }
    public float EnergyPoints { get; set; } = 0.0f;

    public float KineticModifier { get; set; }
    public float EnergyModifier { get; set; }
    public float ThermalModifier { get; set; }
    public float BiochemicalModifier { get; set; }
    public float RadiationModifier { get; set; }
    public float ElectromagneticModifier { get; set; }

    public float ShieldModifier { get; set; }

    public int interpolationFramesCount = 45; // Number of frames to completey interpolate between the 2 positions
    public float rotationSpeed = 720f; // rotation speed in deg/s
    public float positionLerpSpeed = 5f; // Base position lerp speed

    // Update is called once per frame
    void Update()
    {
        VirtualUpdate();
    }

    void FixedUpdate()
    {
        VirtualFixedUpdate();
    }

    public virtual void VirtualUpdate()
    {
        // Brings a slightly negative angle into range, so -30 becomes 330; the modulo then folds
        // values at or above 360, so 370 becomes 10.
        if (trueRotation < 0)
            trueRotation = 360 + trueRotation;

        trueRotation %= 360;

        if (Controller != null)
        {
            transform.position += new Vector3(Velocity.x * Time.deltaTime, Velocity.y * Time.deltaTime, 0.0f);
            transform.rotation = Quaternion.Euler(0, 0, trueRotation);
        }

        else
        {
            // Without a Controller, truePosition is where the object really is. The transform
            // snaps to it when more than 10 units away and otherwise lerps by positionLerpSpeed *
            // deltaTime, which at 5 and 60 fps closes about a twelfth of the gap per frame.
            truePosition += new Vector3(Velocity.x * Time.deltaTime, Velocity.y * Time.deltaTime, 0.0f);

            // Initialize lerping
            if (Vector2.Distance(transform.position, truePosition) > 10f)
                transform.position = truePosition;

            else
                transform.position = Vector3.Lerp(transform.position, truePosition, positionLerpSpeed * Time.deltaTime);

            var newTargetRot = Quaternion.Euler(0, 0, trueRotation);
            // Slerp clamps t to 1, and 720 * 0.016 is about 11.5, so at normal frame rates the
            // rotation reaches the target in a single frame.
            transform.rotation = Quaternion.Slerp(transform.rotation, newTargetRot, rotationSpeed * Time.deltaTime);
        }
    }

    public virtual void VirtualFixedUpdate()
    {
        // Energy is updated first, so this step's drain still uses the ShieldRegenCost from before
        // ShieldUpdate can reset it.
        EnergyUpdate();
        ShieldUpdate();
    }

    protected virtual void ShieldUpdate()
    {
        // Exact equality: a full shield skips regeneration and leaves ShieldRegenCost unchanged.
        if (ShieldPoints == MaxShieldPoints)
            return;

        ShieldPoints += ShieldRegenRate * Time.deltaTime;

        if (ShieldPoints >= MaxShieldPoints)
        {
            ShieldPoints = MaxShieldPoints;
            // Once the shield is full its cost is cleared, which lets EnergyUpdate stop draining.
            ShieldRegenCost = 0.0f;
        }
    }

    protected virtual void EnergyUpdate()
    {
        // The early return needs full energy and a non-negative net rate. Otherwise the net rate
        // applies: 5 regen against a cost of 15 changes energy by -10 per second, with a cap only
        // at the maximum.
        if (EnergyPoints == MaxEnergyPoints && EnergyRegenRate >= ShieldRegenCost)
            return;

        EnergyPoints += (EnergyRegenRate - ShieldRegenCost) * Time.deltaTime;

        if (EnergyPoints >= MaxEnergyPoints)
            EnergyPoints = MaxEnergyPoints;
    }

    public virtual void EquipmentChange()
    {
        // Always rebuilt from BaseMaxVelocity, so repeated calls do not compound. A base of 10
        // with a skill total of 1.2 gives 12.
        MaxVelocity = BaseMaxVelocity * GetStatsFromSkill(GlobalData.StatBoosterType.Speed);
    }

    float GetStatsFromSkill(GlobalData.StatBoosterType skill)
    {
        // Objects with no controller or no skills script get a neutral multiplier of 1.0.
        if (Controller == null || Controller.character.skillsScript == null)
            return 1.0f;

        return Controller.character.skillsScript.GetTotalStatsFromSkills(skill);
    }

    /// <summary>
    /// Only transform.position is set; truePosition keeps its old value.
    /// </summary>
    public virtual void SetLocationZeroVelocity(Vector3 position)
    {
        Velocity = Vector2.zero;

        transform.position = position;
    }

    public Vector2 GetVelocity()
    {
        return Velocity;
    }

    public Vector3 GetVelocity3()
    {
        // The Vector2 converts implicitly to a Vector3 with z = 0.
        return Velocity;
    }

    public void SetVelocity(Vector2 vel)
    {
        Velocity = vel;
    }
}
