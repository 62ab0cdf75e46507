/*
 * Unity MonoBehaviours for a rock-paper-scissors card game: a boot script that sets up shared
 * state and loads the main menu, market screens for peer-to-peer listings, minting and wallet
 * balance, screens for active matches and card selection, and small visual helpers for card faces,
 * star arcs, fading messages and drifting fog. Most screens poll data through endless coroutines:
 * supply totals every refreshRate seconds, match history every five seconds, player stock every
 * half second. Shared state lives in Static (wallet address, private key, match history, player
 * data, and a routines MonoBehaviour that runs coroutines) and in static fields such as
 * CardSelectController.currentIndex and MintController.lastMint. Dragging spans several classes:
 * DragHandeler starts a drag on CardSelector, each DropZone records mouse hover, and
 * CardSelectController's mouse-up finds the hovered zone and assigns the dragged card type to it.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

using TMPro;

using Nethereum.Web3;
using Nethereum.Web3.Accounts;
using Nethereum.Contracts;
using Nethereum.Hex;
using Nethereum.Signer;

using SimpleJSON;
using Roshambo;
using Roshambo.Blockchain;
using Roshambo.Networking;
using Roshambo.Scripts;
using Roshambo.Scripts.Gameplay;


/// <summary>
/// Shows a card type by firing the animator trigger that has the type's name; NONE fires no
/// trigger, so the face stays as it was.
/// </summary>
public class CardFace : MonoBehaviour
{
    [SerializeField]
    private Animator anim;

    void Start()
    {
        // Replaces any Animator assigned in the inspector with the one on this object; a setFace
        // call made before Start runs uses the inspector value.
        anim = GetComponent<Animator>();
    }

    public void setFace(RSBE.TYPE type) { 
        string name = RSBE.TypeToName(type);
        if (type != RSBE.TYPE.NONE) { 
            anim.SetTrigger(name);
        }
     }
}
/// <summary>
/// Shows the total supply of each of the three card types and refreshes it every refreshRate
/// seconds while the object is active.
/// </summary>
public class Counter : MonoBehaviour
{
    [SerializeField]
    private Text rockCount;
    [SerializeField]
    private Text paperCount;
    [SerializeField]
    private Text scissorCount;
    /// <summary>
    /// Static, so a change affects every Counter; it is read on each pass of the loop, so a new
    /// value applies after the current wait ends.
    /// </summary>
    public static float refreshRate = 5.0f;
    void Start()
    {
        StartCoroutine(refreshTotals());
    }

    void Update()
    {

    }

    public void UpdateCounter() {
        RSBE.TYPE[] types = { RSBE.TYPE.ROCK, RSBE.TYPE.PAPER, RSBE.TYPE.SCISSORS };
        foreach (RSBE.TYPE t in types) { 
            setCountForType(t);
        }

    }

    /// <summary>
    /// Any other type, NONE included, only logs and leaves every text box unchanged.
    /// </summary>
    public void setCountForType(RSBE.TYPE cardType) {
        Text box;
        switch (cardType) { 
            case RSBE.TYPE.ROCK:
                box = rockCount;
                break;
            case RSBE.TYPE.PAPER:
                box = paperCount;
                break;
            case RSBE.TYPE.SCISSORS:
                box = scissorCount;
                break;
            default:
                Debug.Log("Invalid Type Used");
                return;
        }
        // refreshTotals displays before it calls CardFunctions.UpdateSupply, so each pass shows
        // the values as they stood before that pass's update call.
        int count = CardFunctions.getTotalSupply(cardType);
        setCount(box, count);
    }

    private void setCount(Text textbox, int count) { 
        // Counts above 1000 are truncated to whole thousands: 1999 gives 1.999, which is cast to 1
        // and shown as "1k"; exactly 1000 is not above the limit and shows as "1000".
        if(count > 1000) { 
            textbox.text = ((int)(count / 1000f)).ToString() + "k";
        } else {
            textbox.text = count.ToString();
        }
    }

    /// <summary>
    /// Runs until the object is disabled or destroyed; the first display happens at once in Start,
    /// with no initial wait.
    /// </summary>
    IEnumerator refreshTotals() {
        while (true) { 
            UpdateCounter();
            CardFunctions.UpdateSupply();
            yield return new WaitForSeconds(refreshRate);
        }
    }
}
/// <summary>
/// Base for drop targets; CardIsPlaced is virtual and empty, so a derived class supplies the
/// reaction when a DragAndDrop card lands.
/// </summary>
public class DropPlace : MonoBehaviour
{
    public virtual void CardIsPlaced(DragAndDrop card) { 
    }
}
/// <summary>
/// Shows a text message with a fade-in, holds it for messageTime seconds, then fades it out.
/// </summary>
public class GameMessage : MonoBehaviour
{
    private Animator anim;
    private TextMeshProUGUI textbox;
    private Queue<string> messageQueue = new Queue<string>();

    private bool isShowingMessage;

    public int messageTime = 2;
    void Start()
    {
        anim = GetComponent<Animator>();
        textbox = GetComponent<TextMeshProUGUI>();
        anim.SetTrigger("Reset");
    }

    public void ShowMessage(string msg) {
        displayMessage(msg);
    }

    private void displayMessage(string msg) {
        textbox.text = msg;
        anim.SetTrigger("FadeIn");
        // Stopping every coroutine cancels the hold or fade-out wait of an earlier message, so a
        // new message always gets its full display time.
        StopAllCoroutines();
        StartCoroutine(showAndFadeRoutine());
    }

    IEnumerator showAndFadeRoutine() {
        isShowingMessage = true;
        // Time is counted in one-second waits that subtract the measured elapsed time; with
        // messageTime 2, two waits bring timeLeft to about 0 and end the loop.
        float timeLeft = messageTime;
        while (timeLeft > 0)
        {
            var lastTime = Time.time;
            yield return new WaitForSeconds(1);
            timeLeft -= (Time.time - lastTime);
        }
        anim.SetTrigger("FadeOut");
        // Polls each frame until UTools.AnimatorIsPlaying reports false, and only then clears the
        // flag.
        while (UTools.AnimatorIsPlaying(anim)) { 
            yield return null;
        }
        isShowingMessage = false;
        yield return null;
    }
}
/// <summary>
/// Lays out up to six star instances along a curved column and shows any surplus as a "+n" label;
/// the opponent's arc is mirrored horizontally.
/// </summary>
public class StarArc : MonoBehaviour
{
    [SerializeField]
    private GameObject starPrefab;
    [SerializeField]
    private RSBE.SIDE side;
    [SerializeField]
    private TextMeshProUGUI extraCounter;
    private int starCount = 0;
    private const int MAX_STAR_SPOTS = 6;
    private List<GameObject> stars = new List<GameObject>();

    // Start is called before the first frame update
    void Start()
    {
        // The player's side uses unit scale; the opponent's negative X scale below mirrors the arc
        // and its child stars.
        if(side == RSBE.SIDE.PLAYER)
        {
            transform.localScale = new Vector3(1f, 1f, 1f);
        }

        if(side == RSBE.SIDE.OPPONENT)
        {
            transform.localScale = new Vector3(-1f, 1f, 1f);
        }

        extraCounter.text = "";
    }

    /// <summary>
    /// Counts up from 1 to num one second apart, rebuilding the arc at each step.
    /// </summary>
    IEnumerator addStars(int num) { 
        for (int i = 0; i < num; i++) { 
            SetStarCount(i+1);
            yield return new WaitForSeconds(1);
        }
    }
    public void SetStarCount(int num) {
        // The arc is rebuilt from scratch on every call instead of being adjusted.
        foreach(GameObject star in stars) { 
            Destroy(star);
        }
        // A negative num, such as a decrease from 0, places no stars because the loop does not
        // run, and the negative value is still stored in starCount.
        int numStars = Mathf.Min(num, MAX_STAR_SPOTS);

        for (int i = 0; i < numStars; i++) {
            GameObject newStar = Instantiate(starPrefab, transform);
            Vector3 newPos = new Vector3();
            // rad centres the stars around y = 0: with 4 stars, (4-1)/2 = 1.5, giving offsets
            // -1.5, -0.5, 0.5 and 1.5.
            float rad = (i - (numStars - 1) / 2f);
            newPos.y = rad;
            // The parabola bends the column into an arc: outer stars at ±1.5 get -0.08*2.25 =
            // -0.18, so x = 0.02, while inner stars at ±0.5 get x = 0.18.
            float curve = -0.08f * Mathf.Pow(rad, 2f);
            newPos.x = curve + 0.2f;
            newStar.transform.localPosition = newPos;
            stars.Add(newStar);
        }

        //display the remainder if needed
        if (num > MAX_STAR_SPOTS)
        {
            // With num 9, six stars are drawn and the label reads "+3".
            int extra = (num - MAX_STAR_SPOTS);
            extraCounter.text = string.Format("+{0}", extra);
        }
        else
        {
            extraCounter.text = "";
        }

        // Stores the requested count, not the clamped one, so increase and decrease keep stepping
        // correctly above six.
        starCount = num;

    }

    public void increase()
    {
        SetStarCount(starCount + 1);
    }

    public void decrease()
    {
        SetStarCount(starCount - 1);
    }
}
public partial class Lang
{
    /// <summary>
    /// Checked by Say on every call; while it stays false, each Say call runs Initialize first.
    /// </summary>
    public static bool initialized = false;
    static string language;
    /// <summary>
    /// Keyed first by the text key, then by the language code such as "en".
    /// </summary>
    static Dictionary<string, Dictionary<string, string>> Translations;
    public enum LANGUAGE { ENGLISH, SPANISH, FRENCH };
    public static string Say(string key)
    {
        if (!initialized)
        {
            Initialize();
        }
        // A missing key, a key with no entry for the current language, or a null language code all
        // throw; the catch turns each into a warning and returns the key, so untranslated keys
        // appear as raw text.
        try
        {
            return Translations[key][language];
        }
        catch
        {
            Debug.LogWarning("Invalid language key: " + key + " - Make sure there is an entry for this key in the currently selected locale in Language/localization.json");
            return key;
        }
    }

    /// <summary>
    /// Maps the enum to the code used as the inner dictionary key; translations are not reloaded,
    /// and the next Say call simply reads the new code.
    /// </summary>
    public static void SetLanguage(LANGUAGE lang)
    {
        switch (lang)
        {
            // ENGLISH
            case (LANGUAGE.ENGLISH):
                language = "en";
                return;
            case (LANGUAGE.FRENCH):
                language = "fr";
                return;
            case (LANGUAGE.SPANISH):
                language = "es";
                return;
        }
    }
}
/// <summary>
/// Startup object: keeps the persistant object across scene loads, initializes localization, the
/// server and local storage, publishes its routines host and background to Static, then loads the
/// main menu.
/// </summary>
public class Main : MonoBehaviour
{
    [SerializeField]
    private GameObject persistant;
    void Start()
    {
        //disable unity logs in production builds
        Debug.unityLogger.logEnabled = false;

        // Without this the persistant object would be destroyed when MainMenu loads below.
        DontDestroyOnLoad(persistant);

        //initialize sub classes
        Lang.Initialize();
        ServerManager.init();

        //initize and load memory storage
        Storage.Init();
        Storage.LoadUserData();

        //log username
        Debug.Log("Username " + Static.username +
            " Email: " + Static.email +
            " Public Key: " + Static.walletAddress);

        if (Storage.UserDataExists())
        {
            Debug.Log("There is user data");
        }

        // MintController and CardSelectController start coroutines on Static.routines rather than
        // on themselves, so it must be assigned before either screen runs.
        Static.routines = routines;
        Static.mainBg = BG;

        //start bg animation, load start scene
        bgAnim.SetTrigger("BGDolly");
        // Loaded last, after every static it depends on has been set.
        SceneManager.LoadScene("MainMenu");
    }

    [SerializeField]
    private GameObject BG;
    [SerializeField]
    private Animator bgAnim;

    
    [SerializeField]
    private MonoBehaviour routines;

    public static bool useDebugPanel = true;
}
/// <summary>
/// Buy screen of the market: fetches all listings, builds one MarketListing row per entry, and
/// fills a detail panel when a row's view button is pressed.
/// </summary>
public class BuyP2PController : MonoBehaviour
{
    [SerializeField]
    private GameObject prefabListing;
    [SerializeField]
    private GameObject listingsScrollContent;

    [SerializeField]
    private GameObject detailUI;
    [SerializeField]
    private TextMeshProUGUI details;
    [SerializeField]
    private Card detailCard;
    [SerializeField]
    private TextMeshProUGUI balance;
    
    void Start()
    {
        getWalletBalance();
        GetListings();
        resetDetails();
        details.text = Lang.Say("p2p_buy_nothing_selected");
    }

    private void resetDetails() {
        detailUI.SetActive(false);
    }

    public void ShowDetails(MarketListing listing) {
       
        MarketListingData data = listing.listingData;
        // The builder produces newline-separated "LABEL: value" lines, not JSON.
        System.Text.StringBuilder json = new System.Text.StringBuilder();
        json.Append(Lang.Say("type").ToUpper() + ": " + Lang.Say(RSBE.TypeToName(data.cardType)).ToUpper() + "\n");
        json.Append(Lang.Say("ID") + ": " + data.cardID.ToString() + "\n");
        json.Append(Lang.Say("current bid").ToUpper() + ": " + data.currentBid + "\n");
        json.Append(Lang.Say("bids").ToUpper() + ": " + data.bidCount + "\n");
        details.text = json.ToString();
        detailUI.SetActive(true);
        detailCard.setCardData(new CardData(data.cardID, data.cardType, data.seller));
    }

    public void GetListings() {
        StartCoroutine(RequestAllItems());
    }

    // GetAll REQUEST
    IEnumerator RequestAllItems()
    {
        UnityWebRequest req = UnityWebRequest.Get(API.MARKET_ALL_ITEMS);
        yield return req.SendWebRequest();
        // Network or HTTP errors only log; the existing rows are kept.
        if (req.isHttpError || req.isNetworkError)
        {
            Debug.LogError("Web request failed at Market Get All Items");
        }
        else if (req.responseCode == 200)
        {
            // Old rows are destroyed before parsing, so a refresh does not duplicate listings.
            clearListings();
            JSONNode json = JSON.Parse(req.downloadHandler.text);
            // Each child of the top-level JSON node becomes one listing row.
            foreach (JSONNode node in json.Children) {
                MarketListingData data = MarketListingData.FromJsonNode(node);
                Debug.Log(data);
                listings.Add(fabricateListing(data));
            }

        }
        else
        {
            Debug.LogError("Something went wrong");
        }
        yield return null;
    }

    /// <summary>
    /// Each row receives a reference back to this controller so its view button can call
    /// ShowDetails.
    /// </summary>
    MarketListing fabricateListing(MarketListingData listingData) { 
        GameObject instance = Instantiate(prefabListing, listingsScrollContent.transform);
        MarketListing listingController = instance.GetComponent<MarketListing>();
        listingController.controller = this;
        listingController.LoadFromData(listingData);
        return listingController;
    }

    private List<MarketListing> listings = new List<MarketListing>();

    private void clearListings() {
        foreach (MarketListing l in listings) { 
            Destroy(l.gameObject);
        }
        listings.Clear();
    }

    private void getWalletBalance() {
        // The balance label is filled only when the coroutine invokes the callback with the
        // account balance.
        StartCoroutine(WalletManager.getAccountBalance(Static.walletAddress, (decimal bal) =>
        {
            balance.text = Lang.Say("wallet").ToUpper() + ": " + bal.ToString();
        }));
    }
   
}

/// <summary>
/// One row of the buy list: keeps its MarketListingData for the detail panel and forwards view
/// presses to the owning controller.
/// </summary>
public class MarketListing : MonoBehaviour
{
    /// <summary>
    /// Set by BuyP2PController.fabricateListing; OnViewPressed relies on it.
    /// </summary>
    public BuyP2PController controller;

    public MarketListingData listingData { get; private set; }

    [SerializeField]
    private TextMeshProUGUI sellerText;
    [SerializeField]
    private TextMeshProUGUI typeText;
    [SerializeField]
    private TextMeshProUGUI bidText;
    public void LoadFromData(MarketListingData data)
    {
        listingData = data;
        sellerText.text = data.seller;
        typeText.text = Lang.Say(RSBE.TypeToName(data.cardType)).ToUpper();
        bidText.text = data.currentBid.ToString();
    }

    public void OnViewPressed() {
        controller.ShowDetails(this);
    }
}
/// <summary>
/// Switches between the market's home, buy, sell and mint panels; Back from home leaves for the
/// game menu.
/// </summary>
public class MarketplaceController : MonoBehaviour
{
    [SerializeField]
    private Menu marketMain;
    [SerializeField]
    private GameObject home;
    [SerializeField]
    private GameObject buying;
    [SerializeField]
    private GameObject selling;
    [SerializeField]
    private GameObject mint;

    /// <summary>
    /// Defaults to MAIN, which matches the panels enabled in Start.
    /// </summary>
    private SCREEN currentScreen;

    private enum SCREEN {MAIN, BUY, SELL, MINT }

    void Start()
    {
        marketMain.gameObject.SetActive(true);
        home.SetActive(true);
        buying.SetActive(false);
        selling.SetActive(false);
        mint.SetActive(false);
    }
    
    /// <summary>
    /// From a sub-screen, Back returns to home by resetting all four panels; from home it loads
    /// another scene.
    /// </summary>
    public void BackButtonPressed() {
        if (currentScreen == SCREEN.MAIN) {
            SceneManager.LoadScene("GameMenu");
        } else {
            currentScreen = SCREEN.MAIN;
            home.SetActive(true);
            buying.SetActive(false);
            selling.SetActive(false);
            mint.SetActive(false);
        }
        
    }

    public void BuyPressed() {
        currentScreen = SCREEN.BUY;
        home.SetActive(false);
        buying.SetActive(true);
    }

    public void SellPressed() {
        currentScreen = SCREEN.SELL;
        home.SetActive(false);
        selling.SetActive(true);
    }

    public void BuyNewPressed() {
        currentScreen = SCREEN.MINT;
        home.SetActive(false);
        mint.SetActive(true);
    }
}
/// <summary>
/// Mint screen: buys a card of the chosen type with a ten-second cooldown between completed
/// purchases, then refreshes the wallet balance.
/// </summary>
public class MintController : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI balance;
    /// <summary>
    /// Static, so the cooldown survives leaving and re-entering the screen; MinValue makes the
    /// first press always pass.
    /// </summary>
    static DateTime lastMint = DateTime.MinValue;
    private const int MINT_WAIT = 10;
    void Start()
    {
        ServerManager.RefreshConnection();
        getWalletBalance();
    }

    public void OnTokenPressed(int token_type) {

        //Check if we are under time limit to purchase
        double timeDif = (DateTime.Now - lastMint).TotalSeconds;
        // Example: a press 4 seconds after the last completed mint gives timeDif 4, fails the
        // check, and warns to wait Math.Ceiling(10-4) = 6 seconds.
        if (timeDif  > MINT_WAIT)
        {
            buyToken(token_type, () =>
            {
                // The cooldown starts when the purchase callback runs, not when the button is
                // pressed, so presses made before the first purchase completes all pass the check.
                lastMint = System.DateTime.Now;
                Debug.Log(token_type + " purchased from mint");
                // The balance is read again one second after the purchase callback.
                Routines.waitAndDo(1, () =>
                {
                    getWalletBalance();
                });

            });

        } else
        {
            Debug.LogWarning($"Please wait {Math.Ceiling(MINT_WAIT-timeDif)} seconds till next minting" );
        } 
    }

    private void buyToken(int token_type, Action callback)
    {
        Static.routines.StartCoroutine(MarketFunctions.BuyCardFromAdmin(token_type, callback));
    }

    private void getWalletBalance()
    {
        StartCoroutine(WalletManager.getAccountBalance(Static.walletAddress, (decimal bal) =>
        {
            balance.text = Lang.Say("Eth") + ": " + bal.ToString();
        }));
    }

}
/// <summary>
/// Lists the player's active and waiting matches, refreshes match history from the server every
/// five seconds, and shows a message when there are none.
/// </summary>
public class ActiveMatchController : MonoBehaviour
{
    [SerializeField]
    private int listingsPerPage = 10;
    /// <summary>
    /// Zero-based page index; getPageOfListings shows only the listings whose index divided by
    /// listingsPerPage equals it.
    /// </summary>
    private int currentPage;
    private float listingHeight = 170;
    [SerializeField]
    private GameObject ListingPrefab;
    [SerializeField]
    private GameObject ScrollContent;
    [SerializeField]
    private TextMeshProUGUI noMatchesMessage;
    List<GameObject> matches = new List<GameObject>();

    /// <summary>
    /// Static and shared by every instance; it is used only to log when the listed count changes.
    /// </summary>
    private static int activeListings = 0;

    /// <summary>
    /// Awake sets and hides the message before Start's first load decides whether to show it.
    /// </summary>
    void Awake()
    {
        noMatchesMessage.text = Lang.Say("no_active_matches");
        noMatchesMessage.gameObject.SetActive(false);
    }

    void Start()
    {
        // Builds the list at once from the current Static.MatchHistory, before the first server
        // update completes.
        LoadMatchListings();

        StartCoroutine(RefreshCoroutine());
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void Refresh()
    {
        StartCoroutine(
            ServerManager.UpdateMatchHistory(() =>
            {
                LoadMatchListings();
            })
        );
    }

    /// <summary>
    /// Each pass starts a new update without waiting for the previous one, so a slow server can
    /// have several updates in flight.
    /// </summary>
    IEnumerator RefreshCoroutine()
    {
        while (true)
        {
            Refresh();
            yield return new WaitForSeconds(5);
        }
    }

    public void getPageOfListings(int page) { 
        currentPage = page;
        for (int i = 0; i < matches.Count; i++)
        {
            // Example: with 10 per page, listings 10 to 19 are visible on page 1 and every other
            // listing is hidden.
            matches[i].SetActive(i / listingsPerPage == page);
        }
    }

    public void LoadMatchListings(){

        //destroy old match listings
        MatchListing[] _matches = ScrollContent.GetComponentsInChildren<MatchListing>(true);
        // The search includes inactive children, so listings hidden by paging are destroyed as
        // well.
        foreach(MatchListing m in _matches)
        {
            Destroy(m.gameObject);
        }

        matches.Clear();
        int addedCounter = 0;
        foreach(MatchData m in Static.MatchHistory)
        {
            // Only ACTIVE and WAITING matches are listed; CardSelectController uses the same
            // filter.
            if(m.status == RSBE.MATCH_STATUS.ACTIVE || m.status == RSBE.MATCH_STATUS.WAITING)
            {
                GameObject instance = Instantiate(ListingPrefab, ScrollContent.transform);
                instance.GetComponent<MatchListing>().LoadMatch(m);
                matches.Add(instance);
                addedCounter++;
            }
        }

        noMatchesMessage.gameObject.SetActive(addedCounter == 0);
        // Reapplies the current page to the rebuilt list; if the listings have shrunk, that page
        // may show none.
        getPageOfListings(currentPage);

        var scrollTransform = ScrollContent.GetComponent<RectTransform>();
        Vector2 scrollSize = scrollTransform.sizeDelta;
        // One extra row of height is added: 3 listings give 170*4 = 680.
        scrollSize.y = (listingHeight * (addedCounter + 1));
        scrollTransform.sizeDelta = scrollSize;

        if (activeListings != addedCounter)
        {
            activeListings = addedCounter;
            Debug.Log($"Active matches updated. {addedCounter} listings");
        }
    }

    
 }
/// <summary>
/// Card selection screen: a dropdown chooses between the selection for the next new match and the
/// selection for each active or waiting match, the grid shows it, and dropping a dragged card type
/// on a slot assigns a card there.
/// </summary>
public class CardSelectController : MonoBehaviour
{
    [SerializeField]
    private Menu CardSelectMenu;

    [SerializeField]
    private CardGrid SelectionGrid;

    [SerializeField]
    private CardSelector cardSelector;

    [SerializeField]
    private TMP_Dropdown matchSelector;

    [SerializeField]
    private Button startMatchButton;
    [SerializeField]
    private TextMeshProUGUI startMatchLabel;

    /// <summary>
    /// Maps a dropdown index of 1 or more to a match ID; index 0 is the next-match entry and has no
    /// key.
    /// </summary>
    private Dictionary<int, string> matchMap = new Dictionary<int, string>();
    private static int currentIndex = 0;

    const string nextMatchKey = "Next Match";
    void Start()
    {
        ServerManager.RefreshConnection();
        startMatchLabel.text = Lang.Say("New Match");
        CardSelectMenu.gameObject.SetActive(true);
        SelectionGrid.cardSelection = Static.playerData.nextCardSelection;

        LoadMatchOptions();
        SelectionGrid.loadCards();
    }

    void LoadMatchOptions() {
        //clear the dictionary
        matchMap.Clear();

        //clear the drop down
        matchSelector.ClearOptions();

        //add the default as the first option
        List<string> options = new List<string> { nextMatchKey };

        // Entries after the first are numbered from 1, in the same order as the matchMap keys.
        int counter = 1;
        //add the other match options
        Dictionary<string, CardSelection> currentSelections = Static.playerData.CardSelectionsByMatchID;
        foreach (MatchData m in Static.MatchHistory)
        {
            if(m.status == RSBE.MATCH_STATUS.ACTIVE || m.status == RSBE.MATCH_STATUS.WAITING)
            {
                // An asterisk marks matches that already have cards selected; the label takes the
                // first five characters of the match ID, so a shorter ID throws.
                string option = ((currentSelections.ContainsKey(m.id) && currentSelections[m.id].Count > 0) ? "* " : "") + m.id.Substring(0, 5) + "... vs." + m.GetOpponentName();
                options.Add(option);
                matchMap.Add(counter, m.id);
                counter++;
            } else if(currentSelections.ContainsKey(m.id))
            {
                Debug.Log($"Completed or Aborted match {m.id} still has cards");
                currentSelections[m.id].ReturnAllCards();
                currentSelections.Remove(m.id);
            }
        }

        matchSelector.AddOptions(options);
        // currentIndex is static, so the previous choice is kept across scene loads. If there are
        // now fewer matches and it points past the rebuilt options, the next match is chosen.
        if (!matchMap.ContainsKey(currentIndex)) currentIndex = 0;
        matchSelector.value = currentIndex;
    }

    void OnMouseUp()
    {
        // If several zones report selected, the last one in dropZones wins.
        DropZone slot = null;
        foreach (DropZone z in SelectionGrid.dropZones)
        {
            if (z.selected)
            {
                slot = z;
            }
        }

        // A drop needs both a hovered zone and an active drag; otherwise the release only resets
        // the drag face.
        if(slot != null && cardSelector.draggingType != RSBE.TYPE.NONE)
        {
            Debug.Log(String.Format("Droped {0} on {1}", cardSelector.draggingType, slot.position));
            // After the card is assigned, the grid, stock counts and dropdown are rebuilt so the
            // asterisk marker reflects the new selection.
            Static.playerData.AutoSelectCard(cardSelector.draggingType, slot.position, SelectionGrid.cardSelection);

            SelectionGrid.loadCards();
            cardSelector.UpdateCardCounts();

            LoadMatchOptions();
        }

        cardSelector.ResetDraggingFace();

    }

    public void onBackButton() {
        SceneManager.LoadScene("GameMenu");
    }

    /// <summary>
    /// Receives the dropdown index: 0 shows the next-match selection, any other index looks up its
    /// match ID in matchMap.
    /// </summary>
    public void MatchSelected(int index) {
        SelectionGrid.ClearCards();
        currentIndex = index;
        if (index == 0)
        {
            //display the next match selection
            SelectionGrid.cardSelection = Static.playerData.nextCardSelection;
            startMatchLabel.text = Lang.Say("new_match");
        }
        else { //display for the match
            startMatchLabel.text = Lang.Say("Enter Match");
            
            string key = matchMap[index];
            if (Static.playerData.CardSelectionsByMatchID.ContainsKey(key))
            {
                SelectionGrid.cardSelection = Static.playerData.CardSelectionsByMatchID[key];
            }
            else {
                // A match without a selection gets a new empty one stored in the player data, so
                // later drops for this match are kept there.
                SelectionGrid.cardSelection = Static.playerData.CardSelectionsByMatchID[key] = new CardSelection();
            }
        }
        SelectionGrid.loadCards();

        Debug.Log("Match: " + matchSelector.options[matchSelector.value].text + 
            "selection: " + SelectionGrid.cardSelection);
    }

    public void StartMatchPressed() {

        if(currentIndex == 0)
        {
            Static.routines.StartCoroutine(GameMenuController.LoadWithNewMatchMenu());
        }
        else { //attempt to enter the current match
            // matchMap is looked up with the remembered index, which LoadMatchOptions keeps within
            // the current map.
            ServerManager.EnterMatch(matchMap[currentIndex]);
        }
    }
}
/// <summary>
/// Tracks how many cards of each type the player holds, shows the counts, and moves the dragged
/// card face with the mouse.
/// </summary>
public class CardSelector : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI RockCount;
    [SerializeField]
    private TextMeshProUGUI PaperCount;
    [SerializeField]
    private TextMeshProUGUI ScissorsCount;

    [SerializeField]
    private CardFace draggingFace;
    [Tooltip("Bugfix on position of draggingFace")]
    [SerializeField]
    private Vector3 dragOffset;

    public RSBE.TYPE draggingType { get; private set; }
    /// <summary>
    /// Stock per type, refreshed every half second; StartDrag refuses a type whose count is zero.
    /// </summary>
    private Dictionary<RSBE.TYPE, int> stock = new Dictionary<RSBE.TYPE, int>
    {
        {RSBE.TYPE.ROCK, 0 },
        {RSBE.TYPE.PAPER, 0 },
        {RSBE.TYPE.SCISSORS, 0 },
    };
    void Start()
    {
        if(draggingFace != null)
            draggingFace.gameObject.SetActive(false);
        draggingType = RSBE.TYPE.NONE;

        UpdateCardCounts();

        StartCoroutine(pollCardCount());
    }

    void Update()
    {
        if(draggingFace != null)
        {
            if (draggingType != RSBE.TYPE.NONE)
            {
                Transform tr = draggingFace.transform;
                tr.localPosition = UTools.getMousePos() + dragOffset;
            }
        }
    }

    public void ResetDraggingFace()
    {
        // Does nothing when no drag is active, so every mouse release may call it.
        if (draggingType != RSBE.TYPE.NONE)
        {
            draggingFace.gameObject.SetActive(false);
            draggingType = RSBE.TYPE.NONE;
        }
    }

    public void StartDrag(RSBE.TYPE type)
    {
        // A type missing from stock, such as NONE, makes the dictionary indexer throw
        // KeyNotFoundException here.
        if (stock[type] == 0) {
            return; // no cards left
        }

        draggingType = type;
        draggingFace.gameObject.SetActive(true);
        draggingFace.setFace(type);
    }

    private Vector3 getMousePos()
    {
        Vector3 MousePosition = Input.mousePosition;
        MousePosition = Camera.main.ScreenToWorldPoint(MousePosition);
        return MousePosition;
    }

    IEnumerator pollCardCount() {
        while (true) {
            UpdateCardCounts();
            yield return new WaitForSeconds(.5f);
        }
        
    }

    /// <summary>
    /// Each type is fetched and displayed in turn; these values feed StartDrag's zero check.
    /// </summary>
    public void UpdateCardCounts() {
        stock[RSBE.TYPE.ROCK] = ServerManager.GetPlayerStockCount(RSBE.TYPE.ROCK);
        RockCount.text = stock[RSBE.TYPE.ROCK].ToString();
        stock[RSBE.TYPE.PAPER] = ServerManager.GetPlayerStockCount(RSBE.TYPE.PAPER);
        PaperCount.text = stock[RSBE.TYPE.PAPER].ToString();
        stock[RSBE.TYPE.SCISSORS] = ServerManager.GetPlayerStockCount(RSBE.TYPE.SCISSORS);
        ScissorsCount.text = stock[RSBE.TYPE.SCISSORS].ToString();
    }
}
/// <summary>
/// Takes a private key from an input field, derives its public address, and on success stores both
/// in Static and moves on to the registration menu.
/// </summary>
public class CryptoRegistrationController : MonoBehaviour
{
    [SerializeField]
    private MainMenuController mainMenuController;
    [SerializeField]
    private TMP_InputField privateKey;
    [SerializeField]
    private Button submit;
    [SerializeField]
    private TextMeshProUGUI explanation;
    [SerializeField]
    private TextMeshProUGUI validationMessage;
    // Start is called before the first frame update
    void Start()
    {
        ShowValidationMessage("");

        explanation.text = Lang.Say("crypto_reg_explain");
    }

    public void OnSubmitPressed() {
        try
        {
            // Any exception while deriving the address is treated as an invalid key, and Static is
            // left unchanged because the assignments come after this call.
            string publicAddress = WalletManager.PublicAddressFromPrivateKey(privateKey.text);
            Debug.Log("Pubkey: " + publicAddress);

            //set the private key and the public address
            Static.privateKey = privateKey.text;
            Static.walletAddress = publicAddress;

            mainMenuController.ShowRegistrationMenu();
            //private key worked, load the next screen.
        }
        catch (Exception)
        {
            ShowValidationMessage(Lang.Say("invalid_private_key"));
            Debug.LogError("Invalid Private Key");
            //give an error that private key is invalid
        }
    }
    
    void ShowValidationMessage(String message) { 
        validationMessage.text = message;
    }
}
/// <summary>
/// Starts a drag of its configured card type on the selector when the pointer goes down on this
/// object.
/// </summary>
public class DragHandeler : MonoBehaviour, IPointerDownHandler
{


    [SerializeField]
    private CardSelector selector;
    [SerializeField]
    private RSBE.TYPE type;
    public void OnPointerDown(PointerEventData eventData)
    {
        selector.StartDrag(type);
    }
}
/// <summary>
/// Marks itself selected while the mouse is over its collider, which lets CardSelectController find
/// the slot under the cursor on release.
/// </summary>
public class DropZone : MonoBehaviour
{
    public bool selected { get; private set;}
    /// <summary>
    /// Slot index passed to AutoSelectCard when a card is dropped here.
    /// </summary>
    public int position;

    void OnMouseEnter()
    {
        selected = true;
    }

    void OnMouseExit()
    {
        selected = false;
    }
}
/// <summary>
/// Sways two fog transforms back and forth by translating each physics step by a cosine of time,
/// the second with opposite sign.
/// </summary>
public class FogFloating : MonoBehaviour
{
    [SerializeField]
    private Transform fog1;
    [SerializeField]
    private Transform fog2;

    public float range = 0.01f;
    public float slowFactor = 10.0f;

    private void FixedUpdate()
    {
        // Each step moves at most range units; fog1's cosine runs at 1.5 times fog2's frequency,
        // so the two layers drift out of step.
        fog1.Translate(new Vector3(range * Mathf.Cos(Time.time / slowFactor * 1.5f), 0.0f, 0.0f));
        fog2.Translate(new Vector3(-range * Mathf.Cos(Time.time / slowFactor), 0.0f, 0.0f));
    }

}
