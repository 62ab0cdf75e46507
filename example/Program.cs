// The start: does the engine's part (the first scene, the scene builders, the frames), points the
// game at the server stand-in and signs in through the LoginMenu as a player would.
using System;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length < 3)
        {
            Console.WriteLine("usage: Example.exe <server url, e.g. http://127.0.0.1:8080> <email> <password>");
            return 2;
        }
        Static.serverUrl = args[0].TrimEnd('/');
        Static.ethNetworkURL = Static.serverUrl + "/rpc";
        Application.persistentDataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "roshambo-example");

        Scenes.Register();
        Scenes.Boot();
        if (!Host.RunUntil(() => Host.ActiveScene == "MainMenu"))
            return Fail("the main menu did not load");
        Host.Frame();

        // What a player does: open the login form, type, press the button.
        Scenes.mainMenu.ShowMenu(Scenes.loginSub);
        Host.Frame();
        Scenes.Input(Scenes.login, "Email").text = args[1];
        Scenes.Input(Scenes.login, "Password").text = args[2];
        Scenes.login.LoginPressed();

        if (!Host.RunUntil(() => Host.ActiveScene == "GameMenu" && Static.playerData != null, 30))
            return Fail("sign-in did not reach the game menu");
        var player = Static.playerData;
        Console.WriteLine("scene: " + Host.ActiveScene);
        Console.WriteLine("player: " + player.username + " <" + Static.email + ">");
        Console.WriteLine("stars: " + player.stars);
        Console.WriteLine("cards: ROCK " + player.stock[RSBE.TYPE.ROCK].Count + ", PAPER " + player.stock[RSBE.TYPE.PAPER].Count +
            ", SCISSORS " + player.stock[RSBE.TYPE.SCISSORS].Count);
        Environment.Exit(0);
        return 0;
    }

    static int Fail(string why)
    {
        Console.WriteLine("failed: " + why);
        Environment.Exit(1);
        return 1;
    }
}
