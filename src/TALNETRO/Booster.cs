using System;

namespace TALNETRO
{
    /// <summary>
    /// A ticket booster: while active, tickets earned in play are multiplied by Influence until
    /// ExpirationTime (UTC). Stored with the offline cache.
    /// The SUPER, MEGA and EPIC families multiply by 2, 3 and 4 (the daily bonus's 2X, 3X and 4X boosters);
    /// a family's nX variant lasts n times the 5-minute base the daily bonus shows.
    /// </summary>
    [Serializable]
    public class Booster
    {
        private const double BASE_SECONDS = 300;

        public bool Active;
        public BoosterType Type;
        public DateTime AcceptedTime;
        public DateTime ExpirationTime;
        public int Influence;

        /// <summary>
        /// The type for a server booster name (the BoosterType names, e.g. "SUPER2X"); NONE when unknown.
        /// </summary>
        public static BoosterType GetTypeFromString(string name)
        {
            BoosterType type;
            if (string.IsNullOrEmpty(name) || !Enum.TryParse(name, true, out type))
            {
                return BoosterType.NONE;
            }
            return type;
        }

        /// <summary>
        /// How long a booster of this type lasts, in seconds, when activated without the server.
        /// </summary>
        public static double GetExpirationOffline(BoosterType type)
        {
            if (type == BoosterType.NONE)
            {
                return 0;
            }
            int times = type < BoosterType.SUPER2X ? 1 : (type - BoosterType.SUPER2X) % 6 + 2;
            return BASE_SECONDS * times;
        }

        /// <summary>
        /// The ticket multiplier of this type when activated without the server.
        /// </summary>
        public static int GetInfluenceOffline(BoosterType type)
        {
            if (type == BoosterType.NONE)
            {
                return 1;
            }
            int family = type < BoosterType.SUPER2X ? type - BoosterType.SUPER : (type - BoosterType.SUPER2X) / 6;
            return family + 2;
        }
    }
}
