// Stands in for the game's backend server (the interface.php that TalriNix.ChickenBackendClient posts to): a plain
// HttpListener on loopback that answers the client's methods in the form it reads and keeps users, transactions and
// actions in memory. Requests come as form fields: "y" plain (the nonce call), or "x" encrypted with cnonce, snonce and
// hash = sha256(snonce + cnonce + x); replies to "x" are encrypted. The stand-in can't reference the game, so the caller
// hands in the game's own encrypt/decrypt functions (Encryption.EncryptData / DecryptData).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json;

namespace BackendStandIn
{
    public class BackendServer
    {
        public const int Gift = 1, Request = 5;
        public const int Pending = 0, Accepted = 1, Declined = 2;

        public class Transaction
        {
            public int ID; public string SenderID, RecipientID, SID; public int TransactionType, IngoingAmount, OutgoingAmount, Status;
        }

        static BackendServer instance;

        /// <summary>The running server that the start (or a test) shares; started on first call.</summary>
        public static BackendServer Start(Func<string, string> encrypt, Func<string, string> decrypt)
        {
            lock (typeof(BackendServer))
            {
                if (instance == null) instance = new BackendServer(encrypt, decrypt).Listen();
                return instance;
            }
        }

        public readonly HashSet<string> Users = new HashSet<string>();
        public readonly List<Transaction> Transactions = new List<Transaction>();
        readonly List<Dictionary<string, object>> actions = new List<Dictionary<string, object>>();
        readonly HashSet<string> nonces = new HashSet<string>();
        readonly Func<string, string> encrypt, decrypt;
        HttpListener listener;

        public BackendServer(Func<string, string> encrypt, Func<string, string> decrypt)
        {
            this.encrypt = encrypt;
            this.decrypt = decrypt;
        }

        public string Url { get; private set; }

        public BackendServer Listen(int port = 0)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Url = "http://127.0.0.1:" + port + "/";
            listener = new HttpListener();
            listener.Prefixes.Add(Url);
            listener.Start();
            new Thread(Serve) { IsBackground = true, Name = "Backend stand-in" }.Start();
            return this;
        }

        public void Stop()
        {
            listener.Close();
            lock (typeof(BackendServer)) if (instance == this) instance = null;
        }

        void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                string form;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8)) form = reader.ReadToEnd();
                var fields = form.Split('&').Where(p => p.Length > 0).Select(p => p.Split(new[] { '=' }, 2))
                    .ToDictionary(p => Unescape(p[0]), p => p.Length > 1 ? Unescape(p[1]) : "");
                string reply;
                lock (this) reply = Answer(fields);
                var bytes = Encoding.UTF8.GetBytes(reply);
                context.Response.ContentType = "application/json";
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        static string Unescape(string s)
        {
            return Uri.UnescapeDataString(s.Replace('+', ' '));
        }

        string Answer(Dictionary<string, string> fields)
        {
            string x;
            if (!fields.TryGetValue("x", out x))
                return Reply(fields.ContainsKey("y") ? Call(fields["y"]) : Error("no method"));
            string snonce, cnonce, hash;
            fields.TryGetValue("snonce", out snonce);
            fields.TryGetValue("cnonce", out cnonce);
            fields.TryGetValue("hash", out hash);
            object result = snonce != null && nonces.Remove(snonce) && hash == Sha256(snonce + cnonce + x)
                ? Call(decrypt(x)) : Error("bad nonce");
            return encrypt(Reply(result));
        }

        static string Reply(object result)
        {
            return JsonConvert.SerializeObject(result);
        }

        static object Ok(object payload)
        {
            return new { Res = 0, Error = (string)null, Payload = payload };
        }

        static object Error(string message)
        {
            return new { Res = 1, Error = message, Payload = (object)null };
        }

        static string Sha256(string text)
        {
            using (var sha = SHA256.Create())
                return string.Concat(sha.ComputeHash(Encoding.UTF8.GetBytes(text)).Select(b => b.ToString("x2")));
        }

        object Call(string method)
        {
            var match = Regex.Match(method ?? "", @"^\s*([\w.]+)\((.*)\)\s*$");
            if (!match.Success) return Error("bad method");
            string name = match.Groups[1].Value;
            string[] a = Regex.Matches(match.Groups[2].Value, "'([^']*)'").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
            if (a.Length > 0) actions.Add(new Dictionary<string, object> { { "Time", DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss") },
                { "ActionID", (actions.Count + 1).ToString() }, { "Points", 0 }, { "IP", "127.0.0.1" }, { "Operation", name }, { "uid", a[0] } });
            switch (name)
            {
                case "Debug.ping":
                    return Ok("pong");
                case "Security.getNonce":
                    var nonce = Guid.NewGuid().ToString("N");
                    nonces.Add(nonce);
                    return Ok(new { Nonce = nonce });
                case "Gigya.registerUser":
                    Users.Add(a[0]);
                    return Ok(new { SiteUID = a[0] });
                case "Gigya.getActions":
                    return Ok(actions.Where(x => (string)x["uid"] == a[0]).Select(x => x.Where(p => p.Key != "uid").ToDictionary(p => p.Key, p => p.Value)));
                case "Transaction.countTransactions":
                    return Ok(new { amount = Received(a[0]).Count() });
                case "Transaction.checkTransactions":
                    return Ok(Received(a[0]));
                case "Transaction.giftItem":
                case "Transaction.requestItem":
                    bool gift = name == "Transaction.giftItem";
                    if (gift && a.Length > 4 && a[4] == "true" && Transactions.Any(t => t.TransactionType == Gift && t.SenderID == a[0] && t.RecipientID == a[1] && t.SID == a[2]))
                        return Error("already gifted");
                    int amount = int.Parse(a[3]);
                    Transactions.Add(new Transaction { ID = Transactions.Count + 1, SenderID = a[0], RecipientID = a[1], SID = a[2], TransactionType = gift ? Gift : Request,
                        OutgoingAmount = gift ? amount : 0, IngoingAmount = gift ? 0 : amount, Status = Pending });
                    return Ok(null);
                case "Transaction.acceptGift":
                case "Transaction.declineGift":
                case "Transaction.acceptRequest":
                case "Transaction.declineRequest":
                    int type = name.EndsWith("Gift") ? Gift : Request;
                    var found = Received(a[1]).FirstOrDefault(t => t.ID.ToString() == a[0] && t.TransactionType == type);
                    if (found == null) return Error("no such transaction");
                    found.Status = name.Contains(".accept") ? Accepted : Declined;
                    // An accepted request hands the asked item on: a pending gift from the one who accepted.
                    if (name == "Transaction.acceptRequest")
                        Transactions.Add(new Transaction { ID = Transactions.Count + 1, SenderID = found.RecipientID, RecipientID = found.SenderID, SID = found.SID,
                            TransactionType = Gift, OutgoingAmount = found.IngoingAmount, Status = Pending });
                    return Ok(new[] { found });
                default:
                    return Error("unknown method " + name);
            }
        }

        IEnumerable<Transaction> Received(string uid)
        {
            return Transactions.Where(t => t.RecipientID == uid && t.Status == Pending).ToList();
        }
    }
}
