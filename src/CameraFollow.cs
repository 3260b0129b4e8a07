/*
 * Zooms an orthographic camera with the scroll wheel in Update and eases it toward the player's x
 * and y in FixedUpdate. Both do nothing until SetPlayer supplies a transform.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    public Camera cam;
    public float smoothTime = 0.1f;
    /// <summary>
    /// SmoothDamp state that must persist between calls, or the easing restarts each step.
    /// </summary>
    private Vector3 velocity = Vector3.zero;
    [SerializeField] private float zoomSpeed = 0.5f;
    [SerializeField] private float minZoom = 2f;
    [SerializeField] private float maxZoom = 6f;
    public Transform playerTransform;

    private void Start()
    {
    }

    public void SetPlayer(GameObject player)
    {
        playerTransform = player.transform;
    }

    private void Update()
    {
        if (playerTransform == null) { 
            return; 
        }
        float scrollInput = Input.GetAxis("Mouse ScrollWheel") * zoomSpeed;
        
        // Scrolling up lowers the size to zoom in: size 4 with input 0.2 becomes 4 - 0.1 = 3.9,
        // kept within 2 to 6.
        float newZoom = Mathf.Clamp(cam.orthographicSize - scrollInput, minZoom, maxZoom);
        
        cam.orthographicSize = newZoom;
    }
    void FixedUpdate()
    {
        if(playerTransform == null) { 
            return; 
        }
        // Keeps the camera's own z so it stays in front of the 2D scene.
        Vector3 targetPosition = new Vector3(playerTransform.position.x, playerTransform.position.y, transform.position.z);  
        transform.position = Vector3.SmoothDamp(transform.position, targetPosition, ref velocity, smoothTime);
    }
}
