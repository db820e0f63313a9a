// Stand-in for the VoxelBusters Native Plugins game services: a local player and local best scores.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace VoxelBusters.NativePlugins
{
    public enum eLeaderboardTimeScope
    {
        TODAY,
        WEEK,
        ALL_TIME
    }

    public class LocalUser
    {
        public bool IsAuthenticated { get; private set; }

        public string Alias
        {
            get { return IsAuthenticated ? "Local Player" : null; }
        }

        /// <summary>
        /// Succeeds at once with no sign-in prompt and no error, unlike the platform service, whose
        /// sign-in can fail or be cancelled.
        /// </summary>
        public void Authenticate(Action<bool, string> onCompletion)
        {
            IsAuthenticated = true;
            if (onCompletion != null)
            {
                onCompletion(true, null);
            }
        }

        public override string ToString()
        {
            return string.Format("[LocalUser: Alias={0}, IsAuthenticated={1}]", Alias, IsAuthenticated);
        }
    }

    public class GameServices
    {
        private readonly LocalUser m_localUser = new LocalUser();
        private readonly Dictionary<string, long> m_bestScores = new Dictionary<string, long>();

        public LocalUser LocalUser
        {
            get { return m_localUser; }
        }

        /// <summary>
        /// Fixed true here; the plugin reports whether the platform's game service is there.
        /// </summary>
        public bool IsAvailable()
        {
            return true;
        }

        public void ReportScoreWithGlobalID(string globalID, long score, Action<bool, string> onCompletion)
        {
            if (!m_localUser.IsAuthenticated)
            {
                if (onCompletion != null)
                {
                    onCompletion(false, "The local user is not signed in.");
                }
                return;
            }
            long best;
            if (!m_bestScores.TryGetValue(globalID, out best) || score > best)
            {
                m_bestScores[globalID] = score;
            }
            if (onCompletion != null)
            {
                onCompletion(true, null);
            }
        }

        /// <summary>
        /// Logs the local best instead of opening the platform's leaderboard view.
        /// </summary>
        public void ShowLeaderboardUIWithGlobalID(string globalID, eLeaderboardTimeScope timeScope, Action<string> onCompletion)
        {
            long best;
            if (m_localUser.IsAuthenticated && m_bestScores.TryGetValue(globalID, out best))
            {
                Debug.Log(string.Format("Leaderboard {0} ({1}): {2} {3}", globalID, timeScope, m_localUser.Alias, best));
            }
            else
            {
                Debug.Log(string.Format("Leaderboard {0} ({1}): no scores", globalID, timeScope));
            }
            if (onCompletion != null)
            {
                onCompletion(null);
            }
        }
    }
}
