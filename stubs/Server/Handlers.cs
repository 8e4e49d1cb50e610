// Stand-in for the game server: the /wgr/rest calls of protocol.md section 2, each answered from the state in the shapes the client parses.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;
using static GameServerStandIn.ServerState;

namespace GameServerStandIn
{
    /// <summary>
    /// The code and data of an answer; a negative code is read by the client as a 412 with that code.
    /// </summary>
    public class Reply
    {
        public int Code;
        public object Data;

        public Reply(int code, object data = null)
        {
            Code = code;
            Data = data;
        }

        public static Reply Ok(object data = null)
        {
            return new Reply(0, data ?? new object());
        }
    }

    public class Request
    {
        public string Id;
        public Dictionary<string, string> Fields;
        public App App;
        public Player Player;

        public string this[string key]
        {
            get { return Get(Fields, key); }
        }
    }

    public class Handlers
    {
        private const string Root = "/wgr/rest/";

        private readonly ServerState _state;
        private readonly Dictionary<string, Func<Request, Reply>> _routes = new Dictionary<string, Func<Request, Reply>>();

        public Handlers(ServerState state)
        {
            _state = state;

            #region App, version and login
            Route("app/al_", q =>
            {
                if (q.Id == string.Empty)
                {
                    return new Reply(-1);
                }
                App app = _state.Apps.Values.FirstOrDefault(a => a.DeviceId == q.Id);
                if (app == null)
                {
                    app = new App { Id = NewId(), DeviceId = q.Id };
                    _state.Apps[app.Id] = app;
                }
                app.Token = NewId();
                return Reply.Ok(new { appId = app.Id, token = app.Token });
            });
            Route("version/getbv_", q => Reply.Ok(BundleVersion.ToString()));
            Route("version/chkver", q => Reply.Ok(_state.NewestVersion));
            Route("app/bundleused_", q => Reply.Ok());
            Route("app/prodinfo", q =>
            {
                // The path id is the client's version: below the lowest accepted it must update (2), below the newest it may (1).
                Version version = Version.Parse(q.Id);
                object info = new { scoreEventFactor = 1f, version = _state.NewestVersion, time = Format(DateTime.UtcNow), talnetroAdIdData = InHouseAdId + ",1", talnetroAdFreeStuff = string.Empty };
                return version < Version.Parse(_state.LowestVersion) ? new Reply(-2) : new Reply(version < Version.Parse(_state.NewestVersion) ? 1 : 0, info);
            });
            Route("user/loginguest_", q =>
            {
                if (q["deviceId"] == string.Empty)
                {
                    return new Reply(-1);
                }
                Player player = _state.Find(p => p.GuestId != null && p.DeviceId == q["deviceId"]);
                if (player == null)
                {
                    player = _state.AddPlayer("Guest");
                    player.GuestId = NewId();
                    player.DeviceId = q["deviceId"];
                }
                return Login(player);
            });
            Route("user/add_", q =>
            {
                string email = q.Id.Trim().ToLowerInvariant();
                if (email == string.Empty || q["pass"] == string.Empty)
                {
                    return new Reply(-1);
                }
                if (_state.Find(p => p.Email == email) != null)
                {
                    return new Reply(1);
                }
                Player player = Guest(q["gid"]) ?? _state.AddPlayer("Player");
                player.Email = email;
                player.PassHash = q["pass"];
                player.Name = q["name"];
                player.LastName = q["lastName"];
                player.GuestId = null;
                return Login(player);
            });
            Route("user/login_", q =>
            {
                Player player = _state.Find(p => p.Email == q.Id.Trim().ToLowerInvariant());
                return player == null ? new Reply(-1) : player.FbId != null ? new Reply(-6) : player.PassHash != q["password"] ? new Reply(-2) : Login(player);
            });
            Route("user/loginfb_", q =>
            {
                if (q.Id == string.Empty || q["fbUserAccessToken"] == string.Empty)
                {
                    return new Reply(-1);
                }
                Player player = _state.Find(p => p.FbId == q.Id) ?? Guest(q["gid"]) ?? _state.AddPlayer("Player");
                player.FbId = q.Id;
                player.GuestId = null;
                return Login(player);
            });
            Route("user/passchg_", q =>
            {
                Player player = _state.Find(p => p.Email == q["email"].Trim().ToLowerInvariant());
                return player == null ? new Reply(-1) : player.FbId != null ? new Reply(-6) : Reply.Ok();
            });
            UserRoute("user/switchfb_", q =>
            {
                if (q["fbUserAccessToken"] == string.Empty)
                {
                    return new Reply(-1);
                }
                if (_state.Find(p => p.FbId == q["facebookId"] && p != q.Player) != null)
                {
                    return new Reply(-7);
                }
                q.Player.FbId = q["facebookId"];
                q.Player.GuestId = null;
                return Reply.Ok(UserJson(q.Player));
            });
            UserRoute("user/logout_", q =>
            {
                q.Player.Token = null;
                return Reply.Ok();
            });
            UserRoute("user/xtrupd_", q =>
            {
                DateTime birth;
                if (q["birthDate"] != string.Empty)
                {
                    if (!DateTime.TryParseExact(q["birthDate"], "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out birth))
                    {
                        return new Reply(-1);
                    }
                    if (birth > DateTime.UtcNow)
                    {
                        return new Reply(-2);
                    }
                    if (birth.AddYears(MinAge) > DateTime.UtcNow)
                    {
                        return new Reply(-4);
                    }
                    q.Player.BirthDate = q["birthDate"];
                }
                q.Player.PolicyAccepted = q["termsFlag"] == "1";
                return Reply.Ok();
            });
            UserRoute("user/settutorial_", q =>
            {
                q.Player.TutorialViewed = true;
                return Reply.Ok();
            });
            UserRoute("pushn/adduser_", q => Reply.Ok(), false);
            #endregion

            #region User data
            UserRoute("user/al_", q => Reply.Ok(Sections(q, "events", "adsdist", "pot", "countdown", "summ", "specialE", "charities", "user")), false);
            UserRoute("user/up_", q => Reply.Ok(Sections(q, "pot", "countdown", "user")), false);
            UserRoute("user/ub_", q => Reply.Ok(Sections(q, "pot", "countdown", "summ", "specialE", "user")), false);
            UserRoute("user/get_", q => Reply.Ok(UserInfo(q.Player)), false);
            UserRoute("userbooster/getsumm_", q => Reply.Ok(Booster(q.Player)), false);
            UserRoute("userbooster/addact_", q =>
            {
                float times = BoosterTimes(q["boosterName"]);
                if (times <= 0)
                {
                    return new Reply(-5);
                }
                q.Player.BoosterName = q["boosterName"];
                q.Player.BoosterTimes = times;
                q.Player.BoosterExpiry = DateTime.UtcNow.AddSeconds(BoosterSeconds);
                return Reply.Ok(new { times, boosterName = q.Player.BoosterName, rowsEffected = 1, expiry = (long)BoosterSeconds });
            });
            UserRoute("deals/getDailyDealInfo_", q =>
            {
                object info = _state.Daily(q.Player);
                return info == null ? new Reply(-2) : Reply.Ok(info);
            });
            #endregion

            #region Credits, bank and cash
            UserRoute("credit/add_", q =>
            {
                List<Dictionary<string, string>> entries = q["combo"] == string.Empty ? new List<Dictionary<string, string>> { q.Fields } : q["combo"].Split('&').Select(ComboEntry).ToList();
                int code = _state.AddCredits(q.Player, entries);
                return code != 0 ? new Reply(code) : Reply.Ok(new { userId = q.Player.Id, potName = _state.PotName, currentCredit = q.Player.Credit, lifetimeCredit = q.Player.Lifetime, wasAdded = 1 });
            });
            UserRoute("credit/check_", q =>
            {
                string name = q["eventName"];
                if (!Events.Any(e => e.Name == name))
                {
                    return new Reply(-1);
                }
                return name.StartsWith("user_bonus_", StringComparison.Ordinal) && q.Player.BonusCodes.Contains(name.Substring(11)) ? new Reply(8) : Reply.Ok(EventCredit(name).ToString());
            }, false);
            UserRoute("user/bdeposit", q => MoveTickets(q.Player, q["amount"], true));
            UserRoute("user/bwithdraw", q => MoveTickets(q.Player, q["amount"], false));
            UserRoute("tran/pclaim", q =>
            {
                double amount;
                if (!double.TryParse(q["amount"], NumberStyles.Float, CultureInfo.InvariantCulture, out amount) || amount <= 0 || amount > q.Player.CashBalance + 0.001)
                {
                    return new Reply(-1);
                }
                q.Player.CashBalance = Math.Max(0, q.Player.CashBalance - amount);
                q.Player.PendingCash += amount;
                q.Player.CashEmail = q["cashemail"];
                return Reply.Ok(new { cashBalance = q.Player.CashBalance, pendingBalance = q.Player.PendingCash });
            });
            UserRoute("tran/pconv", q =>
            {
                long tickets;
                if (!long.TryParse(q["amount"], out tickets) || tickets <= 0 || tickets > q.Player.Credit)
                {
                    return new Reply(-1);
                }
                double dollars = tickets * CashConAmt / CashConTkt;
                q.Player.Credit -= tickets;
                q.Player.CashBalance += dollars;
                Earn(q.Player, q.Player, 3, dollars);
                return Reply.Ok(new { tickets = tickets.ToString(), dollars = dollars.ToString(CultureInfo.InvariantCulture) });
            });
            #endregion

            #region Referrals
            UserRoute("user/setrefused_", q =>
            {
                int code = _state.UseRefCode(q.Player, q.App, q["refCode"]);
                return code == 0 ? Reply.Ok() : new Reply(code);
            });
            UserRoute("user/addpendref_", q =>
            {
                string[] parts = q["nameLastNames"].Split('|');
                for (int i = 0; i + 1 < parts.Length; i += 2)
                {
                    q.Player.Invites.Add(new { name = parts[i], lastName = parts[i + 1].Split("$&$")[0], profileImage = string.Empty, amount = 0L, fbId = string.Empty, created = Format(DateTime.UtcNow), lastUpdate = Format(DateTime.UtcNow), refCode = q.Player.RefCode, totalDrawAmount = 0L });
                }
                return Reply.Ok();
            });
            UserRoute("user/lstearned", q => Reply.Ok(q.Player.Earned), false);
            UserRoute("user/lstearnedref_", q => Reply.Ok(q.Player.Earned.Where(e => e.type == 1)), false);
            UserRoute("user/lstpendref_", q => Reply.Ok(q.Player.Invites), false);
            #endregion

            #region Pots, winners and charity
            Route("pot/get_", q => Reply.Ok(Pots()));
            Route("pot/countdown_", q => Reply.Ok(new[] { Countdown() }));
            Route("draw/avg_", q => Reply.Ok(_state.Average(q["potName"])));
            Route("winner/get_", q =>
            {
                int count = FirstInt(q, 0, "count", "num", "number", "winnerNum", "limit", "size");
                count = count > 0 ? count : 10;
                int page = Math.Max(1, FirstInt(q, 1, "page"));
                return Reply.Ok(_state.Winners.Skip((page - 1) * count).Take(count));
            });
            Route("winner/like_", q =>
            {
                WinnerRecord winner = _state.Winners.FirstOrDefault(w => w.winnerId == q.Id);
                Player player = q["token"] == string.Empty ? null : _state.Find(p => p.Token == q["token"]);
                if (q["token"] != string.Empty && player == null)
                {
                    return new Reply(-10);
                }
                if (winner == null)
                {
                    return new Reply(-1);
                }
                if (winner.Likers.Add(player != null ? player.Id : NewId()))
                {
                    winner.likes++;
                }
                return Reply.Ok(new { likes = winner.likes });
            });
            Route("charity/get_", q => Reply.Ok(Charities()));
            UserRoute("user/updchar_", q =>
            {
                q.Player.Charity = q["charityName"];
                return Reply.Ok();
            });
            #endregion

            #region Scores and achievements
            UserRoute("user/addscorelb_", AddScore);
            UserRoute("user/addscorepalb_", AddScore);
            UserRoute("user/getscorepalb_", q =>
            {
                ScoreRow row = ScoreOf(q);
                return Reply.Ok(row == null ? string.Empty : row.Score.ToString());
            }, false);
            UserRoute("user/addusrachvmnt_", q =>
            {
                q.Player.Achievements[q["gameName"]] = q["achievements"];
                return Reply.Ok();
            });
            UserRoute("user/getusrachvmnt_", q => Reply.Ok(q.Player.Achievements.GetValueOrDefault(q["gameName"], string.Empty)), false);
            #endregion

            #region Texts, ads and traces
            Route("dt/getsm", q =>
            {
                Player player = _state.Players.GetValueOrDefault(q["userId"]);
                string share = "Play free games and win cash prizes!" + (player == null ? string.Empty : " Use my code " + player.RefCode.ToUpperInvariant() + ".");
                object[] messages = player == null ? new object[0] : player.Messages.ToArray();
                if (player != null)
                {
                    player.Messages.Clear();
                }
                return Reply.Ok(new { dtext = new[] { SocialText("facebook", share), SocialText("twitter", share) }, umessages = messages });
            });
            // The in-house video ads asked for by id (the free-stuff list, under "freestuff/", has none).
            Route("winrads/getads", q => Reply.Ok(q.Id.StartsWith("freestuff/", StringComparison.Ordinal) || !q["talnetroAdIds"].Split(',').Contains(InHouseAdId.ToString())
                ? new object[0] : new object[] { new { adId = InHouseAdId, adLink = "https://rest.draw-service.example" + InHouseVideo, iOSID = string.Empty, androidID = "com.example.inhouse", name = "In-house video" } }));
            Route("trace/manual_", q => Reply.Ok());
            #endregion
        }

        /// <summary>
        /// Draws any pot that is due, then answers: an unknown path with -1, an unknown app or app token with -11.
        /// </summary>
        public string Handle(string path, Dictionary<string, string> fields)
        {
            _state.Tick();
            string[] parts = path.StartsWith(Root, StringComparison.Ordinal) ? path.Substring(Root.Length).Split('/', 3) : new string[0];
            string key = parts.Length > 1 ? parts[0] + "/" + parts[1] : string.Empty;
            Request q = new Request { Id = parts.Length > 2 ? parts[2] : string.Empty, Fields = fields };
            Func<Request, Reply> handler;
            Reply reply;
            if (!_routes.TryGetValue(key, out handler))
            {
                reply = new Reply(-1);
            }
            else if (key != "app/al_" && (!_state.Apps.TryGetValue(q["appId"], out q.App) || q.App.Token != q["appToken"]))
            {
                reply = new Reply(-11);
            }
            else
            {
                reply = handler(q);
            }
            return JsonConvert.SerializeObject(reply.Data == null ? new object[] { new { code = reply.Code } } : new object[] { new { code = reply.Code }, reply.Data });
        }

        /// <summary>The one in-house video ad, whose video the server serves itself (Page).</summary>
        private const int InHouseAdId = 1;
        private const string InHouseVideo = "/ads/in-house-1.mp4";

        /// <summary>
        /// The web pages the code fetches by host (GAME_HOSTS maps them here), as HTML; null for any other path. The contest rules
        /// (Account.cs) tell the server's own rules; the in-house ad's video is a blank placeholder.
        /// </summary>
        public string Page(string path)
        {
            if (path == InHouseVideo)
            {
                return string.Empty;
            }
            if (path != "/rules-plain")
            {
                return null;
            }
            return "<html><head><title>Official Rules</title></head><body><h1>Official Rules</h1>" +
                "<p>No purchase necessary. Open to players aged " + MinAge + " &amp; over.</p>" +
                "<p>Each ticket in the pot is one entry. The draw picks one ticket at random; its owner wins $" + PotPrize.ToString("N0", CultureInfo.InvariantCulture) + ", paid to the wallet.</p>" +
                "</body></html>";
        }

        #region Routing
        private void Route(string key, Func<Request, Reply> handler)
        {
            _routes[key] = handler;
        }

        /// <summary>
        /// A per-user call: the path id is the user id and the `token` field must be that user's current token, else code 10 (session expired).
        /// </summary>
        private void UserRoute(string key, Func<Request, Reply> handler, bool changes = true)
        {
            _routes[key] = q =>
            {
                if (!_state.Players.TryGetValue(q.Id, out q.Player) || q.Player.Token == null || q.Player.Token != q["token"])
                {
                    return new Reply(-10);
                }
                Reply reply = handler(q);
                if (changes && reply.Code == 0)
                {
                    q.Player.LastUpdate = DateTime.UtcNow;
                }
                return reply;
            };
        }

        private static int FirstInt(Request q, int fallback, params string[] keys)
        {
            int value;
            foreach (string key in keys)
            {
                if (int.TryParse(q[key], out value))
                {
                    return value;
                }
            }
            return fallback;
        }

        /// <summary>
        /// One ADD_CREDIT combo entry: `k#v|k#v...` (methods 3 and 4) or the positional `credit|special|0|event|...` (ScoreManager.cs:1075-1165).
        /// </summary>
        private static Dictionary<string, string> ComboEntry(string entry)
        {
            string[] parts = entry.Split('|');
            Dictionary<string, string> fields = new Dictionary<string, string>();
            if (!entry.Contains('#'))
            {
                fields["num"] = parts[0];
                fields["eventName"] = parts.Length > 3 ? parts[3] : string.Empty;
                return fields;
            }
            foreach (string part in parts)
            {
                string[] pair = part.Split('#', 2);
                fields[pair[0]] = pair.Length > 1 ? pair[1] : string.Empty;
            }
            return fields;
        }
        #endregion

        #region Actions
        private Reply Login(Player player)
        {
            _state.Login(player);
            return Reply.Ok(UserJson(player));
        }

        private Player Guest(string guestId)
        {
            return guestId == string.Empty ? null : _state.Find(p => p.GuestId == guestId);
        }

        /// <summary>
        /// A deposit moves tickets from the credit to the bank, a withdrawal back; more than there is answers -1.
        /// </summary>
        private static Reply MoveTickets(Player player, string text, bool deposit)
        {
            long amount;
            if (!long.TryParse(text, out amount) || amount <= 0 || amount > (deposit ? player.Credit : player.Bank))
            {
                return new Reply(-1);
            }
            player.Credit += deposit ? -amount : amount;
            player.Bank += deposit ? amount : -amount;
            return Reply.Ok(new { currentCredit = player.Credit, bankCredit = player.Bank });
        }

        private ScoreRow ScoreOf(Request q)
        {
            return _state.Scores.FirstOrDefault(r => r.Game == q["gameName"] && r.Player == q.Player);
        }

        /// <summary>
        /// Keeps each user's best score per game and answers the game's top scores.
        /// </summary>
        private Reply AddScore(Request q)
        {
            long score;
            if (!long.TryParse(q["score"], out score))
            {
                return new Reply(-2);
            }
            ScoreRow row = ScoreOf(q);
            if (row == null)
            {
                row = new ScoreRow { Game = q["gameName"], Player = q.Player, Id = NewId(), Created = DateTime.UtcNow, Score = long.MinValue };
                _state.Scores.Add(row);
            }
            if (score > row.Score)
            {
                row.Score = score;
                row.Updated = DateTime.UtcNow;
            }
            return Reply.Ok(_state.Scores.Where(r => r.Game == row.Game).OrderByDescending(r => r.Score).Take(LeaderboardSize).Select((r, i) => new
            {
                fbId = r.Player.FbId ?? string.Empty, created = Format(r.Created), userId = r.Player.Id, score = r.Score, rank = i + 1, productName = Product,
                gameName = r.Game, lastUpdated = Format(r.Updated), userScoreId = r.Id, name = r.Player.Name, lastName = r.Player.LastName, profileImage = string.Empty
            }));
        }
        #endregion

        #region Data shapes
        private static object UserJson(Player player)
        {
            return new { userId = player.Id, token = player.Token, guestId = player.GuestId, policyAccepted = player.PolicyAccepted ? 1 : 0, tutorialviewed = player.TutorialViewed ? 1 : 0, group = 0 };
        }

        /// <summary>
        /// [UserInfo, UserRefInfo, UserDailyInfo] (UserData.cs).
        /// </summary>
        private object[] UserInfo(Player p)
        {
            DateTime today = DateTime.UtcNow.Date;
            long level = _state.Level(p);
            return new object[]
            {
                new
                {
                    charity = p.Charity, level = level.ToString(), userId = p.Id, lastName = p.LastName, city = string.Empty, province = string.Empty,
                    profileImage = string.Empty, birthDate = p.BirthDate, birthDateType = string.Empty, fbId = p.FbId ?? string.Empty, email = p.Email ?? string.Empty,
                    alternativeEmail = string.Empty, lifetimeCredit = p.Lifetime, dailyDealResetTime = "00:00:00", tutorialViewed = p.TutorialViewed,
                    dailyDealViewed = p.LastDaily == today, minLevel = (level - 1) * _state.LevelTickets, maxLevel = level * _state.LevelTickets, lastLogin = Format(p.LastLogin),
                    nameLastName = (p.Name + " " + p.LastName).Trim(), drawViewed = true, refUsed = p.RefUsed != string.Empty, lastDrawCredit = p.LastDrawCredit,
                    currentCredit = p.Credit, bankCredit = p.Bank, created = Format(p.Created), lastUpdate = Format(p.LastUpdate), refCode = p.RefCode, status = 1,
                    name = p.Name, country = string.Empty, cashEmail = p.CashEmail, cashBalance = Math.Round(p.CashBalance, 2), cashConAmt = CashConAmt, cashConTkt = CashConTkt,
                    cashedoutBalance = 0, pendingBalance = Math.Round(p.PendingCash, 2)
                },
                new
                {
                    created = Format(p.Created), lastUpdate = Format(p.LastUpdate), userId = p.Id, refCode = p.RefUsed, personalRefCode = p.RefCode,
                    howManyTickets = p.RefTickets, howManyPeople = p.RefPeople
                },
                new
                {
                    created = Format(p.Created), lastUpdate = Format(p.LastUpdate), userId = p.Id, dailyUsed = p.LastDaily == today, weeklyMultiplier = p.Streak,
                    daysFromPreviousBonusUse = p.LastDaily == DateTime.MinValue ? 0 : (today - p.LastDaily).Days
                }
            };
        }

        /// <summary>
        /// The keyed object of GET_USER_START/POT/END (protocol.md section 3), keys in the order given; `summ` only while a booster is active.
        /// </summary>
        private Dictionary<string, object> Sections(Request q, params string[] keys)
        {
            Player p = q.Player;
            Dictionary<string, Func<object>> all = new Dictionary<string, Func<object>>
            {
                { "events", () => Events.Select(e => GameEvent(e.Name, e.Credit, string.Empty)).Append(GameEvent("DeviceRefUsed", 0, q.App.RefUsed ? "true" : "false")) },
                { "adsdist", () => new[] { AdChecking("Banner", 1), AdChecking("Interstitial", 2), AdChecking("Video", 4) } },
                { "pot", Pots },
                { "countdown", () => new[] { Countdown() } },
                { "summ", () => Booster(p) },
                { "specialE", () => p.Challenges.Select(c => new { credit = EventCredit(c.Key), userId = p.Id, eventName = c.Key, times = c.Value, type = 1 }) },
                { "charities", Charities },
                { "user", () => UserInfo(p) }
            };
            return keys.Where(k => k != "summ" || BoosterActive(p)).ToDictionary(k => k, k => all[k]());
        }

        private object GameEvent(string name, long credit, string description)
        {
            return new { description, credit, created = Format(_state.Started), lastUpdate = Format(_state.Started), eventId = name, name };
        }

        private object AdChecking(string typeName, int frequency)
        {
            return new { created = Format(_state.Started), lastUpdate = Format(_state.Started), levelMin = 0L, levelMax = long.MaxValue, frequency, typeName };
        }

        private object SocialText(string name, string text)
        {
            return new { name, text, created = Format(_state.Started), lastUpdate = Format(_state.Started), dynamicTextId = name, type = "share" };
        }

        private static object Booster(Player p)
        {
            bool active = BoosterActive(p);
            return new { times = active ? p.BoosterTimes : 1f, name = active ? p.BoosterName : "NONE", expiry = active ? (long)(p.BoosterExpiry - DateTime.UtcNow).TotalSeconds : 0L };
        }

        /// <summary>
        /// The current pot (type 0) holding every user's credit, and the charity pot (type 1) holding the credit of charity supporters.
        /// </summary>
        private object[] Pots()
        {
            string charityPot = "charity-" + _state.PotName.Substring(4);
            return new object[] { Pot(0, _state.PotName, _state.Players.Values.Sum(p => p.Credit)), Pot(1, charityPot, CharityNames.Sum(Raised)) };
        }

        private object Pot(int type, string name, long totalCredit)
        {
            return new
            {
                type, totalCredit, potMinAmount = PotPrize, potMaxAmount = PotPrize, background = 0, nextDrawCyclePerDays = Math.Max(1, _state.PotSeconds / 86400),
                drawTime = _state.Target.ToString("HH:mm:ss", CultureInfo.InvariantCulture), targetDraw = _state.Target.ToString("yyyy-MM-dd HH:mm:ss.f", CultureInfo.InvariantCulture),
                repeatable = 1, lastUpdate = Format(DateTime.UtcNow), created = Format(_state.Target.AddSeconds(-_state.PotSeconds)), performFlag = 0, potId = name, status = 1, name
            };
        }

        /// <summary>
        /// Seconds to the current pot's draw, and to the end of the announcement that follows a draw (a 24th of the pot length; -1 when none).
        /// </summary>
        private object Countdown()
        {
            DateTime now = DateTime.UtcNow;
            double announcement = (_state.LastDraw.AddSeconds(_state.PotSeconds / 24) - now).TotalSeconds;
            return new
            {
                potName = _state.PotName, finishedPotName = _state.LastPot, timeLeftInSeconds = (long)Math.Ceiling((_state.Target - now).TotalSeconds),
                timeLeftInSecondsToAnnouncement = announcement > 0 ? (long)Math.Ceiling(announcement) : -1L
            };
        }

        private long Raised(string charity)
        {
            return _state.Players.Values.Where(p => p.Charity.Split('|')[0].Trim().Equals(charity, StringComparison.OrdinalIgnoreCase)).Sum(p => p.Credit);
        }

        /// <summary>
        /// [CharityStatus, CharityInfoData[]]; each charity's credit is the current credit of the users who picked it.
        /// </summary>
        private object[] Charities()
        {
            object[] items = CharityNames.Select((name, i) => (object)new
            {
                blurb = string.Empty, charityId = "c" + (i + 1), city = string.Empty, country = string.Empty, created = Format(_state.Started), currentCredit = Raised(name),
                future = 0, lastUpdate = Format(DateTime.UtcNow), lifetimeCredit = Raised(name), logo = string.Empty, name, province = string.Empty, status = true, type = 0,
                url = string.Empty
            }).ToArray();
            return new object[] { new { status = true, totalP = _state.Players.Values.Count(p => p.Charity != string.Empty), totalR = (int)CharityNames.Sum(Raised) }, items };
        }
        #endregion
    }
}
