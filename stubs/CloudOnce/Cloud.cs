// Stand-in for the CloudOnce plugin (namespace CloudOnce): sign-in, cloud storage, leaderboards and achievements.
// Plain and offline: sign-in succeeds only when the host or a test has set CloudStandIn.PlayerName (default: none,
// so the player stays signed out and SignIn reports OnSignInFailed). Cloud storage is a JSON file under
// Application.persistentDataPath; leaderboard scores and achievement unlocks are kept in memory and logged.
// Results arrive on the next frame of the player loop, as the real plugin's callbacks do.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace CloudOnce
{
    /// <summary>Settings and records of the stand-in, for the start and for tests (not part of CloudOnce).</summary>
    public static class CloudStandIn
    {
        /// <summary>The signed-in player's name; null or empty = no account, sign-in fails.</summary>
        public static string PlayerName;

        /// <summary>Leaderboard submissions (leaderboard id, score) in order.</summary>
        public static readonly List<KeyValuePair<string, long>> SubmittedScores = new List<KeyValuePair<string, long>>();

        /// <summary>Achievement ids unlocked, in order.</summary>
        public static readonly List<string> UnlockedAchievements = new List<string>();

        /// <summary>The file that holds the cloud variables.</summary>
        public static string StorageFile
        {
            get { return Path.Combine(Application.persistentDataPath, "cloudonce-standin.json"); }
        }
    }

    public static class Cloud
    {
        // A game that the host has forgotten (Host.Reset) leaves no listeners, sign-in or loaded variables behind, as a
        // new process starts without them (the storage file stays).
        static Cloud()
        {
            UnityEngine.StandIn.Host.Resetting += () =>
            {
                OnSignedInChanged = null;
                OnSignInFailed = null;
                OnCloudSaveComplete = null;
                OnCloudLoadComplete = null;
                IsSignedIn = false;
                CloudVariables.values.Clear();
            };
        }

        public static event Action<bool> OnSignedInChanged;
        public static event Action OnSignInFailed;
        public static event Action<bool> OnCloudSaveComplete;
        public static event Action<bool> OnCloudLoadComplete;

        public static bool IsSignedIn { get; private set; }

        public static string ServiceName { get { return "Google Play Game Services"; } }

        public static void Initialize(bool cloudSaveEnabled = true, bool autoSignIn = true, bool autoCloudLoad = true)
        {
            Debug.Log("[CloudOnce stand-in] Initialize cloudSave=" + cloudSaveEnabled + " autoSignIn=" + autoSignIn + " autoCloudLoad=" + autoCloudLoad);
            if (autoSignIn) SignIn(autoCloudLoad);
        }

        public static void SignIn(bool autoCloudLoad = true)
        {
            NextFrame.Run(() =>
            {
                if (string.IsNullOrEmpty(CloudStandIn.PlayerName))
                {
                    Debug.Log("[CloudOnce stand-in] SignIn failed: no player account set");
                    if (OnSignInFailed != null) OnSignInFailed();
                    return;
                }
                Debug.Log("[CloudOnce stand-in] Signed in as " + CloudStandIn.PlayerName);
                if (!IsSignedIn)
                {
                    IsSignedIn = true;
                    if (OnSignedInChanged != null) OnSignedInChanged(true);
                }
                if (autoCloudLoad) Storage.Load();
            });
        }

        public static void SignOut()
        {
            Debug.Log("[CloudOnce stand-in] SignOut");
            if (!IsSignedIn) return;
            IsSignedIn = false;
            if (OnSignedInChanged != null) OnSignedInChanged(false);
        }

        public static class Storage
        {
            /// <summary>Writes the cloud variables to the storage file; OnCloudSaveComplete(success) next frame.</summary>
            public static void Save()
            {
                bool ok = IsSignedIn;
                if (ok)
                {
                    try
                    {
                        File.WriteAllText(CloudStandIn.StorageFile, JsonConvert.SerializeObject(CloudVariables.values));
                    }
                    catch (Exception e)
                    {
                        Debug.LogWarning("[CloudOnce stand-in] Save failed: " + e.Message);
                        ok = false;
                    }
                }
                Debug.Log("[CloudOnce stand-in] Storage.Save " + (ok ? "done" : "failed (signed out)"));
                NextFrame.Run(() => { if (OnCloudSaveComplete != null) OnCloudSaveComplete(ok); });
            }

            /// <summary>Reads the cloud variables from the storage file; OnCloudLoadComplete(success) next frame.</summary>
            public static void Load()
            {
                bool ok = IsSignedIn;
                if (ok)
                {
                    try
                    {
                        if (File.Exists(CloudStandIn.StorageFile))
                        {
                            var loaded = JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(CloudStandIn.StorageFile));
                            if (loaded != null) foreach (var pair in loaded) CloudVariables.values[pair.Key] = pair.Value;
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.LogWarning("[CloudOnce stand-in] Load failed: " + e.Message);
                        ok = false;
                    }
                }
                Debug.Log("[CloudOnce stand-in] Storage.Load " + (ok ? "done" : "failed (signed out)"));
                NextFrame.Run(() => { if (OnCloudLoadComplete != null) OnCloudLoadComplete(ok); });
            }

            /// <summary>Resets every cloud variable and removes the storage file.</summary>
            public static void DeleteAll()
            {
                CloudVariables.values.Clear();
                if (File.Exists(CloudStandIn.StorageFile)) File.Delete(CloudStandIn.StorageFile);
                Debug.Log("[CloudOnce stand-in] Storage.DeleteAll");
            }

            public static void ClearUnusedVariables()
            {
                Debug.Log("[CloudOnce stand-in] Storage.ClearUnusedVariables (nothing unused)");
            }
        }

        public static class Leaderboards
        {
            public static void ShowOverlay(string id = "")
            {
                Debug.Log("[CloudOnce stand-in] Leaderboards.ShowOverlay " + id + " (nothing shown)");
            }

            public static void SubmitScore(string id, long score, Action<bool> onComplete = null)
            {
                CloudStandIn.SubmittedScores.Add(new KeyValuePair<string, long>(id, score));
                Debug.Log("[CloudOnce stand-in] SubmitScore " + id + " = " + score + (IsSignedIn ? "" : " (signed out)"));
                bool ok = IsSignedIn;
                if (onComplete != null) NextFrame.Run(() => onComplete(ok));
            }
        }

        public static class Achievements
        {
            public static void ShowOverlay()
            {
                Debug.Log("[CloudOnce stand-in] Achievements.ShowOverlay (nothing shown)");
            }

            public static void UnlockAchievement(string id, Action<bool> onComplete = null)
            {
                CloudStandIn.UnlockedAchievements.Add(id);
                Debug.Log("[CloudOnce stand-in] UnlockAchievement " + id + (IsSignedIn ? "" : " (signed out)"));
                bool ok = IsSignedIn;
                if (onComplete != null) NextFrame.Run(() => onComplete(ok));
            }
        }
    }

    /// <summary>The game's cloud variables (strings kept in the cloud storage).</summary>
    public static class CloudVariables
    {
        internal static readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public static string CloudSaveGameString
        {
            get { return Get("CloudSaveGameString"); }
            set { values["CloudSaveGameString"] = value; }
        }

        public static string CloudSaveMetaString
        {
            get { return Get("CloudSaveMetaString"); }
            set { values["CloudSaveMetaString"] = value; }
        }

        private static string Get(string key)
        {
            string value;
            return values.TryGetValue(key, out value) ? value : "";
        }
    }
}
