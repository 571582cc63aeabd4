// Stand-in for the DeltaDNA analytics SDK (namespace DeltaDNA): DDNA through Singleton<DDNA>.Instance, GameEvent,
// Product, Engagement and Logger.Level. Nothing is sent anywhere: recorded events are logged and kept in
// DDNA.RecordedEvents (for tests); an engagement request is answered with null on the next frame (no engage server).
// A host reset drops the instances (SDK state, event handlers), as a new process starts without them.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace DeltaDNA
{
    /// <summary>Lazily created single instance of T; dropped when the host resets (a new process has none yet).</summary>
    public class Singleton<T> where T : class, new()
    {
        private static T instance;

        static Singleton()
        {
            UnityEngine.StandIn.Host.Resetting += () => instance = null;
        }

        public static T Instance
        {
            get
            {
                if (instance == null) instance = new T();
                return instance;
            }
        }
    }

    public static class Logger
    {
        public enum Level { DEBUG, INFO, WARNING, ERROR }
    }

    public class Settings
    {
        public bool DebugMode { get; set; }
    }

    public class DDNA : Singleton<DDNA>
    {
        private readonly Settings settings = new Settings();
        private readonly List<GameEvent> recorded = new List<GameEvent>();

        public Settings Settings { get { return settings; } }

        public string ClientVersion { get; set; }

        public bool HasStarted { get; private set; }

        /// <summary>Every event accepted since the start, in order (stand-in record for tests).</summary>
        public List<GameEvent> RecordedEvents { get { return recorded; } }

        public void SetLoggingLevel(Logger.Level level)
        {
            Debug.Log("[DeltaDNA stand-in] logging level " + level);
        }

        public void StartSDK(string envKey, string collectURL, string engageURL)
        {
            HasStarted = true;
            Debug.Log("[DeltaDNA stand-in] StartSDK (client version " + ClientVersion + "); nothing is sent");
        }

        public void StopSDK()
        {
            HasStarted = false;
            Debug.Log("[DeltaDNA stand-in] StopSDK");
        }

        public void RecordEvent(GameEvent gameEvent)
        {
            if (!HasStarted) return;
            recorded.Add(gameEvent);
            Debug.Log("[DeltaDNA stand-in] event " + gameEvent);
        }

        /// <summary>Answers on the next frame with null: there is no engage server.</summary>
        public void RequestEngagement(Engagement engagement, Action<Dictionary<string, object>> callback)
        {
            Debug.Log("[DeltaDNA stand-in] engagement request " + engagement.DecisionPoint + " (no engage server, answered null)");
            if (callback != null) NextFrame.Run(() => callback(null));
        }
    }

    /// <summary>A named analytics event with its parameters.</summary>
    public class GameEvent
    {
        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public GameEvent(string name) { Name = name; }

        public string Name { get; private set; }

        public Dictionary<string, object> Parameters { get { return parameters; } }

        public GameEvent AddParam(string key, object value)
        {
            parameters[key] = value;
            return this;
        }

        public override string ToString()
        {
            return Name + " " + ParamText.Of(parameters);
        }
    }

    /// <summary>A set of products (virtual currencies, items, real currency) used as an event parameter.</summary>
    public class Product
    {
        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        private readonly List<Dictionary<string, object>> virtualCurrencies = new List<Dictionary<string, object>>();
        private readonly List<Dictionary<string, object>> items = new List<Dictionary<string, object>>();

        public Dictionary<string, object> Parameters { get { return parameters; } }

        public Product AddParam(string key, object value)
        {
            parameters[key] = value;
            return this;
        }

        public Product AddVirtualCurrency(string name, string type, int amount)
        {
            virtualCurrencies.Add(new Dictionary<string, object> { { "virtualCurrencyName", name }, { "virtualCurrencyType", type }, { "virtualCurrencyAmount", amount } });
            parameters["virtualCurrencies"] = virtualCurrencies;
            return this;
        }

        public Product AddItem(string name, string type, int amount)
        {
            items.Add(new Dictionary<string, object> { { "itemName", name }, { "itemType", type }, { "itemAmount", amount } });
            parameters["items"] = items;
            return this;
        }

        public Product SetRealCurrency(string type, int amount)
        {
            parameters["realCurrency"] = new Dictionary<string, object> { { "realCurrencyType", type }, { "realCurrencyAmount", amount } };
            return this;
        }

        public override string ToString()
        {
            return ParamText.Of(parameters);
        }
    }

    /// <summary>A request for a decision point's parameters.</summary>
    public class Engagement
    {
        public Engagement(string decisionPoint) { DecisionPoint = decisionPoint; }

        public string DecisionPoint { get; private set; }
    }

    internal static class ParamText
    {
        internal static string Of(object value)
        {
            var dict = value as System.Collections.IDictionary;
            if (dict != null)
            {
                var sb = new StringBuilder("{");
                foreach (System.Collections.DictionaryEntry e in dict)
                {
                    if (sb.Length > 1) sb.Append(", ");
                    sb.Append(e.Key).Append('=').Append(Of(e.Value));
                }
                return sb.Append('}').ToString();
            }
            var list = value as System.Collections.IList;
            if (list != null)
            {
                var sb = new StringBuilder("[");
                foreach (var v in list)
                {
                    if (sb.Length > 1) sb.Append(", ");
                    sb.Append(Of(v));
                }
                return sb.Append(']').ToString();
            }
            return value == null ? "null" : value.ToString();
        }
    }
}
