// Test support: the other player, played by the test through its own socket.io connection to the
// server stand-in (the client keeps its own connection in statics).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using BestHTTP.SocketIO;
using PlatformSupport.Collections.ObjectModel;
using UnityEngine;

/// <summary>
/// Plays a second player from tests: the constructor signs in over HTTP with the user's hashed
/// password, opens a socket.io connection to "/game" carrying the returned token, and records the
/// listed events in Received in arrival order. Got and Last read that record, and Emit stamps each
/// message with this player's token and name.
/// </summary>
public class Opponent
{
    public readonly string name;
    public readonly string token;
    public readonly Socket socket;
    public readonly List<KeyValuePair<string, object>> Received = new List<KeyValuePair<string, object>>();

    public Opponent(string name)
    {
        this.name = name;
        var user = GameTest.User(name);
        using (var http = new HttpClient())
        {
            var form = new FormUrlEncodedContent(new Dictionary<string, string>
            {
                { "email", (string)user["email"] }, { "password", Hasher.Hash((string)user["plainPassword"]) },
            });
            // Blocks on the sign-in request, and the whole response body becomes the token.
            token = http.PostAsync(Static.serverUrl + "/app/signin", form).Result.Content.ReadAsStringAsync().Result;
        }
        var manager = new SocketManager(new Uri(Static.serverUrl + "/socket.io/"));
        manager.Options.AdditionalQueryParams = new ObservableDictionary<string, string> { { "token", token } };
        socket = manager.GetSocket("/game");
        foreach (var ev in new[] { "Connection", "new_match_response", "start_match_response", "move_response", "round_results", "match_details", "roundetails_response" })
            socket.On(ev, (s, p, args) => Received.Add(new KeyValuePair<string, object>(ev, args.Length > 0 ? args[0] : null)));
        socket.Emit("handler", token);
        // The constructor blocks until the server's "Connection" event is recorded.
        Host.RunUntil(() => Got("Connection"));
    }

    public bool Got(string ev) => Received.Any(r => r.Key == ev);

    /// <summary>
    /// Throws if the event was never received, and returns null if its payload is not a dictionary.
    /// </summary>
    public Dictionary<string, object> Last(string ev) => Received.Last(r => r.Key == ev).Value as Dictionary<string, object>;

    public void Emit(string ev, Dictionary<string, object> data)
    {
        // Writes into the caller's dictionary.
        data["jwt_token"] = token;
        data["username"] = name;
        socket.Emit(ev, data);
    }

    public void Close() => socket.Manager.Close();
}
