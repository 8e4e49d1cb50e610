// Stand-in for the game server: its in-memory state (apps, users, pots, winners, scores) and the rules that change it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;
using EventInfo = (string Name, long Credit, bool Special);

namespace GameServerStandIn
{
    public class App
    {
        public string Id;
        public string Token;
        public string DeviceId;
        public bool RefUsed;
    }

    public class Player
    {
        public int Number;
        public string Id;
        public string Token;
        public string GuestId;
        public string DeviceId;
        public string Email;
        public string PassHash;
        public string FbId;
        public string Name = string.Empty;
        public string LastName = string.Empty;
        public string RefCode;
        public string RefUsed = string.Empty;
        public string BirthDate = string.Empty;
        public string Charity = string.Empty;
        public string CashEmail = string.Empty;
        public bool PolicyAccepted;
        public bool TutorialViewed;
        public long Credit;
        public long Lifetime;
        public long Bank;
        public long LastDrawCredit;
        public long RefTickets;
        public long RefPeople;
        public double CashBalance;
        public double PendingCash;
        public DateTime Created;
        public DateTime LastUpdate;
        public DateTime LastLogin;
        public DateTime LastDaily;
        public int Streak;
        public string BoosterName;
        public float BoosterTimes;
        public DateTime BoosterExpiry;
        public Dictionary<string, int> Challenges = new Dictionary<string, int>();
        public HashSet<string> BonusCodes = new HashSet<string>();
        public Dictionary<string, string> Achievements = new Dictionary<string, string>();
        public List<EarnedRow> Earned = new List<EarnedRow>();
        public List<object> Invites = new List<object>();
        public List<object> Messages = new List<object>();
    }

    /// <summary>
    /// One draw result; the field names are the client's WinnerData.
    /// </summary>
    public class WinnerRecord
    {
        public int winnerType;
        public int type;
        public string winnerId;
        public string winnerUserId;
        public string productName;
        public long drawActualAmount;
        public long drawAmountMax;
        public long drawAmountMin;
        public string fbId;
        public string maxRangeOfWinner;
        public string minRangeOfWinner;
        public long totalCreditForDraw;
        public long winnerTotalCreditAtDraw;
        public int drawRandomNumber;
        public string potName;
        public string created;
        public string lastUpdate;
        public string levelName;
        public int likes;
        public string winnerImage;
        public string blurb;
        public string winnerName;
        public string winnerLastName;
        public string country;
        [JsonIgnore]
        public HashSet<string> Likers = new HashSet<string>();
    }

    /// <summary>
    /// One wallet line; the field names are the client's EarnedList (type 1 referral, 3 tickets converted to cash, 4 draw prize).
    /// </summary>
    public class EarnedRow
    {
        public string userId;
        public int type;
        public double amount;
        public string baseName;
        public string baseLastname;
        public string baseFbId;
    }

    public class ScoreRow
    {
        public string Game;
        public Player Player;
        public long Score;
        public string Id;
        public DateTime Created;
        public DateTime Updated;
    }

    public class ServerState
    {
        #region Knobs
        public const string Product = "talnetro-games-36";
        public const string AppVersion = "1.0.9";
        public const int BundleVersion = 16;
        public const long PotPrize = 1000;
        public const long DefaultLevelTickets = 1000;
        public const long DailyTickets = 50;
        public const int BoosterSeconds = 300;
        public const int MinAge = 13;
        public const double CashConAmt = 0.1;
        public const long CashConTkt = 10000;
        public const int LeaderboardSize = 10;
        #endregion

        /// <summary>
        /// Every event the client queues, with its ticket value; special events do not count toward the lifetime credit (as in ScoreManager).
        /// </summary>
        public static readonly EventInfo[] Events =
        {
            ("GameDaringDescent-TicketEvent", 1, false),
            ("GameDaringDescent-ScoreEvent", 1, false),
            ("GameDaringDescent-Challenge", 2500, true),
            ("GameDaringDescent-CharacterBonus", 1, true),
            ("user_bonus", 2500, true),
            ("user_bonus_sp26", 1000, true),
            ("user_referral", 2500, true),
            ("user_daily_deal", DailyTickets, true),
            ("rewards", 1, true),
            ("AdMediation-WatchAVideo", 25, true),
            ("AdMediation-TweetAboutUs", 50, true),
            ("AdMediation-FollowUsOnTwitter", 50, true),
            ("AdMediation-NativeXOfferWall", 1, true),
            ("AdMediation-TapJoyOfferWall", 1, true),
            ("AdMediation-SuperSonicOfferWall", 1, true),
            ("AdVideoWatch-Daily-Display", 10, false),
            ("slot_winning_losing", 1, true)
        };

        public static readonly string[] CharityNames = { "Children's Hospital Fund", "Clean Water Project", "Animal Rescue League", "Food Bank Network" };

        public readonly Dictionary<string, App> Apps = new Dictionary<string, App>();
        public readonly Dictionary<string, Player> Players = new Dictionary<string, Player>();
        public readonly List<WinnerRecord> Winners = new List<WinnerRecord>();
        public readonly List<ScoreRow> Scores = new List<ScoreRow>();
        public readonly Dictionary<string, long> AveragesByPot = new Dictionary<string, long>();
        public readonly DateTime Started = DateTime.UtcNow;
        public readonly int PotSeconds;
        /// <summary>The lifetime tickets that make one level.</summary>
        public readonly long LevelTickets;
        /// <summary>The newest app version (an older one is offered the update) and the lowest one accepted (an older one must update).</summary>
        public string NewestVersion = AppVersion;
        public string LowestVersion = AppVersion;
        public DateTime Target;
        public DateTime LastDraw = DateTime.MinValue;
        public string LastPot = string.Empty;
        private readonly Random _random = new Random();

        public ServerState(int potSeconds, long levelTickets = DefaultLevelTickets)
        {
            PotSeconds = potSeconds;
            LevelTickets = levelTickets;
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            Target = DateTimeOffset.FromUnixTimeSeconds((now / potSeconds + 1) * potSeconds).UtcDateTime;
        }

        public string PotName
        {
            get { return "pot-" + Target.ToString("yyyyMMdd-HHmmss", CultureInfo.InvariantCulture); }
        }

        public static string Format(DateTime time)
        {
            return time.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }

        public static string NewId()
        {
            return Guid.NewGuid().ToString("N");
        }

        public long Level(Player player)
        {
            return 1 + player.Lifetime / LevelTickets;
        }

        #region Users
        public Player AddPlayer(string defaultName)
        {
            Player player = new Player { Number = Players.Count + 1, Id = NewId(), Created = DateTime.UtcNow };
            player.Name = defaultName + " " + player.Number;
            player.RefCode = "ref" + player.Number;
            Players[player.Id] = player;
            return player;
        }

        public Player Find(Func<Player, bool> match)
        {
            return Players.Values.FirstOrDefault(match);
        }

        /// <summary>
        /// A login hands out a new token; the one before stops working.
        /// </summary>
        public void Login(Player player)
        {
            player.Token = NewId();
            player.LastLogin = player.LastUpdate = DateTime.UtcNow;
        }

        public static bool BoosterActive(Player player)
        {
            return player.BoosterName != null && player.BoosterExpiry > DateTime.UtcNow;
        }

        /// <summary>
        /// SUPER, MEGA and EPIC give 2, 3 and 4 times; their nX variants give (n+1)/2 times (BoosterType's comments). 0 for any other name.
        /// </summary>
        public static float BoosterTimes(string name)
        {
            string[] families = { "SUPER", "MEGA", "EPIC" };
            int family = Array.FindIndex(families, f => name.StartsWith(f, StringComparison.Ordinal));
            string rest = family < 0 ? null : name.Substring(families[family].Length);
            if (rest == string.Empty)
            {
                return family + 2;
            }
            if (rest != null && rest.Length == 2 && rest[1] == 'X' && rest[0] >= '2' && rest[0] <= '7')
            {
                return (rest[0] - '0' + 1) / 2f;
            }
            return 0;
        }
        #endregion

        #region Credits
        /// <summary>
        /// Adds the ticket value of each entry's event times its num, all or nothing. Returns 0, or the client's code for the first bad entry:
        /// 7 an unknown bonus code, 8 a bonus code already used, -1 an unknown event or count. A code the user typed ends in "!".
        /// </summary>
        public int AddCredits(Player player, List<Dictionary<string, string>> entries)
        {
            List<(EventInfo Event, long Num, string Code)> valid = new List<(EventInfo, long, string)>();
            foreach (Dictionary<string, string> entry in entries)
            {
                string name = Get(entry, "eventName").Trim('_');
                EventInfo ev = Events.FirstOrDefault(e => e.Name == name);
                long num;
                if (ev.Name == null || !long.TryParse(Get(entry, "num"), out num) || num < 0)
                {
                    return -1;
                }
                string code = Get(entry, "code");
                code = code == "NO_BONUS" ? string.Empty : code.TrimEnd('!');
                if (code != string.Empty && !Events.Any(e => e.Name == "user_bonus_" + code))
                {
                    return 7;
                }
                if (code != string.Empty && player.BonusCodes.Contains(code))
                {
                    return 8;
                }
                valid.Add((ev, num, code));
            }

            foreach ((EventInfo ev, long num, string code) in valid)
            {
                player.Credit += ev.Credit * num;
                player.Lifetime += ev.Special ? 0 : ev.Credit * num;
                if (ev.Name.EndsWith("-Challenge", StringComparison.Ordinal))
                {
                    player.Challenges[ev.Name] = player.Challenges.GetValueOrDefault(ev.Name) + 1;
                }
                if (code != string.Empty)
                {
                    player.BonusCodes.Add(code);
                }
            }
            return 0;
        }

        public static void Earn(Player owner, Player about, int type, double amount)
        {
            owner.Earned.Add(new EarnedRow { userId = about.Id, type = type, amount = amount, baseName = about.Name, baseLastname = about.LastName, baseFbId = about.FbId ?? string.Empty });
        }

        public static string Get(Dictionary<string, string> fields, string key)
        {
            string value;
            return fields.TryGetValue(key, out value) ? value : string.Empty;
        }

        public static long EventCredit(string name)
        {
            return Events.First(e => e.Name == name).Credit;
        }

        /// <summary>
        /// Once per UTC day; the multiplier counts the days in a row, up to a week. Returns null when today's is used.
        /// </summary>
        public object Daily(Player player)
        {
            DateTime today = DateTime.UtcNow.Date;
            if (player.LastDaily == today)
            {
                return null;
            }
            player.Streak = player.LastDaily == today.AddDays(-1) ? Math.Min(7, player.Streak + 1) : 1;
            player.LastDaily = today;
            return new { amount = DailyTickets, multiplier = player.Streak, type = 0 };
        }

        /// <summary>
        /// 0 when used; 1 an unknown code, -2 this user used one already, -3 the user's own code, -4 this device used one already.
        /// Both sides get the user_referral tickets; the owner also earns one conversion's cash.
        /// </summary>
        public int UseRefCode(Player player, App app, string code)
        {
            Player owner = Find(p => string.Equals(p.RefCode, code, StringComparison.OrdinalIgnoreCase));
            if (owner == null)
            {
                return 1;
            }
            if (owner == player)
            {
                return -3;
            }
            if (player.RefUsed != string.Empty)
            {
                return -2;
            }
            if (app.RefUsed)
            {
                return -4;
            }

            long tickets = EventCredit("user_referral");
            player.RefUsed = owner.RefCode;
            app.RefUsed = true;
            player.Credit += tickets;
            owner.Credit += tickets;
            owner.RefTickets += tickets;
            owner.RefPeople++;
            owner.CashBalance += CashConAmt;
            owner.LastUpdate = DateTime.UtcNow;
            Earn(owner, player, 1, CashConAmt);
            return 0;
        }
        #endregion

        #region Pots and draws
        /// <summary>
        /// Draws every pot whose time is up, before the request that follows changes anything.
        /// </summary>
        public void Tick()
        {
            while (DateTime.UtcNow >= Target)
            {
                Draw();
                Target = Target.AddSeconds(PotSeconds);
            }
        }

        public long Average(string potName)
        {
            if (potName != PotName)
            {
                return AveragesByPot.GetValueOrDefault(potName);
            }
            List<Player> entrants = Players.Values.Where(p => p.Credit > 0).ToList();
            return entrants.Count == 0 ? 0 : entrants.Sum(p => p.Credit) / entrants.Count;
        }

        /// <summary>
        /// Picks a ticket at random among all users' current credits; its owner wins the prize, in dollars to the wallet. Every user's credits then start over.
        /// </summary>
        private void Draw()
        {
            List<Player> entrants = Players.Values.Where(p => p.Credit > 0).OrderBy(p => p.Number).ToList();
            long total = entrants.Sum(p => p.Credit);
            AveragesByPot[PotName] = Average(PotName);
            if (total > 0)
            {
                long ticket = _random.NextInt64(1, total + 1);
                long low = 1;
                Player winner = entrants[0];
                foreach (Player p in entrants)
                {
                    if (ticket < low + p.Credit)
                    {
                        winner = p;
                        break;
                    }
                    low += p.Credit;
                }

                Winners.Insert(0, new WinnerRecord
                {
                    winnerId = NewId(), winnerUserId = winner.Id, productName = Product, drawActualAmount = PotPrize, drawAmountMax = PotPrize,
                    drawAmountMin = PotPrize, fbId = winner.FbId ?? string.Empty, minRangeOfWinner = low.ToString(),
                    maxRangeOfWinner = (low + winner.Credit - 1).ToString(), totalCreditForDraw = total, winnerTotalCreditAtDraw = winner.Credit,
                    drawRandomNumber = (int)ticket, potName = PotName, created = Format(Target), lastUpdate = Format(Target),
                    levelName = Level(winner).ToString(), winnerImage = string.Empty, blurb = string.Empty, winnerName = winner.Name,
                    winnerLastName = winner.LastName, country = string.Empty
                });
                winner.CashBalance += PotPrize;
                Earn(winner, winner, 4, PotPrize);
                winner.Messages.Add(new { message = "You won the draw " + PotName + ": $" + PotPrize + "!", type = 0, reward = 0L, thumbnail = string.Empty, buttonText = "Ok", buttonLink = string.Empty, xtr1 = string.Empty, xtr2 = string.Empty, popup = true, status = 1, subject = "Winner", bonusId = string.Empty, expiration = 0L });
            }

            foreach (Player p in Players.Values)
            {
                p.LastDrawCredit = p.Credit;
                p.Credit = 0;
                p.LastUpdate = Target;
            }
            LastPot = PotName;
            LastDraw = Target;
        }
        #endregion
    }
}
