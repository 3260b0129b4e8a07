/*
 * Runs the docked-station window. SetStationInfo writes the station name into both text fields and
 * keeps its objectID, and the four Activate methods switch which content panel is shown. Undock
 * resets the window to the local panel before asking parentHandler to close it, so the next
 * opening starts there.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class StationUIScript : MonoBehaviour
{
    public UiHandlerScript uiHandlerScript;
    public TextMeshProUGUI stationTitle;
    public TextMeshProUGUI stationName;
    public ResizeableUI parentHandler;

    public Button undockButton;

    private int stationID;

    public GameObject localPanel;
    public GameObject tradePanel;
    public GameObject seminarPanel;
    public GameObject hangarPanel;

    public string description;

    // Commands

    public void Undock()                                // Reused for closing station
    {
        ActivatePanel(localPanel);
        parentHandler.Close();
    }
    public void RequestUndock()
    {
        // Only passes the undock request on; this window stays open until Undock is called.
        uiHandlerScript.connMan.check.UserRequestToUnDock();
    }

    // Set station info

    public void SetStationInfo(GlobalData.StationInfoPacket stationInfoPacket)
    {
        stationTitle.text = stationInfoPacket.name;
        stationName.text = stationInfoPacket.name;

        stationID = stationInfoPacket.objectID;
    }

    // Panel toggles 

    private void ActivatePanel(GameObject panelToActivate)
    {
        // Panels are compared by reference, so only the one passed becomes active; an object that
        // is none of the four leaves all of them inactive.
        localPanel.SetActive(localPanel == panelToActivate);
        tradePanel.SetActive(tradePanel == panelToActivate);
        seminarPanel.SetActive(seminarPanel == panelToActivate);
        hangarPanel.SetActive(hangarPanel == panelToActivate);
    }

    public void ActivateLocalPanel()
    {
        ActivatePanel(localPanel);
    }

    public void ActivateTradePanel()
    {
        ActivatePanel(tradePanel);
    }

    public void ActivateSeminarPanel()
    {
        ActivatePanel(seminarPanel);
    }

    public void ActivateHangarPanel()
    {
        ActivatePanel(hangarPanel);
    }
}
