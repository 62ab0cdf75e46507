/*
 * Keeps a static client link to the game server. A Socket.IO socket carries login confirmation,
 * match setup, moves and round results, while UnityWebRequest calls handle sign-in, password reset
 * and the cards-and-stars query. SetUpSocketEvents prepares the socket and registers the handlers,
 * and ConfirmSessionToken runs it before sending the session token. The handlers write into shared
 * state on Static, such as player data, match history, the next and current match, and the server
 * time offset. Coroutines run on Static.routines poll the waitingForMatchesUpdate flag until the
 * match_details handler clears it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using static RSBE;
using SimpleJSON;
using BestHTTP.SocketIO;
using Roshambo.Blockchain;
using Roshambo.Scripts.Gameplay;
using BestHTTP.SocketIO.Events;
using UnityEngine.SceneManagement;
using System.Linq;
using Newtonsoft.Json;

namespace Roshambo.Networking
{

  public class ServerManager
  {

    /// <summary>
    /// Set when fetch_match_details is emitted and cleared by the match_details handler;
    /// UpdateMatchHistory and GetMatchData yield each frame until it is false.
    /// </summary>
    public static bool waitingForMatchesUpdate = false;
    public static Socket socket;
    public static GameMenuController gameMenuController;

    /// <summary>
    /// Makes the GameMenu scene load only on the first Connection event after login; LogOut clears
    /// it so the next login loads the menu again.
    /// </summary>
    static bool connected = false;

    /// <summary>
    /// Seconds WaitForOpponentTimeout waits for both players to join before it offers retry or
    /// cancel.
    /// </summary>
    public static float waitForOpponentTimeLimit = 8;

    public static void init() {

    }

    /// <summary>
    /// Handlers are registered before the token is emitted, so a Connection event that follows the
    /// token is not missed.
    /// </summary>
    public static void ConfirmSessionToken()
    {
        SetUpSocketEvents();

        Debug.Log("Logged in, submiting JWT");
        socket.Emit("handler", Static.sessionToken);
    }

    /// <summary>
    /// Registers one handler per server event; each reads its payload from args[0], cast to a
    /// dictionary, list or string as that event needs.
    /// </summary>
    public static void SetUpSocketEvents() {
      Static.socketClient.SetUpSocket();

      socket.On("Connection", (socket, packet, args) =>{
        string message = "Connection: " + packet;

        DebugPanel.Watch("PlayerConnected", message);
        Debug.Log(message);

        // The payload is the player's record, passed whole to LoadPlayer.
        var data = args[0] as Dictionary<string, System.Object>;

        if (!connected) {
          connected = true;
          SceneManager.LoadScene("GameMenu");
        }

        LoadPlayer(data);

        // Every Connection, including one that follows RefreshConnection, asks the server for its
        // time again.
        SetServerTimeOffset();
      });

      socket.On("Disconnect_response", (socket, packet, args) =>{
        Debug.LogWarning("Logoff event");
      });

      socket.On("match_details", (socket, packet, args) => {
        Debug.Log("Match Details: " + packet);
        // The history is rebuilt from scratch on each reply, so matches missing from it drop out.
        Static.MatchHistory = new List<MatchData>();

        foreach(var md in args[0] as List<System.Object>)
        {
            var match = MatchData.FromDictionary(md as Dictionary<string, System.Object>);
            // Keeps the raw entry as JSON, which GetMatchData logs.
            match.json_string = JsonConvert.SerializeObject(md);
            if (match.id == MatchData.nullMatch.id) continue;
            Static.MatchHistory.Add(match);
        }

        Debug.Log("Match History total: " + Static.MatchHistory.Count);
        // Cleared only after the list is filled, so pollers in UpdateMatchHistory or GetMatchData
        // resume with the new history.
        ServerManager.waitingForMatchesUpdate = false;
      });

      socket.On("new_match_response", (s, packet, args) =>{
        Debug.Log($"New Match Response {packet} ");

        var data = args[0] as Dictionary<string, System.Object>;
        var match = MatchData.FromDictionary(data);
	
        DebugPanel.Watch("New Match", match.ToString());
        // Paying stars waits on a transfer across frames, so it runs as a coroutine on
        // Static.routines and does not hold up this handler.
        Static.routines.StartCoroutine(sendStarsForNewMatch(match));

      });

      socket.On("start_match_response", (socket, packet, args) => {
        Debug.Log("Start Match " + packet);

        var data = args[0] as Dictionary<string,object>;
        // If the reply names this player, the match starts only when the opponent has already
        // joined, and otherwise the waiting dialog opens. If it names the other player and the
        // pending match is not yet both joined, the match starts, which also refreshes nextMatch
        // so a running WaitForOpponentTimeout sees the join.
        if (data["username"] as string == Static.username){
          if (Static.nextMatch.BothJoined){
            Static.modal.EndBlockchainProcess();
            StartMatch();
          }
          else{
            WaitForOpponent();
          }
        }
        else{
          if (!Static.nextMatch.BothJoined){
            StartMatch();
          }
        }
      });

      socket.On("leave_match_response", (socket, packet, args) => {
        Debug.Log("Leave game" + packet);
      });

      socket.On("End_Game_response", (socket, packet, args) => {
        Debug.Log(packet);
      });

      socket.On("server_time_response", (socket, packet, args) => {
        Debug.Log(packet);
        var data = args[0] as Dictionary<string, System.Object>;
        // The offset is local UTC minus server time. For example, local 12:00:05 against server
        // 12:00:00 gives +5 s, and ServerTime subtracts it again. The server's time is read as UTC,
        // whatever the local time zone.
        Static.serverTimeOffset = System.DateTime.UtcNow - System.DateTime.Parse(data["date"] as string, null, System.Globalization.DateTimeStyles.AdjustToUniversal);
        Debug.Log($"Server time offset{Static.serverTimeOffset}");
      });

      socket.On("roundetails_response", (socket, packet, args) => {
        Debug.Log(packet);

        // With no active GameplayManager the round details are dropped, not queued.
        if(!GameplayManager.instance) {
          Debug.LogWarning("Round Details missed, gameplay not active");
          return;
        }

        var data = args[0] as Dictionary<string, System.Object>;
        // Each flag marks that player's move, applied to PLAYER if this client has that player
        // number and to OPPONENT otherwise. For example, with player.data.number 2, a player1 move
        // goes to SIDE.OPPONENT. An exception in converting or applying one side is logged, and
        // the other side is still handled.
        if((bool)data["player1"]){
          Debug.Log("Player 1 has moved - pos " + data["P1_position"]);
          try{
            var pos = System.Convert.ToInt32(data["P1_position"]);
            GameplayManager.instance.setCurrentMove(GameplayManager.instance.player.data.number == 1? SIDE.PLAYER : SIDE.OPPONENT , pos);
          }
          catch {
            Debug.LogError("Player 1 - invalid position data - needs to be integer");
          }
        }

        if((bool)data["player2"]){
          Debug.Log("Player 2 has moved - pos " + data["P2_position"]);
          try{
            var pos = System.Convert.ToInt32(data["P2_position"]);
            GameplayManager.instance.setCurrentMove(GameplayManager.instance.player.data.number == 2? SIDE.PLAYER : SIDE.OPPONENT , pos);
          }
          catch {
            Debug.LogError("Player 2 - invalid position data - needs to be integer");
          }
        }
      });
      
      socket.On("move_response", Static.callback((socket, packet, args) => {
        Debug.Log("Move response " + packet + "\ntime " + Time.time);

        var gm = GameplayManager.instance;
        if (!gm){
          Debug.LogWarning("Move response missed, gameplay not active");
          return;
        }

        // This string reply is logged and ends the handler before the dictionary cast below.
        if ((args[0] as string) == "You already made your move"){
          Debug.LogWarning(Static.username + " has already moved this round ");
          return;
        }

        var data = args[0] as Dictionary<string, System.Object>;
        // Only the opponent's move is shown here; a reply for this player's own move only triggers
        // the match update below.
        if (data["username"] as string == gm.opponent.data.username){
          gm.onMoveMade(SIDE.OPPONENT, Convert.ToInt32(data["card_position"]));
        }
        
        
        gm.GetMatchUpdate();
      }));

      socket.On("round_results", (socket, packet, args) => {
        Debug.Log(packet);
        if (GameplayManager.instance)
          GameplayManager.instance.EndRound();
        else
          Debug.LogWarning("round result missed, gameplay not active");
      });
    }

    /// <summary>
    /// Re-sends the token on the existing socket without registering handlers again; LoadPlayer
    /// keeps card selections when the username is the same.
    /// </summary>
    public static void RefreshConnection()
    {
      socket.Emit("handler", Static.sessionToken);
    }

    /// <summary>
    /// Pays the stars for match.rounds and waits for the transfer to settle; NONE and PENDING both
    /// count as unsettled.
    /// </summary>
    static IEnumerator sendStarsForNewMatch(MatchData match)
    {
      // Shared with StarTransaction, which updates its value; this coroutine checks it once per
      // frame.
      TransferResult result = new TransferResult();

      Static.routines.StartCoroutine(TransferStars.Instance.StarTransaction(result, match.rounds));
      Static.modal.ShowBlockchainProcess(Lang.Say("star_transfer_message"));

      while (result.value==TRANSFER_RESULT.NONE || result.value == TRANSFER_RESULT.PENDING)
        yield return null;

      Static.modal.EndBlockchainProcess();

      Debug.Log("RESULT " + result.value);
      // Only SUCCESS makes the match pending and emits start_match, and FAILURE shows a message;
      // any other settled value ends here with nothing more done.
      if (result.value == TRANSFER_RESULT.SUCCESS){
        Static.nextMatch = match;
        EmitStartMatch(match);
      }

      if (result.value == TRANSFER_RESULT.FAILURE ){
        Static.modal.ShowMessage(Lang.Say("star_transfer_fail_header"), Lang.Say("star_transfer_fail_body"));
      }
    }

    public static IEnumerator WaitForOpponentTimeout()
    {
      // Adds frame times up to waitForOpponentTimeLimit and checks each frame whether both have
      // joined. With the default 8 at 60 fps, about 480 frames pass before the no-opponent dialog.
      float wait = 0;
      while(wait < waitForOpponentTimeLimit){
        wait+=Time.deltaTime;
        if (Static.nextMatch.BothJoined){
          Static.modal.EndBlockchainProcess();
          yield break;
        }
        yield return null;
      }

      Static.modal.EndBlockchainProcess();
      // The option's choice is polled below from 0; a value of 1 selects the first label, RETRY.
      var opt = new Option( Lang.Say("RETRY"), Lang.Say("CANCEL"));

      Static.modal.ShowOption(Lang.Say("no_opponent_header"), Lang.Say("no_opponent_body"), opt);
      // RETRY waits for the opponent again, with the waiting dialog and a new time limit; CANCEL
      // only closes the dialog.
      while (opt.choice == 0){
        yield return null;
      }
      if (opt.choice == 1){
        WaitForOpponent();
      }
    }

    /// <summary>
    /// Opens the waiting dialog and starts a fresh timeout, both for the first wait and for each
    /// RETRY.
    /// </summary>
    static void WaitForOpponent()
    {
      Static.modal.ShowBlockchainProcess(Lang.Say("waiting_for_opponent"));
      // Not on the modal: closing the modal, as the wait does before its dialog, stops the
      // modal's coroutines.
      Static.routines.StartCoroutine(WaitForOpponentTimeout());
    }

    /// <summary>
    /// Joins an existing match by id: it refreshes the history, makes the match found pending and
    /// emits start_match. If the id is absent, GetMatchData passes MatchData.nullMatch, which is
    /// stored and emitted the same way.
    /// </summary>
    public static void EnterMatch(string matchid)
    {
      Static.routines.StartCoroutine(GetMatchData(matchid, (match) => {
        Static.nextMatch = match;
        Debug.Log("Get Match Data on EnterMatch: " + match);

        EmitStartMatch(match);
      }));
    }

    /// <summary>
    /// Fetches the pending match again by its id before the Gameplay scene loads.
    /// </summary>
    public static void StartMatch()
    {
      Static.routines.StartCoroutine(GetMatchData(Static.nextMatch.id, (nextMatch) =>
      {
        // The pending match takes the fresh state too, so WaitForOpponentTimeout sees both joined.
        Static.currentMatch = Static.nextMatch = nextMatch;
        nextMatch = null;
        SceneManager.LoadScene("Gameplay");
      }));
    }

    /// <summary>
    /// Sends start_match with the token, the match type as text, this username and the match id;
    /// the reply is handled by start_match_response.
    /// </summary>
    internal static void EmitStartMatch(MatchData match)
    {
      var objectToEmit = new Dictionary<string, string>()
      {
        { "jwt_token", Static.sessionToken },
        { "match_type", MatchTypeToString(match.type) },
        { "username", Static.username },
        { "gameid", match.id }
      };

      socket.Emit("start_match", objectToEmit);
    }

    /// <summary>
    /// Posts the email as a form. A 201 Created reply is logged as success, other codes are logged
    /// by number and errors as failures, and the callback runs in every case.
    /// </summary>
    public static IEnumerator PasswordForgotRequest(string email, Action callback)
    {
      var content = new Dictionary<string, string>()
      {
        {"email", email },
      };

      var req = UnityWebRequest.Post(API.FORGOT_PASSWORD, content);
      yield return req.SendWebRequest();

      if (req.isHttpError || req.isNetworkError)
        Debug.LogError("Password Forgot Request failed");
      else
      {
        if (req.responseCode == (long)System.Net.HttpStatusCode.Created)
        {
          JSONNode Content = JSON.Parse(req.downloadHandler.text);
          Debug.Log("Password Forgot Request : 201");
        }
        else
          Debug.Log("Response " + req.responseCode);
      }

      callback();
      yield return null;
    }

    /// <summary>
    /// Sends a DELETE carrying the code, new password and email as headers. The download handler is
    /// attached so the reply text can be read, and the callback runs in every case.
    /// </summary>
    public static IEnumerator PasswordResetConfirmation(string email, string code, string newPassword, Action callback)
    {
      var content = new Dictionary<string, string>()
      {
        {"key", code },
        {"newPass", newPassword },
        {"email", email },
      };

      var req = UnityWebRequest.Delete(API.RESET_PASSWORD);
      req.downloadHandler = new DownloadHandlerBuffer();
      req.SetRequestHeader("key", code);
      req.SetRequestHeader("newPass", newPassword );
      req.SetRequestHeader("email", email );
      yield return req.SendWebRequest();

      if (req.isHttpError || req.isNetworkError)
        Debug.LogError("Password Reset Request failed");
      else
      {
        if (req.responseCode == (long)System.Net.HttpStatusCode.Created)
        {
          JSONNode Content = JSON.Parse(req.downloadHandler.text);
          Debug.Log("Password Reset Request : 201");
        }
        else
          Debug.Log("Response " + req.responseCode);
      }

      callback();
      yield return null;
    }

    /// <summary>
    /// Always requests the short match type with the wallet key and username; the flag is set
    /// before the emit, so pollers started after this call wait for the reply.
    /// </summary>
    internal static void GetMatchDetails()
    {
      var emitdata = new Dictionary<string, string>()
      {
        { "jwt_token", Static.sessionToken },
        { "match_type", "short" },
        { "publickey", Static.walletAddress },
        { "username", Static.username }
      };

      ServerManager.waitingForMatchesUpdate = true;
      socket.Emit("fetch_match_details", emitdata);
    }

    public static IEnumerator UpdateMatchHistory(Action callback)
    {
      GetMatchDetails();
      while (ServerManager.waitingForMatchesUpdate)
        yield return null;

      callback();
    }

    /// <summary>
    /// Hands the first refreshed match whose id equals matchID to the callback, or
    /// MatchData.nullMatch if none does; the callback runs only after the match_details reply
    /// arrives.
    /// </summary>
    public static IEnumerator GetMatchData(string matchID, Action<MatchData> callback)
    {
      waitingForMatchesUpdate = true;

      GetMatchDetails();

      while (waitingForMatchesUpdate)
        yield return null;

      foreach (var match in Static.MatchHistory)
      {
        if (match.id == matchID)
        {
          Debug.Log("Retrieved Match " + match.id + " - " + match.json_string);
          callback(match);
          yield break;
        }
      }

      Debug.LogWarning(matchID + " not found at GetMatchData");
      callback(MatchData.nullMatch);

      yield return null;
    }

    /// <summary>
    /// Builds a new PlayerData from a Connection payload, replaces Static.playerData with it and
    /// saves key data through Storage.
    /// </summary>
    public static void LoadPlayer(Dictionary<string, System.Object> data)
    {
      PlayerData playerData = new PlayerData(data["username"] as string);
      // A repeated Connection (RefreshConnection, e.g. from card select) keeps the player's selections.
      if (Static.playerData != null && Static.playerData.username == playerData.username) {
        playerData.nextCardSelection = Static.playerData.nextCardSelection;
        playerData.CardSelectionsByMatchID = Static.playerData.CardSelectionsByMatchID;
      }

      Static.username = data["username"] as string;
      Static.email = data["email"] as string;

      // Convert accepts any boxed numeric type the parser produced, where a direct cast would not.
      playerData.stars = Convert.ToInt32(data["stars"]);

      var playerCards = data["cards"] as Dictionary<string, System.Object>;
      var usedCards = data["usedCards"] as List<System.Object>;
      // Cards held in a selection stay out of stock.
      var selectedIds = new HashSet<int>(playerData.CardSelectionsByMatchID.Values.Append(playerData.nextCardSelection)
        .SelectMany(s => s.cards).Where(c => c != null).Select(c => c.id));

      // A card joins the stock only if it is neither in usedCards nor in a selection; for example,
      // id 12 listed under a type and held in nextCardSelection is skipped. Each name in
      // CardStringTypes must be a key of cards, or the lookup throws.
      foreach (var cardType in CardStringTypes)
      {
        var cardsOfType = playerCards[cardType] as List<System.Object>;

        foreach (var cardIdObj in cardsOfType)
        {
          // Ids are parsed from their text, whatever boxed type they arrived as.
          int cardId = int.Parse(cardIdObj.ToString());

          if (usedCards.Contains(cardIdObj)) continue;
          if (selectedIds.Contains(cardId)) continue;

          var type = StringToType(cardType);
          var newCard = new CardData(cardId, type, playerData.username);
          playerData.AddCard(newCard);
        }
      }

      Static.playerData = playerData;
      DebugPanel.Watch("player", playerData);
      Storage.SaveUserKeyData();
    }

    public static DateTime ServerTime()
    {
      return DateTime.UtcNow - Static.serverTimeOffset;
    }

    /// <summary>
    /// The offset changes only when server_time_response arrives, so until then ServerTime uses the
    /// value it already had.
    /// </summary>
    public static void SetServerTimeOffset()
    {
      var emitdata = new Dictionary<string, string>()
      {
        { "jwt_token", Static.sessionToken }
      };

      socket.Emit("server_time", emitdata);
    }

    /// <summary>
    /// Only a 200 OK reply updates stars and cards, which are assigned straight from the SimpleJSON
    /// nodes; the callback runs in every case.
    /// </summary>
    public static IEnumerator CardsAndStars(Action callback)
    {
      var req = UnityWebRequest.Get(API.CardsAndStars());
      yield return req.SendWebRequest();

      if (req.isHttpError || req.isNetworkError)
        Debug.LogError("Stars and Cards failed");
      else
      {
        if (req.responseCode == (long)System.Net.HttpStatusCode.OK)
        {
          Debug.Log("Stars and Cards " + req.downloadHandler.text);

          JSONNode content = JSON.Parse(req.downloadHandler.text);
          Static.playerData.stars = content["stars"];
          Static.playerData.cards = content["cards"];
        }
        else
          Debug.Log("Response " + req.responseCode);
      }

      callback();
      yield return null;
    }

    /// <summary>
    /// Lower-cases the email and hashes the password before posting them as JSON. On 201 Created
    /// the whole body becomes the session token and is confirmed over the socket; any other outcome
    /// is only logged.
    /// </summary>
    public static IEnumerator automateLogin(string email, string password)
    {
      var data = new Dictionary<string, string>()
      {
        ["email"] = email.ToLower(),
        ["password"] = Hasher.Hash(password)
      };

      var req = UnityWebRequest.Post(API.SIGNIN, new JSONObject(data));
      yield return req.SendWebRequest();

      if (req.isHttpError || req.isNetworkError)
        Debug.LogError("Web request failed at Sign-in - automateLogin");
      else
      {
        if (req.responseCode == (long)System.Net.HttpStatusCode.Created)
        {
          Static.sessionToken = req.downloadHandler.text;

          ConfirmSessionToken();
        }
        else
          Debug.Log("Response " + req.responseCode);
      }
      yield return null;
    }

    public static void LogOut()
    {
      // The token is copied into the payload before it is cleared locally, so the logoff still
      // carries it.
      var emitdata = new Dictionary<string, string>()
      {
        { "jwt_token", Static.sessionToken }
      };
      Static.sessionToken = "";
      connected = false;

      socket.Emit("logoff", emitdata);
    }

    public static void UpdateCardStock()
    {
    }

    public static int GetPlayerStockCount(TYPE type)
    {
      return Static.playerData.stock[type].Count();
    }

    /// <summary>
    /// Reads Static.currentMatch, which StartMatch sets.
    /// </summary>
    public static void EmitActiveRooms()
    {
      var emitdata = new Dictionary<string, string>()
      {
        { "gameid", Static.currentMatch.id }
      };

      socket.Emit("activerooms", emitdata);
    }

    internal static void LeaveMatch(string gameid)
    {
      socket.Emit("leave_match", MatchEmitData(gameid));
    }

    /// <summary>
    /// Ends the match for both players, as GameplayManager.quitMatch does from inside it.
    /// </summary>
    internal static void EndGame(string gameid)
    {
      socket.Emit("End_Game", MatchEmitData(gameid));
    }

    /// <summary>
    /// Shared payload for match-scoped emits: token, wallet key, username and game id.
    /// </summary>
    static Dictionary<string, string> MatchEmitData(string gameid)
    {
      return new Dictionary<string, string>()
      {
        { "jwt_token", Static.sessionToken },
        { "publickey", Static.walletAddress },
        { "username", Static.username },
        { "gameid", gameid}
      };
    }
  }
}
