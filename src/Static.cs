/*
 * Holds app-wide mutable state as public static fields: version numbers, shared UI objects, the
 * socket client, session and wallet credentials, both players' grids and data, and the current and
 * next match. None of the object references are assigned here, so other code must set them before
 * reading them. Storage copies the username, email, wallet address and private key fields to and
 * from player prefs.
 */
using System.Collections.Generic;
using UnityEngine;
using BestHTTP.SocketIO;
using BestHTTP.SocketIO.Events;
using Roshambo.Scripts.Gameplay;
using System;

public class Static
{
    public static int MajorVersion = 0;
    public static int MinorVersion = 1;
    public static int Revision = 2;

    public static GameObject mainBg;

    /** Modal window shared across the app. Used to display alerts errors and notifications. */
    public static Modal modal;

    /** Socket IO client for server-client comms*/
    public static SocketIOClient socketClient;

    /** Proxy object (MonoBehaviour) used to store Coroutines that persist between scenes */
    public static MonoBehaviour routines;

    public static string serverUrl = "http://203.0.113.10:8080";
    public static string ethNetworkURL = "https://rinkeby.infura.io/v3/YOUR_INFURA_PROJECT_ID";

    /// <summary>
    /// Empty strings rather than null mark a missing value, and Storage.UserDataExists tests for
    /// exactly that.
    /// </summary>
    public static string username = "";
    public static string email = "";
    public static string sessionToken = "";
    public static string walletAddress = "";
    public static string privateKey = "";
    public static string encryptedJSON = "";
    public static string mnemonic = "";

    public static CardGrid playerGrid;
    public static CardGrid opponentGrid;
    /// <summary>
    /// Starts as a zero-length span, so the offset is zero until something assigns it.
    /// </summary>
    public static System.TimeSpan serverTimeOffset = new System.TimeSpan();

    public static List<MatchData> MatchHistory;
    public static PlayerData playerData;
    public static PlayerData opponentData;

    public static double balance;
    public static int timeAfterAction = 1;
    public static bool mouseCanDrag = true;

    public static string result = "NO RESULT";
    /// <summary>
    /// Both start as MatchData.nullMatch rather than null, so reading them before a match is set
    /// gives that value instead of a null reference.
    /// </summary>
    public static MatchData currentMatch = MatchData.nullMatch;
    public static MatchData nextMatch = MatchData.nullMatch;

    public static Texture2D qrImage;
    public static string qrData;

    public static int season = 1;

    internal static SimpleJSON.JSONNode cards;

    //https://stackoverflow.com/questions/32783611/how-to-convert-a-strongly-typed-delegate-method-group-to-a-weakly-typed-delegat
    //https://benohead.com/c-difference-between-strongly-typed-weakly-typed/
    public static SocketIOCallback callback(SocketIOCallback action)
    {
        // Returns the argument unchanged; passing a method group through this call turns it into a
        // SocketIOCallback delegate at the call site.
        return action;
    }
}
