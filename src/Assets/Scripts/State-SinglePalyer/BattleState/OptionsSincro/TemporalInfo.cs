// The graphics settings chosen in the options menu and not applied yet (GraphicsUi.temporalInfo).
[System.Serializable]
public class TemporalInfo
{
    public int temporalFullScreen;
    public int temporalResolution;
    public int temporalQuality;
    public int temporalAntialiasing;
    public int temporalShadowsResolution;
    public int temporalShadows;
}
