using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;
  


/// <summary>
/// Options menu; every setter saves to PlayerPrefs at once, and LoadSettings reapplies the saved
/// values on start.
/// </summary>
public class UserOptions : MonoBehaviour
{
    [SerializeField] private ConnectionManager connectionManager;
    public UiHandlerScript uiHandlerScript;
    public TMP_Dropdown resolutionDropdown;
    public TMP_Dropdown qualityDropdown;
    public TMP_Dropdown fpsCapDropdown;
    public Slider volumeSlider;
    public Slider brightnessSlider;
    public Slider contrastSlider;
    public Toggle fullscreenToggle;
    public AudioMixer audioMixer;
    public TMP_Dropdown serverDropdown;

    private bool userChangedIP = false;

    Resolution[] resolutions;
    /// <summary>
    /// Indexes line up with the fps dropdown entries below; the last slot is the uncapped option.
    /// </summary>
    readonly int[] fpsCaps = { 30, 60, 120, 144, 240, 0}; // 0 represents uncapped

    public Dictionary<string, string> serverDictionary = new Dictionary<string, string>()
    {   
        {"Live", "10.0.0.87"},
        {"Beta", "10.0.0.30"},
        {"Test", "10.0.0.45"}
    };

    private void Start()
    {
        resolutions = Screen.resolutions;                   // Get supported resolutions
        // Must run before LoadSettings, because LoadSettings writes the dropdown value.
        resolutionDropdown.ClearOptions();                  // Clear any existing options

        // Load preferences
        LoadSettings();

        // Display supported resolutions
        List<string> resolutionOptions = new List<string>();
        // Stays 0 if the current resolution is not in the list.
        int currentResolutionIndex = 0;

        for (int i = 0; i < resolutions.Length; i++)
        {
            string option = resolutions[i].width + " x " + resolutions[i].height;
            resolutionOptions.Add(option);

            if (resolutions[i].width == Screen.currentResolution.width &&
                resolutions[i].height == Screen.currentResolution.height)
            {
                currentResolutionIndex = i;
            }
        }

        resolutionDropdown.AddOptions(resolutionOptions);
        // Shows the saved index LoadSettings applied; the running resolution's index is only the
        // fallback.
        resolutionDropdown.value = PlayerPrefs.GetInt("resolutionIndex", currentResolutionIndex);
        resolutionDropdown.RefreshShownValue();

        // Quality settings
        string[] qualityLevels = QualitySettings.names;
        qualityDropdown.ClearOptions();
        qualityDropdown.AddOptions(new List<string>(qualityLevels));
        // Quality options are added after LoadSettings set this dropdown, so the value is set
        // again here.
        qualityDropdown.value = QualitySettings.GetQualityLevel();

        // FPS cap settings
        fpsCapDropdown.ClearOptions();
        List<string> fpsOptions = new List<string>();
        fpsOptions.Add("30");
        fpsOptions.Add("60");
        fpsOptions.Add("120");
        fpsOptions.Add("144");
        fpsOptions.Add("240");
        fpsOptions.Add("Uncapped");
        fpsCapDropdown.AddOptions(fpsOptions);
        // Defaults to the last entry, matching the uncapped slot in fpsCaps.
        fpsCapDropdown.value = PlayerPrefs.GetInt("fpsCapIndex", fpsOptions.Count - 1); // Default to uncapped

        // Server settings
        serverDropdown.ClearOptions();
        List<string> serverOptions = new List<string>();
        // Names must match serverDictionary keys, since ConfirmOptions looks the IP up by the
        // selected text.
        serverOptions.Add("Live");
        serverOptions.Add("Beta");
        serverOptions.Add("Test");
        serverDropdown.AddOptions(serverOptions);
        serverDropdown.value = PlayerPrefs.GetInt("server", 0); // Default to main server
        userChangedIP = false;
    }

    public void SetResolution(int resolutionIndex)
    {
        // An index beyond the current resolution list throws here; LoadSettings keeps a stored index,
        // for example one saved before a monitor change, within the list.
        Resolution resolution = resolutions[resolutionIndex];
        Screen.SetResolution(resolution.width, resolution.height, Screen.fullScreen);

        // Save index to player prefs
        PlayerPrefs.SetInt("resolutionIndex", resolutionIndex);
    }

    public void SetQuality(int qualityIndex)
    {
        QualitySettings.SetQualityLevel(qualityIndex);

        // Save the quality setting
        PlayerPrefs.SetInt("qualityIndex", qualityIndex);
    }

    public void SetFpsCap(int fpsCapIndex)
    {
        if (fpsCapIndex == fpsCaps.Length - 1) // Last option is uncapped
        {
            // -1 lets the platform choose the frame rate, which is how Unity uncaps it.
            Application.targetFrameRate = -1;
        }
        else
        {
            Application.targetFrameRate = fpsCaps[fpsCapIndex];
        }

        // Save the FPS cap setting
        PlayerPrefs.SetInt("fpsCapIndex", fpsCapIndex);
    }

    public void SetFullscreen(bool isFullscreen)
    {
        Screen.fullScreen = isFullscreen;

        // Save the fullscreen toggle setting
        PlayerPrefs.SetInt("isFullscreen", isFullscreen ? 1 : 0);
    }
    /// <summary>
    /// Volume, brightness and contrast are only saved here; none is applied to the mixer or
    /// rendering.
    /// </summary>
    public void SetVolume(float volume)
    {
        // Save the volume setting
        PlayerPrefs.SetFloat("volume", volume);
    }

    public void SetBrightness(float brightness)
    {
        // Save the brightness setting
        PlayerPrefs.SetFloat("brightness", brightness);
    }

    public void SetContrast(float contrast)
    {
        // Save the contrast setting
        PlayerPrefs.SetFloat("contrast", contrast);
    }

    public void SetServer(int serverIndex)
    {
        // Any call marks a server change; Start clears the mark its own loading set.
        userChangedIP = true;
        PlayerPrefs.SetInt("server", serverIndex);
    }

    public void LoadSettings()
    {
        // Load and apply saved resolution
        int resolutionIndex = Mathf.Min(PlayerPrefs.GetInt("resolutionIndex", resolutions.Length - 1), resolutions.Length - 1);
        SetResolution(resolutionIndex);
        resolutionDropdown.value = resolutionIndex;

        // Load and apply saved quality level
        int qualityIndex = PlayerPrefs.GetInt("qualityIndex", QualitySettings.names.Length - 1);
        SetQuality(qualityIndex);
        qualityDropdown.value = qualityIndex;

        // Load and apply saved FPS cap
        int fpsCapIndex = PlayerPrefs.GetInt("fpsCapIndex", fpsCaps.Length - 1); // Default uncapped
        SetFpsCap(fpsCapIndex);
        fpsCapDropdown.value = fpsCapIndex;

        // Load and apply saved fullscreen setting
        int isFullscreenSetting = PlayerPrefs.GetInt("isFullscreen", 1); // Default fullscreen
        SetFullscreen(isFullscreenSetting == 1);
        fullscreenToggle.isOn = isFullscreenSetting == 1;

        // Load and apply saved volume setting
        float volume = PlayerPrefs.GetFloat("volume", 0.75f); // Default to 0.75 meaning 75%
        SetVolume(volume);
        volumeSlider.value = volume;

        // Load and apply saved brightness setting
        float brightness = PlayerPrefs.GetFloat("brightness", 0.5f); // Default to 50% brightness
        SetBrightness(brightness);
        brightnessSlider.value = brightness;

        // Load and apply saved contrast setting
        float contrast = PlayerPrefs.GetFloat("contrast", 0.5f); // Default to 50% contrast
        SetContrast(contrast);
        contrastSlider.value = contrast;

        int serverSetting = PlayerPrefs.GetInt("server", 0); // Default
        SetServer(serverSetting);
        serverDropdown.value = serverSetting;
    }

    public void SetDefaultValues()
    {
        // Set default values
        int defaultResolutionIndex = resolutions.Length - 1; // Highest resolution as default
        int defaultQualityIndex = QualitySettings.names.Length - 1; // Highest quality level as default
        int defaultFpsCapIndex = fpsCaps.Length - 1; // Default to uncapped
        bool defaultFullscreen = true; // Default fullscreen setting
        float defaultVolume = 0.75f; // Default volume setting
        float defaultBrightness = 0.5f; // Default brightness setting
        float defaultContrast = 0.5f; // Default contrast setting
        int serverSetting = 0; // Default server

        // Apply default values
        SetResolution(defaultResolutionIndex);
        resolutionDropdown.value = defaultResolutionIndex;

        SetQuality(defaultQualityIndex);
        qualityDropdown.value = defaultQualityIndex;

        SetFpsCap(defaultFpsCapIndex);
        fpsCapDropdown.value = defaultFpsCapIndex;

        SetFullscreen(defaultFullscreen);
        fullscreenToggle.isOn = defaultFullscreen; // Update UI toggle state

        SetVolume(defaultVolume);
        volumeSlider.value = defaultVolume; // Update UI slider state

        SetBrightness(defaultBrightness);
        brightnessSlider.value = defaultBrightness; // Update UI slider state

        SetContrast(defaultContrast);
        contrastSlider.value = defaultContrast; // Update UI slider state

        SetServer(serverSetting);
        serverDropdown.value = serverSetting;
    }

    /* ------------- Navigation -------------*/
    public void ExitOptions()
    {
        uiHandlerScript.EnableLoginScreen();
    }

    /// <summary>
    /// Reconnects only when the server was marked changed, then goes back to the login screen.
    /// </summary>
    public void ConfirmOptions()
    {
        if (userChangedIP == true)      // Destroy client instances and create new one to server
        {
            // The old connection is ended first so the client holds only one server connection.
            connectionManager.EndConnection();
            // Maps the shown server name to its IP; a name missing from serverDictionary throws
            // KeyNotFoundException.
            string IP = serverDictionary[serverDropdown.options[serverDropdown.value].text];
            connectionManager.InitializeConnection(IP);      
            userChangedIP = false;
        }

        uiHandlerScript.EnableLoginScreen();
    }
}
