// Stand-in for the CloudOnce plugin's generated id classes (CloudOnce.Achievements, CloudOnce.Leaderboards) and the
// CloudOnce.Internal types behind them. The game looks achievements up by property name through reflection, so there is
// one property for each achievement id the game unlocks (AchievementContent, ScoreManager's login and hoop series).
// The platform id given here is the property name itself.
using System.Collections.Generic;
using CloudOnce.Internal;

namespace CloudOnce
{
    public static class Achievements
    {
        private static readonly Dictionary<string, UnifiedAchievement> all = new Dictionary<string, UnifiedAchievement>();

        private static UnifiedAchievement Get(string id)
        {
            UnifiedAchievement a;
            if (!all.TryGetValue(id, out a)) all[id] = a = new UnifiedAchievement(id);
            return a;
        }

        public static UnifiedAchievement beachParty { get { return Get("beachParty"); } }
        public static UnifiedAchievement birdWatcher { get { return Get("birdWatcher"); } }
        public static UnifiedAchievement flyboyConst { get { return Get("flyboyConst"); } }
        public static UnifiedAchievement flyboy747 { get { return Get("flyboy747"); } }
        public static UnifiedAchievement locomotive { get { return Get("locomotive"); } }
        public static UnifiedAchievement tourjour { get { return Get("tourjour"); } }
        public static UnifiedAchievement burger { get { return Get("burger"); } }
        public static UnifiedAchievement crusher { get { return Get("crusher"); } }
        public static UnifiedAchievement radarLove { get { return Get("radarLove"); } }
        public static UnifiedAchievement nightOwl { get { return Get("nightOwl"); } }
        public static UnifiedAchievement raltavelBirthday { get { return Get("raltavelBirthday"); } }
        public static UnifiedAchievement redEye { get { return Get("redEye"); } }
        public static UnifiedAchievement pleaser { get { return Get("pleaser"); } }
        public static UnifiedAchievement eras_unlocked1 { get { return Get("eras_unlocked1"); } }
        public static UnifiedAchievement eras_unlocked2 { get { return Get("eras_unlocked2"); } }
        public static UnifiedAchievement eras_unlocked3 { get { return Get("eras_unlocked3"); } }
        public static UnifiedAchievement eras_unlocked4 { get { return Get("eras_unlocked4"); } }
        public static UnifiedAchievement friends_playing { get { return Get("friends_playing"); } }
        public static UnifiedAchievement in_a_row_logins1 { get { return Get("in_a_row_logins1"); } }
        public static UnifiedAchievement in_a_row_logins2 { get { return Get("in_a_row_logins2"); } }
        public static UnifiedAchievement in_a_row_logins3 { get { return Get("in_a_row_logins3"); } }
        public static UnifiedAchievement hoops_cleared1 { get { return Get("hoops_cleared1"); } }
        public static UnifiedAchievement hoops_cleared2 { get { return Get("hoops_cleared2"); } }
        public static UnifiedAchievement hoops_cleared3 { get { return Get("hoops_cleared3"); } }
    }

    public static class Leaderboards
    {
        private static readonly UnifiedLeaderboard overallScore = new UnifiedLeaderboard("overall_score");

        public static UnifiedLeaderboard overall_score { get { return overallScore; } }
    }
}

namespace CloudOnce.Internal
{
    /// <summary>
    /// The CloudOnce UnifiedAchievement also unlocks and reveals the achievement on the platform.
    /// This stub keeps only the id.
    /// </summary>
    public class UnifiedAchievement
    {
        public UnifiedAchievement(string id) { ID = id; }

        /// <summary>The platform id of the achievement.</summary>
        public string ID { get; private set; }
    }

    /// <summary>
    /// CloudOnce's UnifiedLeaderboard also submits scores, but this stub keeps only the id.
    /// </summary>
    public class UnifiedLeaderboard
    {
        public UnifiedLeaderboard(string id) { ID = id; }

        /// <summary>The platform id of the leaderboard.</summary>
        public string ID { get; private set; }
    }
}
