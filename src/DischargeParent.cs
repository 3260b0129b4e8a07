/*
 * Base behaviour for fired discharges. Unity's Awake, Update and FixedUpdate each forward to a
 * protected virtual hook that subclasses override, and SetStats fills the read-only stats after
 * the object is spawned. A subclass can run ChargeTime as a coroutine and keep the handle in
 * dischargeCharge; after chargeSpeed seconds ChargeComplete clears it, so a null dischargeCharge
 * means no charge delay is pending. DischargeDeath marks the discharge dead before destroying it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DischargeParent : MonoBehaviour
{
    /// <summary>
    /// Created up front so SetStats can AddRange into it without a null check; a second SetStats
    /// call appends the modifiers again instead of replacing them.
    /// </summary>
    public List<GlobalData.DischargeModifier> DischargeModifiers { get; private set; } = new List<GlobalData.DischargeModifier>();
    protected bool death = false;

    public int dischargeID;
    public int dischargeTypeID;

    public float dischargeSize { get; private set; }
    public ObjectParent parent { get; private set; }
    public ObjectParent target { get; private set; }

    public float damage { get; private set; }
    public float range { get; private set; }
    public float tracking { get; private set; }
    public float speed { get; private set; }
    public float chargeSpeed { get; private set; }

    public GlobalData.DamageType DamageType { get; private set; }
    public GlobalData.DischargeType DischargeType { get; private set; }

    /// <summary>
    /// Holds the running ChargeTime coroutine and is non-null only while the charge delay is
    /// pending.
    /// </summary>
    protected Coroutine dischargeCharge;

    private void Awake()
    {
        VirtualAwake();
    }

    protected virtual void VirtualAwake()
    {

    }

    private void Update()
    {
        VirtualUpdate();
    }

    protected virtual void VirtualUpdate()
    {

    }

    private void FixedUpdate()
    {
        VirtualFixedUpdate();
    }

    protected virtual void VirtualFixedUpdate()
    {

    }

    /// <summary>
    /// dischargeID is not assigned here. The caller's modifier list is copied element by element,
    /// so later changes to that list do not reach this discharge; AddRange throws if the list is
    /// null.
    /// </summary>
    public virtual void SetStats(ObjectParent parent, ObjectParent target, float size, float damage, float range, float tracking, float speed, float chargeSpeed, int discharge_type_id, GlobalData.DamageType damageType, GlobalData.DischargeType dischargeType, List<GlobalData.DischargeModifier> dischargeModifiers)
    {
        this.target = target;
        this.dischargeSize = size;
        this.parent = parent;
        this.damage = damage;
        this.range = range;
        this.tracking = tracking;
        this.speed = speed;
        this.chargeSpeed = chargeSpeed;
        this.dischargeTypeID = discharge_type_id;
        DamageType = damageType;
        DischargeType = dischargeType;

        DischargeModifiers.AddRange(dischargeModifiers);
    }

    protected IEnumerator ChargeTime()
    {
        // chargeSpeed is a delay in seconds: a value of 1.5 waits 1.5 s before ChargeComplete
        // runs.
        yield return new WaitForSeconds(chargeSpeed);

        ChargeComplete();
    }

    protected virtual void ChargeComplete()
    {
        dischargeCharge = null;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
    }

    #region Special Types
    protected virtual void AoEMethod()
    {

    }

    protected virtual void ChainMethod()
    {

    }

    protected virtual void SplitMethod()
    {

    }
    #endregion

    /// <summary>
    /// Overrides such as the one in ProjectileDischarge replace this to delay destruction, so they
    /// must set death themselves.
    /// </summary>
    public virtual void DischargeDeath()
    {
        death = true;
        Destroy(this.gameObject);
    }
}
