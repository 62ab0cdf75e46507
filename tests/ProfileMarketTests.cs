using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Blockchain.Contracts.MarketPlace;
using Blockchain.Contracts.MarketPlace.ContractDefinition;
using Nethereum.Web3.Accounts;
using Roshambo.Blockchain;
using Roshambo.Networking;
using Roshambo.Scripts.Gameplay;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Scenes;

public class ProfileMarketTests : GameTest
{
    public ProfileMarketTests(ServerFixture server) : base(server) { }

    /// <summary>
    /// An address on port 1 of the local host; tests put it in place of a real URL and then assert
    /// on the failure logs that follow.
    /// </summary>
    const string Closed = "http://127.0.0.1:1/rpc";
    /// <summary>
    /// These statics are set only when a registered scene builder runs, so they hold nothing until
    /// OpenProfile or OpenMarket has returned.
    /// </summary>
    static Profile profile;
    static MarketplaceController market;
    static BuyP2PController buy;
    static MintController mintC;
    static Counter counter;
    static GameObject content;
    /// <summary>
    /// Adds a TextMeshProUGUI child with the given name under go, for wiring into a component.
    /// </summary>
    static TextMeshProUGUI T(string name, GameObject go) => Add<TextMeshProUGUI>(name, go.transform);
    /// <summary>
    /// Reads the text of the direct child called name under c.
    /// </summary>
    static string Text(Component c, string name) => Find<TextMeshProUGUI>(c, name).text;
    /// <summary>
    /// Returns the i-th UI Text under the counter in hierarchy order; Rock, Paper and Scissor are
    /// added in that order, so 0, 1 and 2 map to them.
    /// </summary>
    static string Count(int i) => counter.GetComponentsInChildren<Text>()[i].text;

    /// <summary>
    /// Signs in frank, registers a builder for the Profile scene, then opens it from the game menu
    /// and waits until it is the active scene.
    /// </summary>
    static void OpenProfile()
    {
        SignIn("frank");
        // The builder must be registered before gameMenu.OpenProfile, because the scene is built
        // when it loads.
        Host.RegisterScene("Profile", () =>
        {
            var go = Obj("Profile");
            // Wire is given alternating field names and values, and its result is kept in profile.
            profile = Wire(go.AddComponent<Profile>(), "username", T("Username", go), "email", T("Email", go), "stars", T("Stars", go),
                "pubAddress", Add<TMP_InputField>("PubAddress", go.transform), "clipboardPrefab", ClipboardPrefab(), "balance", T("Balance", go));
        });
        gameMenu.OpenProfile();
        Assert.True(Host.RunUntil(() => Host.ActiveScene == "Profile"));
    }

    /// <summary>
    /// Builds the marketplace hierarchy: a Market menu holding Home, Buying, Selling and Mint
    /// panels, a Listing prefab for rows, and a Detail panel with a Card. It then opens the scene
    /// and clears the mint supply state.
    /// </summary>
    static void OpenMarket()
    {
        SignIn("frank");
        Host.RegisterScene("MarketPlace", () =>
        {
            var root = Obj("MarketPlace");
            var menu = Obj("Market", root.transform);
            var home = Obj("Home", menu.transform);
            var buying = Obj("Buying", menu.transform);
            var selling = Obj("Selling", menu.transform);
            var mint = Obj("Mint", menu.transform);
            // BuyP2PController gets this as prefabListing, so the rows it makes for each listing
            // carry this MarketListing with its Seller, Type and Bid texts.
            var row = Host.Prefab("Listing");
            Wire(row.AddComponent<MarketListing>(), "sellerText", T("Seller", row), "typeText", T("Type", row), "bidText", T("Bid", row));
            content = Obj("Content", buying.transform);
            var detail = Obj("Detail", buying.transform);
            var card = Obj("Card", detail.transform);
            var back = Obj("cardBack", card.transform);
            var face = Obj("CardFace", card.transform);
            foreach (var g in new[] { card, back, face }) g.AddComponent<SpriteRenderer>();
            // The face's Animator is what the buying test later checks for a PAPER trigger.
            Wire(face.AddComponent<CardFace>(), "anim", face.AddComponent<Animator>());
            buy = Wire(buying.AddComponent<BuyP2PController>(), "prefabListing", row, "listingsScrollContent", content, "detailUI", detail,
                "details", T("Details", buying), "detailCard", Wire(card.AddComponent<Card>(), "cardBack", back, "cardFace", face.GetComponent<CardFace>()),
                "balance", T("Balance", buying));
            mintC = Wire(mint.AddComponent<MintController>(), "balance", T("Balance", mint));
            counter = Wire(mint.AddComponent<Counter>(), "rockCount", Add<Text>("Rock", mint.transform), "paperCount", Add<Text>("Paper", mint.transform),
                "scissorCount", Add<Text>("Scissor", mint.transform));
            Wire(menu.AddComponent<Menu>(), "BackButton", Add<Button>("Back", menu.transform));
            market = Wire(Add<MarketplaceController>("Controller", root.transform), "marketMain", menu.GetComponent<Menu>(),
                "home", home, "buying", buying, "selling", selling, "mint", mint);
        });
        gameMenu.OpenMarketPlace();
        Assert.True(Host.RunUntil(() => Host.ActiveScene == "MarketPlace"));
        Host.Frame();
        // CardFunctions keeps EachSupply and minted in statics, so these are zeroed after the
        // scene is up; supply values asserted later then come only from this test's own queries.
        CardFunctions.EachSupply = 0;
        foreach (var k in CardFunctions.minted.Keys.ToList()) CardFunctions.minted[k] = 0;
    }

    /// <summary>
    /// Runs ServerManager.CardsAndStars and waits for its callback. Besides returning the stars,
    /// this refreshes Static.playerData, which the mint test relies on before it reads cards.
    /// </summary>
    static int Stars()
    {
        bool done = false;
        Static.routines.StartCoroutine(ServerManager.CardsAndStars(() => done = true));
        Assert.True(Host.RunUntil(() => done));
        return Static.playerData.stars;
    }

    /// <summary>
    /// Counts the "Connection: " log lines, which the mint test uses to see a new connection
    /// appear.
    /// </summary>
    int Connections() { lock (Logs) return Logs.Count(l => l.StartsWith("Connection: ")); }

    static decimal Balance()
    {
        // -1 marks the balance as not yet received; the wait ends once the callback stores any
        // value of zero or more.
        decimal b = -1;
        Static.routines.StartCoroutine(WalletManager.getAccountBalance(Static.walletAddress, v => b = v));
        Assert.True(Host.RunUntil(() => b >= 0));
        return b;
    }

    /// <summary>
    /// GameObject.Find returns only active objects, so this checks that the named panel is both
    /// present and shown.
    /// </summary>
    static bool Active(string name) => GameObject.Find(name) != null;

    [Fact]
    public void ProfileShowsAccountAndItsButtonsWork()
    {
        OpenProfile();
        // The balance text shows "Please wait..." until the query answers, so both fields are
        // waited on before the values are compared.
        Assert.True(Host.RunUntil(() => Text(profile, "Stars") != "" && Text(profile, "Balance") != "Please wait..."));
        Assert.Equal("frank", Text(profile, "Username"));
        Assert.Equal("frank@example.com", Text(profile, "Email"));
        Assert.Equal(Static.walletAddress, Input(profile, "PubAddress").text);
        Assert.Equal(Balance().ToString(), Text(profile, "Balance"));
        Assert.Equal(Stars().ToString(), Text(profile, "Stars"));

        // Copying the key spawns a Clipboard note. At 0.75 s its alpha is expected to be mid-fade,
        // between 0.4 and 0.6, and by about 1.55 s the note is expected to be gone.
        profile.ClickOnPublicKey();
        Assert.Equal(Static.walletAddress, GUIUtility.systemCopyBuffer);
        var note = GameObject.Find("Clipboard(Clone)");
        Host.RunSeconds(0.75f);
        Assert.InRange(note.GetComponent<SpriteRenderer>().color.a, 0.4f, 0.6f);
        Host.RunSeconds(0.8f);
        Assert.Null(GameObject.Find("Clipboard(Clone)"));

        profile.MenuButton();
        Assert.True(modal.transform.Find("Menu").gameObject.activeSelf);
        profile.ViewKeys();
        Assert.Equal("Crypto Wallet", Find<TextMeshProUGUI>(modal.transform.Find("Prompt"), "Header").text);
        Assert.True(modal.transform.Find("KeyOutput").gameObject.activeSelf);
        profile.BackButton();
        Assert.True(Host.RunUntil(() => Host.ActiveScene == "GameMenu"));
    }

    [Fact]
    public void TestTransferSendsOneStarAndTheReceiptIsMined()
    {
        OpenProfile();
        int before = Stars();
        profile.TestTransfer();
        // TestTransfer sends one star; after "TX Success" is logged, a fresh fetch is expected to
        // show exactly one star fewer.
        Assert.True(Host.RunUntil(() => Logged("TX Success")));
        Assert.Equal(before - 1, Stars());
    }

    [Fact]
    public void StarTransferFailsAfterThreeSendsOrWithoutALoggedReceipt()
    {
        OpenProfile();
        int before = Stars();
        // With the node unreachable, StarTransaction is expected to stop after its third attempt:
        // it logs "Attempt 3" and a retry, but never a fourth attempt or a submitted transaction.
        Host.Set(TransferStars.Instance, "_url", Closed);
        var result = new TransferResult();
        Static.routines.StartCoroutine(TransferStars.Instance.StarTransaction(result, 1));
        Assert.True(Host.RunUntil(() => result.value == TRANSFER_RESULT.FAILURE));
        Assert.True(Logged("Attempt 3") && Logged("Retrying Star Transfer"));
        Assert.False(Logged("Attempt 4") || Logged("Star tx submitted"));

        // More stars than frank has: mined with no log, polled until the tries run out.
        Host.Set(TransferStars.Instance, "_url", Static.ethNetworkURL);
        result = new TransferResult();
        // 1000 stars is more than frank holds. The transaction first reports PENDING, then the
        // receipt check runs out of tries within the longer limit of 60, and the star count stays
        // the same.
        Static.routines.StartCoroutine(TransferStars.Instance.StarTransaction(result, 1000));
        Assert.True(Host.RunUntil(() => result.value == TRANSFER_RESULT.PENDING));
        Assert.True(Host.RunUntil(() => result.value == TRANSFER_RESULT.FAILURE, 60));
        Assert.True(Logged("TX Check timed out"));
        Assert.Equal(before, Stars());
    }

    [Fact]
    public void TestSigningSignsATransferWithoutTheNode()
    {
        OpenProfile();
        var url = Static.ethNetworkURL;
        // The node URL points nowhere while signing runs, to show the signature and predicted hash
        // are made locally; the finally block restores the URL for the steps that follow.
        Static.ethNetworkURL = Closed;
        try
        {
            profile.TestSigning();
            Assert.True(Host.RunUntil(() => Logged("Predicted transaction hash: ")));
        }
        finally { Static.ethNetworkURL = url; }
        // The last space-separated token of the "Signed transaction" log is the raw signed
        // transaction.
        var signed = Logs.First(l => l.StartsWith("Signed transaction")).Split(' ').Last();
        // The sender is recovered from the signature and compared in lower case, since addresses
        // can carry mixed-case checksums.
        Assert.Equal(Static.walletAddress.ToLower(), Nethereum.Signer.TransactionVerificationAndRecovery.GetSenderAddress(signed).ToLower());
        // The star contract address, without its 0x prefix, must appear in the raw hex as the
        // transaction's target.
        Assert.Contains(ContractService.starContractAddress.Substring(2).ToLower(), signed);
    }

    [Fact]
    public void MarketScreensSwitchAndBackLeavesToTheGameMenu()
    {
        OpenMarket();
        // Only Home is shown at first. Each panel's Back returns to Home, and Back from Home
        // leaves the marketplace for the game menu.
        Assert.True(Active("Home") && !Active("Buying") && !Active("Selling") && !Active("Mint"));
        market.BuyPressed();
        Assert.True(Active("Buying") && !Active("Home"));
        market.BackButtonPressed();
        Assert.True(Active("Home") && !Active("Buying"));
        market.SellPressed();
        Assert.True(Active("Selling") && !Active("Home"));
        market.BackButtonPressed();
        market.BuyNewPressed();
        Assert.True(Active("Mint") && !Active("Home"));
        market.BackButtonPressed();
        Assert.True(Active("Home") && !Active("Mint"));
        market.BackButtonPressed();
        Assert.True(Host.RunUntil(() => Host.ActiveScene == "GameMenu"));
    }

    [Fact]
    public void BuyingListsTheServersListingsAndShowsDetails()
    {
        OpenMarket();
        market.BuyPressed();
        Func<MarketListing[]> rows = () => content.GetComponentsInChildren<MarketListing>();
        Assert.True(Host.RunUntil(() => rows().Length == 2 && Text(buy, "Balance").StartsWith("WALLET: ")));
        Assert.Equal("WALLET: " + Balance(), Text(buy, "Balance"));
        Assert.Equal("Select a listing to see its details", Text(buy, "Details"));
        Assert.False(Active("Detail"));
        var bob = rows()[1];
        // Rows keep the server's order: bob's PAPER listing with bid 6 is second, and the first
        // row has bid 5.
        Assert.Equal(new[] { "bob", "PAPER", "6" }, new[] { Text(bob, "Seller"), Text(bob, "Type"), Text(bob, "Bid") });
        Assert.Equal("5", Text(rows()[0], "Bid"));

        bob.OnViewPressed();
        // Viewing a row fills the details with type, id 65, current bid and a bid count of 2. It
        // also shows Detail, loads card 65 and triggers PAPER on the face animator.
        Assert.Equal("TYPE: PAPER\nID: 65\nCURRENT BID: 6\nBIDS: 2\n", Text(buy, "Details"));
        Assert.True(Active("Detail"));
        var card = GameObject.Find("Card").GetComponent<Card>();
        Assert.Equal(65, card.data.id);
        Assert.Contains("PAPER", GameObject.Find("CardFace").GetComponent<Animator>().triggers);

        // MARKET_ALL_ITEMS is a public static field, so it can be pointed at a failing address;
        // the finally block restores it.
        var field = typeof(API).GetField(nameof(API.MARKET_ALL_ITEMS));
        var url = field.GetValue(null);
        field.SetValue(null, "http://127.0.0.1:1/");
        try
        {
            buy.GetListings();
            Assert.True(Host.RunUntil(() => Logged("Web request failed at Market Get All Items")));
        }
        finally { field.SetValue(null, url); }
        Host.Frame();
        // After a failed refresh, the same row object is still at index 1, so a failed request
        // leaves the listings in place.
        Assert.Same(bob, rows()[1]);
    }

    [Fact]
    public void MintBuysACardForThePriceAndRefusesASecondPressWithin10s()
    {
        OpenMarket();
        // Baseline connection count, so the wait below can see the mint screen's reconnect.
        int refreshed = Connections();
        market.BuyNewPressed();
        var b0 = Balance();
        // The mint refreshes the connection on start, and the reply's new PlayerData holds no card count.
        Assert.True(Host.RunUntil(() => CardFunctions.minted[RSBE.TYPE.PAPER] > 0 && Text(mintC, "Balance") == "Eth: " + b0 && Connections() > refreshed));
        // Stars is called here only to refresh Static.playerData, whose card count the reconnect
        // cleared.
        Stars();
        int cards = Static.playerData.cards;
        int minted = CardFunctions.minted[RSBE.TYPE.PAPER];
        // A purchase that the node never gets starts no cooldown.
        var url = Static.ethNetworkURL;
        Static.ethNetworkURL = Closed;
        try
        {
            // Token type 2 is PAPER, as RulesTests shows for TypeToInt. With no node, the transfer
            // is signed and its hash logged, but nothing is purchased.
            mintC.OnTokenPressed(2);
            Assert.True(Host.RunUntil(() => Logged("Transfer txn hash:")));
        }
        finally { Static.ethNetworkURL = url; }
        Assert.False(Logged("purchased from mint"));
        // The failed press started no cooldown, so this immediate second press is expected to go
        // through.
        mintC.OnTokenPressed(2);
        Assert.True(Host.RunUntil(() => Logged("2 purchased from mint")));
        // The expected balance is b0 less the card price, converted from wei to ether.
        var b1 = b0 - Nethereum.Web3.Web3.Convert.FromWei(MarketFunctions.cardPrice);
        Assert.True(Host.RunUntil(() => Text(mintC, "Balance") == "Eth: " + b1));
        Assert.Equal(b1, Balance());
        Stars();
        Assert.Equal(cards + 1, Static.playerData.cards);
        Assert.True(Host.RunUntil(() => CardFunctions.minted[RSBE.TYPE.PAPER] == minted + 1));

        // A third press inside the 10 s cooldown only logs the wait message; 50 frames give it
        // time, and the balance stays at b1.
        mintC.OnTokenPressed(2);
        Host.RunFrames(50);
        Assert.True(Logged("Please wait 10 seconds till next minting"));
        Assert.Equal(b1, Balance());
    }

    [Fact]
    public void CounterShowsRemainingSupplyPerType()
    {
        OpenMarket();
        market.BuyNewPressed();
        // Scissors is expected at 1200 minted out of 25000: 23800 left shows as 23k, and rock's
        // 24994 left shows as 24k, so the thousands form drops the remainder.
        Assert.True(Host.RunUntil(() => CardFunctions.minted[RSBE.TYPE.SCISSORS] == 1200 && Count(0) == "24k"));
        Assert.Equal(25000, CardFunctions.EachSupply);
        Assert.Equal(6, CardFunctions.minted[RSBE.TYPE.ROCK]);
        Assert.Equal(new[] { "24k", "24k", "23k" }, new[] { Count(0), Count(1), Count(2) });

        // Each supply is 1000. Rock has 1000 left, shown in full; paper has 999; scissors has 1000
        // - (-999) = 1999, shown as 1k. The thousands form therefore starts only above 1000.
        CardFunctions.EachSupply = 1000;
        CardFunctions.minted[RSBE.TYPE.ROCK] = 0;
        CardFunctions.minted[RSBE.TYPE.PAPER] = 1;
        CardFunctions.minted[RSBE.TYPE.SCISSORS] = -999;
        counter.UpdateCounter();
        Assert.Equal(new[] { "1000", "999", "1k" }, new[] { Count(0), Count(1), Count(2) });

        // Failed queries still end every update.
        var url = typeof(CardFunctions).GetField("_url", BindingFlags.NonPublic | BindingFlags.Static);
        var running = typeof(CardFunctions).GetField("routinesRunning", BindingFlags.NonPublic | BindingFlags.Static);
        url.SetValue(null, Closed);
        try
        {
            // UpdateSupply raises the counter as it starts queries. Even when every query fails,
            // the counter is expected to fall back to 0.
            CardFunctions.UpdateSupply();
            Assert.True((int)running.GetValue(null) > 0);
            Assert.True(Host.RunUntil(() => (int)running.GetValue(null) == 0));
        }
        finally { url.SetValue(null, Static.ethNetworkURL); }
        // Zeroed again so the next test starts from the same supply state that OpenMarket sets.
        CardFunctions.EachSupply = 0;
    }

    [Fact]
    public void MarketPlaceServiceQueriesAndSendsThroughItsHandler()
    {
        // Calls the market contract through Nethereum directly with frank's seeded key, bypassing
        // the game's controllers.
        var web3 = new Nethereum.Web3.Web3(new Account((string)User("frank")["privateKey"]), Static.ethNetworkURL);
        var service = new MarketPlaceService(web3, ContractService.marketContractAddress);
        Assert.Equal(2, (int)Task.Run(() => service.Available_token_countQueryAsync()).Result);
        // Buys token type 2 from the admin for 500 wei; the receipt is expected to succeed with
        // exactly one log.
        var hash = Task.Run(() => service.BuyCardFromAdminRequestAsync(new BuyCardFromAdminFunction { Token_type = 2, AmountToSend = 500 })).Result;
        var receipt = Task.Run(() => web3.Eth.Transactions.GetTransactionReceipt.SendRequestAsync(hash)).Result;
        Assert.Equal(1, (int)receipt.Status.Value);
        Assert.Single(receipt.Logs);
        // The gas estimate is what the transaction then uses.
        Assert.Equal(receipt.GasUsed.Value, Task.Run(() => web3.Eth.Transactions.GetTransactionByHash.SendRequestAsync(hash)).Result.Gas.Value);
        // A write that the chain does not carry out fails.
        var failed = Task.Run(() => service.Sell_CardRequestAndWaitForReceiptAsync(25, 10, 1)).Result;
        // Status 0 with no logs marks the sale as reverted on chain.
        Assert.Equal(0, (int)failed.Status.Value);
        Assert.Empty(failed.Logs);
    }

    [Fact]
    public void WalletCreatesAnAccountWithAKeystoreAndDerivesAddresses()
    {
        // Creates a wallet locked with the password "secret"; the same password must decrypt
        // Static.encryptedJSON.
        WalletManager.CreateAccount("secret");
        Assert.Matches("^0x[0-9a-fA-F]{40}$", Static.walletAddress);
        var key = new Nethereum.KeyStore.KeyStoreService().DecryptKeyStoreFromJson("secret", Static.encryptedJSON);
        // The decrypted key bytes, as lowercase hex without dashes, must equal the stored private
        // key without its 0x prefix.
        Assert.Equal(Static.privateKey.Replace("0x", ""), BitConverter.ToString(key).Replace("-", "").ToLower());
        Assert.Equal(Static.walletAddress, WalletManager.PublicAddressFromPrivateKey(Static.privateKey));
        Assert.Equal((string)User("frank")["wallet"], WalletManager.PublicAddressFromPrivateKey((string)User("frank")["privateKey"]));
        // A key that is not valid hex must throw and log the import error.
        Assert.ThrowsAny<Exception>(() => WalletManager.PublicAddressFromPrivateKey("0xzz"));
        Assert.True(Logged("Error importing account from PrivateKey"));
    }
}
