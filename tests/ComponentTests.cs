/*
 * Exercises single components in the test host, one at a time. Each test builds objects inside
 * Host.Build and fills their serialized fields with Wire. It then advances simulated time with
 * Frame, RunFrames or RunSeconds, or presses keys, and asserts on visible state or on what was
 * written to the log through Logged. Tests that need the whole app running call Boot first.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;
using static Scenes;

public class ComponentTests : GameTest
{
    public ComponentTests(ServerFixture s) : base(s) { }

    /// <summary>
    /// Builds a DebugPanel with its "panel" field set to a child named "Panel" and its "textBox"
    /// field set to a Text child. The caller gets the component back so it can check afterwards
    /// whether the object survived.
    /// </summary>
    static DebugPanel Panel()
    {
        DebugPanel d = null;
        Host.Build(() => { var go = Obj("DP"); d = Wire(go.AddComponent<DebugPanel>(), "panel", Obj("Panel", go.transform), "textBox", Add<Text>("Text", go.transform)); });
        return d;
    }

    [Fact]
    public void SayTranslatesEveryUsedKeyInEachLanguage()
    {
        // Collects every key passed as a string literal to Lang.Say anywhere under src. Keys built
        // at run time, or written with escaped quotes, do not match the pattern and are not
        // checked. Distinct keeps each key to one lookup per language.
        var keys = Directory.GetFiles(Path.Combine(ServerFixture.Root, "src"), "*.cs", SearchOption.AllDirectories)
            .SelectMany(f => Regex.Matches(File.ReadAllText(f), "Lang\\.Say\\(\"([^\"]+)\"\\)").Cast<Match>()).Select(m => m.Groups[1].Value).Distinct().ToList();
        foreach (var lang in new[] { Lang.LANGUAGE.ENGLISH, Lang.LANGUAGE.SPANISH, Lang.LANGUAGE.FRENCH })
        {
            Lang.SetLanguage(lang);
            foreach (var k in keys) Lang.Say(k);
        }
        // No collected key may log an invalid-key warning in any of the three languages. The
        // unknown key that follows shows that Say hands the key itself back and logs it, so the
        // empty log above really means every key was found.
        Assert.False(Logged("Invalid language key"));
        Assert.Equal("no_such_key", Lang.Say("no_such_key"));
        Assert.True(Logged("Invalid language key: no_such_key"));
    }

    [Fact]
    public void DebugPanelTogglesWithBackquoteAndShowsWatches()
    {
        Boot();
        var dp = DebugPanel.shared;
        var panel = dp.transform.Find("Panel").gameObject;
        // The panel object exists from Boot, and its Panel child starts hidden.
        Assert.True(dp && !panel.activeSelf);
        DebugPanel.Watch("stars", 10);
        Host.PressKey(KeyCode.BackQuote);
        Host.Frame();
        Assert.True(panel.activeSelf);
        // Watches are listed after a "Debug:" header and a blank line, each shown as "[name,
        // value]".
        Assert.Equal("Debug:\n\n[stars, 10]", Find<Text>(dp, "Text").text);
        Host.PressKey(KeyCode.BackQuote);
        Host.Frame();
        Assert.False(panel.activeSelf);

        // A second panel made while DebugPanel.shared is already set must leave shared pointing at
        // the first panel; the assertion below also requires the second object to still exist.
        var second = Panel();
        Host.Frame();
        // Main.useDebugPanel is static and outlives this test, so it is set back to true right
        // after the disabled panel is built. Two frames pass before the check because Unity
        // destroys objects at the end of a frame, not at the moment Destroy is called.
        Main.useDebugPanel = false;
        var off = Panel();
        Host.RunFrames(2);
        Main.useDebugPanel = true;
        Assert.True(second && DebugPanel.shared == dp);
        Assert.False(off);
    }

    [Fact]
    public void SelfChecksAllPass()
    {
        Host.Build(() => Add<Tests>("Tests"));
        Host.Frame();
        // The Tests component writes "Test <name> passed." for each check after one frame. The
        // name is passed as the assertion message so a failure says which check failed.
        foreach (var c in new[] { "TypeToName", "CardDataListAddAndRemove", "HashHelper", "RandomNames" })
            Assert.True(Logged("Test " + c + " passed."), c);
    }

    [Fact]
    public void PhoneValidatorFormatsDigitsAndRefusesOthers()
    {
        var v = new TMP_PhoneNumberValidator();
        string t = "";
        int pos = 0;
        // 'x' is refused: Validate returns (char)0 for it and leaves the text unchanged. The ten
        // digits are accepted one by one and echoed back, building "(555) 123-4567" with the caret
        // at 14, the length of that string.
        foreach (var ch in "555x1234567") Assert.Equal(ch == 'x' ? (char)0 : ch, v.Validate(ref t, ref pos, ch));
        Assert.Equal(("(555) 123-4567", 14), (t, pos));
        // The format depends on the text already present, not on the digit count alone. "(555"
        // plus '1' becomes "(555) 1" with the caret at 7, and "(555) 123" plus '4' gains the dash,
        // giving "(555) 123-4" with the caret at 11.
        t = "(555";
        v.Validate(ref t, ref pos, '1');
        Assert.Equal(("(555) 1", 7), (t, pos));
        t = "(555) 123";
        v.Validate(ref t, ref pos, '4');
        Assert.Equal(("(555) 123-4", 11), (t, pos));
    }

    [Fact]
    public void DropdownSampleShowsPicksOrAsksForOne()
    {
        DropdownSample s = null;
        TMP_Dropdown a = null, b = null;
        TextMeshProUGUI text = null;
        Host.Build(() =>
        {
            var go = Obj("Sample").transform;
            a = Add<TMP_Dropdown>("A", go);
            // Only B gets a placeholder, through its m_Placeholder field. So it is B's value of
            // -1, meaning nothing picked, that yields the error text.
            b = Wire(Add<TMP_Dropdown>("B", go), "m_Placeholder", Add<Text>("P", go));
            s = Wire(go.gameObject.AddComponent<DropdownSample>(), "text", text = Add<TextMeshProUGUI>("T", go), "dropdownWithoutPlaceholder", a, "dropdownWithPlaceholder", b);
        });
        a.AddOptions(new List<string> { "x", "y" });
        b.AddOptions(new List<string> { "x", "y" });
        b.value = -1;
        s.OnButtonClick();
        Assert.Equal("Error: Please make a selection", text.text);
        a.value = 1;
        b.value = 0;
        s.OnButtonClick();
        // The picked option indices are shown, A's before B's: A = 1 and B = 0 give "1 - 0".
        Assert.Equal("Selected values:\n1 - 0", text.text);
    }

    [Fact]
    public void TestTimerShowsTimeLeftThenTimesUp()
    {
        TestTimer tt = null;
        Host.Build(() =>
        {
            tt = Wire(Add<TestTimer>("TestTimer"), "text", Add<Text>("Text"));
            var ev = new UnityEvent();
            ev.AddListener(tt.TestTimeup);
            // The UTimer sits on the TestTimer object with a 2-second duration, and its onTimeUp
            // event calls TestTimeup. Half a second before the end the text still reads "0:01"; at
            // 2.1 seconds "TIMES UP" has replaced it.
            Wire(Add<UTimer>("UTimer", tt), "duration", 2f, "onTimeUp", ev);
        });
        Host.Frame();
        Assert.Equal("0:02", tt.text.text);
        Host.RunSeconds(1.5f);
        Assert.Equal("0:01", tt.text.text);
        Host.RunSeconds(0.6f);
        Assert.Equal("TIMES UP", tt.text.text);
    }

    [Fact]
    public void SpinnerTurnsUntilStopped()
    {
        Spinner sp = null;
        // The spinner starts hidden, and Spin shows it. The z angle dropping below its starting
        // value within the RunUntil limit shows that it keeps turning.
        Host.Build(() => sp = Scenes.Spinner(Obj("Form").transform));
        Assert.False(sp.gameObject.activeSelf);
        sp.Spin();
        var z = sp.transform.localEulerAngles.z;
        Assert.True(sp.gameObject.activeSelf && Host.RunUntil(() => sp.transform.localEulerAngles.z < z, 2));
        sp.Stop();
        Assert.False(sp.gameObject.activeSelf);
    }

    [Fact]
    public void BlockchainProcessFillWrapsUntilEnded()
    {
        Image img = null;
        TextMeshProUGUI msg = null;
        BlockchainProcess p = null;
        Host.Build(() => p = Wire(Add<BlockchainProcess>("P"), "blocks", img = Add<Image>("B"), "message", msg = Add<TextMeshProUGUI>("M")));
        p.StartProcess("Minting");
        Assert.Equal("Minting", msg.text);
        // The fill reaches exactly 1 after 1.5 seconds. After 0.7 seconds more it has wrapped back
        // into 0.05–0.5 rather than stopping at full. After EndProcess the fill stays the same
        // over five frames.
        Host.RunSeconds(1.5f);
        Assert.Equal(1f, img.fillAmount);
        Host.RunSeconds(0.7f);
        Assert.InRange(img.fillAmount, 0.05f, 0.5f);
        p.EndProcess();
        var f = img.fillAmount;
        Host.RunFrames(5);
        Assert.Equal(f, img.fillAmount);
    }

    [Fact]
    public void GameMessageFadesInThenOutAfterMessageTime()
    {
        GameMessage m = null;
        // The Animator used here keeps a list of the triggers it has received. The checks at 1.9
        // and 2.1 seconds put FadeOut after FadeIn, with the message time falling between those
        // two points.
        Host.Build(() => { var go = Obj("Msg"); go.AddComponent<Animator>(); go.AddComponent<TextMeshProUGUI>(); m = go.AddComponent<GameMessage>(); });
        Host.Frame();
        m.ShowMessage("Round 2");
        var anim = m.GetComponent<Animator>();
        Assert.Equal("Round 2", m.GetComponent<TextMeshProUGUI>().text);
        Host.RunSeconds(1.9f);
        Assert.Equal(new[] { "Reset", "FadeIn" }, anim.triggers);
        Host.RunSeconds(0.2f);
        Assert.Equal(new[] { "Reset", "FadeIn", "FadeOut" }, anim.triggers);
    }

    [Fact]
    public void FogLayersDriftApart()
    {
        Transform a = null, b = null;
        Host.Build(() => Wire(Add<FogFloating>("Fog"), "fog1", a = Obj("F1").transform, "fog2", b = Obj("F2").transform));
        Host.RunFrames(10);
        // Ten frames move fog1 more than 0.09 to the right and fog2 more than 0.09 to the left, so
        // the two layers drift in opposite directions.
        Assert.True(a.position.x > 0.09f && b.position.x < -0.09f);
    }

    [Fact]
    public void WaitAndDoRunsLaterAndEscapeQuits()
    {
        Boot();
        var done = false;
        // The action must not have run after 0.9 seconds and must have run by 1.1. Checking
        // quitRequested while it is still false shows that only Escape, not the timer, asks the
        // app to quit.
        Routines.waitAndDo(1, () => done = true);
        Host.RunSeconds(0.9f);
        Assert.False(done);
        Host.RunSeconds(0.2f);
        Assert.True(done && !Application.quitRequested);
        Host.PressKey(KeyCode.Escape);
        Host.Frame();
        Assert.True(Application.quitRequested);
    }
}
