/*
 * Decides, for each ad block id, whether an ad should wait or be skipped, using rules read from a
 * JSON file in the app's persistent data folder. The single instance made by Create first loads
 * the rules saved by an earlier run, then asks a server for fresh ones. The download overwrites
 * the same file, and on success LoadRules rebuilds the table in place. ShouldIgnoreAd spreads
 * skips over windows of ten calls, so the share of skipped ads follows each block's probability.
 * registerNotLoaded counts a failed load as a skip in that same window.
 */
using MiniJSON;
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using Evrerel.Network;

namespace Evrerel.Service
{
    public class AdCenter
    {
        private static AdCenter _instance;

        /// <summary>
        /// One rule entry, plus its counters for the current window of calls.
        /// </summary>
        private class AdBlock
        {
            /// <summary>
            /// tries counts the calls in the current window and blocks counts how many of them were
            /// skips; both go back to zero when tries reaches length.
            /// </summary>
            public int     tries     = 0;
            public int     blocks    = 0;
            
            public string  adId                  = string.Empty;    // Идентификатор блока рекламы
            public float   adDelayInSeconds      = -1f;             // Задержка после запуска приложения
            public float   adDelayInPercents     = -1f;             // Задержка в процентах от длительности сеанса
            public float   adProbability         = 1.0f;            // Вероятность показа
            /// <summary>
            /// Factor raised to the power of the number of skips still owed in the window; a value
            /// below 1 lowers the skip chance and a value above 1 raises it.
            /// </summary>
            public float   coef                  = 1.0f;
        }

        private float mediumSessionLength = 0f;                   // Средняя длительность сеанса;

        private Dictionary<string, AdBlock> ads = new Dictionary<string, AdBlock>();
    
        /// <summary>
        /// Window size for tries and blocks, and also the multiplier that turns adProbability into
        /// a count of skips per window.
        /// </summary>
        private const int length = 10;
        
        private readonly string rulesFileName = "AdRules.json";

        public AdCenter (string applicationIdentifier, float sessionLength)
        {
            Debug.LogError("Create AdCenter");
            mediumSessionLength = sessionLength;
            // Cached rules are loaded before the request, so queries get answers before, or
            // without, a server reply.
            Load();
            RequestNewRules(applicationIdentifier, "http://couchdb.example/ad-rules-db");
        }
        /// <summary>
        /// Only the first call builds the instance; later calls return it and their arguments are
        /// ignored.
        /// </summary>
        public static AdCenter Create(string applicationIdentifier, float sessionLength)
        {
            if (_instance == null) {
                _instance = new AdCenter(applicationIdentifier, sessionLength);
            }
            return _instance;
        }
        
        void Load()
        {
            LoadRules();
        }
        
        void LoadRules()
        {
            var pathToJson = Path.Combine(Application.persistentDataPath, rulesFileName);
            if (!File.Exists(pathToJson)) {
                PrintError("LoadAds", "File not exist");
                return;
            }
            var data = Utils.ReadAllText(pathToJson);
            if (string.IsNullOrEmpty(data)) {
                PrintError("LoadAds", "Can't load file");
                return;
            }
            var dict = Json.Deserialize(data) as Dictionary<string, object>;
            if (dict == null) {
                PrintError("LoadAds", "Can't parse file");
                return;
            }
            // ads is cleared only after the file has been read and parsed, so an unreadable file
            // keeps the previous table. An exception inside the loop, such as a missing "AdBlocks"
            // or "adId" key, a duplicate adId or a non-numeric value, leaves only the entries
            // added before it.
            try {
                ads.Clear();
                var array = dict["AdBlocks"] as List<object>;
                if (array == null) {
                    PrintError("LoadAds", "Can't find AdBlocks tag");
                    return;
                }
                foreach(var item in array)
                {
                    var pair  = item as Dictionary<string, object>;
                    var block = new AdBlock();
                    block.adId = pair["adId"] as string;
                    // Absent keys keep the defaults: probability 1, coef 1, and -1 for the delays,
                    // which means no delay. Probability is clamped to 0..1.
                    if (pair.ContainsKey("adProbability"))
                        block.adProbability = Mathf.Clamp01(Convert.ToSingle(pair["adProbability"]));
                    if (pair.ContainsKey("adDelayInSeconds"))
                        block.adDelayInSeconds = Convert.ToSingle(pair["adDelayInSeconds"]);
                    if (pair.ContainsKey("adDelayInPercents"))
                        block.adDelayInPercents = Convert.ToSingle(pair["adDelayInPercents"]);
                    if (pair.ContainsKey("coef"))
                        block.coef = Convert.ToSingle(pair["coef"]);                        
                    ads.Add(block.adId, block);
                }
            } catch (Exception e) {
                PrintError("LoadAds", e.Message);
                return;
            }
        }

        void RequestNewRules(string applicationIdentifier, string serverURL)
        {
            var id = "ad-rules-" + applicationIdentifier;
            var url = new Uri(serverURL + "/" + id);	
            var pathToJson = Path.Combine(Application.persistentDataPath, rulesFileName);
            Debug.Log("Request ads: " + url.AbsoluteUri);
            // Success means the file was replaced, so the rules are reloaded; NotModified keeps
            // the current table without logging; any other status only logs.
            DownloadFile.Load(url, pathToJson, (status) => {
			    if (status == DownloadFile.DownloadStatus.Success)	{
                    LoadRules();
			    } else if (status != DownloadFile.DownloadStatus.NotModified) {
                    PrintError("RequestNewAds", "can't load new rules");
				    return;
			    }
            }, false);
        }

        void PrintError(string name, string message)
        {
            Debug.LogError(string.Format("AdCenter.{0}: {1}", name, message));
        }
    
        /// <summary>
        /// Unknown ids are never delayed. Each set delay holds while the time since startup is
        /// below it; for example, adDelayInPercents 0.5 with a session length of 600 delays until
        /// 300 seconds.
        /// </summary>
        public bool ShouldDelayAd(string id)
        {
            if (!ads.ContainsKey(id)) return false;
            AdBlock block = ads[id];
            if (block.adDelayInSeconds != -1f)
                if (Time.realtimeSinceStartup < block.adDelayInSeconds) return true;
            if (block.adDelayInPercents != -1f)
                if (Time.realtimeSinceStartup < block.adDelayInPercents * mediumSessionLength) return true;
            return false;
        }

        /// <summary>
        /// Counts the failure as both a call and a skip, so later ShouldIgnoreAd calls in the same
        /// window owe one skip fewer.
        /// </summary>
        public void registerNotLoaded(string id) 
        {
            if (!ads.ContainsKey(id)) return;
            AdBlock block = ads[id];
            ++block.tries;
            ++block.blocks;
            if (block.tries == length) {
                block.tries = 0;
                block.blocks = 0;
            }
        }

        public bool ShouldIgnoreAd(string id)
        {
            if (!ads.ContainsKey(id)) return false;
            AdBlock block = ads[id];
            // require is the number of skips owed per window, rounded: adProbability 0.7 gives
            // (int)(0.3*10+0.5) = 3.
            int require = (int)(Mathf.Clamp01(1.0f - block.adProbability) * length + 0.5f);
            // Chance = skips still owed / calls left. At the start of a window this is 3/10 = 0.3.
            // If seven calls pass with no skip, it becomes 3/3 = 1, which forces skips. Once
            // blocks reaches require it is 0 or below, and the clamp makes it 0. The divisor is
            // never zero, because tries resets on reaching length.
            float probability = (float)(require - block.blocks) / (length - block.tries);
            // coef is applied only below 1, so a forced skip stays forced; for example, coef 0.5
            // with three skips owed gives 0.3 * 0.125.
            if (probability < 1.0f) probability *= Mathf.Pow(block.coef, require - block.blocks);
            probability = Mathf.Clamp01(probability);
            ++block.tries;
            bool result = false;
            // true tells the caller to skip this ad.
            if (UnityEngine.Random.Range(0.0f, 1.0f) < probability) {
                result = true;
                ++block.blocks;
            }
            if (block.tries == length) {
                block.tries = 0;
                block.blocks = 0;
            }
            return result;
        }
    }
}
