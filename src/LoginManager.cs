using Welrinor;

/// <summary>
/// Sign-in to the game services. Once the player has signed in, later launches sign in silently.
/// </summary>
public class LoginManager : WelrinorSingleton<LoginManager> {
    private const string SIGNED_IN_KEY = "SignedInBefore";

    public bool IsConnected {
        get { return SA_Singleton<UM_GameServiceManager>.instance.IsConnected; }
    }

    private new void Awake() {
        base.Awake();
        UM_GameServiceManager.OnPlayerConnected += HandlePlayerConnected;
    }

    public void Connect() {
        SA_Singleton<UM_GameServiceManager>.instance.Connect();
    }

    public bool CanAutoConnect() {
        return WelrinorPlayerPrefs.GetBool(SIGNED_IN_KEY);
    }

    private void HandlePlayerConnected() {
        WelrinorPlayerPrefs.SetBool(SIGNED_IN_KEY, true);
    }
}
