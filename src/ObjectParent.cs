using FishNet.Object;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Base for clickable world objects. Clicks from every instance go through one static event.
/// </summary>
public class ObjectParent : MonoBehaviour
{
    

    public int objectID;
    public string objectName;
    public float objectScale;
    private float Visibility { get; set; }
    private float Reflectivity { get; set; }

    public bool isDynamic = true;
    public Vector3 truePosition { get; set; }
    public float trueRotation;

    public string ObjectName { get => objectName;}
    public int ObjectID { get => objectID; }

    public bool IsDynamic { get => isDynamic; }

    public GlobalData.ObjectTypes objectType;

    // Add UnityEvent for when the object is clicked
    public static ObjectClickedEvent onClicked = new ObjectClickedEvent();

    /// <summary>
    /// Unity only calls OnMouseDown on objects with a collider. Listeners get both the GameObject
    /// and this component.
    /// </summary>
    void OnMouseDown()
    {
        // Raise the onClicked event when the object is clicked
        onClicked.Invoke(gameObject, this);
    }
}
