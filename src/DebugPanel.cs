/*
 * Shows an on-screen debug panel that lists watched key/value pairs. The backquote key shows or
 * hides it, and while it is shown each frame rebuilds its text from the watch dictionary. The
 * static Watch forwards to the shared instance only when Main.useDebugPanel is set, because
 * otherwise Start destroys the object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Text;
public class DebugPanel : MonoBehaviour {
    
    [SerializeField] private GameObject panel;
    [SerializeField] private Text textBox;
    private Dictionary<string, object> watching = new Dictionary<string, object>();

    public static DebugPanel shared;
    public bool active = false;

    // Start is called before the first frame update
    void Start() { 
        // instance is assigned even when the panel is about to be destroyed, while shared is set
        // only if it stays.
        if (!instance) {
            instance = this;
        }
        if (!Main.useDebugPanel) {
            Destroy(gameObject);
            return;
        }
        if (!shared) {
            shared = this;
        }
        panel.SetActive(false);
    }

    // Update is called once per frame
    void Update() {
        if (Input.GetKeyDown(KeyCode.BackQuote)) {
            Toggle();
        }
        if (active) {
            StringBuilder output = new StringBuilder();
            output.Append("Debug:");
            foreach (KeyValuePair<string, object> obj in watching) {
                // Each entry prints in KeyValuePair form, "[key, value]", with a blank line
                // between entries.
                output.Append(string.Format("\n\n{0}", obj));
            }
            textBox.text = output.ToString();
        }
    }

    public void Toggle() {
        panel.SetActive(!panel.activeSelf);
        active = !active;
    }

    /// <summary>
    /// Adding or replacing under the same key keeps one entry per key.
    /// </summary>
    public void watch(string key, object obj) {
        if (watching.ContainsKey(key)) {
            watching[key] = obj;
        }
        else {
            watching.Add(key, obj);
        }
    }

    public static void Watch(string key, object obj) {
        if (Main.useDebugPanel) {
            shared.watch(key, obj);
        }
    }

    public static DebugPanel instance;
}
