using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;
using UnityEngine.EventSystems;

public class ScannerController : MonoBehaviour, ICustomPointerHandler
{
    public UiHandlerScript ui;
    public ResizeableUI ScannerWindow;

    private Vector3 cameraOffset = new Vector3(0, 0, -10);
    private bool isTargeting = false;

    private SystemGenerator sysGen;
    private GameObject ship;
    public Sprite blankScanner; //initial blanked image
    private RenderTexture rt; //Texture of what scanner sees, can change pic dynamically based on new objects target
    public RectTransform canvasRectTransform; //for development in function
    public RectTransform rawImageRectTransform; //for development in function
    public RectTransform textRectTransform; //for functional z ordering after rt created
    public float camZoom;
    public RawImage image; //for assignment of the rt value on creation
    public Camera scannerCam; //for cycling the camera dependant upon target
    private GameObject myTarget;
    public Image arrow; //arrow direction of target object from players ship
    public TextMeshProUGUI titleText; //Name of currently targeted object
    public TextMeshProUGUI distanceText; //Distance of currently targeted object
    public UnityEvent onPlayerShipAssigned;

    /// <summary>
    /// AssignPlayerShip is both listened for and called directly, so once the ship turns up it runs
    /// again through the event.
    /// </summary>
    void Start() {
        // Ensure the event is initialized
        if (onPlayerShipAssigned == null)
            onPlayerShipAssigned = new UnityEvent();

        // Add listener to ensure the method is called when the event is invoked
        onPlayerShipAssigned.AddListener(AssignPlayerShip);

        // Assign the player's ship when the game starts (if available)
        AssignPlayerShip();

        // Read once here; CycleTarget re-reads it if it was still null at start.
        sysGen = ui.connMan.check.systemGenerator;
    }

    void Update() {
        HandleInput();
        if (isTargeting) {
            // A destroyed target compares equal to null, which resets the scanner to idle.
            if (myTarget == null) {
                ClearTarget();
                return;
            }
            else if(ship != null) {
                scannerCam.transform.position = myTarget.transform.position + cameraOffset;
                scannerCam.orthographicSize = camZoom;

                // Distance ignores z and is rounded to 2 places, e.g. 12.3456 shows as "12.35m".
                distanceText.text = System.Math.Round((decimal)Vector2.Distance(myTarget.transform.position, ship.transform.position), 2).ToString() + "m";
                UpdateArrow();
            }
            
        }

        //Calculate the size of the square
        float canvasWidth = canvasRectTransform.rect.width;
        float canvasHeight = canvasRectTransform.rect.height;
        // The view stays square, fitting the canvas less 10 horizontally and 95 vertically,
        // presumably room for the text.
        float squareSize = Mathf.Min(canvasWidth - 10, canvasHeight - 95);

        //Set the size of the RawImage RectTransform
        rawImageRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, squareSize);
        rawImageRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, squareSize);

        // Runs every frame to keep the text drawn after the RawImage.
        textRectTransform.SetAsLastSibling(); //after creating RT, TMPPRO make sure this child is before RawImage so it doesn't overwrite it.
    }

    void HandleInput() {
        if (Input.GetKeyDown(KeyCode.Tab)) { //cycle targets
            CycleTarget();
        }
    }

    public void SetTarget(GameObject targetToSet) {
        // The render texture is made only once per target session; ClearTarget drops it, so the
        // next SetTarget makes a new one.
        if (rt == null) {
            rt = new RenderTexture(256, 256, 16, RenderTextureFormat.ARGB32);
            scannerCam.gameObject.SetActive(true);
            scannerCam.targetTexture = rt;
            image.texture = rt;
        }

        myTarget = targetToSet;
        // myTarget.name is read directly, so a null target throws here.
        titleText.text = "Scanner ("+ myTarget.name +")";
        isTargeting = true;
        SetArrow(true);
    }

    public void UpdateArrow() {
        Vector2 directionToTarget = (myTarget.transform.position - ship.transform.position).normalized;

        // Within 0.5 units the arrow is hidden, but position and rotation are still updated.
        if (Vector2.Distance(myTarget.transform.position, ship.transform.position) <= .5f) {
            SetArrow(false);
        }
        else {
            SetArrow(true);
        }

        // Calculate angle for arrow rotation
        float angle = Mathf.Atan2(directionToTarget.y, directionToTarget.x) * Mathf.Rad2Deg;

        // Position the arrow at the edge of the RawImage based on the direction
        Vector3 arrowPosition = 0.25f * rawImageRectTransform.rect.width * directionToTarget;
        arrow.rectTransform.anchoredPosition = arrowPosition;

        // Rotate arrow to point towards the target
        arrow.rectTransform.rotation = Quaternion.Euler(0, 0, angle - 90);

        // Also update arrow scale for how big the target is on screen for the player.
        float arrowScale = rawImageRectTransform.rect.width * .005f;
        arrow.rectTransform.localScale = new Vector3(arrowScale, arrowScale, 1);
    }

    public void SetArrow(bool State) {
        arrow.gameObject.SetActive(State);
    }

    public void ClearTarget() { //cleanup camera
        // The RenderTexture is destroyed here, so the next SetTarget makes a new one.
        Destroy(rt);
        rt = null;
        image.texture = blankScanner.texture;
        isTargeting = false;
        titleText.text = "Scanner Idle";
        distanceText.text = "...";

        SetArrow(false);

        scannerCam.gameObject.SetActive(false);
        myTarget = null;
    }

    private void CycleTarget(bool backwards = false) { //Incrementally cycle targets for scanner debugging and super sending
        if (sysGen == null)
            sysGen = ui.connMan.check.systemGenerator;

        // The next object comes from SystemGenerator relative to the current target, which is null
        // when idle.
        SetTarget(backwards ? sysGen.GetPreviousGameObject(myTarget) : sysGen.GetNextGameObject(myTarget));
        isTargeting = true;
    }

    private void AssignPlayerShip() {
        ship = ui.connMan.playerControl?.PlayerShip?.gameObject;

        if (ship == null)
            StartCoroutine(CheckForPlayerShip());
        else
            StopCoroutine(CheckForPlayerShip());
    }

    private IEnumerator CheckForPlayerShip() {
        // Polls every half second until the player ship exists, then raises onPlayerShipAssigned
        // once.
        while (ship == null) {
            ship = ui.connMan.playerControl?.PlayerShip?.gameObject;  // Check if the PlayerShip is assigned

            if (ship != null) {
                onPlayerShipAssigned.Invoke();  // Trigger the event when the ship is assigned
                break;  // Exit the coroutine once the ship is assigned
            }

            yield return new WaitForSeconds(.5f);  // Wait for 0.5 seconds before checking again
        }
    }

    public void OnRightClick(PointerEventData ped) {
        if (ped.button == PointerEventData.InputButton.Right) {
            BaseContextMenu.Instance.contextActions.Clear();
            BaseContextMenu.Instance.AddContextAction(new ContextAction("", "Reset Target", ResetTargetFunction, ""));
            BaseContextMenu.Instance.AddContextAction(new ContextAction("Set Target", "Next", SetTargetFunction, "Next"));
            BaseContextMenu.Instance.AddContextAction(new ContextAction("Set Target", "Previous", SetTargetFunction, "Previous"));
            BaseContextMenu.Instance.ShowContextMenu(ped);
        }
    }

    private void ResetTargetFunction(string param) {
        ClearTarget();
    }

    /// <summary>
    /// "Next" and "Previous" change the target; the other choices just log.
    /// </summary>
    public void SetTargetFunction(string selectionType) {
        switch (selectionType) {
            case "Next":
                CycleTarget();
                break;
            case "Previous":
                CycleTarget(true);
                break;
            case "NextHostile":
                Debug.Log("Targeting furthest hostile");
                break;
            case "PreviousHostile":
                Debug.Log("Targeting closest hostile");
                break;
            default:
                Debug.Log("Invalid selection type");
                break;
        }
    }

    void Minimize() {
        ScannerWindow.Minimize();
    }

    void Close() {
        ScannerWindow.Close();
    }
}
