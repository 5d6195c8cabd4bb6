/*
 * Holds the selected character, stored as an integer under "myChar" in obscured prefs, and raises
 * CharacterChanged whenever it is reloaded. The pet ownership flags are read live from the
 * purchase manager rather than cached.
 */
using System;

using CodeStage.AntiCheat.ObscuredTypes;

using Welrinor;

public class AppData : WelrinorSingleton<AppData>
{
    /// <summary>
    /// Starts as an empty delegate, so RefreshCharacter can invoke it without a null check.
    /// </summary>
    public Action CharacterChanged = () => { };
    
    public Characters myCharacter { get; private set; }
    
    public ObscuredBool froggyPurchased {
        get { return SA_Singleton<UM_InAppPurchaseManager>.instance.IsProductPurchased(BillingManager.Ids.FROGGY); }
    }

    public ObscuredBool doggyPurchased {
        get { return SA_Singleton<UM_InAppPurchaseManager>.instance.IsProductPurchased(BillingManager.Ids.DOGGY); }
    }

    #region MonoBehaviour

    private void Awake() {
        base.Awake();

        RefreshCharacter();
    }

    #endregion

    #region Public Methods

    private void RefreshCharacter() {
        myCharacter = (Characters) ObscuredPrefs.GetInt("myChar", 0);
        CharacterChanged();
    }

    public void SetCharacter(int index) {
        ObscuredPrefs.SetInt("myChar", index);
        RefreshCharacter();
    }

    #endregion
}
