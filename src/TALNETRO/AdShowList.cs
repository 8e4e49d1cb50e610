using System.Collections.Generic;
using LanlaTix;

namespace TALNETRO
{
    /// <summary>
    /// The server's ad rules by player level (the "adsdist" section): each AdChecking covers levels
    /// levelMin..levelMax with a frequency, and a frequency of 0, or no rule for the level, means no ad.
    /// </summary>
    public class AdShowList
    {
        private List<AdChecking> _banners;
        private List<AdChecking> _videos;

        public AdShowList(List<AdChecking> banners, List<AdChecking> interstitials, List<AdChecking> videos)
        {
            _banners = banners;
            _videos = videos;
        }

        public bool ShowBanner(long level)
        {
            return Frequency(_banners, level) > 0;
        }

        public int CountVideo(long level)
        {
            return Frequency(_videos, level);
        }

        private static int Frequency(List<AdChecking> rules, long level)
        {
            if (rules != null)
            {
                foreach (AdChecking rule in rules)
                {
                    if (level >= rule.levelMin && level <= rule.levelMax)
                    {
                        return rule.frequency;
                    }
                }
            }
            return 0;
        }
    }
}
