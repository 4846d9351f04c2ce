// Stand-in for the Google Mobile Ads plugin's AdRequest: no ads are requested; each request built is logged.
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api;

public class AdRequest
{
    AdRequest() { }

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
            Debug.Log("AdRequest built: " + string.Join(", ", extras));
            return new AdRequest();
        }
    }
}
