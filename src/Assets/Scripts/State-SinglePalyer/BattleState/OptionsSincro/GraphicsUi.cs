using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds pending graphics choices as indices in temporalInfo. ApplyChanges pushes them to
/// QualitySettings and Screen, and both ApplyChanges and DiscardChanges write them to PlayerPrefs.
/// </summary>
public class GraphicsUi : MonoBehaviour
{
    public Text antialisngText;
    public Text qualityText;
    public Text shadowsText;
    public Text shadowsResText;

    //Resolucion
    public Text resolutionText;

    //FullScreen y Windowed mode
    public Text screenModeText;

    //Variables para el menú
    //Para que el texto destaque
    [HideInInspector]
    public Color normalColor = new Color(99f / 255f, 64f / 255f, 0, 1);

    public Color glowColor;

    //Para el menú
    private MenuStateOptions optionsMenu;
    public TemporalInfo temporalInfo;

    //Variables que se usan para el menú
    private bool isSelected;

    //Texto que se esta seleccionando dentro de ese menú
    private int selectedOption;
    //Número de opciones del menú
    public int optionNumber;
    //Las variables de graficas
    public Color hidingColor;

    private int antialiasingIndex;
    private int qualityIndex;
    private int shadowsIndex;
    private int resolutionIndex;

    private string[] screenModeString;
    private Resolution[] supportedResolutions;
    private string[] antialiasingString;
    private string[] qualityString;
    private string[] shadowsString;
    private string[] shadowsResString;
    // Start is called before the first frame update
    private void Start()
    {
        //Poner el idioma de los valores
        antialiasingString = new string[] { "GO_AAM1", "GO_AAM2", "GO_AAM3", "GO_AAM4" };
        // Index 0 means fullscreen and index 1 means windowed, matching ApplyChanges and
        // DiscardChanges.
        screenModeString = new string[] { "GO_SMO1", "GO_SMO2" };
        // Seven quality levels. Index 6 is the only level where antialiasing, shadows and shadow
        // resolution can be edited or applied.
        qualityString = new string[] { "GO_QAM1", "GO_QAM2", "GO_QAM3", "GO_QAM4", "GO_QAM5", "GO_QAM6", "GO_QAM7" };
        // Indices are cast straight to ShadowQuality: 0 Disable, 1 HardOnly, 2 All.
        shadowsString = new string[] { "GO_SHM1", "GO_SHM2", "GO_SHM3" };
        // Indices are cast straight to ShadowResolution: 0 Low up to 3 VeryHigh.
        shadowsResString = new string[] { "GO_SHQM1", "GO_SHQM2", "GO_SHQM3", "GO_SHQM4" };

        //Posibles resoluciones que soporta el monitor del usuario
        supportedResolutions = Screen.resolutions;

        //Usamos el script del padre para pode indexar en los gráficos
        optionsMenu = FSM.currentState.GetComponent<MenuStateOptions>();

        //Creo variables temporales para poder modificarlas sin aplicar los cambios que hay en ellas
        temporalInfo = new TemporalInfo();

        //Busco si en el dispositivo existe guardados las opciones de gráficos, sino existiera posee unas opciones por defecto
        GetOptionsFromDisk();

        //Aplicos los valores de las opciones
        DiscardChanges();
    }

    //Funciones con los cambios de FullScreen y la resolcución

    //Cambia el modo de pantalla completa o a ventana
    public void FullScreen(int isFullScreen)
    {
        // Cyclic step. With 2 modes, 1 + 1 = 2 wraps to 0, and 0 - 1 = -1 wraps to 1. Only steps
        // of -1, 0 and +1 wrap correctly.
        temporalInfo.temporalFullScreen += isFullScreen;
        if (temporalInfo.temporalFullScreen == -1)
        {
            temporalInfo.temporalFullScreen = screenModeString.Length - 1;
        }
        temporalInfo.temporalFullScreen = temporalInfo.temporalFullScreen % screenModeString.Length;
        screenModeText.text = LocalizedText.LocalizeCode(screenModeString[temporalInfo.temporalFullScreen]);
    }

    //Cambia el estado de AntiAliasing
    public void Antialiasing(int antialiasing)
    {
        // Same wrap over 4 antialiasing options: 3 + 1 wraps to 0, and 0 - 1 becomes 3.
        temporalInfo.temporalAntialiasing += antialiasing;
        if (temporalInfo.temporalAntialiasing == -1)
        {
            temporalInfo.temporalAntialiasing = antialiasingString.Length - 1;
        }
        temporalInfo.temporalAntialiasing = temporalInfo.temporalAntialiasing % antialiasingString.Length;
        antialisngText.text = LocalizedText.LocalizeCode(antialiasingString[(temporalInfo.temporalAntialiasing) % antialiasingString.Length]);
    }

    //Cambia el dato de Calidad
    public void Quality(int quality)
    {
        temporalInfo.temporalQuality += quality;
        if (temporalInfo.temporalQuality == -1)
        {
            temporalInfo.temporalQuality = qualityString.Length - 1;
        }
        temporalInfo.temporalQuality = temporalInfo.temporalQuality % qualityString.Length;
        qualityText.text = LocalizedText.LocalizeCode(qualityString[temporalInfo.temporalQuality]);
    }

    //Cambia la sombra del juego
    public void Shadows(int shadows)
    {
        temporalInfo.temporalShadows += shadows;
        if (temporalInfo.temporalShadows == -1)
        {
            temporalInfo.temporalShadows = shadowsString.Length - 1;
        }
        temporalInfo.temporalShadows = temporalInfo.temporalShadows % shadowsString.Length;
        shadowsText.text = LocalizedText.LocalizeCode(shadowsString[temporalInfo.temporalShadows]);
    }

    //Cambia la resolución de las sombre
    public void ShadowsRes(int shadowsres)
    {
        temporalInfo.temporalShadowsResolution += shadowsres;
        if (temporalInfo.temporalShadowsResolution == -1)
        {
            temporalInfo.temporalShadowsResolution = shadowsResString.Length - 1;
        }
        temporalInfo.temporalShadowsResolution = temporalInfo.temporalShadowsResolution % shadowsResString.Length;
        shadowsResText.text = LocalizedText.LocalizeCode(shadowsResString[temporalInfo.temporalShadowsResolution]);
    }

    //Función para cambiar de resolución
    public void Resolution(int resolutions)
    {
        // Same wrap over Screen.resolutions. An empty resolution list would make the modulo divide
        // by zero.
        temporalInfo.temporalResolution += resolutions;
        if (temporalInfo.temporalResolution == -1)
        {
            temporalInfo.temporalResolution = supportedResolutions.Length - 1;
        }
        temporalInfo.temporalResolution = temporalInfo.temporalResolution % supportedResolutions.Length;
        resolutionText.text = supportedResolutions[temporalInfo.temporalResolution].ToString();
    }

    //Aumenta o decrementa el valor de las configuraciones graficas
    public void CambiarValor(int optionValue, int sum)
    {
        // Option indices: 0 screen mode, 1 resolution, 2 quality, 3 antialiasing, 4 shadow
        // resolution, 5 shadows. Options 3 to 5 change only at quality 6, and other values do
        // nothing.
        switch (optionValue)
        {
            case 0:
                //Con el valor del texto, si es true o false, elegimos si estará en fullscreen o no
                FullScreen(sum);

                break;

            case 1:
                //Llamamos a esta función para activar que los valores de la resolución
                Resolution(sum);

                break;

            case 2:
                //Llamamos a esta función para activar el valor gráfico
                Quality(sum);

                break;

            case 3:
                //Llamamos a esta función para activar el valor de antialiasing
                if (temporalInfo.temporalQuality == 6)
                {
                    Antialiasing(sum);
                }
                break;

            case 4:
                //Llamamos a esta función para activar el valor de resolución de sombras
                if (temporalInfo.temporalQuality == 6)
                {
                    ShadowsRes(sum);
                }
                break;

            case 5:
                //Llamamos a esta función para activar el valor de las sombras
                if (temporalInfo.temporalQuality == 6)
                {
                    Shadows(sum);
                }
                break;
        }
    }

    //Función para aplicar los cambios hechos en el menú
    public void ApplyChanges()
    {
        //Calidad graficas
        QualitySettings.SetQualityLevel(temporalInfo.temporalQuality);

        //Resolución
        Screen.SetResolution(supportedResolutions[temporalInfo.temporalResolution].width, supportedResolutions[temporalInfo.temporalResolution].height, Screen.fullScreen);

        //FullScreen
        if (temporalInfo.temporalFullScreen == 1)
        {
            // The resolution above was set with the current fullscreen flag. The chosen mode is
            // applied after it.
            Screen.fullScreen = false;
        }
        else if (temporalInfo.temporalFullScreen == 0)
        {
            Screen.fullScreen = true;
        }

        // Runs after SetQualityLevel, so at level 6 these values override the preset. At other
        // levels, the preset's own values stay.
        if (temporalInfo.temporalQuality == 6)
        {
            //Parte de la ventana graficas

            //Aristas
            if (temporalInfo.temporalAntialiasing == 3)
            {
                // Sample count mapping: index 0 gives 0, 1 gives 2, 2 gives 4, 3 gives 8.
                QualitySettings.antiAliasing = 8;
            }
            else
            {
                QualitySettings.antiAliasing = temporalInfo.temporalAntialiasing * 2;
            }

            //Sombrar
            QualitySettings.shadowResolution = (ShadowResolution)temporalInfo.temporalShadowsResolution;
            // The stored index must be a valid ShadowQuality value (0 to 2).
            QualitySettings.shadows = (ShadowQuality)temporalInfo.temporalShadows;

            antialisngText.text = LocalizedText.LocalizeCode(antialiasingString[temporalInfo.temporalAntialiasing]);
            shadowsText.text = LocalizedText.LocalizeCode(shadowsString[temporalInfo.temporalShadows % shadowsString.Length]); ;
            shadowsResText.text = LocalizedText.LocalizeCode(shadowsResString[temporalInfo.temporalShadowsResolution % shadowsResString.Length]);
        }
        // Labels are refreshed from the pending indices before they are saved.
        resolutionText.text = supportedResolutions[temporalInfo.temporalResolution % supportedResolutions.Length].ToString();
        screenModeText.text = LocalizedText.LocalizeCode(screenModeString[temporalInfo.temporalFullScreen % screenModeString.Length]);
        qualityText.text = LocalizedText.LocalizeCode(qualityString[(temporalInfo.temporalQuality) % qualityString.Length]);

        //Guarda los datos en el dispositivo
        SaveOptionsToDisk();
    }

    /// <summary>
    /// Reads the live engine state back into the indices and then saves them, so discarding also
    /// overwrites the stored PlayerPrefs values.
    /// </summary>
    public void DiscardChanges()
    {
        //Cuando el menú es llamado por primera vez comprueba FullScreen
        temporalInfo.temporalFullScreen = Screen.fullScreen ? 0 : 1;
        //Parte de la ventana

        //Aristas
        if (QualitySettings.antiAliasing == 8)
        {
            // Reverse of the antialiasing mapping: 8 samples give index 3.
            temporalInfo.temporalAntialiasing = 3;
        }
        else
        {
            // Other sample counts are halved. For example, 4 gives 2, 2 gives 1 and 0 gives 0.
            temporalInfo.temporalAntialiasing = QualitySettings.antiAliasing / 2;
        }

        //Calidad
        temporalInfo.temporalQuality = QualitySettings.GetQualityLevel();

        //Resolución
        for (int i = 0; i < supportedResolutions.Length; i++)
        {
            // The last matching resolution wins. If none matches, the index keeps its previous
            // value.
            if (Screen.currentResolution.Equals(supportedResolutions[i]))
            {
                temporalInfo.temporalResolution = i;
            }
        }

        //Sombras
        temporalInfo.temporalShadowsResolution = (int)QualitySettings.shadowResolution;
        temporalInfo.temporalShadows = (int)QualitySettings.shadows;

        antialisngText.text = LocalizedText.LocalizeCode(antialiasingString[(temporalInfo.temporalAntialiasing)]);
        qualityText.text = LocalizedText.LocalizeCode(qualityString[(temporalInfo.temporalQuality) % qualityString.Length]);
        shadowsText.text = LocalizedText.LocalizeCode(shadowsString[(temporalInfo.temporalShadows) % shadowsString.Length]); ;
        shadowsResText.text = LocalizedText.LocalizeCode(shadowsResString[(temporalInfo.temporalShadowsResolution) % shadowsResString.Length]);
        resolutionText.text = supportedResolutions[(temporalInfo.temporalResolution) % supportedResolutions.Length].ToString();
        screenModeText.text = LocalizedText.LocalizeCode(screenModeString[(temporalInfo.temporalFullScreen) % screenModeString.Length]);

        //Guarda los datos en el dispositivo
        SaveOptionsToDisk();
    }

    //Función para comprobar si los datos que se han cambiado o no
    public bool HasChanged()
    {
        // Custom shadow and antialiasing values are compared only at quality 6. Quality,
        // resolution and screen mode are always compared.
        if (temporalInfo.temporalQuality == 6)
        {
            //Sombras
            if ((int)QualitySettings.shadowResolution != temporalInfo.temporalShadowsResolution)
            {
                return true;
            }
            if ((int)QualitySettings.shadows != temporalInfo.temporalShadows)
            {
                return true;
            }

            //Aristas
            if (QualitySettings.antiAliasing == 8)
            {
                if (temporalInfo.temporalAntialiasing != 3)
                {
                    return true;
                }
            }
            else if (QualitySettings.antiAliasing / 2 != temporalInfo.temporalAntialiasing)
            {
                return true;
            }
        }

        //Calidad
        if (temporalInfo.temporalQuality != QualitySettings.GetQualityLevel())
        {
            return true;
        }

        //Resolución
        if (!Screen.currentResolution.Equals(supportedResolutions[temporalInfo.temporalResolution]))
        {
            // The resolution index must be within supportedResolutions, or the lookup above
            // throws.
            return true;
        }

        //FullScreen
        if (Screen.fullScreen)
        {
            // Screen mode is the last check. Fullscreen with index 0, or windowed with index 1,
            // counts as unchanged.
            if (temporalInfo.temporalFullScreen == 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        //Ventana
        else
        {
            if (temporalInfo.temporalFullScreen == 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    //Con esta función actualizamos el texto de los valores cuando se quiera aplicar
    public void UpdateText()
    {
        // Levels 0 to 5 show fixed labels per preset. For example, level 3 shows antialiasing
        // label 1, shadows label 2 and shadow resolution label 2. Only level 6 shows the pending
        // custom values, and any other level leaves the labels untouched.
        switch (temporalInfo.temporalQuality)
        {
            case (0):
                antialisngText.text = LocalizedText.LocalizeCode(antialiasingString[0]);
                shadowsText.text = LocalizedText.LocalizeCode(shadowsString[0]);
                shadowsResText.text = LocalizedText.LocalizeCode(shadowsResString[0]);
                break;

            case (1):
                antialisngText.text = LocalizedText.LocalizeCode(antialiasingString[0]);
                shadowsText.text = LocalizedText.LocalizeCode(shadowsString[1]);
                shadowsResText.text = LocalizedText.LocalizeCode(shadowsResString[0]);
                break;

            case (2):
                antialisngText.text = LocalizedText.LocalizeCode(antialiasingString[0]);
                shadowsText.text = LocalizedText.LocalizeCode(shadowsString[1]);
                shadowsResText.text = LocalizedText.LocalizeCode(shadowsResString[1]);
                break;

            case (3):
                antialisngText.text = LocalizedText.LocalizeCode(antialiasingString[1]);
                shadowsText.text = LocalizedText.LocalizeCode(shadowsString[2]);
                shadowsResText.text = LocalizedText.LocalizeCode(shadowsResString[2]);
                break;

            case (4):
                antialisngText.text = LocalizedText.LocalizeCode(antialiasingString[2]);
                shadowsText.text = LocalizedText.LocalizeCode(shadowsString[2]);
                shadowsResText.text = LocalizedText.LocalizeCode(shadowsResString[3]);
                break;

            case (5):
                antialisngText.text = LocalizedText.LocalizeCode(antialiasingString[3]);
                shadowsText.text = LocalizedText.LocalizeCode(shadowsString[2]);
                shadowsResText.text = LocalizedText.LocalizeCode(shadowsResString[3]);
                break;

            case (6):
                antialisngText.text = LocalizedText.LocalizeCode(antialiasingString[temporalInfo.temporalAntialiasing]);
                shadowsText.text = LocalizedText.LocalizeCode(shadowsString[temporalInfo.temporalShadows % shadowsString.Length]); ;
                shadowsResText.text = LocalizedText.LocalizeCode(shadowsResString[temporalInfo.temporalShadowsResolution % shadowsResString.Length]);
                break;
        }
        
    }


    /// <summary>
    /// "ShadowQualityValue" stores the shadow resolution index, and "ShadowModeValue" stores the
    /// shadow type index.
    /// </summary>
    void SaveOptionsToDisk()
    {
        PlayerPrefs.SetInt("FullScreenValue", temporalInfo.temporalFullScreen);
        PlayerPrefs.SetInt("QualityLevelValue", temporalInfo.temporalQuality);
        PlayerPrefs.SetInt("ResolutionValue", temporalInfo.temporalResolution);
        PlayerPrefs.SetInt("ShadowQualityValue", temporalInfo.temporalShadowsResolution);
        PlayerPrefs.SetInt("AntiAliasingValue", temporalInfo.temporalAntialiasing);
        PlayerPrefs.SetInt("ShadowModeValue", temporalInfo.temporalShadows);
    }

    /// <summary>
    /// Only keys that exist overwrite temporalInfo. Loaded values are not checked against the
    /// option counts.
    /// </summary>
    void GetOptionsFromDisk()
    {
        if (PlayerPrefs.HasKey("ResolutionValue"))
        {
            temporalInfo.temporalResolution = PlayerPrefs.GetInt("ResolutionValue");
        }
        if (PlayerPrefs.HasKey("FullScreenValue"))
        {
            temporalInfo.temporalFullScreen = PlayerPrefs.GetInt("FullScreenValue");
        }
        if (PlayerPrefs.HasKey("QualityLevelValue"))
        {
            temporalInfo.temporalQuality = PlayerPrefs.GetInt("QualityLevelValue");
        }
        if (PlayerPrefs.HasKey("ShadowQualityValue"))
        {
            temporalInfo.temporalShadowsResolution = PlayerPrefs.GetInt("ShadowQualityValue");
        }
        if (PlayerPrefs.HasKey("AntiAliasingValue"))
        {
            temporalInfo.temporalAntialiasing = PlayerPrefs.GetInt("AntiAliasingValue");
        }
        if (PlayerPrefs.HasKey("ShadowModeValue"))
        {
            temporalInfo.temporalShadows = PlayerPrefs.GetInt("ShadowModeValue");
        }
    }
}
