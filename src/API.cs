/*
 * Builds the game server's endpoint URLs by appending fixed paths to Static.serverUrl. The
 * readonly fields are computed once, when the class is first used. The four methods concatenate on
 * every call.
 */
using UnityEngine;
public class API {
    public static readonly string SIGNIN = Static.serverUrl + "/app/signin";

    //CREATE USER
    public static readonly string CREATE_WALLET = Static.serverUrl + "/app/register/createWallet";
    public static readonly string CREATE_USER = Static.serverUrl + "/app/register/createUser";

    // MARKET
    public static readonly string MARKET_ALL_ITEMS = Static.serverUrl + "/app/bidding/getallItems";
    public static readonly string MARKET_SELL = Static.serverUrl + "/app/bidding/sellitem";
    public static readonly string MARKET_BUY = Static.serverUrl + "/app/bidding/buyitem";

    public static readonly string FORGOT_PASSWORD = Static.serverUrl + "/app/register/forgotPassword";
    public static readonly string RESET_PASSWORD = Static.serverUrl + "/app/register/reset";

    /// <summary>
    /// REGISTER ends in a slash, so each helper below appends its argument directly after it;
    /// ForgotUser("bob") gives serverUrl + "/app/register/bob".
    /// </summary>
    private static readonly string REGISTER = Static.serverUrl + "/app/register/";
    
    /// <summary>
    /// Reads the current Static.walletAddress on each call rather than caching it.
    /// </summary>
    public static string CardsAndStars() {
        return REGISTER + Static.walletAddress;
    }

    public static string ForgotUser(string username) {
        return REGISTER + username;
    }

    public static string Show(string show) {
        return REGISTER + show;
    }

    public static string Reset(string reset) {
        return REGISTER + reset;
    }
}
