/*
 * Registers itself as Static.socketClient in Start. When SetUpSocket is called, it opens a
 * Socket.IO manager at the server's /socket.io/ path with the session token as a query parameter.
 * It then gets the /game namespace socket, shares it through ServerManager.socket and logs socket
 * errors.
 */
using UnityEngine;
using BestHTTP.SocketIO;
using System;
using Roshambo.Networking;

public class SocketIOClient : MonoBehaviour {
    SocketManager manager;
    public Socket socket { get; private set; } 

    public void SetUpSocket () {
        manager = new SocketManager(new Uri(Static.serverUrl + "/socket.io/"));

        // Static.sessionToken is read here, so it must be set before SetUpSocket runs.
        manager.Options.AdditionalQueryParams = new PlatformSupport.Collections.ObjectModel.ObservableDictionary<string, string>();
		manager.Options.AdditionalQueryParams.Add("token", Static.sessionToken);

        string nameSpace = "/game";

        socket = manager.GetSocket(nameSpace);
        ServerManager.socket = socket;

        socket.On(SocketIOEventTypes.Error, (s, p, a) => {
            Debug.LogError("Socket Error");
        });
        
    }

    void Start () {
        Static.socketClient = this;
    }
}
