using UnityEngine;
using Steamworks;

[DisallowMultipleComponent]
public class SteamManager : MonoBehaviour
{
    public bool enableSteam;
    /// <summary>
    /// When no manager exists, this creates a new one. Its enableSteam is false by default, so it
    /// deactivates itself and reports not initialized.
    /// </summary>
    static SteamManager instance
    {
        get
        {
            if (s_instance == null)
            {
                return new GameObject("SteamManager").AddComponent<SteamManager>();
            }
            else
            {
                return s_instance;
            }
        }
    }

    private static SteamManager s_instance;
    /// <summary>
    /// Static, so it survives scene loads. It blocks a second SteamAPI.Init in the same session.
    /// </summary>
    private static bool s_EverInialized;
    private static bool steamIsEnabled = false;

    private bool m_bInitialized;
    public static bool Initialized
    {
        get
        {
            return instance.m_bInitialized;
        }
    }

    private SteamAPIWarningMessageHook_t m_SteamAPIWarningMessageHook;

    protected bool overlayActive= false;
    protected Callback<GameOverlayActivated_t> m_GameOverlayActivated;

    private static void SteamAPIDebugTextHook(int nSeverity, System.Text.StringBuilder pchDebugText)
    {
        Debug.LogWarning(pchDebugText);
    }

    private void Awake()
    {
        // enableSteam comes from the inspector. When it is false, the object deactivates itself
        // and IsSteamEnabled returns false.
        if (enableSteam)
        {
            // The first manager wins. Later copies destroy themselves before touching the API.
            if (s_instance != null)
            {
                Destroy(gameObject);
                return;
            }
            s_instance = this;

            if (s_EverInialized)
            {
                throw new System.Exception("Tried to Initialize the SteamAPI twice in one session!");
            }

            DontDestroyOnLoad(gameObject);

            // These checks only log. Initialization carries on even if they fail.
            if (!Packsize.Test())
            {
                Debug.LogError("[Steamworks.NET] Packsize Test returned false, the wrong version of Steamworks.NET is being run in this platform.", this);
            }

            if (!DllCheck.Test())
            {
                Debug.LogError("[Steamworks.NET] DllCheck Test returned false, One or more of the Steamworks binaries seems to be the wrong version.", this);
            }

            try
            {
                // If Steam is not running or the game wasn't started through Steam, SteamAPI_RestartAppIfNecessary starts the
                // Steam client and also launches this game again if the User owns it. This can act as a rudimentary form of DRM.

                // Once you get a Steam AppID assigned by Valve, you need to replace AppId_t.Invalid with it and
                // remove steam_appid.txt from the game depot. eg: "(AppId_t)480" or "new AppId_t(480)".
                // See the Valve documentation for more information: https://partner.steamgames.com/doc/sdk/api#initialization_and_shutdown
                if (SteamAPI.RestartAppIfNecessary(new AppId_t(0))) // placeholder: the game's Steam App ID
                {
                    // Steam is relaunching the game through the client, so this copy quits.
                    Application.Quit();
                    return;
                }
            }
            catch (System.DllNotFoundException e)
            { // We catch this exception here, as it will be the first occurrence of it.
                Debug.LogError("[Steamworks.NET] Could not load [lib]steam_api.dll/so/dylib. It's likely not in the correct location. Refer to the README for more details.\n" + e, this);

                Application.Quit();
                return;
            }

            // Initializes the Steamworks API.
            // If this returns false then this indicates one of the following conditions:
            // [*] The Steam client isn't running. A running Steam client is required to provide implementations of the various Steamworks interfaces.
            // [*] The Steam client couldn't determine the App ID of game. If you're running your application from the executable or debugger directly then you must have a [code-inline]steam_appid.txt[/code-inline] in your game directory next to the executable, with your app ID in it and nothing else. Steam will look for this file in the current working directory. If you are running your executable from a different directory you may need to relocate the [code-inline]steam_appid.txt[/code-inline] file.
            // [*] Your application is not running under the same OS user context as the Steam client, such as a different user or administration access level.
            // [*] Ensure that you own a license for the App ID on the currently active Steam account. Your game must show up in your Steam library.
            // [*] Your App ID is not completely set up, i.e. in Release State: Unavailable, or it's missing default packages.
            // Valve's documentation for this is located here:
            // https://partner.steamgames.com/doc/sdk/api#initialization_and_shutdown
            m_bInitialized = SteamAPI.Init();
            if (!m_bInitialized)
            {
                Debug.LogError("[Steamworks.NET] SteamAPI_Init() failed. Refer to Valve's documentation or the comment above this line for more information.", this);

                // Returning here leaves s_EverInialized and steamIsEnabled false, and Update will
                // not run callbacks.
                return;
            }

            AppId_t kickstarterBacker_ID = new AppId_t(0); // placeholder: the backer DLC's Steam App ID

            // Must come after a successful Init. The unlock needs a SteamAchievements component on
            // this same object.
            if (SteamApps.BIsDlcInstalled(kickstarterBacker_ID))
            {
                UnlockSteamAchievement("KickStarterBacker");
            }

            s_EverInialized = true;

            steamIsEnabled = true;
        }
        else
        {
            steamIsEnabled = false;
            gameObject.SetActive(false);
        }
    }

    // This should only ever get called on first load and after an Assembly reload, You should never Disable the Steamworks Manager yourself.
    private void OnEnable()
    {
        // Takes the instance back when the static has been cleared, as happens after an assembly
        // reload.
        if (s_instance == null)
        {
            s_instance = this;
        }

        if (!m_bInitialized)
        {
            return;
        }

        // Stored in a field so the delegate stays referenced while Steam holds on to it.
        if (m_SteamAPIWarningMessageHook == null)
        {
            // Set up our callback to recieve warning messages from Steam.
            // You must launch with "-debug_steamapi" in the launch args to recieve warnings.
            m_SteamAPIWarningMessageHook = new SteamAPIWarningMessageHook_t(SteamAPIDebugTextHook);
            SteamClient.SetWarningMessageHook(m_SteamAPIWarningMessageHook);
        }
        if (Initialized)
        {
            m_GameOverlayActivated = Callback<GameOverlayActivated_t>.Create(OnGameOverlayActivated);
        }
    }

    // OnApplicationQuit gets called too early to shutdown the SteamAPI.
    // Because the SteamManager should be persistent and never disabled or destroyed we can shutdown the SteamAPI here.
    // Thus it is not recommended to perform any Steamworks work in other OnDestroy functions as the order of execution can not be garenteed upon Shutdown. Prefer OnDisable().
    private void OnDestroy()
    {
        // Duplicates destroyed in Awake also reach OnDestroy. This guard keeps them from shutting
        // down the shared API.
        if (s_instance != this)
        {
            return;
        }

        s_instance = null;

        if (!m_bInitialized)
        {
            return;
        }

        SteamAPI.Shutdown();
    }

    // Should only ever be called once per frame, but in case you're running a fixed update function to run at 30.333hz for some unforseen reason, that will also work.
    private void Update()
    {
        // Callbacks, including the overlay callback that sets overlayActive, only arrive through
        // RunCallbacks.
        if (!m_bInitialized)
        {
            return;
        }

        // Run Steam client callbacks
        SteamAPI.RunCallbacks();
    }

    /// <summary>
    /// Static, and it relies on s_instance being set. A SteamAchievements component must be on the
    /// manager's object.
    /// </summary>
    public static void UnlockSteamAchievement(string id) {
        s_instance.gameObject.GetComponent<SteamAchievements>().UnlockSteamAchievement(id);
    }
    public void LockSteamAchievement(string id) {
        gameObject.GetComponent<SteamAchievements>().LockSteamAchievement(id);
    }

    public static bool IsSteamOverlayEnabled()
    {
        // Returns false when there is no manager.
        if (s_instance != null) return s_instance.overlayActive;
        else return false;
    }
    public static bool IsSteamEnabled()
    {
        return steamIsEnabled;
    }

    private void OnGameOverlayActivated(GameOverlayActivated_t pCallback)
    {
        // A nonzero m_bActive means the overlay has opened.
        if (pCallback.m_bActive != 0)
        {
            overlayActive = true;
        }
        else
        {
            overlayActive = false;
        }
    }
}
