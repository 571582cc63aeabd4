// Stands in for the Java side of the game's Gigya binding (class nl.jaltevex.binding.GigyaBinding over Gigya's Android
// SDK), which the game calls through AndroidJavaClass (AndroidBinding.cs). No sign-in service is asked: the login dialog
// signs in the player whose name the start (setting SOCIAL_LOGIN, a player already signed in on this device) or a test
// (GigyaFeed.SignInAs) gives, else it is cancelled; the friends are the ones a test adds. The binding's answers go back as
// its UnitySendMessage calls do, on the next frame, to the methods of the game object "SocialNetworkingManager":
// socialLoginSuccess / socialLoginFailed (the user as JSON, or "method,errorCode,message"), socialLogoutSuccess,
// getFriendsSuccess ({"friends":[...]}), wallPostSuccess / wallPostFailed.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine.StandIn
{
    public static class GigyaFeed
    {
        public const string JavaClass = "nl.jaltevex.binding.GigyaBinding";
        const string Receiver = "SocialNetworkingManager";

        // A wall post that the player made.
        public class WallPost
        {
            public string Player, Title, Description, UserMessage, MediaSource;
        }

        class Account
        {
            public string Name, Provider, PhotoUrl;
        }

        static Account player, session;
        static List<Account> friends = new List<Account>();
        static string wallPostError;
        static bool hooked;
        // The accounts that the game registered (setSiteUID): kept by Gigya's server, so a new run still knows them.
        static readonly HashSet<string> siteUids = new HashSet<string>();

        public static readonly List<WallPost> WallPosts = new List<WallPost>();

        // The account id of a player's name (the same whether they sign in or are someone's friend).
        public static string UidOf(string name) { return "uid-" + name; }

        /// <summary>The player that the login dialog signs in (null: the player cancels it). photoUrl: the profile
        /// picture (e.g. a file:// URL); provider: facebook, twitter or googleplus.</summary>
        public static void SignInAs(string name, string photoUrl = null, string provider = "facebook")
        {
            Hook();
            player = name == null ? null : new Account { Name = name, Provider = provider, PhotoUrl = photoUrl };
        }

        /// <summary>A friend of the player who also plays the game.</summary>
        public static void AddFriend(string name, string photoUrl = null)
        {
            Hook();
            friends.Add(new Account { Name = name, Provider = "facebook", PhotoUrl = photoUrl });
        }

        /// <summary>The next wall post fails with this Gigya error code.</summary>
        public static void FailNextWallPost(int errorCode, string message)
        {
            Hook();
            wallPostError = errorCode + "," + message;
        }

        static void Hook()
        {
            if (hooked) return;
            hooked = true;
            Host.Resetting += () =>
            {
                player = session = null;
                friends = new List<Account>();
                wallPostError = null;
                WallPosts.Clear();
                Remember();
            };
            Remember();
        }

        // A player given by the start is already signed in on this device, so the game's auto-login finds them.
        static void Remember()
        {
            string name = Environment.GetEnvironmentVariable("SOCIAL_LOGIN");
            if (!string.IsNullOrEmpty(name)) player = session = new Account { Name = name, Provider = "facebook" };
        }

        // AndroidJavaClass(JavaClass).CallStatic(method, args).
        internal static object CallStatic(string method, object[] args)
        {
            Hook();
            switch (method)
            {
                case "_gigyaLogin":
                    session = player;
                    if (session != null) Send("socialLoginSuccess", UserJson(session));
                    else Send("socialLoginFailed", "login,200001,Operation canceled");
                    break;
                case "_gigyaAutoLogin":
                    if (session != null) Send("socialLoginSuccess", UserJson(session));
                    else Send("socialLoginFailed", "autoLogin,403005,No user is logged in");
                    break;
                case "_gigyaLogout":
                    session = null;
                    Send("socialLogoutSuccess", "");
                    break;
                case "_gigyaGetFriends":
                    Send("getFriendsSuccess", JsonConvert.SerializeObject(new Dictionary<string, object> {
                        { "friends", friends.Select(f => User(f, true)).ToList() } }));
                    break;
                case "_gigyaSetUid":
                    siteUids.Add((string)args[0]);
                    break;
                case "_gigyaWallPost":
                    string error = wallPostError;
                    wallPostError = null;
                    if (error != null)
                    {
                        Send("wallPostFailed", "publishUserAction," + error);
                        break;
                    }
                    WallPosts.Add(new WallPost { Player = session != null ? session.Name : null, Title = (string)args[0], Description = (string)args[1],
                        UserMessage = (string)args[2], MediaSource = (string)args[6] });
                    Send("wallPostSuccess", "");
                    break;
            }
            return null;
        }

        static string UserJson(Account a)
        {
            Dictionary<string, object> user = User(a, siteUids.Contains(UidOf(a.Name)));
            user["loginProvider"] = a.Provider;
            return JsonConvert.SerializeObject(user);
        }

        static Dictionary<string, object> User(Account a, bool isSiteUser)
        {
            var user = new Dictionary<string, object> { { "UID", UidOf(a.Name) }, { "nickname", a.Name }, { "isSiteUID", isSiteUser } };
            if (a.PhotoUrl != null)
            {
                user["photoURL"] = a.PhotoUrl;
                user["thumbnailURL"] = a.PhotoUrl;
            }
            return user;
        }

        // UnitySendMessage(Receiver, method, message): delivered on the next frame.
        static void Send(string method, string message)
        {
            NextFrame.Run(() =>
            {
                GameObject receiver = GameObject.Find(Receiver);
                if (receiver == null)
                {
                    Debug.LogWarning("[Gigya stand-in] no game object " + Receiver + " for " + method);
                    return;
                }
                foreach (MonoBehaviour mb in receiver.GetComponents<MonoBehaviour>()) Engine.Send(mb, method, message);
            });
        }
    }
}
