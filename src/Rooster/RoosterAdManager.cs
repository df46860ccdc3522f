/*
 * Talks to a remote server through HTTPClientMain. It fetches this game's info, which can raise an
 * update popup, and an ad list for ItemAd components, and it sends log events whose replies are
 * ignored. Start optionally loads ads, requests game info, logs daily activity and hands urlAdBg
 * to GooglePlus2x. Ads come from two chained requests, first the ad configuration and then all
 * ads, and the resulting gameList is kept on the instance.
 */
using UnityEngine;
using Rooster;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
namespace Rooster
{
    public class RoosterAdManager : SingletonGame<RoosterAdManager> {
        public string userId;
        public string gameId;
        /// <summary>
        /// Compared with the server's gameConfig.version in CheckVersionUpdate.
        /// </summary>
        public int gameVersion;
        public string urlAdBg;
        public string moregamebackScene;
        public bool autoLoadAd;

        private void Start() {
            if (autoLoadAd) {
                LoadAd();
            }
            GetGameInfo();
            PutActivePlayGame ();
            GooglePlus2x.setupUrl (urlAdBg);
        }

        public void GetGameInfo() {
            HTTPClientMain.Instance.GET("/getGameInfo/", HTTPData.CreateData(new[] { "gameId" }, new[] { gameId }), (callback) =>
            {
                // Null or empty replies are skipped. A parse failure is caught and logged and
                // leaves gameInfo unchanged; the same catch also covers CheckVersionUpdate.
                if (callback.json != null && callback.json != string.Empty) {
                    try {						
                        gameInfo = JsonUtils.ParserDataFromJsonString<GameInfoData>(callback.json).data;
                        Debug.Log(gameInfo.gameConfig.version);
                        CheckVersionUpdate();
                    } catch (Exception) {
                        Debug.LogError("[FAIL] - Get HTTPData Failed");
                    }
                }
            });
        }

        public void ShowGooglePlus(string packageName) {
            // Falls back to the given package name until GetGameInfo has stored a reply.
            if(gameInfo != null){
                GooglePlus2x.showGooglePlus (gameInfo.gPlus);
            }else{
                GooglePlus2x.showGooglePlus(packageName);
            }
        }

        public void CheckVersionUpdate(){
            // A server version of 3 against gameVersion 2 shows the update popup; equal or lower
            // versions do nothing.
            if(gameInfo.gameConfig.version > gameVersion){
                RoosterPopupUpdate.Instance.Show (gameInfo);
            }
        }

        /// <summary>
        /// Both LoadAd overloads defer to GetAds; the parameterless one passes no callback.
        /// </summary>
        public void LoadAd(Action callback) {			
            GetAds(callback);
        }

        public void LoadAd() {			
            GetAds (null);
        }

        public List<GameAd> gameList {
            get;
            set;
        }

        public AdConfig adConfig {
            get;
            set;
        }

        public GameAd gameInfo {
            get;
            set;
        }

        /// <summary>
        /// Once gameList is non-null, the callback runs at once without a request, so later calls,
        /// PingServer included, reuse the first list.
        /// </summary>
        public void GetAds(Action getCallback) {
            if (gameList != null) {
                if(getCallback != null){
                    getCallback();
                }
                return;
            }
            HTTPClientMain.Instance.GET("/getActiveGame/", HTTPData.CreateData(new[] { "userId", "gameId" }, new[] { userId, gameId }), (active) =>
            {
                try {
                    // The literal text null also counts as no reply. If this step or adConfig
                    // yields nothing, getCallback is never called.
                    if (active.json != null && active.json != string.Empty && active.json != "null") {
                        adConfig = JsonUtils.ParserDataFromJsonString<AdConfigData>(active.json).data;
                        if(adConfig != null){
                            HTTPClientMain.Instance.GET("/getAllAds/", HTTPData.CreateData(new[] { "userId", "gameId" }, new[] { userId, gameId }), (callback) =>
                            {
                                if (callback.json != null && callback.json != string.Empty) {
                                    Debug.Log(callback.json);
                                    gameList = JsonUtils.ParserDataFromJsonString<GameAdData>(callback.json).data.ToList();
                                    // Only the random display type changes the order, shuffling by
                                    // a fresh Guid per item; any other value keeps the server
                                    // order.
                                    switch(adConfig.displayType){
                                    case "random":
                                        gameList = gameList.OrderBy(d => Guid.NewGuid()).ToList();
                                        break;
                                    }	
                                    // After the list is set, every ItemAd already in the scene
                                    // gets LoadAd and then ReloadAd.
                                    var lItemAds = FindObjectsOfType<ItemAd>();
                                    if (lItemAds.Length > 0) {
                                        for (int i = 0; i < lItemAds.Length; i++) {
                                            lItemAds[i].LoadAd();
                                            lItemAds[i].ReloadAd();
                                        }
                                    }
                                    if (getCallback != null) {
                                        getCallback();
                                    }
                                }
                            });
                        }
                    }
                } catch (Exception) {
                    Debug.LogError("[FAIL] - Get HTTPData Failed");
                }
            });
        }

        /// <summary>
        /// Each logging method sends its fields to /addLogs/ with the user id and ignores the
        /// reply; view and click differ only in the type field.
        /// </summary>
        public void PutViewAd(string adId) {
            HTTPClientMain.Instance.GET("/addLogs/", HTTPData.CreateData(new[] { "objectType", "detail", "type", "userId" }, new[] { "gameAd", adId, "view", userId }), (callback) =>
            {
            });
        }

        public void PutClickAd(string adId) {
            HTTPClientMain.Instance.GET("/addLogs/", HTTPData.CreateData(new[] { "objectType", "detail", "type", "userId" }, new[] { "gameAd", adId, "click", userId }), (callback) =>
            {
            });
        }

        /// <summary>
        /// Only calls LoadAd, so after the ad list is cached it sends no request.
        /// </summary>
        public void PingServer(){
            LoadAd ();
        }

        /// <summary>
        /// Logs daily activity, with this game's id as the detail, on each Start.
        /// </summary>
        public void PutActivePlayGame() {
            HTTPClientMain.Instance.GET("/addLogs/", HTTPData.CreateData(new[] { "objectType", "detail", "type", "userId" }, new[] { "activeInDay", gameId, "view", userId }), (callback) =>
            {
            });
        }

        public void PutViewExitGame() {
            HTTPClientMain.Instance.GET("/addLogs/", HTTPData.CreateData(new[] { "objectType", "type", "userId" }, new[] { "exitGame", "view", userId }), (callback) =>
            {
            });
        }

        public void PutClickInExitGame() {
            HTTPClientMain.Instance.GET("/addLogs/", HTTPData.CreateData(new[] { "objectType", "type", "userId" }, new[] { "clickInExitGame", "click", userId }), (callback) =>
            {});
        }

        public void PutViewMoreGame() {
            HTTPClientMain.Instance.GET("/addLogs/", HTTPData.CreateData(new[] { "objectType", "type", "userId" }, new[] { "moregame", "view", userId }), (callback) =>{});
        }

        public void PutClickInMoreGame(string adId) {
            HTTPClientMain.Instance.GET("/addLogs/", HTTPData.CreateData(new[] { "objectType", "detail", "type", "userId" }, new[] { "clickAdInMoreGame", adId, "click", userId }), (callback) =>{});
        }

        public void GetLeaderBoard() {
        }


        public void PutScore(int score) {

        }



    }

}
