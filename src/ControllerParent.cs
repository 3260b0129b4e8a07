using UnityEngine;

public class ControllerParent : MonoBehaviour
{
    public ControllerType controllerType{ get; protected set; }

    public CharacterScript character { get; private set; }

    public DynamicObject controllingObject;

    // Start is called before the first frame update
    void Start()
    {
        
    }


    // Update is called once per frame
    private void Update()
    {
        // Subclasses supply behaviour by overriding Movement, which is called every frame.
        Movement();
    }

    public virtual void Movement()
    {

    }

    public virtual void SetupController(ControllerType type, CharacterScript charater)
    {
        controllerType = type;
        this.character = charater;
    }
}
