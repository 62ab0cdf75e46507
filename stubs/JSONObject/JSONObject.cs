// A small replacement of the JSONObject library for running the scripts (not that library): only
// `new JSONObject(Dictionary<string,string>)`, handed to UnityWebRequest.Post, which sends its fields
// as form fields (through the implicit conversion to WWWForm).
// It sits in the global namespace, so in files with `using SimpleJSON;` this class wins over
// SimpleJSON.JSONObject (global-namespace members come before imported ones).
using System.Collections.Generic;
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
}
