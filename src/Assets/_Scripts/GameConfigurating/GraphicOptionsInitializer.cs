using UnityEngine;

public class GraphicOptionsInitializer : MonoBehaviour
{
    /// <summary>
    /// On start, this class set resolution settings and fullscreen settings
    /// </summary>
    void Start()
    {
        Resolution[] resolutions = Screen.resolutions;

        //Check if there is any playerPref with the default values and set the game with them
        if (PlayerPrefs.HasKey("ResolutionValue"))
        {
            int defaultResolutionIndex = PlayerPrefs.GetInt("ResolutionValue");

            // A stored index past the end of this display's resolution list is ignored, and the
            // current resolution stays.
            if (defaultResolutionIndex < resolutions.Length)
            {
                // Passes the current fullscreen flag; the stored fullscreen preference is applied
                // afterwards and overrides it.
                Screen.SetResolution(resolutions[defaultResolutionIndex].width, resolutions[defaultResolutionIndex].height, Screen.fullScreen);
            }
        }

        if (PlayerPrefs.HasKey("FullScreenValue"))
        {
            int fullScreenValue = PlayerPrefs.GetInt("FullScreenValue");
            // A stored 0 means fullscreen on; any other stored value means windowed.
            bool fullScreenActivated = (fullScreenValue == 0) ? true : false;
            Screen.fullScreen = fullScreenActivated;
        }

        //Check if there is any playerPref with the default values and set the graphics quality settings with them
        int qualityLevelValue = -1; //if -1 then the setting doesnt exist
        int shadowResolution = -1;
        int antiAliasingLevel = -1;
        int shadowType = -1;

        if (PlayerPrefs.HasKey("QualityLevelValue"))
        {
            qualityLevelValue = PlayerPrefs.GetInt("QualityLevelValue");
            QualitySettings.SetQualityLevel(qualityLevelValue);
        }
        if (PlayerPrefs.HasKey("ShadowQualityValue"))
        {
            shadowResolution = PlayerPrefs.GetInt("ShadowQualityValue");
        }
        if (PlayerPrefs.HasKey("AntiAliasingValue"))
        {
            antiAliasingLevel = PlayerPrefs.GetInt("AntiAliasingValue");
        }
        if (PlayerPrefs.HasKey("ShadowModeValue"))
        {
            shadowType = PlayerPrefs.GetInt("ShadowModeValue");
        }
        // Per-setting overrides apply only when quality level 6 is stored; any other level keeps
        // its preset's values.
        if (qualityLevelValue == 6)
        {
            if (antiAliasingLevel != -1)
            {
                // Stored levels 0, 1 and 2 give 0, 2 and 4 by doubling; level 3 would double to 6,
                // so it is mapped to 8 here.
                if (antiAliasingLevel == 3) //x8
                {
                    QualitySettings.antiAliasing = 8;
                }
                else
                {
                    QualitySettings.antiAliasing = antiAliasingLevel * 2;
                }
            }
            if (shadowResolution != -1)
            {
                // The stored int is cast straight to the enum, so it must match the enum's
                // numbering.
                QualitySettings.shadowResolution = (ShadowResolution)shadowResolution;
            }
            if (shadowType != -1)
            {
                QualitySettings.shadows = (ShadowQuality)shadowType;
            }
        }
    }

}
