/*
 * Runs a fixed set of self-checks when the component starts and logs one pass or fail line for
 * each. Start calls Run for each CASE in order. Run logs the outcome of Do, which switches on the
 * case to test RSBE.TypeToName, CardData removal from a list, Hasher.Hash repeatability and
 * UTools.generateName, then returns whether the check held.
 */
using System.Collections.Generic;
using UnityEngine;

public class Tests : MonoBehaviour
{
    private void Start()
    {
        Run(CASE.TypeToName);
        Run(CASE.CardDataListAddAndRemove);
        Run(CASE.HashHelper);
        Run(CASE.RandomNames);
    }

    public enum CASE
    {
        TypeToName,
        CardDataListAddAndRemove,
        HashHelper,
        RandomNames
    }

    public static void Run(CASE test)
    {
        Debug.Log("Test " + test + " " + (Do(test) ? "passed." : "failed."));
    }

    static bool Do(CASE test)
    {
        switch (test)
        {
            case CASE.TypeToName:
                // Passes only if all three names match; the expected scissors name is "SCISSOR",
                // with no trailing S.
                if (
                    RSBE.TypeToName(RSBE.TYPE.ROCK) == "ROCK" &&
                    RSBE.TypeToName(RSBE.TYPE.PAPER) == "PAPER" &&
                    RSBE.TypeToName(RSBE.TYPE.SCISSORS) == "SCISSOR")
                   return true;
                break;
            case CASE.CardDataListAddAndRemove:
                {
                    var l = new List<CardData>();
                    var c = new CardData(3, RSBE.TYPE.ROCK, "Test");
                    l.Add(new CardData(1, RSBE.TYPE.ROCK, "Test"));
                    l.Add(new CardData(2, RSBE.TYPE.PAPER, "Test"));
                    l.Add(c);
                    // Remove is given the same instance c that was added, so it matches even
                    // without value equality on CardData, and the count drops from three to two.
                    l.Remove(c);
                    Debug.Log(l);
                    return l.Count == 2;
                }
            case CASE.HashHelper:
                {
                    var testStr = "myS3cr3t";
                    var testHash = Hasher.Hash(testStr);
                    var testHashAgain = Hasher.Hash(testStr);
                    var testHashOneMore = Hasher.Hash(testStr);
                    Debug.Log(testHash);
                    // Three calls on the same input must give equal results; any mismatch means
                    // Hash is not deterministic.
                    if (testHash == testHashAgain && testHashAgain == testHashOneMore)
                    {
                        Debug.Log("Hash is consistent");
                        return true;
                    }
                    break;
                }
            case CASE.RandomNames:
                Debug.Log("Random Names:\n");
                for (var i = 0;  i < 20; i++)
                    print(UTools.generateName());
                // Always passes, because the names are only printed for a person to inspect.
                return true;
            default:
                Debug.Log("Invalid test case");
                return false;
        }
        // Reached when a case breaks out of the switch after its check fails.
        return false;
    }
}
