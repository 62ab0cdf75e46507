/*
 * Saves and restores the user's identity and wallet fields held in Static through ZPlayerPrefs,
 * under short key names. Init hands the password and salt to ZPlayerPrefs.Initialize.
 */
using UnityEngine;

public class Storage
{
    /// <summary>
    /// Keys under which each value is stored; renaming one leaves values saved under the old key
    /// unreachable.
    /// </summary>
    public static string USERNAME = "un";
    public static string EMAIL = "em";
    public static string PUBLIC_KEY = "puk";
    public static string PRIVATE_KEY = "prk";
    public static string PASSWORD = "pw";
    public static string SAVEPASSWORD = "spw";
    public static string FIRSTTIME_FLAG = "first";


    public static void Init()
    {
        ZPlayerPrefs.Initialize("YOUR_PREFS_PASSWORD", "YOUR_PREFS_SALT");
    }

    public static void SaveUserKeyData()
    {
        ZPlayerPrefs.SetString(USERNAME, Static.username);
        ZPlayerPrefs.SetString(EMAIL, Static.email);
        ZPlayerPrefs.SetString(PUBLIC_KEY, Static.walletAddress);
        ZPlayerPrefs.SetString(PRIVATE_KEY, Static.privateKey);
        ZPlayerPrefs.Save();
    }

    /// <summary>
    /// Overwrites the four Static fields with whatever is stored, so follow it with UserDataExists
    /// to learn whether a full record was found.
    /// </summary>
    public static void LoadUserData()
    {
        Static.username = ZPlayerPrefs.GetString(USERNAME);
        Static.email = ZPlayerPrefs.GetString(EMAIL);
        Static.walletAddress = ZPlayerPrefs.GetString(PUBLIC_KEY);
        Static.privateKey = ZPlayerPrefs.GetString(PRIVATE_KEY);
    }

    public static bool UserDataExists()
    {
        // True only when all four fields are non-empty; a record missing any one counts as absent.
        return Static.username != "" && Static.email != "" && Static.walletAddress != "" && Static.privateKey != "";
    }
}
