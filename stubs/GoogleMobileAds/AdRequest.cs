// Stand-in for the Google Mobile Ads plugin's AdRequest: no ads are requested; the requests built are recorded.
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api;

public class AdRequest
{
    static readonly List<AdRequest> built = new List<AdRequest>();

    // Every request built so far, in order.
    public static IReadOnlyList<AdRequest> Built => built;

    public IReadOnlyDictionary<string, string> Extras { get; }

    AdRequest(Dictionary<string, string> extras) { Extras = extras; }

    public class Builder
    {
        readonly Dictionary<string, string> extras = new Dictionary<string, string>();

        public Builder AddExtra(string key, string value)
        {
            extras[key] = value;
            return this;
        }

        public AdRequest Build()
        {
            var request = new AdRequest(new Dictionary<string, string>(extras));
            built.Add(request);
            Debug.Log("AdRequest built: " + string.Join(", ", extras));
            return request;
        }
    }
}
