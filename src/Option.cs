/*
 * Pairs two option strings with a choice field that starts at zero.
 */
using UnityEngine;

public class Option {
    public int choice;
    public string option1, option2;

    public Option(string opt1, string opt2) {
        option1 = opt1;
        option2 = opt2;
    }
}
