/*
 * Checks that starting the game restores a user saved beforehand, loads translations and the main
 * menu, and wires the background, modal and socket client.
 */
using UnityEngine;
using Xunit;

public class BootTests : GameTest
{
    public BootTests(ServerFixture server) : base(server) { }

    [Fact]
    public void MainStartLoadsTheSavedUserTranslationsAndTheMainMenu()
    {
        Static.username = "saved";
        Static.email = "saved@example.com";
        Static.walletAddress = "0xabc";
        Static.privateKey = "0x123";
        Storage.Init();
        Storage.SaveUserKeyData();
        // Clearing the fields after saving means the values asserted after Boot can only come from
        // storage.
        Static.username = Static.email = Static.walletAddress = Static.privateKey = "";

        Boot();

        Assert.Equal("MainMenu", Host.ActiveScene);
        Assert.Equal("saved", Static.username);
        Assert.Equal("saved@example.com", Static.email);
        Assert.True(Storage.UserDataExists());
        Assert.Equal("Login failed", Lang.Say("login_failed"));
        Assert.Contains("BGDolly", Static.mainBg.GetComponent<Animator>().triggers);
        Assert.Same(Scenes.modal, Static.modal);
        Assert.NotNull(Static.socketClient);
    }
}
