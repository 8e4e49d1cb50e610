/*
 * Queues ticket-earning game events, credits them to the player's encrypted point totals, and
 * sends them to the server as '&'-joined records, each carrying an MD5 key, through
 * NetworkCommunication. Events gathered during play sit in an online map keyed by event ID plus
 * the first eight characters of the gameplay ID. When a send starts, or when nothing is sent, they
 * are folded into an offline queue that is saved in OfflineCache and reloaded by the constructor.
 * A send first waits for a current pot via IsPotAvailable and sets an outstanding-response count
 * of one. It completes in DoneAddedCredit when NetworkCommunication reports success or failure,
 * which prunes confirmed keys or credits points locally and may raise OnAddCreditDone. Counts,
 * scores and totals are kept as strings encrypted with the shared key and salt, so each arithmetic
 * step decrypts, adjusts and re-encrypts.
 */
using UnityEngine;
using System.Collections.Generic;

namespace TALNETRO {
public class ScoreManager {
	#region Constants
	/// <summary>
	/// Ticket threshold CheckingCreditForSending applies when the attempt counter has not yet
	/// reached its limit; it is replaced by 100 while the booster influence is above 1.
	/// </summary>
	public const long MAX_CREDIT = 50;
	/// <summary>
	/// Number of submit attempts after which a send is forced for non-slot games;
	/// AreTicketsInTheQueue also compares against it. At 1, the first CheckingCreditForSending call
	/// after a reset already reaches it.
	/// </summary>
	public const int MAX_TIMES = 1;
	/// <summary>
	/// Same attempt limit as MAX_TIMES, chosen instead when the active game is a slot game.
	/// </summary>
	public const int MAX_SLOT_TIMES = 1;
	public const int MAX_SLOT_PRE_AD = 5;
	public const int SLOT_EXP = 1;
	/// <summary>
	/// Upper bound on how many flying ticket visuals one QueueCredit call spawns from a single
	/// position, whatever the event's ticket value.
	/// </summary>
	public const int MaxFlyingTicket = 3;
	#endregion

	#region Public Fields
	/// <summary>
	/// Raised with true from DoneAddedCredit after a server response when _needUpdate is still set,
	/// and with false from the submit paths when they decide to send nothing.
	/// </summary>
	public static event System.Action<bool> OnAddCreditDone;

	/// <summary>
	/// Backed by an encrypted INT variable; the setter stores the number's string form and the
	/// getter returns the decrypted integer.
	/// </summary>
	public long LastScore {
		get {
			return _lastScore.GetDecryptedInt;
		}

		set {
			_lastScore.EncryptedVariable = value.ToString();
		}
	}

	/// <summary>
	/// Reads reload the persisted database factor whenever the stored value is 1 or more, or is the
	/// -1 marker set by the constructor. A stored 0.5 is returned as is, while a stored 1 is
	/// replaced on every read by GetSavedDBScoreEventFactor's result.
	/// </summary>
	public float ScoreEventFactor {
		get {
			if (_scoreEventFactor.GetDecryptedFloat >= 1f || _scoreEventFactor.GetDecryptedFloat == -1f) {
				_scoreEventFactor.EncryptedVariable = "" + GetSavedDBScoreEventFactor();
			}
			return _scoreEventFactor.GetDecryptedFloat;
		}

		set {
			// Clamps only from above, so the -1 marker and other values at or below 1 are stored
			// unchanged.
			if (value > 1f) {
				value = 1f;
			}
			_scoreEventFactor.EncryptedVariable = value.ToString();
		}
	}

    /// <summary>
    /// Set outside this class and read on the failure path of DoneAddedCredit, where the value
    /// "invalidQueue" discards the whole offline queue.
    /// </summary>
    public string AddCreditFailureType { get; set; }


    #endregion


    #region Private Fields
    /// <summary>
    /// Events queued during the current play, keyed as eventId|first eight chars of the gameplay
    /// ID. Repeated events with the same key accumulate their quantity in one entry.
    /// </summary>
    private System.Collections.Generic.Dictionary<string, ScoreEvent> _eventOnline;
	/// <summary>
	/// Events not yet confirmed by the server. The map is persisted through OfflineCache and loses
	/// entries only when their keys are confirmed sent or the queue is dropped.
	/// </summary>
	private System.Collections.Generic.Dictionary<string, ScoreEvent> _eventOffline;
	/// <summary>
	/// Single credits recorded by AddCredit under the same key format. Only the first credit per
	/// key is kept, and they are folded into the offline queue with influence 1.
	/// </summary>
	private System.Collections.Generic.Dictionary<string, ScoreEvent> _deservedSpecialTickets;
	/// <summary>
	/// Outstanding server responses before completion runs. The send paths set it to 1, a success
	/// decrements it and a failure zeroes it, so DoneAddedCredit does its work once per response.
	/// </summary>
	private int _creditCount = 0; 
	/// <summary>
	/// Decides whether DoneAddedCredit raises OnAddCreditDone. SubmitQueuePrivate sets it, and
	/// DoneAddedCredit clears it for ad, deal, reward and referral responses.
	/// </summary>
	private bool _needUpdate = true;
	/// <summary>
	/// Action to run once IsPotAvailable has fetched a pot. Only one is held, so a newer deferral
	/// replaces an older one.
	/// </summary>
	private System.Action _callback;
	/// <summary>
	/// Encrypted count of submit attempts since the last forced send, compared with MAX_TIMES or
	/// MAX_SLOT_TIMES.
	/// </summary>
	private string _countTimes = string.Empty;
	/// <summary>
	/// Encrypted running ticket total adjusted through SetCountTickets and reset when the ticket
	/// threshold forces a send.
	/// </summary>
	private string _countTickets = string.Empty;
	/// <summary>
	/// Arguments of the latest AddCredit call, kept in a field so AddCreditPrivate can read them
	/// even when it runs later as a pot callback.
	/// </summary>
	private CreditCallBackData _creditData;
	/// <summary>
	/// When set, SubmitLastQueuePrivate sends the offline queue without the throttle check, unless
	/// the foreground manager reports transactions are to be skipped.
	/// </summary>
	private bool _ignoreSkip = false;
    /// <summary>
    /// Keys of events written into a payload, recorded during serialization so a successful
    /// response can remove exactly those keys from the offline queue.
    /// </summary>
    private System.Collections.Generic.List<string> _sentKeyEvents = new System.Collections.Generic.List<string>();
	private EncryptedGameVariable _lastScore = new EncryptedGameVariable(ENCRYPTTYPE.INT);
    private EncryptedGameVariable _scoreEventFactor = new EncryptedGameVariable(ENCRYPTTYPE.FLOAT);
	#endregion

	/// <summary>
	/// Private so the only instance is the one Nested creates on first access to Instance.
	/// </summary>
	private ScoreManager ()
    {
        PlatformDebugConsole.Print("Load OfflineCache", false);
        _deservedSpecialTickets = new Dictionary<string, ScoreEvent>();
        _eventOnline = new Dictionary<string, ScoreEvent>();
        // Loads the persisted cache before it is read below, so queued credits from an earlier
        // session are available.
        OfflineCache.Instance.Load("bigtime-offline");

        // A non-empty cached queue is adopted by reference, so later changes to _eventOffline
        // change the cache's dictionary until another map replaces it.
        if (OfflineCache.Instance.Data.QueueCredits != null && OfflineCache.Instance.Data.QueueCredits.Count > 0) {
            _eventOffline = OfflineCache.Instance.Data.QueueCredits;
			// Pot data is restored only together with a non-empty queue; otherwise the Pots
			// singleton keeps whatever it already holds.
			Pots.Instance.AllPots = OfflineCache.Instance.Data.PotManager.AllPots;
			Pots.Instance.AvgTicket = OfflineCache.Instance.Data.PotManager.AvgTicket;
		}
        else {
            _eventOffline = new Dictionary<string, ScoreEvent>();
        }

		// Both throttle counters start at an encrypted zero, which CheckingCreditForSending and
		// SetCountTickets decrypt before adjusting.
		_countTimes = Encryption.Encrypt(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, 0);
        _countTickets = Encryption.Encrypt(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, 0);
        // Completion of every send is driven by these two network events.
        NetworkCommunication.OnAddedCreditSucceed += OnAddedCreditSucceed;
        NetworkCommunication.OnAddedCreditFailed += OnAddedCreditFailed;

        // Stores the -1 marker, which the ScoreEventFactor getter treats as a reason to reload the
        // persisted factor on first read.
        this.ScoreEventFactor = -1f; // uninitialized setting
    }

    ~ScoreManager() {
        NetworkCommunication.OnAddedCreditSucceed -= OnAddedCreditSucceed;
        NetworkCommunication.OnAddedCreditFailed -= OnAddedCreditFailed;
    }

    /// <summary>
    /// Returns the single shared instance; the first access runs the private constructor, which
    /// loads the offline cache and subscribes to the network events.
    /// </summary>
    public static ScoreManager Instance {
		get {
			return Nested.instance;
		}
	}

    /// <summary>
    /// Applies the factor through the clamping setter and also persists the raw value under the
    /// "sefk_db" key. A factor of 1.5 is stored in memory as 1 but saved as 1.5, which the range
    /// check in GetSavedDBScoreEventFactor then turns back into 1.
    /// </summary>
    public void SetScoreEventFactorFromDB(float dbFactor) {
        // always set DB score factor
        ScoreManager.Instance.ScoreEventFactor = dbFactor;
        string encryptedLastDBFactor = Encryption.Encrypt(Constants.ENCRYPTION_PASSWORD_KEY,
                                                                           Constants.ENCRYPTION_SALT_VALUE,
                                                                           dbFactor);
        PlayerPrefs.SetString("sefk_db", encryptedLastDBFactor);
    }

    /// <summary>
    /// Returns the persisted factor when it lies in (0, 1], otherwise 1. A saved 0.8 returns 0.8,
    /// while a saved 0 or 1.5, or a missing key, returns 1.
    /// </summary>
    public float GetSavedDBScoreEventFactor() {
        // always get most recently saved DB score factor
        float defaultValue = 1f;
        string encryptedDefValue = Encryption.Encrypt(Constants.ENCRYPTION_PASSWORD_KEY,
                                                           Constants.ENCRYPTION_SALT_VALUE,
                                                           defaultValue);

        // The encrypted default is passed as the fallback, so a missing preference decrypts to 1
        // and passes the range check.
        string encryptedLastDBFactor = PlayerPrefs.GetString("sefk_db", encryptedDefValue);
        float dbFactor = Encryption.DecryptFloat(Constants.ENCRYPTION_PASSWORD_KEY,
                                                                   Constants.ENCRYPTION_SALT_VALUE,
                                                                   encryptedLastDBFactor);


        //check the (0..1] range: if out of range, we are going to restore default (Just in case the data is corrupted)
        if (dbFactor > 0f && dbFactor <= defaultValue) {
            defaultValue = dbFactor;
        }

        // else return default

        return defaultValue;
    }

    #region  Methods
    /// <summary>
    /// Paired with the count of 1 set by the send paths: one success brings the count to 0 and lets
    /// DoneAddedCredit finish.
    /// </summary>
    private void OnAddedCreditSucceed (string gameName) {
		_creditCount--;
		DoneAddedCredit(gameName);
	}

	/// <summary>
	/// Zeroes the count so completion runs at once, and passes no game name, which sends
	/// DoneAddedCredit down its failure branch.
	/// </summary>
	private void OnAddedCreditFailed () {
		_creditCount = 0;
		DoneAddedCredit();
	}

	/// <summary>
	/// Does nothing while responses are still outstanding. A non-empty gameName means success:
	/// confirmed keys are removed and the response is classified by game name. An empty name means
	/// failure: pending credits are applied locally. Both paths end by clearing the online and
	/// special maps.
	/// </summary>
	private void DoneAddedCredit (string gameName = "") {
        if (_creditCount <= 0) {
            // Clamps a count driven below zero by extra success callbacks, so the next send starts
            // from a clean state.
            _creditCount = 0;

            if (gameName != string.Empty) {
                // Removes only the keys recorded while building the payload, so events queued
                // after the send started remain in the offline queue.
                if (_sentKeyEvents.Count > 0 && _eventOffline.Count > 0) {
                    for (int i = _sentKeyEvents.Count - 1; i >= 0; i--) {
                        if (_eventOffline.ContainsKey(_sentKeyEvents[i])) {
                            _eventOffline.Remove(_sentKeyEvents[i]);
                        }
                    }
                }
                _sentKeyEvents.Clear();

                // Matches the exact names, or a '#'-joined name containing one of them; for
                // example "AdMediation#X" counts, but "AdMediationX" does not.
                bool isInvalidConnection = gameName == "AdMediation" ||
                                           gameName == "DailyDeal" ||
                                           gameName == "Rewards";
                
                if (!isInvalidConnection) {
                    isInvalidConnection = gameName.Contains("#")
                                          && (gameName.Contains("AdMediation")
                                          || gameName.Contains("DailyDeal")
                                          || gameName.Contains("Rewards"));
                }

                if (isInvalidConnection) {
                    // These responses leave the offline queue and cache as they are and only
                    // refresh the ticket strip; clearing _needUpdate suppresses OnAddCreditDone.
                    _needUpdate = false;

                    // The strip's flag is true outside slot games and false inside them, with the
                    // slot check taken from the platform panel or the scene manager depending on
                    // the build.
                    if ((ExclusiveConstants.SINGLE_GAME_PLATFORM && !PlatformPanelManager.Instance.IsSlot) ||
                    (!ExclusiveConstants.SINGLE_GAME_PLATFORM && !SceneManager.Instance.IsSlot)) {
                        ForegroundManager.Instance.stripPanel.UpdateTicketOnly(true);

                    }
                    else {
                        ForegroundManager.Instance.stripPanel.UpdateTicketOnly(false);
                    }
                }
                else if (gameName.Equals("Referral") || gameName.Contains("#") && gameName.Contains("Referral")) {
                    // Referral responses also keep the queue and suppress OnAddCreditDone, without
                    // refreshing the strip.
                    _needUpdate = false;
                }
                else {
                    // Any other successful response drops the whole offline queue and clears the
                    // cached copy as well.
                    _eventOffline = new Dictionary<string, ScoreEvent>();
                    OfflineCache.Instance.Data.QueueCredits = null;
                    OfflineCache.Instance.SaveSerializeOnly("bigtime-offline");
                }
            }
            else {
                //NO evented data received (connection or response error)
                PlatformDebugConsole.Print(" AddCreditFailureType " + AddCreditFailureType, false);
                // A failure reported as "invalidQueue" discards the offline queue before the local
                // credit below, so that queue is not saved back.
                if(!string.IsNullOrEmpty(AddCreditFailureType) && AddCreditFailureType.Equals("invalidQueue"))
                {
                    _eventOffline = new Dictionary<string, ScoreEvent>();
                    OfflineCache.Instance.Data.QueueCredits = null;
                    OfflineCache.Instance.SaveSerializeOnly("bigtime-offline");
                }

                // Pending events are credited locally and queued offline only for a player with a
                // name.
                if (PlayerProfile.Name != null && PlayerProfile.Name != string.Empty) {
                    OfflineCredit();
                }/* else we do not make offline credits */
            }

            PlatformDebugConsole.Print("DoneAddedCredit gameName = "+ gameName, false);
            // Online and special events are cleared on both paths, since by now they have either
            // been sent or folded into the offline queue.
            _eventOnline = new Dictionary<string, ScoreEvent>();
            _deservedSpecialTickets = new Dictionary<string, ScoreEvent>();

            // Suppressed when a branch above cleared _needUpdate.
            if(_needUpdate && OnAddCreditDone != null) {
				OnAddCreditDone(true);
			}
		}
	}

	/// <summary>
	/// Adds the points of the online events to the profile's draw and lifetime totals, and copies
	/// online and special events into the offline queue, which is then saved. Special tickets are
	/// queued here but add nothing to the totals.
	/// </summary>
	private void OfflineCredit() {
		long drawPoints = 0;
		long lifeTimePoints = 0;

        // The booster multiplier applies only when a booster type was cached in PlayerPrefs and an
        // active booster with a type other than NONE exists; otherwise it is 1.
        BoosterType cachedBoosterType = (BoosterType)PlayerPrefs.GetInt("BigTimeOfflineBoosterCache", (int)BoosterType.NONE);
        
		long boosterInfluence = ((cachedBoosterType != BoosterType.NONE) && BoosterManager.Instance.ActiveBooster != null && BoosterManager.Instance.ActiveBooster.Type != BoosterType.NONE) ? BoosterManager.Instance.ActiveBooster.Influence : 1;

		foreach (KeyValuePair<string, ScoreEvent> entry in _eventOnline) {
			ScoreEvent ev = entry.Value;
			string eventID = ExtractEventIDFromEventKey(entry.Key);

            // Points are ticket value times the decrypted quantity, so every online event ID must
            // have an entry in TicketEvent.Events.
            long num = (TicketEvent.Events[eventID] * Encryption.DecryptLong(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, ev.Quantity));

            // Slot win/loss events add their points to draw points but only 1 to lifetime points
            // per entry.
            if (eventID == "slot_winning_losing") {
				drawPoints += num;
				lifeTimePoints++;
			}
            else if (ev.HasBooster) {
                // Entries whose quantity already includes the booster multiplier are added without
                // multiplying again; special events add no lifetime points.
                drawPoints += num;
                
                if (!IsSpecialEvent(eventID)) {
                    lifeTimePoints += num;
                }
            }
            else {
                // Example: ticket value 2, quantity 3, influence 2 gives num 6, so draw points
                // and, for a non-special event, lifetime points each rise by 12.
                drawPoints += num * boosterInfluence;
                if(!IsSpecialEvent(eventID)){
                    lifeTimePoints += num * boosterInfluence;
                }
            }
            
            // The same influence is applied to the queued quantity, so the offline record matches
            // the points credited here.
            AddOfflineCredit(entry, boosterInfluence);

		}

        foreach (KeyValuePair<string, ScoreEvent> entry in _deservedSpecialTickets)
        {
            AddOfflineCredit(entry, 1);
        }

		// Both totals are read from the profile's encrypted strings and written back re-encrypted
		// with the new sums.
		long newDrawPoints = Encryption.DecryptLong(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, PlayerProfile.DrawPoints) + drawPoints;
		long newLifeTimePoints = Encryption.DecryptLong(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, PlayerProfile.LifeTimePoints) + lifeTimePoints;

		PlayerProfile.DrawPoints = Encryption.Encrypt(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, newDrawPoints);
		PlayerProfile.LifeTimePoints = Encryption.Encrypt(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, newLifeTimePoints);

		// Stores the offline queue in the cache and saves it, so the credits survive a restart.
		OfflineCache.Instance.Data.QueueCredits = _eventOffline;
		OfflineCache.Instance.Save("bigtime-offline");
	}

	/// <summary>
	/// Adds a signed delta to the encrypted ticket counter; a counter at 10 called with 5 becomes
	/// 15.
	/// </summary>
	public void SetCountTickets(long tickets) {
		_countTickets = Encryption.Encrypt(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, Encryption.DecryptLong(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, _countTickets) + tickets);
	}

	/// <summary>
	/// Returns true only when a named player already has a current pot, so the caller acts at once.
	/// When the pot is missing, the callback is stored, a pot request is issued and false is
	/// returned, and OnUpdatePot later runs the callback. Without a valid name the callback is
	/// never stored, so the action is dropped.
	/// </summary>
	private bool IsPotAvailable(System.Action callback) {
        // Names containing "no name" are treated like an empty name.
        if (PlayerProfile.Name != null && PlayerProfile.Name != string.Empty && PlayerProfile.Name.IndexOf("no name") == -1) {
			if (Pots.Instance.CurrentPot.PotId == null || Pots.Instance.CurrentPot.PotId == string.Empty) {
				_callback = callback;
				// The handler removes itself when it runs, so each request triggers it once.
				NetworkCommunication.OnUpdatePot += OnUpdatePot;
				NetworkCommunication.Instance.GetActivePots();
                
                return false;
			}

			// Clears any earlier deferred action, since the caller runs its action directly.
			_callback = null;
			return true;
		}
        else {
            // Outside the first play, the user-start request is reissued and an error popup is
            // shown.
            if (!Constants.IS_FIRST_PLAY) {
                NetworkCommunication.Instance.GetUserStart();
                ForegroundManager.Instance.OpenPopupSimple(POPUP.SIMPLE_DIALOG, Constants.GetSimpleInfo("err_request"), null, null, null, null,TextAnchor.UpperCenter, BUTTON_NUM.NONE);
			}
		}
		return false;
	}

	//event handler
	private void OnUpdatePot(bool isSucceed) {
		// Detaches first, so a later pot update does not run a callback meant for this request.
		NetworkCommunication.OnUpdatePot -= OnUpdatePot;
		if (isSucceed) {
			if (_callback != null) {
				_callback();
			}
		}
        else {
            ForegroundManager.Instance.OpenPopupSimple(POPUP.SIMPLE_DIALOG, Constants.GetSimpleInfo("err_request"), null, null, null, null,TextAnchor.UpperCenter, BUTTON_NUM.NONE);
		}

		// Cleared after success or failure, so a stored action runs at most once.
		_callback = null;
	}

	/// <summary>
	/// Captures the credit in _creditData with defaults of no character (-1), zero score and play
	/// time, no booster, a fresh random gameplay ID and the current timestamp, then sends it once a
	/// pot is available.
	/// </summary>
	public void AddCredit (string gameId, string eventId, int num = 1, int slots = 0) {
		_creditData = new CreditCallBackData();
		_creditData.GameId = gameId;
		_creditData.EventId = eventId;
		_creditData.Number = num;
		_creditData.Slots = slots;

        _creditData.CharacterID = -1;
        
		_creditData.GameScore = 0;
		_creditData.GamePlayTime = 0;
        // The random ID's first eight characters form part of the event key, and SaveSpecialEvent
        // takes them without a length check.
        _creditData.GamePlayID = GamePlayTracker.Instance.GenerateRandomGamePlayID();

        _creditData.BoosterID = string.Empty;
        _creditData.TimeStamp = GamePlayTracker.Instance.GenerateCurrentTimeStamp();
        
        // When the pot must be fetched first, AddCreditPrivate runs from OnUpdatePot and reads
        // whatever _creditData holds at that time.
        if (IsPotAvailable(AddCreditPrivate)) {
			AddCreditPrivate();
		}
	}

    /// <summary>
    /// Records the credit as a special ticket, raises the local totals according to the game and
    /// event, saves the cache and starts the server request. Completion arrives in DoneAddedCredit.
    /// </summary>
    private void AddCreditPrivate() {
        SaveSpecialEvent(_creditData.Number, _creditData.GameId, _creditData.EventId, _creditData.GamePlayID, _creditData.TimeStamp);
        // One outstanding response, matched by the decrement in OnAddedCreditSucceed.
        _creditCount = 1; //gameover row

        // Besides building the single-event payload, this call records the event's key in
        // _sentKeyEvents, so a successful response can remove it from the offline queue.
        string data = GetDataFromGameAndEventID(_creditData.EventId, _creditData.GameId, _creditData.Number, _creditData.TimeStamp, _creditData.GamePlayID, _creditData.GameScore, _creditData.GamePlayTime, _creditData.CharacterID, _creditData.BoosterID, false, _creditData.Slots);

        long drawPoints = Encryption.DecryptLong(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, PlayerProfile.DrawPoints);
        long lifeTimePoints = Encryption.DecryptLong(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, PlayerProfile.LifeTimePoints);
        long syncedDrawPoints, syncedLifeTimePoints;

        // When the strip panel reports the profile totals out of step, the totals cached in
        // OfflineCache are used as the base instead.
        if (!ForegroundManager.Instance.stripPanel.CheckTicketSync(drawPoints, lifeTimePoints)) {

            syncedDrawPoints = Encryption.DecryptLong(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, OfflineCache.Instance.Data.DrawPoints);
            syncedLifeTimePoints = Encryption.DecryptLong(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, OfflineCache.Instance.Data.LifeTimePoints);
        }
        else {
            syncedDrawPoints = drawPoints;
            syncedLifeTimePoints = lifeTimePoints;
        }

        // Ad and deal credits raise only draw points, never lifetime points.
        if (_creditData.GameId == "AdMediation" || _creditData.GameId == "DailyDeal") {

            if (TicketEvent.Events.ContainsKey(_creditData.EventId)) {
                PlayerProfile.DrawPoints = Encryption.Encrypt(
                    Constants.ENCRYPTION_PASSWORD_KEY,
                    Constants.ENCRYPTION_SALT_VALUE,
                    syncedDrawPoints + _creditData.Number * TicketEvent.Events[_creditData.EventId]);
            }
            else if (_creditData.GameId == "DailyDeal") {
                // Deal events without a ticket value count 50 each; Number 2 adds 100 draw points.
                PlayerProfile.DrawPoints = Encryption.Encrypt(Constants.ENCRYPTION_PASSWORD_KEY,
                                               Constants.ENCRYPTION_SALT_VALUE,
                                               syncedDrawPoints + _creditData.Number * 50);
            }
            else {
                // Ad events without a ticket value add their Number directly.
                PlayerProfile.DrawPoints = Encryption.Encrypt(Constants.ENCRYPTION_PASSWORD_KEY,
                    Constants.ENCRYPTION_SALT_VALUE, syncedDrawPoints + _creditData.Number);
            }
        }
        else if (_creditData.GameId == "Referral") {
            // Referral credits are worth the invite ticket amount each and also leave lifetime
            // points unchanged.
            PlayerProfile.DrawPoints = Encryption.Encrypt(Constants.ENCRYPTION_PASSWORD_KEY,
                                           Constants.ENCRYPTION_SALT_VALUE,
                                           syncedDrawPoints + _creditData.Number * Constants.INVITE_TICKET_AMOUNT);
        }
		else if (TicketEvent.Events.ContainsKey(_creditData.EventId)) {
            // A known event adds Number times its ticket value; for example 3 times a value of 4
            // adds 12.
            PlayerProfile.DrawPoints = Encryption.Encrypt(Constants.ENCRYPTION_PASSWORD_KEY,
                                           Constants.ENCRYPTION_SALT_VALUE,
                                           syncedDrawPoints + _creditData.Number * TicketEvent.Events[_creditData.EventId]);

			// Challenge events and events the server lists as special raise only draw points.
			if (!IsSpecialEvent(_creditData.EventId)) {
                PlayerProfile.LifeTimePoints = Encryption.Encrypt(Constants.ENCRYPTION_PASSWORD_KEY,
                                                                       Constants.ENCRYPTION_SALT_VALUE,
                                                                       syncedLifeTimePoints + _creditData.Number * TicketEvent.Events[_creditData.EventId]);
			}
		}
		else {

            // An unknown event adds its Number directly, again leaving lifetime points alone for
            // special events.
            PlayerProfile.DrawPoints = Encryption.Encrypt(Constants.ENCRYPTION_PASSWORD_KEY,
                                                                       Constants.ENCRYPTION_SALT_VALUE,
                                                                       syncedDrawPoints + _creditData.Number);

			if (!IsSpecialEvent(_creditData.EventId)) {
                PlayerProfile.LifeTimePoints = Encryption.Encrypt(Constants.ENCRYPTION_PASSWORD_KEY,
                                                                       Constants.ENCRYPTION_SALT_VALUE,
                                                                       syncedLifeTimePoints + _creditData.Number);
			}
		}

		// Saves the cache after the totals change and before the request is sent.
		OfflineCache.Instance.Save("bigtime-offline");

		// With queued offline events, one combined payload is sent instead: ConvertCreditsToString
		// folds the online and special events, including this credit, into the offline queue and
		// serializes all of it.
		if (_eventOffline.Count > 0) {
			string dataOffline = ConvertCreditsToString();
			NetworkCommunication.Instance.AddCredit(dataOffline);
		} else {
			NetworkCommunication.Instance.AddCredit(data);
		}
		// Refreshes the ticket strip straight away from the locally credited totals.
		ForegroundManager.Instance.stripPanel.UpdateTicketOnly(true);
	}

    /// <summary>
    /// Discards pending online and special events without sending them or crediting them locally.
    /// </summary>
    public void ResetQueueCredit() {
        _eventOnline = new Dictionary<string, ScoreEvent>();
        _deservedSpecialTickets = new Dictionary<string, ScoreEvent>();
    }

    /// <summary>
    /// Adds the credit amount straight to the event's quantity, without the flying-ticket visuals.
    /// The booster multiplier is not applied here, because SaveScoreEvent resets it to 1 when fake
    /// tickets are off.
    /// </summary>
    public void QueueCreditSlot(long credit, string eventId, long score, string gamePlayID, long gamePlayTime, int characterID, bool isSlot = false) {

        if (ExclusiveConstants.SINGLE_GAME_PLATFORM) {
            SaveScoreEvent(credit, PlatformPanelManager.Instance.gameInfo.IdAsString, eventId, false, score, gamePlayID, gamePlayTime, characterID, isSlot);
        }
        else {
            SaveScoreEvent(credit, SceneManager.Instance.gameInfo.IdAsString, eventId, false, score, gamePlayID, gamePlayTime, characterID, isSlot);
        }
	}

    /// <summary>
    /// Removal passes isRemove, so the event's quantity for the current gameplay drops by one; a
    /// quantity of 3 becomes 2. The game ID comes from the platform panel or the scene manager
    /// depending on the build.
    /// </summary>
    public void DeQueueCredit(string eventId, long score, string gamePlayID, long gamePlayTime, int characterID, bool addFakeTickets = false, bool isSlot = false) {

        if (ExclusiveConstants.SINGLE_GAME_PLATFORM) {
            QueueCredit(PlatformPanelManager.Instance.gameInfo.IdAsString, eventId, null, score, gamePlayID, gamePlayTime, characterID, addFakeTickets, true, isSlot);
        }
        else {
            QueueCredit(SceneManager.Instance.gameInfo.IdAsString, eventId, null, score, gamePlayID, gamePlayTime, characterID, addFakeTickets, true, isSlot);
        }
    }

    /// <summary>
    /// Both branches pass the given gameId unchanged, so the build setting has no effect here.
    /// </summary>
    public void DeQueueCredit(string gameId, string eventId, long score, string gamePlayID, long gamePlayTime, int characterID, bool addFakeTickets = false, bool isSlot = false) {
        if (ExclusiveConstants.SINGLE_GAME_PLATFORM) {
            QueueCredit(gameId, eventId, null, score, gamePlayID, gamePlayTime, characterID, addFakeTickets, true, isSlot);
        }
        else {
            QueueCredit(gameId, eventId, null, score, gamePlayID, gamePlayTime, characterID, addFakeTickets, true, isSlot);
        }
    }

    /// <summary>
    /// A single position is wrapped in a one-element array, which QueueCredit may expand into
    /// several ticket visuals.
    /// </summary>
    public void DeQueueCredit(string eventId, Vector3 position, long score, string gamePlayID, long gamePlayTime, int characterID, bool addFakeTickets = false, bool isSlot = false) {
        if (ExclusiveConstants.SINGLE_GAME_PLATFORM) {
            QueueCredit(PlatformPanelManager.Instance.gameInfo.IdAsString, eventId, new Vector3[] { position }, score, gamePlayID, gamePlayTime, characterID, addFakeTickets, true, isSlot);
        }
        else {
            QueueCredit(SceneManager.Instance.gameInfo.IdAsString, eventId, new Vector3[] { position }, score, gamePlayID, gamePlayTime, characterID, addFakeTickets, true, isSlot);
        }
    }

    public void DeQueueCredit(string eventId, Vector3[] positions, long score, string gamePlayID, long gamePlayTime, int characterID, bool addFakeTickets = false, bool isSlot = false) {
        if (ExclusiveConstants.SINGLE_GAME_PLATFORM) {
            QueueCredit(PlatformPanelManager.Instance.gameInfo.IdAsString, eventId, positions, score, gamePlayID, gamePlayTime, characterID, addFakeTickets, true, isSlot);
        }
        else {
            QueueCredit(SceneManager.Instance.gameInfo.IdAsString, eventId, positions, score, gamePlayID, gamePlayTime, characterID, addFakeTickets, true, isSlot);
        }
    }

    /// <summary>
    /// Adds one to the event's quantity for the current game, taking the game ID from the platform
    /// panel or the scene manager depending on the build.
    /// </summary>
    public void QueueCredit(string eventId, long score, string gamePlayID, long gamePlayTime, int characterID, bool addFakeTickets = false, bool isSlot = false) {
        if (ExclusiveConstants.SINGLE_GAME_PLATFORM) {
            QueueCredit(PlatformPanelManager.Instance.gameInfo.IdAsString, eventId, null, score, gamePlayID, gamePlayTime, characterID, addFakeTickets, false, isSlot);
        }
        else {
            QueueCredit(SceneManager.Instance.gameInfo.IdAsString, eventId, null, score, gamePlayID, gamePlayTime, characterID, addFakeTickets, false, isSlot);
        }
    }

    /// <summary>
    /// Queues for an explicitly given game with no ticket positions.
    /// </summary>
    public void QueueCredit(string gameId, string eventId, long score, string gamePlayID, long gamePlayTime, int characterID, bool addFakeTickets = false, bool isSlot = false) {
        QueueCredit(gameId, eventId, null, score, gamePlayID, gamePlayTime, characterID, addFakeTickets, false, isSlot);
    }

    public void QueueCredit(string eventId, Vector3 position, long score, string gamePlayID, long gamePlayTime, int characterID, bool addFakeTickets = false, bool isSlot = false) {
        if (ExclusiveConstants.SINGLE_GAME_PLATFORM) {
            QueueCredit(PlatformPanelManager.Instance.gameInfo.IdAsString, eventId, new Vector3[] { position }, score, gamePlayID, gamePlayTime, characterID, addFakeTickets, false, isSlot);
        }
        else {
            QueueCredit(SceneManager.Instance.gameInfo.IdAsString, eventId, new Vector3[] { position }, score, gamePlayID, gamePlayTime, characterID, addFakeTickets, false, isSlot);
        }
    }

    public void QueueCredit(string eventId, Vector3[] positions, long score, string gamePlayID, long gamePlayTime, int characterID, bool addFakeTickets = false, bool isSlot = false) {
        if (ExclusiveConstants.SINGLE_GAME_PLATFORM) {
            QueueCredit(PlatformPanelManager.Instance.gameInfo.IdAsString, eventId, positions, score, gamePlayID, gamePlayTime, characterID, addFakeTickets, false, isSlot);
        }
        else {
            QueueCredit(SceneManager.Instance.gameInfo.IdAsString, eventId, positions, score, gamePlayID, gamePlayTime, characterID, addFakeTickets, false, isSlot);
        }
    }

    /// <summary>
    /// All queue and dequeue overloads end here. The event is saved with a quantity step of +1 or
    /// -1, and when addFakeTickets is set a sound plays and ticket visuals fly from the given
    /// positions.
    /// </summary>
    public void QueueCredit(string gameId, string eventId, Vector3[] positions, long score, string gamePlayID, long gamePlayTime, int characterID, bool addFakeTickets = false, bool isRemove = false, bool isSlot = false) {
		// -1 subtracts from the stored quantity, and a key not yet queued starts at -1 times the
		// influence.
		long coefficient = isRemove ? -1 : 1; // In case of removing credit, we should use negative value
		SaveScoreEvent(coefficient, gameId, eventId, addFakeTickets, score, gamePlayID, gamePlayTime, characterID, isSlot);
        
        if (addFakeTickets) {
            bool isChallenge = false;
            
            if (eventId.IndexOf("-Challenge") > -1) {
				isChallenge = true;
			}
        
            // This branch expects eventId to be present in TicketEvent.Events. An event worth 5
            // tickets yields 3 visuals; one worth 1 yields 1.
            long ticket = (long)Mathf.Min(TicketEvent.Events[eventId], MaxFlyingTicket);
            AudioManager.Play("Audio/SFX/Shell/Ticket", SoundType.SFX, 0.5f, null, false, false, false, 2f, 2f, 1f);

            // A lone position is repeated once per visual so that several tickets start from the
            // same point; the display still receives the full ticket value.
            if (ticket > 1 && positions != null && positions.Length == 1) {
                Vector3[] vectors = new Vector3[ticket];
                for (int i = 0; i < ticket; i++) {
                    vectors[i] = positions[0];
                }
                ForegroundManager.Instance.ingameUI.AddVisualTicketDisplay(TicketEvent.Events[eventId], vectors, isChallenge);
            } else {
                // Several positions, a null array or a single ticket are passed through unchanged.
                ForegroundManager.Instance.ingameUI.AddVisualTicketDisplay(TicketEvent.Events[eventId], positions, isChallenge);
            }
        }
    }

    /// <summary>
    /// Queues with no positions, so any ticket visuals get a null array.
    /// </summary>
    public void QueueGameTickets(string eventId, long score, string gamePlayID, long gamePlayTime, int characterID, bool addFakeTickets = false, bool isSlot = false) {
        QueueGameTickets(eventId, null, score, gamePlayID, gamePlayTime, characterID, addFakeTickets, isSlot);
    }

    public void QueueGameTickets(string eventId, Vector3 position, long score, string gamePlayID, long gamePlayTime, int characterID, bool addFakeTickets = false, bool isSlot = false) {
		QueueGameTickets(eventId, new Vector3[] { position }, score, gamePlayID, gamePlayTime, characterID, addFakeTickets, isSlot);
    }

    /// <summary>
    /// Queues only when the network listener reports a usable connection; otherwise the event is
    /// not recorded at all, not even locally.
    /// </summary>
    public void QueueGameTickets(string eventId, Vector3[] positions, long score, string gamePlayID, long gamePlayTime, int characterID, bool addFakeTickets = false, bool isSlot = false) {

        // Refreshes the connection state before it is tested below.
        NetworkListener.Instance.CheckConnection();
        
        // Do not process this action if we can't currently connect with the network.
		if (NetworkListener.Instance.AbleToConnectWithNetwork(true)) {
            if (ExclusiveConstants.SINGLE_GAME_PLATFORM)
            {
                QueueCredit(PlatformPanelManager.Instance.gameInfo.IdAsString, eventId, positions, score, gamePlayID, gamePlayTime, characterID, addFakeTickets, false, isSlot);
            }
            else
            {
                QueueCredit(SceneManager.Instance.gameInfo.IdAsString, eventId, positions, score, gamePlayID, gamePlayTime, characterID, addFakeTickets, false, isSlot);
            }
        }
    }

	/// <summary>
	/// An event counts as special when its ID contains "-Challenge" or the server reports a nonzero
	/// special value for it. Special events earn no lifetime points and never get the booster
	/// multiplier.
	/// </summary>
	private bool IsSpecialEvent (string eventId) {
		if (eventId.IndexOf("-Challenge") > -1) {
			return true;
		}

		if (NetworkCommunication.Instance.GetSpecialEvent(eventId) != 0) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Records a one-off credit under eventId|first eight characters of gamePlayID, so gamePlayID
	/// must be at least eight characters long.
	/// </summary>
	private void SaveSpecialEvent(long count, string gameId, string eventId, string gamePlayID, string timestamp)
    {
        // make sure eventId IDs associated with challenges get their own Timestamp part of their key
        string timestampPart = gamePlayID.Substring(0, 8);
        string keyEv = (eventId + "|" + timestampPart);
        // An existing entry is kept as is, so a second credit for the same key is not added.
        if (!_deservedSpecialTickets.ContainsKey(keyEv))
        {

            ScoreEvent ev = new ScoreEvent();
            ev.GameName = gameId;
            ev.GameScore = Encryption.Encrypt(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, 0);
            ev.GamePlayID = gamePlayID;
            ev.GamePlayTime = Encryption.Encrypt(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, 0);
            // No character (-1) is stored, and score, play time and slots are zero, which marks
            // the entry as carrying no game result.
            ev.CharacterID = Encryption.Encrypt(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, -1);
            string boosterID = GamePlayTracker.Instance.GetBoosterID(gameId, eventId);
            
            if (!string.IsNullOrEmpty(boosterID)) {
				ev.BoosterID = Encryption.Encrypt(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, boosterID);
            }

            ev.Quantity = Encryption.Encrypt(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, count);
            ev.Slots = Encryption.Encrypt(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, 0);
            ev.TimeStamp = timestamp;
            _deservedSpecialTickets[keyEv] = ev;
        }
    }

    /// <summary>
    /// Builds a fresh event record and adds count times the booster multiplier to the quantity
    /// already stored under the key. For slot events it also counts the calls, then replaces the
    /// map entry, so the score, time, character and timestamp come from the latest call.
    /// </summary>
    private void SaveScoreEvent(long count, string gameId, string eventId, bool addFakeTickets, long score, string gamePlayID, long gamePlayTime, int characterID, bool isSlot = false) {
		ScoreEvent ev = new ScoreEvent();
		
        ev.GameName = gameId;

        // make sure eventId IDs associated with challenges get their own Timestamp part of their key
        string timestampPart = gamePlayID.Substring(0, 8);
        // For example, event "coin" with gameplay ID "a1b2c3d4e5" gets key "coin|a1b2c3d4".
        // gamePlayID must have at least eight characters.
        string keyEv = (eventId + "|" + timestampPart);

        // The gameplay tracker is told about the event on every call, including removals.
        GamePlayTracker.Instance.AddToCurrentEventsEarned(eventId);

        ev.GameScore = Encryption.Encrypt(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, score);
        ev.GamePlayID = gamePlayID;
        ev.GamePlayTime = Encryption.Encrypt(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, gamePlayTime);
        ev.CharacterID = Encryption.Encrypt(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, characterID);

		if (eventId.Contains("-Challenge")) {
            // Challenge events always carry no character, whatever characterID was passed.
            ev.CharacterID = Encryption.Encrypt(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, -1);
		}

        string boosterID = GamePlayTracker.Instance.GetBoosterID(gameId, eventId);

        if (!string.IsNullOrEmpty(boosterID)) {
			ev.BoosterID = Encryption.Encrypt(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, boosterID);
        }

        // A new timestamp on every call, so the record sent carries the time of the last change.
        ev.TimeStamp = GamePlayTracker.Instance.GenerateCurrentTimeStamp();
        BoosterType cachedBoosterType = (BoosterType)PlayerPrefs.GetInt("BigTimeOfflineBoosterCache", (int)BoosterType.NONE);
        // Same booster rule as OfflineCredit: the multiplier applies only with a cached booster
        // type and an active booster of a real type.
        long influence = ((cachedBoosterType != BoosterType.NONE) && BoosterManager.Instance.ActiveBooster != null && BoosterManager.Instance.ActiveBooster.Type != BoosterType.NONE) ? BoosterManager.Instance.ActiveBooster.Influence : 1;

        // Slot events, plain (non-fake) credits and special events always count 1 per step.
        if (isSlot || !addFakeTickets || IsSpecialEvent(eventId))
        {
            influence = 1;
        }
        
        // Example: multiplier 2 on a fake-ticket event whose stored quantity is 4 gives 4 + 1 * 2
        // = 6.
        if (!_eventOnline.ContainsKey(keyEv)) {
			ev.Quantity = Encryption.Encrypt(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, count * influence);
		} else {
            long credit = Encryption.DecryptLong(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, _eventOnline[keyEv].Quantity);

			ev.Quantity = Encryption.Encrypt(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, credit + count * influence);
		}

        // Slot events count how many times they were queued under the key: 1 on first sight, then
        // one more per call. Non-slot events keep zero, which selects the non-slot payload format.
        if (isSlot) {
            if (!_eventOnline.ContainsKey(keyEv)) {
                ev.Slots = Encryption.Encrypt(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, 1);
            }
            else {
                long slots = Encryption.DecryptLong(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, _eventOnline[keyEv].Slots) + 1;
                ev.Slots = Encryption.Encrypt(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, slots);
            }
        }
        else {
            ev.Slots = Encryption.Encrypt(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, 0);
        }

        // HasBooster ends up false only for non-slot, non-special plain credits. Those are the
        // entries that OfflineCredit and AddOfflineCredit still multiply, and whose event name is
        // not wrapped in underscores.
        if (isSlot || !addFakeTickets) {
            if (IsSpecialEvent(eventId)) {
				ev.HasBooster = true;
            }
            else {
                if (isSlot) {
                    ev.HasBooster = true;
                }
                else {
                    ev.HasBooster = false;
                }
            }
		}
		else {
			ev.HasBooster = true;
		}
        _eventOnline[keyEv] = ev;
    }

	/// <summary>
	/// Sends the online queue once a pot is available; without a pot the send happens later from
	/// OnUpdatePot.
	/// </summary>
	public void SubmitQueue () {
		if (IsPotAvailable(SubmitQueuePrivate)) {
			SubmitQueuePrivate();
		}
	}
	
	/// <summary>
	/// Returns without any callback when the client is not registered. Otherwise it decides whether
	/// to send: when it does, completion comes through DoneAddedCredit; when it does not, the
	/// events are credited locally and OnAddCreditDone(false) is raised.
	/// </summary>
	private void SubmitQueuePrivate () {
		if (!NetworkCommunication.Instance.registered) {
			return;
		}
		// Set before the decision, and cleared again below when nothing is sent.
		_creditCount = 1; //gameover row

        if (_eventOnline.Count > 0) {
			// On the game-over panel without a connection the send is skipped; otherwise the
			// throttle decides, and calling it also advances or resets the throttle counters.
			if (PanelManager.Instance.type == PANEL.GAMEOVER && !NetworkListener.Instance.AbleToConnectWithNetwork(false)) {
				_needUpdate = false;
			} else {
				_needUpdate = CheckingCreditForSending();
			}
		} else {
			_needUpdate = false;
		}

		// Not sending moves the online events into the offline queue and the local totals, then
		// clears them; special tickets are left as they are.
		if (!_needUpdate) {
			_creditCount = 0; //gameover row
			if (PlayerProfile.Name != null && PlayerProfile.Name != string.Empty) {
				OfflineCredit();
			}

            _eventOnline = new Dictionary<string, ScoreEvent>();
			if (OnAddCreditDone != null) {
				OnAddCreditDone(false);
			}
		} else {
			// The payload also includes the offline queue, because ConvertCreditsToString first
			// folds every pending event into it.
			string dataOnline = ConvertCreditsToString();
			NetworkCommunication.Instance.AddCredit(dataOnline);
		}
	}

	/// <summary>
	/// Sends only the offline queue once a pot is available. ignoreSkip is kept in a field because
	/// the send may run later as a pot callback.
	/// </summary>
	public void SubmitLastQueue (bool ignoreSkip = false) {
		_ignoreSkip = ignoreSkip;
		if (IsPotAvailable(SubmitLastQueuePrivate)) {
			SubmitLastQueuePrivate();
		}
	}
	
	/// <summary>
	/// Sends the serialized offline queue only when it is non-empty, the throttle or ignoreSkip
	/// allows it, and ads are loaded. Otherwise it raises OnAddCreditDone(false) and keeps the
	/// queue.
	/// </summary>
	private void SubmitLastQueuePrivate () {
		if (!NetworkCommunication.Instance.registered) {
			return;
		}

		if (_ignoreSkip) {
			// A pending transaction skip cancels the forced send, so the throttle decides instead.
			_ignoreSkip = !ForegroundManager.Instance.SkipTransactions();
		}
		_creditCount = 1; //gameover row
		bool needToUpdate = false;

		// An empty offline queue is never sent, which also keeps ConvertLastCreditsToString from
		// running on nothing.
		if (_eventOffline.Count > 0) {
			if (_ignoreSkip) {
				needToUpdate = true;
			} else {
				needToUpdate = CheckingCreditForSending();
			}
		}

		// Without loaded ads nothing is sent, whichever way the checks above came out.
		if(!AdMediator.Instance.IsAdsLoaded) {
			needToUpdate = false;
		}

		if (needToUpdate) {
			string dataOffline = ConvertLastCreditsToString();
			NetworkCommunication.Instance.AddCredit(dataOffline);
		} else {
			_creditCount = 0; //gameover row
			if (OnAddCreditDone != null) {
				OnAddCreditDone(false);
			}
		}
	}

	/// <summary>
	/// Returns false while add-credit is being skipped. Otherwise it counts this attempt and
	/// returns true when the attempt limit or the ticket threshold is reached, resetting the
	/// counters it used. With both limits at 1, the counter is 0 on entry, so the attempt count
	/// reaches 1 and the method returns true.
	/// </summary>
	public bool CheckingCreditForSending() {
		if (ForegroundManager.Instance.IsSkipAddCredit()) {
			return false;
		}
		bool status = false;

        // The attempt counter plus this call; a stored 0 gives 1.
        int currTimesVal = Encryption.DecryptInt(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, _countTimes) + 1;
        int maxTimesVal = 1;

        if (ExclusiveConstants.SINGLE_GAME_PLATFORM) {
            maxTimesVal = (PlatformPanelManager.Instance.IsSlot) ? MAX_SLOT_TIMES : MAX_TIMES;
        }
        else {
            maxTimesVal = (SceneManager.Instance.IsSlot) ? MAX_SLOT_TIMES : MAX_TIMES;
        }

        // Some games may have different value for update count
        if (currTimesVal >= maxTimesVal) {
			// Only the attempt counter is reset here; the ticket counter keeps its value.
			_countTimes = Encryption.Encrypt(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, 0);
            status = true;
		} else {

            // Uses the magnitude of the ticket counter, so a negative total from removals counts
            // as much as a positive one.
            long ticketVal = (long)Mathf.Abs(Encryption.DecryptLong(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, _countTickets));
			// Example without a booster: 60 accumulated tickets reach the threshold of 50 and
			// force a send, while 30 only advance the attempt count.
			long maxTickects = (BoosterManager.Instance.Influence > 1) ? 100 : MAX_CREDIT;

			if (ticketVal >= maxTickects || ticketVal <= -maxTickects) {
				_countTickets = Encryption.Encrypt(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, 0);
                _countTimes = Encryption.Encrypt(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, 0);
                status = true;
			} else {
                // Below both limits the incremented attempt count is stored for the next call.
                _countTimes = Encryption.Encrypt(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, currTimesVal);
			}
		}
		return status;
	}

	/// <summary>
	/// True when the attempt counter has reached MAX_TIMES or the ticket counter is nonzero in
	/// either direction.
	/// </summary>
	public bool AreTicketsInTheQueue() {
		int timesVal = Encryption.DecryptInt(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, _countTimes);
		long ticketVal = (long)Mathf.Abs(Encryption.DecryptLong(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, _countTickets));
		if (timesVal >= MAX_TIMES || ticketVal != 0) {
			return true;
		}
		return false;
	}

    /// <summary>
    /// Copies an event into the offline queue only when its key is not already there, so a queued
    /// offline entry keeps its old quantity and is not merged with the new one.
    /// </summary>
    private void AddOfflineCredit(KeyValuePair<string, ScoreEvent> entry, long influence) {
        
        long num = Encryption.DecryptLong(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, entry.Value.Quantity);

		if (!_eventOffline.ContainsKey(entry.Key)) {
            ScoreEvent ev = entry.Value;

            // Applies the multiplier once and then marks the entry as boosted, so a later pass
            // does not multiply it again; quantity 3 with influence 2 is queued as 6.
            if (!ev.HasBooster) {
                num *= influence;
            }

            ev.Quantity = Encryption.Encrypt(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, num);
            ev.HasBooster = true;
            ev.Slots = entry.Value.Slots;
            ev.GameName = entry.Value.GameName;
            ev.GameScore = entry.Value.GameScore;
            ev.GamePlayID = entry.Value.GamePlayID;
            ev.GamePlayTime = entry.Value.GamePlayTime;
            ev.CharacterID = entry.Value.CharacterID;
            ev.TimeStamp = entry.Value.TimeStamp;

			_eventOffline.Add(entry.Key, ev);
		}
	}

	/// <summary>
	/// Returns the event ID before the first '|'; "coin|a1b2c3d4" gives "coin", and a key without
	/// '|' is returned unchanged.
	/// </summary>
	private string ExtractEventIDFromEventKey(string eventKey) {
        string id = eventKey;
        int separatorIndex = eventKey.IndexOf("|");
        if (separatorIndex != -1) {
            id = eventKey.Remove(separatorIndex, (eventKey.Length - separatorIndex));
        }

        return id;
    }

	/// <summary>
	/// Merges events by gameplay ID into one result per play, in order of first appearance. For
	/// each play it keeps the highest character ID, score and play time, and the last non-empty
	/// booster ID; empty encrypted fields count as 0. Example: two events of one play with scores
	/// 100 and 250 give a result with 250.
	/// </summary>
	private List<FinalGameResults> SyncFinalGameDataBetweenCreditEvents (Dictionary<string, ScoreEvent> eventQueue) {
        List<FinalGameResults> finalGameResults = new List<FinalGameResults>();

        foreach (KeyValuePair<string, ScoreEvent> entry in eventQueue) {
            // Encrypted fields are compared as strings first, and decrypted only when they differ.
            string key = entry.Value.GamePlayID;
            bool foundGamePlayID = true;
            if (finalGameResults.Count > 0) {

                for (int c = 0; c < finalGameResults.Count; c++) {
                    //fake event added for legacy tickets being submitted
                    if (finalGameResults[c].GamePlayID == "legacy-talnetro-event") {
                        // Results for the legacy marker ID are never matched, so each legacy event
                        // gets a result of its own.
                        continue;
                    }

                    FinalGameResults finalResult = finalGameResults[c];
                    if (finalResult.GamePlayID == key) {
                        // The flag is cleared once a result with the same gameplay ID exists,
                        // which means no new result is added below.
                        foundGamePlayID = false;

                        // A non-empty booster on this event replaces the stored one, while an
                        // empty one never clears it.
                        if (finalResult.BoosterID != entry.Value.BoosterID) {
                            if (!string.IsNullOrEmpty(entry.Value.BoosterID)) {
                                finalResult.BoosterID = entry.Value.BoosterID;
                            }
                        }

                        // The larger decrypted character ID wins, so a real character replaces the
                        // -1 set for challenges.
                        if (finalResult.CharacterID != entry.Value.CharacterID) {
                            int currFinalCharacterId = !string.IsNullOrEmpty(finalResult.CharacterID) ? Encryption.DecryptInt(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, finalResult.CharacterID) : 0;
                            int currEventCharacterId = !string.IsNullOrEmpty(entry.Value.CharacterID) ? Encryption.DecryptInt(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, entry.Value.CharacterID) : 0;

                            if (currEventCharacterId > currFinalCharacterId) {
                                finalResult.CharacterID = entry.Value.CharacterID;
                            }
                        }

                        // The higher decrypted score wins.
                        if (finalResult.GameScore != entry.Value.GameScore) {
                            long currScore = !string.IsNullOrEmpty(finalResult.GameScore) ? Encryption.DecryptLong(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, finalResult.GameScore) : 0;
                            long updatedScore = !string.IsNullOrEmpty(entry.Value.GameScore) ? Encryption.DecryptLong(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, entry.Value.GameScore) : 0;

                            if (updatedScore > currScore) {
                                finalResult.GameScore = entry.Value.GameScore;
                                long decryptedFinalScore = Encryption.DecryptLong(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, finalResult.GameScore);
                                Debug.Log("score " + decryptedFinalScore);
                            }
                        }

                        // The longer play time wins.
                        if (finalResult.GamePlayTime != entry.Value.GamePlayTime) {
                            long currTime = !string.IsNullOrEmpty(finalResult.GamePlayTime) ? Encryption.DecryptLong(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, finalResult.GamePlayTime) : 0;
                            long timeDelta = !string.IsNullOrEmpty(entry.Value.GamePlayTime) ? Encryption.DecryptLong(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, entry.Value.GamePlayTime) : 0;

                            if (timeDelta > currTime) {
                                finalResult.GamePlayTime = entry.Value.GamePlayTime;
                            }
                        }
                        // Stored back into the list so the merged values remain in the results.
                        finalGameResults[c] = finalResult;
                    }
                }
            }

            // The first event of a gameplay ID seeds its result with that event's own values.
            if (foundGamePlayID) {
                FinalGameResults results = new FinalGameResults();
                results.CharacterID = entry.Value.CharacterID;
                results.BoosterID = entry.Value.BoosterID;
                results.GameScore = entry.Value.GameScore;
                results.GamePlayTime = entry.Value.GamePlayTime;
                results.GamePlayID = entry.Value.GamePlayID;
                finalGameResults.Add(results);
            }
        }

        return finalGameResults;
    }

	/// <summary>
	/// Serializes only the offline queue into '&amp;'-joined records and adds each event's tickets
	/// to whichever tracker is present. The queue must be non-empty, because the trailing-separator
	/// removal fails on an empty string.
	/// </summary>
	private string ConvertLastCreditsToString() {
		string result = string.Empty;
		// There should only be one phone tracker and one website tracker, so we need to determine which kind we have to add tickets to.
		TphTracker tracker = GameObject.FindObjectOfType<TphTracker>();
		// The web tracker is searched for only when no phone tracker exists, so tickets are never
		// added to both.
		tphTracker webTracker = null;
		if(tracker == null) {
			webTracker = GameObject.FindObjectOfType<tphTracker>();
		}

        // The merged per-play results let each record carry the best score, time, character and
        // booster seen for its gameplay.
        List<FinalGameResults> finalResults = SyncFinalGameDataBetweenCreditEvents(_eventOffline);

        foreach (KeyValuePair<string, ScoreEvent> entry in _eventOffline) {
			long num = Encryption.DecryptLong(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, entry.Value.Quantity);
            long numSlot = Encryption.DecryptLong(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, entry.Value.Slots);
            long latestGameScore = 0;
            if (!string.IsNullOrEmpty(entry.Value.GameScore)){
                latestGameScore = Encryption.DecryptLong(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, entry.Value.GameScore);
            }

            long timeInGame = 0;
            if (!string.IsNullOrEmpty(entry.Value.GamePlayTime)){
                timeInGame = Encryption.DecryptLong(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, entry.Value.GamePlayTime);
            }
            // Defaults used when a field is empty: no character (-1), zero score and time, and no
            // booster.
            int characterId = -1;

            if (!string.IsNullOrEmpty(entry.Value.CharacterID)) {
                characterId = Encryption.DecryptInt(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, entry.Value.CharacterID);
            }

            string boosterId = string.Empty;

            if (!string.IsNullOrEmpty(entry.Value.BoosterID)) {
                boosterId = Encryption.Decrypt(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, entry.Value.BoosterID);
            }

            string eventID = ExtractEventIDFromEventKey(entry.Key);

            // If any final results here were corrupt or non existent (clean install on older OSs) we want to update them using existing data
            if (finalResults.Count > 0) {
                // The merged result for the same gameplay replaces the event's own score and time.
                // The character is replaced only for non-challenge events, and the booster only
                // when the event is neither a challenge nor a character bonus.
                for (int c = 0; c < finalResults.Count; c++) {
                    //fake event added for legacy tickets being submitted
                    if (finalResults[c].GamePlayID == "legacy-talnetro-event") {
                        continue;
                    }

                    if (finalResults[c].GamePlayID == entry.Value.GamePlayID) {
                        if (!string.IsNullOrEmpty(finalResults[c].GameScore)) {
                            latestGameScore = Encryption.DecryptLong(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, finalResults[c].GameScore);
                        }
                        
                        if (!string.IsNullOrEmpty(finalResults[c].GamePlayTime)){
                            timeInGame = Encryption.DecryptLong(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, finalResults[c].GamePlayTime);
                        }
                        if (!eventID.Contains("-Challenge")) {

                            if (!string.IsNullOrEmpty(finalResults[c].CharacterID)) {
                                characterId = Encryption.DecryptInt(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, finalResults[c].CharacterID);
                            }
                        }

                        if (!eventID.Contains("-Challenge") && !eventID.Contains("-CharacterBonus")) {
                            
                            if (!string.IsNullOrEmpty(finalResults[c].BoosterID)) {
                                boosterId = Encryption.Decrypt(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, finalResults[c].BoosterID);
                            }   
                        }
                        break;
                    }
                }
            }

            // Each call also records the event's key in _sentKeyEvents, which DoneAddedCredit uses
            // to remove confirmed entries.
            result += GetDataFromGameAndEventID(eventID, entry.Value.GameName, num, entry.Value.TimeStamp, entry.Value.GamePlayID, latestGameScore, timeInGame, characterId, boosterId, entry.Value.HasBooster, numSlot) + "&";

			// Trackers receive ticket value times quantity, and only for events that have a ticket
			// value.
			if (tracker != null && TicketEvent.Events.ContainsKey(eventID)) {
                tracker.AddTicketsToTracker(TicketEvent.Events[eventID] * num);
			} else if (webTracker != null && TicketEvent.Events.ContainsKey(eventID)) {
                webTracker.AddTicketsToTracker(TicketEvent.Events[eventID] * num);
			}
		}
		// Drops the final '&'.
		result = result.Remove(result.Length - 1, 1);
		return result;
	}

	/// <summary>
	/// Folds the online events (with the current booster multiplier) and the special tickets into
	/// the offline queue. It then serializes the whole queue like ConvertLastCreditsToString, so
	/// the payload covers every pending event and the folded entries stay queued until a success
	/// removes them.
	/// </summary>
	private string ConvertCreditsToString() {
		string result = string.Empty;

        TphTracker tracker = GameObject.FindObjectOfType<TphTracker>();
        tphTracker webTracker = null;
        if(tracker == null) {
            webTracker = GameObject.FindObjectOfType<tphTracker>();
        }

        BoosterType cachedBoosterType = (BoosterType)PlayerPrefs.GetInt("BigTimeOfflineBoosterCache", (int)BoosterType.NONE);

        // Same booster rule as OfflineCredit and SaveScoreEvent.
        long boosterInfluence = ((cachedBoosterType != BoosterType.NONE) && BoosterManager.Instance.ActiveBooster != null && BoosterManager.Instance.ActiveBooster.Type != BoosterType.NONE) ? BoosterManager.Instance.ActiveBooster.Influence : 1;

        foreach (KeyValuePair<string, ScoreEvent> entry in _eventOnline) {
			AddOfflineCredit(entry, boosterInfluence);
		}

        foreach (KeyValuePair<string, ScoreEvent> entry in _deservedSpecialTickets) {
            AddOfflineCredit(entry, 1);
        }

        // Serialization runs over a separate copy of the combined queue.
        Dictionary<string, ScoreEvent> storeEvents = new Dictionary<string, ScoreEvent> ();
		foreach (KeyValuePair<string, ScoreEvent> entry in _eventOffline) {
			storeEvents.Add(entry.Key, entry.Value);
		}

        // sync GameScores if The current Event and historical event
        List<FinalGameResults> finalResults = SyncFinalGameDataBetweenCreditEvents(storeEvents);

        // Same per-record steps as ConvertLastCreditsToString: decrypt with defaults, override
        // from the merged play result, append, and feed the tracker.
        foreach (KeyValuePair<string, ScoreEvent> entry in storeEvents) {
            long num = Encryption.DecryptLong(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, entry.Value.Quantity);
            long numSlot = Encryption.DecryptLong(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, entry.Value.Slots);

            long latestGameScore = 0;
            if (!string.IsNullOrEmpty(entry.Value.GameScore)){
                latestGameScore = Encryption.DecryptLong(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, entry.Value.GameScore);
            }

            long timeInGame = 0;
            if(!string.IsNullOrEmpty(entry.Value.GamePlayTime)) {
                timeInGame = Encryption.DecryptLong(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, entry.Value.GamePlayTime);
            }

            int characterId = -1;

            if(!string.IsNullOrEmpty(entry.Value.CharacterID)) {
                characterId = Encryption.DecryptInt(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, entry.Value.CharacterID);
            }

            string boosterId = string.Empty;

            if(!string.IsNullOrEmpty(entry.Value.BoosterID)) {
                boosterId = Encryption.Decrypt(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, entry.Value.BoosterID);
            }

            string eventID = ExtractEventIDFromEventKey(entry.Key);

            // If any final results here were corrupt or non existent (clean install on older OSs) we want to update them using existing data
            if (finalResults.Count > 0) {
                for (int c = 0; c < finalResults.Count; c++) {
                    //fake event added for legacy tickets being submitted
                    if (finalResults[c].GamePlayID == "legacy-talnetro-event") {
                        continue;
                    }

                    if (finalResults[c].GamePlayID == entry.Value.GamePlayID) {
                        if (!string.IsNullOrEmpty(finalResults[c].GameScore)) {
                            latestGameScore = Encryption.DecryptLong(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, finalResults[c].GameScore);
                        }

                        if (!string.IsNullOrEmpty(finalResults[c].GamePlayTime)){
                            timeInGame = Encryption.DecryptLong(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, finalResults[c].GamePlayTime);
                        }

                        if (!eventID.Contains("-Challenge")) {
                            if (!string.IsNullOrEmpty(finalResults[c].CharacterID)) {
                                characterId = Encryption.DecryptInt(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, finalResults[c].CharacterID);
                            }
                        }

                        if (!eventID.Contains("-Challenge") && !eventID.Contains("-CharacterBonus")) {
                            if (!string.IsNullOrEmpty(finalResults[c].BoosterID)) {
                                boosterId = Encryption.Decrypt(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, finalResults[c].BoosterID);
                            }  
                        }
                        break;
                    }
                }
            }

            result += GetDataFromGameAndEventID(eventID, entry.Value.GameName, num, entry.Value.TimeStamp,  entry.Value.GamePlayID, latestGameScore, timeInGame, characterId, boosterId, entry.Value.HasBooster, numSlot) + "&";

            if (tracker != null && TicketEvent.Events.ContainsKey(eventID)) {
                tracker.AddTicketsToTracker(TicketEvent.Events[eventID] * num);
            }
            else if (webTracker != null && TicketEvent.Events.ContainsKey(eventID)) {
                webTracker.AddTicketsToTracker(TicketEvent.Events[eventID] * num);
            }
        }
        // Assumes at least one record was written; the callers reach this only with online events
        // or queued offline events present.
        result = result.Remove(result.Length - 1, 1);
        return result;
    }

    /// <summary>
    /// Keeps each key once, however many payloads include it.
    /// </summary>
    private void TrackSentEventKey(string eventKey) {
        if (!_sentKeyEvents.Contains(eventKey)) {
            _sentKeyEvents.Add(eventKey);
        }
    }

	/// <summary>
	/// Builds one '|'-separated record of name#value pairs for an event, including an MD5 key over
	/// its fields, the user and the pot. Along the way it records the event's key for later pruning
	/// and returns an empty string when there is no timestamp.
	/// </summary>
	private string GetDataFromGameAndEventID(string eventId, string gameId, long credit, string timestamp, string gamePlayID, long gameScore = 0, long gamePlayTime = 0, int characterID = -1, string boosterID = "", bool hasBooster = false, long slots = 0) {
		string data = string.Empty;
		string key = string.Empty;
		string realID = string.Empty;

		// Special events keep their plain ID. Other boosted events are wrapped in underscores, so
		// "coin" becomes "_coin_". The wrapped name goes into both the hash and the eventName
		// field.
		if (IsSpecialEvent(eventId)) {
			realID = eventId;
		} else {
			realID = hasBooster ? "_" + eventId + "_" : eventId;
		}

        // make sure eventId IDs associated with challenges get their own Timestamp part of their key
        string timestampPart = (gamePlayID != null && gamePlayID.Length >= 8) ? gamePlayID.Substring(0, 8) : gamePlayID;
        // Same key format as SaveScoreEvent, but it tolerates short or null gameplay IDs by using
        // them whole.
        string keyEvID = (eventId + "|" + timestampPart);

        // The key is recorded before the timestamp check, so it is tracked even when no record is
        // produced.
        TrackSentEventKey(keyEvID);
        
        if (string.IsNullOrEmpty(timestamp)) {
			return string.Empty;
		}
        
        // A missing gameplay ID, or the literal "null", is replaced by a fresh random one, which
        // then also goes into the hash and the record.
        if (string.IsNullOrEmpty(gamePlayID) || gamePlayID == "null") {
            gamePlayID = GamePlayTracker.Instance.GenerateRandomGamePlayID();
        }

        // The legacy marker ID selects method 3; every other ID uses method 4.
        int method = 4;
        if (gamePlayID == "legacy-talnetro-event") {
            method = 3;
        }
        
        if (method == 4) {
			if (Pots.Instance.CurrentPot.PotId == null || Pots.Instance.CurrentPot.PotId == string.Empty) {
				// Method 4 hashes timestamp, event name, score, play time, salt, gameplay ID and
				// user ID, followed by "_" plus the credit when no pot is set, or by the pot ID
				// plus the credit. The MD5 string is lowercased.
				key = MD5Core.GetHashString(timestamp + realID + gameScore.ToString() + gamePlayTime.ToString() + Constants.SALT + gamePlayID + NetworkCommunication.Instance.userId + "_" + credit).ToLower();
			} else {
				key = MD5Core.GetHashString(timestamp + realID + gameScore.ToString() + gamePlayTime.ToString() + Constants.SALT + gamePlayID + NetworkCommunication.Instance.userId + Pots.Instance.CurrentPot.PotId + credit).ToLower();
			}
        } 
        else if (method == 3) {
			if (Pots.Instance.CurrentPot.PotId == null || Pots.Instance.CurrentPot.PotId == string.Empty) {
				// Method 3 leaves score, play time and gameplay ID out of the hash.
				key = MD5Core.GetHashString(timestamp + realID + "LEGACY_KEY_SALT_PLACEHOLDER" + NetworkCommunication.Instance.userId + "_" + credit).ToLower();
			} else {
				key = MD5Core.GetHashString(timestamp + realID + "LEGACY_KEY_SALT_PLACEHOLDER" + NetworkCommunication.Instance.userId + Pots.Instance.CurrentPot.PotId + credit).ToLower();
			}
        } 
        else {
			if (Pots.Instance.CurrentPot.PotId == null || Pots.Instance.CurrentPot.PotId == string.Empty) {
				key = MD5Core.GetHashString(realID + "LEGACY_KEY_SALT_PLACEHOLDER" + NetworkCommunication.Instance.userId + "_" + credit).ToLower();
			} else {
				key = MD5Core.GetHashString(realID + "LEGACY_KEY_SALT_PLACEHOLDER" + NetworkCommunication.Instance.userId + Pots.Instance.CurrentPot.PotId + credit).ToLower();
			}
		}

		// The server's special value for the raw event ID, sent as the special field.
		int specialValue = NetworkCommunication.Instance.GetSpecialEvent(eventId);

		// Without a current pot the record names "void-pot".
		string potName = (Pots.Instance.CurrentPot.PotId == null || Pots.Instance.CurrentPot.PotId == string.Empty) ? "void-pot" : Pots.Instance.CurrentPot.PotId;
        // The booster and character fields are omitted when there is no booster ID or the
        // character ID is negative.
        string boostersData = !string.IsNullOrEmpty(boosterID) ? "|boosterName#" + boosterID :  string.Empty;
        string gameplayIdData = "|gamePlayId#" + gamePlayID;
        string characterIdData = characterID >= 0 ? "|characterId#" + characterID : string.Empty;
        string deviceID = SystemInfo.deviceUniqueIdentifier;
        string devIDData = "|deviceId#" + deviceID;
        string appBuildVersion = "1.0.9-3.2.3-1.0.9";
        string appVersionData = "|appVersion#" + appBuildVersion;

        if (method == 4) {
            // Slot records carry the NO_BONUS code and the slot count, and omit the booster field.
            if (slots > 0){
                data = "num#" + credit + "|special#" + specialValue + "|manual#0|eventName#" + realID + "|productName#talnetro-games-36|gameName#" + gameId + "|deviceName#" + Constants.OS + "|potName#" + potName + "|key#" + key + "|method#"+method + "|code#NO_BONUS|slots#"+ slots + "|timestamp#" + timestamp + "|score#" + gameScore
                 + "|gamePlayTime#" + gamePlayTime
                 + gameplayIdData + characterIdData + devIDData + appVersionData; // event tracking (no validation)
                }
                else{
                   // Non-slot method 4 records carry the booster field where one is set, followed
                   // by score, play time, gameplay ID, character, device ID and app version.
                   data = "num#" + credit + "|special#" + specialValue + "|manual#0|eventName#" + realID + "|productName#talnetro-games-36|gameName#" + gameId + "|deviceName#" + Constants.OS + "|potName#" + potName + "|key#" + key + "|method#"+method + "|timestamp#" + timestamp + boostersData + "|score#" + gameScore
                 + "|gamePlayTime#" + gamePlayTime
                 + gameplayIdData + characterIdData + devIDData + appVersionData; // event tracking (no validation)
                }
		} 
        else if (method == 3){
            // Method 3 records stop after the timestamp, without score, play time, gameplay,
            // character, device or version fields.
            if (slots > 0){
		        data = "num#" + credit + "|special#" + specialValue + "|manual#0|eventName#" + realID + "|productName#talnetro-games-36|gameName#" + gameId + "|deviceName#" + Constants.OS + "|potName#" + potName + "|key#" + key + "|method#"+method +"|code#NO_BONUS|slots#"+ slots + "|timestamp#" + timestamp; 
            }
            else
            {
                data = "num#" + credit + "|special#" + specialValue + "|manual#0|eventName#" + realID + "|productName#talnetro-games-36|gameName#" + gameId + "|deviceName#" + Constants.OS + "|potName#" + potName + "|key#" + key + "|method#"+method+ "|timestamp#" + timestamp + boostersData;
            }
        } 
        else {
            if (slots > 0){
                data = credit + "|" + specialValue + "|0|" + realID + "|talnetro-games-36|" + gameId + "|" + Constants.OS + "|" + potName + "|" + key + "|1|NO_BONUS|" + slots; // event tracking (no validation)
            }
            else {
                data = credit + "|" + specialValue + "|0|" + realID + "|talnetro-games-36|" + gameId + "|" + Constants.OS + "|" + potName + "|" + key + "|1"; // event tracking (no validation)
            }
		}
		PlatformDebugConsole.Print(" DATA is " + data, true);
		return data;
	}
	
	/// <summary>
	/// Sums ticket value times quantity over the online events of one game: all of its events when
	/// eventId is empty, otherwise only that event. Example: coin ×3 worth 2 and gem ×1 worth 5
	/// give 11 for all and 6 for "coin". Special tickets and the offline queue are not counted.
	/// </summary>
	public long GetQueuedScore (string gameId, string eventId = "") {
        long data = 0;
		foreach (KeyValuePair<string, ScoreEvent> entry in _eventOnline) {
			string gName = entry.Value.GameName;
			if (gameId == gName) {
				long num = Encryption.DecryptLong(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, entry.Value.Quantity);
                string ev = ExtractEventIDFromEventKey(entry.Key);

				if (eventId != string.Empty && ev == eventId) {
					long ticket = TicketEvent.Events[ev];

					data += ticket * num;
				} else if (eventId == string.Empty) {
					long ticket = TicketEvent.Events[ev];

					data += ticket * num;
				}
			}
		}
		return data;
	}
    #endregion

    #region SingletonMethodholder
    /// <summary>
    /// Holds the singleton in a static field of a nested class, so it is created the first time
    /// Instance reads it.
    /// </summary>
    private class Nested {
		internal static readonly ScoreManager instance = new ScoreManager();

		/// <summary>
		/// The explicit static constructor keeps C# from initializing the field before that first
		/// access.
		/// </summary>
		static Nested() {
		}
	}
	#endregion
}
}
