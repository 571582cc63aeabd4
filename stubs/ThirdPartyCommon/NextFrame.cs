// Stand-in helper shared by the third-party stand-ins (billing, ads, cloud, Facebook): runs work on a later frame of the
// player loop, the way the real SDKs answer from native callbacks instead of inside the call. It listens to the host's
// once-per-frame event UnityEngine.StandIn.Host.FrameUpdate. Not part of any vendor API (internal).
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

internal static class NextFrame
{
    private static List<Action> pending = new List<Action>();
    private static bool hooked;

    /// <summary>Runs the action at the next raise of Host.FrameUpdate (not within the current one).</summary>
    public static void Run(Action action)
    {
        if (!hooked)
        {
            hooked = true;
            Host.FrameUpdate += OnFrame;
            Host.Resetting += () => pending = new List<Action>();
        }
        pending.Add(action);
    }

    private static void OnFrame()
    {
        if (pending.Count == 0) return;
        List<Action> now = pending;
        pending = new List<Action>();
        foreach (var action in now)
        {
            try { action(); }
            catch (Exception e) { UnityEngine.Debug.LogError("[stand-in] callback failed: " + e); }
        }
    }
}
