// A small replacement of the JSONObject library for running the scripts (not that library): only
// `new JSONObject(Dictionary<string,string>)`, handed to UnityWebRequest.Post, which sends its fields
// as form fields (through the implicit conversion to WWWForm); ToString gives the JSON text.
// It sits in the global namespace, so in files with `using SimpleJSON;` this class wins over
// SimpleJSON.JSONObject (global-namespace members come before imported ones).
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class JSONObject
{
    readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

    public JSONObject(Dictionary<string, string> data)
    {
        if (data != null) fields.AddRange(data);
    }

    public static implicit operator WWWForm(JSONObject obj)
    {
        var form = new WWWForm();
        if (obj != null)
            foreach (var f in obj.fields) form.AddField(f.Key, f.Value ?? "");
        return form;
    }

    public override string ToString()
    {
        var sb = new StringBuilder("{");
        foreach (var f in fields)
        {
            if (sb.Length > 1) sb.Append(',');
            sb.Append(Quote(f.Key)).Append(':').Append(f.Value == null ? "null" : Quote(f.Value));
        }
        return sb.Append('}').ToString();
    }

    static string Quote(string s)
    {
        var sb = new StringBuilder("\"");
        foreach (char c in s)
        {
            if (c == '"' || c == '\\') sb.Append('\\').Append(c);
            else if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
            else sb.Append(c);
        }
        return sb.Append('"').ToString();
    }
}
