// Stand-in for the Branch Metrics SDK for Unity (global namespace Branch*): a plain deep-link stand-in, no network.
// getShortURL answers at once with a link built here from the link properties, never an error.
using System;
using System.Collections.Generic;
using System.Linq;

public delegate void BranchCallbackWithUrl(string url, string error);

public class BranchUniversalObject
{
    public string canonicalIdentifier = "";
    public string title = "";
    public string contentDescription = "";
    public Dictionary<string, string> metadata = new Dictionary<string, string>();
}

public class BranchLinkProperties
{
    public string feature = "";
    public string channel = "";
    public string stage = "";
    public string alias = "";
    public Dictionary<string, string> controlParams = new Dictionary<string, string>();
}

public static class Branch
{
    static string identity;

    public static void setIdentity(string userId) { identity = userId; }

    public static void logout() { identity = null; }

    public static void getShortURL(BranchUniversalObject universalObject, BranchLinkProperties linkProperties, BranchCallbackWithUrl callback)
    {
        var query = new List<KeyValuePair<string, string>>
        {
            new("channel", linkProperties.channel), new("feature", linkProperties.feature), new("stage", linkProperties.stage),
        };
        query.AddRange(linkProperties.controlParams);
        query.AddRange(universalObject.metadata);
        string url = "https://link.standin/" + Uri.EscapeDataString(linkProperties.alias ?? "") + "?"
            + string.Join("&", query.Where(p => !string.IsNullOrEmpty(p.Value))
                .Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value)));
        callback?.Invoke(url, null);
    }
}
