using UnityEngine;

/// <summary>
/// Station that heads toward DesiredLocation and brakes as it arrives.
/// </summary>
public class StationObject : DynamicObject
{
    public Vector2 DesiredLocation = Vector2.zero;
    public string Description = "station description";

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        VirtualUpdate();
    }

    public override void VirtualUpdate()
    {
        var distance = Vector2.Distance(transform.position, DesiredLocation);
        
        // Within 0.1 units it stops dead.
        if(distance < 0.1f)
            Velocity = Vector2.zero;

        else if (distance < 0.5f && Velocity.magnitude > 0.1f / Time.deltaTime)
            Brake();

        else
            GoToDesiredLocation();

        base.VirtualUpdate();
    }

    //this will constantly stop the ship until it completed the command 
    public virtual void Brake()
    {
        if (Velocity.magnitude - Acceleration * Time.deltaTime < 0.0f)
            Velocity = Vector2.zero;

        else
            Velocity += Acceleration * Time.deltaTime * -Velocity.normalized / Weight;
    }

    public virtual void GoToDesiredLocation()
    {

    }
}
