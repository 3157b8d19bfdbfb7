/*
 * Downloads the asset manifest assets.json from the asset bundle URL, not an API path, and turns
 * it into AssetsResults. parse deserializes the body with MiniJSON itself. A body that does not
 * yield a dictionary goes to OnFailedResult; otherwise parseContents builds the result and passes
 * it to OnResult when one is set. The result maps each asset path to its bytes and crc strings,
 * merged across bundles. downloadBytes totals the sizes of assets whose crc BundleCrcManager does
 * not report.
 */
using BestHTTP;
using MiniJSON;

using System.Collections;
using System.Collections.Generic;

namespace Pelvazo.Common.Asset
{
    public class GetAssetsRequest : DefaultRequest<AssetsResults>
    {
        public GetAssetsRequest(string target)
        {
            this.target = target;
        }

        public override string url
        {
            get { return AppManager.GetAssetBundleUrl("assets.json"); }
        }

        public string target { get; private set; }

        protected override void parse(HTTPRequest req, HTTPResponse resp)
        {
            IDictionary res = Json.Deserialize(resp.DataAsText) as IDictionary;
            if (res != null)
            {
                AssetsResults result = parseContents(res);
                if (OnResult != null)
                {
                    OnResult(result);
                }
            }
            else
            {
                OnFailedResult();
            }
        }

        protected override AssetsResults parseContents(object content)
        {
            IDictionary dic = content as IDictionary;
            AssetsResults results = new AssetsResults();
            results.version = dic.GetInt("version");
            results.bytes = dic.GetInt("bytes");
            results.assets = new Dictionary<string, Dictionary<string, string>>();

            IDictionary allAssets = dic.GetDictionary("assets");

            foreach (string bundle in allAssets.Keys)
            {
                // A null or empty target keeps every bundle; otherwise only the bundle whose name
                // equals target is read.
                if ((!string.IsNullOrEmpty(target)) &&
                    (!bundle.Equals(target)))
                {
                    continue;
                }

                foreach (string path in allAssets.GetDictionary(bundle).Keys)
                {
                    IDictionary asset = allAssets.GetDictionary(bundle).GetDictionary(path);
                    Dictionary<string, string> d = new Dictionary<string, string>();
                    d.Add("bytes", asset.GetString("bytes"));
                    d.Add("crc", asset.GetString("crc"));
                    // Dictionary.Add throws ArgumentException if the same path appears in two
                    // bundles that are read.
                    results.assets.Add(path, d);
                }
            }
            return results;
        }
    }

    public class AssetsResults
    {
        public int version;
        public long bytes;
        public Dictionary<string, Dictionary<string, string>> assets;

        public AssetsResults()
        {
        }

        public long downloadBytes()
        {
            long d = 0;
            foreach (string key in assets.Keys)
            {
                IDictionary asset = ((IDictionary)assets).GetDictionary(key);
                if (!BundleCrcManager.Instance.hasCrc(asset.GetString("crc")))
                {
                    // Only assets with an unknown crc are counted. For example, assets of 100 and
                    // 250 bytes with only the first crc known give 250.
                    d += (uint)asset.GetInt("bytes");
                }
            }
            return d;
        }
    }
}
