#region

using System.Collections.Generic;

using UnityEngine;

using GoogleMobileAds.Api;

#endregion

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// Platform side of one custom template native ad; asset keys come from GetAvailableAssetNames.
    /// </summary>
    public interface ICustomNativeTemplateClient
    {
        string GetTemplateId();

        byte[] GetImageByteArray(string key);

        List<string> GetAvailableAssetNames();

        // Get the text asset for a given key.
        string GetText(string key);

        void PerformClick(string assetName);

        // Record the impression.
        void RecordImpression();
    }
}
