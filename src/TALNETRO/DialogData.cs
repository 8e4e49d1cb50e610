/*
 * Holds the localization keys used by popups and tutorial hints, and DialogInfo, which turns one
 * dialog's raw keys into display text through SmartLocalization's LanguageManager. A caller takes
 * a DialogInfo from the simple or special dictionary and calls Init, optionally passing string and
 * number parameters. It then reads NewBody, NewButtons and NewSubject. Init resolves every body
 * key, joining "+"-separated keys and passing a number for "_"-marked keys, then fills {n}
 * placeholders through GetNewString. GetNewString consumes the string list from line to line, so
 * each body line takes the next unused parameters.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SmartLocalization;

namespace TALNETRO
{
	#region DIALOG DATA
	
	/// <summary>
	/// Dotted "TALNETRO.*" constants are LanguageManager keys. The kSimple and kSpecial groups are
	/// short lowercase ids, kept apart from those keys and grouped like the two dictionaries below.
	/// </summary>
	public class DialogData
	{
		#region String Keys

		public const string kTutBankBtn = "TALNETRO.Text.Tutorial.BankBtn";
		public const string kTutCharity = "TALNETRO.Text.Tutorial.Charity";
		public const string kTutCharityBtn = "TALNETRO.Text.Tutorial.CharityBtn";
		public const string kTutHomeBtn = "TALNETRO.Text.Tutorial.HomeBtn";
		public const string kTutPot = "TALNETRO.Text.Tutorial.Pot";
		public const string kTutTicket = "TALNETRO.Text.Tutorial.Ticket";
		public const string kTutTalnetroBtn = "TALNETRO.Text.Tutorial.TalnetroBtn";

		public const string kBtnCancel = "TALNETRO.Popup.Btn.Cancel";
		public const string kBtnCollect = "TALNETRO.Popup.Btn.Collect";
		public const string kBtnInvite = "TALNETRO.Popup.Btn.Invite";
		public const string kBtnLater = "TALNETRO.Popup.Btn.Later";
		public const string kBtnNext = "TALNETRO.Popup.Btn.Next";
		public const string kBtnOk = "TALNETRO.Popup.Btn.Ok";
		public const string kBtnPlay = "TALNETRO.Popup.Btn.Play";
		public const string kBtnResolve = "TALNETRO.Popup.Btn.Resolve";
		public const string kBtnShare = "TALNETRO.Popup.Btn.Share";
		public const string kBtnSkip = "TALNETRO.Popup.Btn.Skip";
		public const string kBtnTryAgain = "TALNETRO.Popup.Btn.TryAgain";
		public const string kBtnUpdate = "TALNETRO.Popup.Btn.Update";
		public const string kBtnWantMore = "TALNETRO.Popup.Btn.WantMore";
		public const string kBtnYes = "TALNETRO.Popup.Btn.Yes";
		public const string kBtnBalance = "TALNETRO.Popup.Btn.CheckBalance";
		public const string kBtnAccept = "TALNETRO.Popup.Btn.Accept";
		public const string kBtnReject = "TALNETRO.Popup.Btn.Reject";

		public const string kHeaderAwesome = "TALNETRO.Header.Awesome";
		public const string kHeaderCantConnect = "TALNETRO.Header.CannotConnect";
		public const string kHeaderCongrats = "TALNETRO.Header.Congrats";
		public const string kHeaderConnectFB = "TALNETRO.Header.ConnectFB";
		public const string kHeaderFreeTicket = "TALNETRO.Header.FreeTicket";
		public const string kHeaderInfo = "TALNETRO.Header.Info";
		public const string kHeaderInvalidCode = "TALNETRO.Header.InvalidCode";
		public const string kHeaderInviteBonus = "TALNETRO.Header.InviteBonus";
		public const string kHeaderLoadingFailed = "TALNETRO.Header.LoadingFailed";
		public const string kHeaderNewVersion = "TALNETRO.Header.NewVersion";
		public const string kHeaderNewVersionNeed = "TALNETRO.Header.NewVersionNeed";
		public const string kHeaderPurchaseFailed = "TALNETRO.Header.PurchaseFailed";
		public const string kHeaderSessionExp = "TALNETRO.Header.SessionExp";
		public const string kHeaderSuccess = "TALNETRO.Header.Success";
		public const string kHeaderWelcome = "TALNETRO.Header.Welcome";

		public const string kTxtAge = "TALNETRO.Text.AgeLimit";
		public const string kTxtAlreadySupportCharity = "TALNETRO.Text.AlreadySupportCharity";
		public const string kTxtBirthdayFailed = "TALNETRO.Text.BirthdayFailed";
		public const string kTxtBooster = "TALNETRO.Text.Booster";
		public const string kTxtBoosterAct = "TALNETRO.Text.BoosterAct";
		public const string kTxtBoosterNo = "TALNETRO.Text.BoosterNo";
		public const string kTxtCodeExpired = "TALNETRO.Text.CodeExpired";
		public const string kTxtCodeInvalid = "TALNETRO.Text.CodeInvalid";
		public const string kTxtCodeUsed = "TALNETRO.Text.CodeUsed";
		public const string kTxtConnectFB = "TALNETRO.Text.ConnectFB";
		public const string kTxtContactFailed = "TALNETRO.Text.ContactFailed";
		public const string kTxtEmailDuplicate = "TALNETRO.Text.EmailDuplicate";
		public const string kTxtEmailFailed = "TALNETRO.Text.EmailFailed";
		public const string kTxtEmailFBUsed = "TALNETRO.Text.EmailFBUsed";
		public const string kTxtEmailInvalid = "TALNETRO.Text.EmailInvalid";
		public const string kTxtErrorServer = "TALNETRO.Text.ErrorServer";
		public const string kTxtFBExisted = "TALNETRO.Text.FBExisted";
		public const string kTxtFBFailed = "TALNETRO.Text.FBFailed";
		public const string kTxtFBShare = "TALNETRO.Text.FBShare";
		public const string kTxtGotCharacter = "TALNETRO.Text.GotCharacter";
		public const string kTxtInfo1 = "TALNETRO.Text.Info1";
		public const string kTxtInfo2 = "TALNETRO.Text.Info2";
		public const string kTxtInfo3 = "TALNETRO.Text.Info3";
		public const string kTxtInfo4 = "TALNETRO.Text.Info4";
		public const string kTxtInfo5 = "TALNETRO.Text.Info5";
		public const string kTxtLoadingFailed = "TALNETRO.Text.LoadingFailed";
		public const string kTxtLoginCancel = "TALNETRO.Text.LoginCancel";
		public const string kTxtNoEmail = "TALNETRO.Text.NoEmail";
		public const string kTxtNoInternet = "TALNETRO.Text.NoInternet";
		public const string kTxtNoOffers = "TALNETRO.Text.NoOffers";
		public const string kTxtNoPot = "TALNETRO.Text.NoPot";
		public const string kTxtNoRecord = "TALNETRO.Text.NoRecord";
		public const string kTxtNotEnoughTicketInBank = "TALNETRO.Text.NotEnoughTicketInBank";
		public const string kTxtNoTicketInBank = "TALNETRO.Text.NoTicketInBank";
		public const string kTxtNotification = "TALNETRO.Text.Notification";
		public const string kTxtPasswordFailed = "TALNETRO.Text.PasswordFailed";
		public const string kTxtPasswordInvalid = "TALNETRO.Text.PasswordInvalid";
		public const string kTxtPasswordNotFound = "TALNETRO.Text.PasswordNotFound";
		public const string kTxtPasswordNotMatch = "TALNETRO.Text.PasswordNotMatch";
		public const string kTxtProblem = "TALNETRO.Text.Problem";
		public const string kTxtPurchaseFailed = "TALNETRO.Text.PurchaseFailed";
		public const string kTxtPurchaseNotValid = "TALNETRO.Text.PurchaseNotValid";
		public const string kTxtRefBlank = "TALNETRO.Text.RefBlank";
		public const string kTxtRefBonusA = "TALNETRO.Text.RefBonusA";
		public const string kTxtRefBonusB = "TALNETRO.Text.RefBonusB";
		public const string kTxtRefInvalid = "TALNETRO.Text.RefInvalid";
		public const string kTxtRefSelf = "TALNETRO.Text.RefSelf";
		public const string kTxtRefThanks = "TALNETRO.Text.RefThanks";
		public const string kTxtRefUsed = "TALNETRO.Text.RefUsed";
		public const string kTxtNativeX = "TALNETRO.Text.NativeX";
		public const string kTxtRefWelcome1 = "TALNETRO.Text.RefWelcome1";
		public const string kTxtRefWelcome2 = "TALNETRO.Text.RefWelcome2";
		public const string kTxtResetPassword = "TALNETRO.Text.ResetPassword";
		public const string kTxtSessionExpired = "TALNETRO.Text.SessionExpired";
		public const string kTxtSupportCharity = "TALNETRO.Text.SupportCharity";
		public const string kTxtUnlockedGame = "TALNETRO.Text.UnlockedGame";
		public const string kTxtVersionAvailable = "TALNETRO.Text.VersionAvailable";
		public const string kTxtVersionNeed = "TALNETRO.Text.VersionNeed";
		public const string kTxtVideoLimit = "TALNETRO.Text.VideoLimit";
		public const string kTxtWatchVideo = "TALNETRO.Text.WatchVideo";

		public const string kSimpleBirthdayFailed = "birthday_failed";
		public const string kSimpleContactList = "contact_list";
		public const string kSimpleRefBlank = "ref_blank_code";
		public const string kSimpleRefInvalid = "ref_invalid_code";
		public const string kSimpleRefSelf = "ref_self";
		public const string kSimpleRefAleradyUsed = "ref_already_used";
		public const string kSimpleBonusInvalid = "bonus_invalid_code";
		public const string kSimpleBonusExpired = "bonus_expired";
		public const string kSimpleBonusAleradyUsed = "bonus_already_used";
		public const string kSimpleBoosterAlreadyAct = "err_booster_act";
		public const string kSimpleNoBooster = "err_no_booster";
		public const string kSimpleChgPassFailed = "err_chg_password";
		public const string kSimpleChgPassNotFound = "err_chg_password_not_found";
		public const string kSimpleEmailUsedByFb = "err_email_used_by_facebook";
		public const string kSimpleFbAlreadyExisted = "err_facebook_already_existed";
		public const string kSimpleNoPot = "err_no_pot";
		public const string kSimpleEmailDuplicate = "err_email_duplicate";
		public const string kSimpleErrorProblem = "err_problem";
		public const string kSimpleNoRecord = "err_no_record";
		public const string kSimpleVideoLimit = "err_video_limit";
		public const string kSimpleResetPassSuccess = "success_reset_pass";
		public const string kSimpleCantFindEmail = "err_cant_find_email";
		public const string kSimpleErrorRequest = "err_request";
		public const string kSimpleConnectWithFb = "connect_with_facebook";
		public const string kSimplePurchasedFailed = "purchase_failed";

		public const string kSpecialBooster = "got_booster";
		public const string kSpecialEmailFailed = "email_failed";
		public const string kSpecialEmailInvalid = "email_invalid";
		public const string kSpecialEmailPassNoMatch = "email_password_nomatch";
		public const string kSpecialEmailPassInvalid = "email_password_invalid";
		public const string kSpecialFbFailed = "facebook_failed";
		public const string kSpecialGotCharacter = "got_character";
		public const string kSpecialInfo = "info";
		public const string kSpecialNoInternet = "no_internet";
		public const string kSpecialRefBonus = "ref_bonus";
		public const string kSpecialRefWelcome = "ref_welcome";
		public const string kSpecialSessionExpired = "session_expired";
		public const string kSpecialVerisonAvailable = "version_available";
		public const string kSpecialVersionNeed = "version_need";
		public const string kSpecialWatchedVideo = "watched_video";
		public const string kSpecialCharity = "charity_support";
		public const string kSpecialUnlockGame = "unlock_game";
		#endregion

		/// <summary>
		/// Nothing in this class fills either dictionary, so both stay null until they are assigned
		/// from outside.
		/// </summary>
		public Dictionary<string, DialogInfo> simple;
		public Dictionary<string, DialogInfo> special;
	}

	public class DialogInfo
	{
		/// <summary>
		/// This is a localization key, not display text: Init looks it up like any other key.
		/// </summary>
		public string subject = "Info";

		/// <summary>
		/// These are raw keys. An entry may join several keys with "+" and may mark a key with "_"
		/// to request a number.
		/// </summary>
		public string[] body;
		public string[] buttons;

		/// <summary>
		/// This marker is stripped from a key before lookup, so "Coins_" is looked up as "Coins"
		/// together with a number.
		/// </summary>
		public const string kPuralString = "_";
		public const string kSeperateString = "+";

		/// <summary>
		/// These stay null until Init runs, so the New* properties are only meaningful after Init.
		/// </summary>
		private string[] _newBody;
		private string[] _newButtons;
		private string _newSubject;

		public string[] NewBody
		{
			get { 
				return _newBody; 
			}
		}
		public string[] NewButtons
		{
			get { 
				return _newButtons; 
			}
		}
		public string NewSubject
		{
			get { 
				return _newSubject; 
			}
		}

		/// <summary>
		/// Rebuilds all three outputs from scratch on each call. The str list is mutated:
		/// GetNewString removes the parameters a line has used, so the caller's list is shorter
		/// afterwards.
		/// </summary>
		public void Init(List<string> str = null, List<long> num = null)
		{
			_newBody = new string[body.Length];
			for(int i = 0; i < body.Length; i++)
			{
				string s;
				// A joined entry is split into parts. Each part is resolved on its own and
				// appended after a space, so the combined line always starts with a space.
				if (body[i].IndexOf(kSeperateString) != -1)
				{
					string[] ss = body[i].Split(new string[]{ kSeperateString }, StringSplitOptions.None);
					string mStr = string.Empty;

					for (int j = 0; j < ss.Length; j++)
					{
						if (ss[j].IndexOf(kPuralString) != -1)
						{
							string _s = ss[j].Replace(kPuralString, string.Empty);

							int numId = (i * ss.Length) + j;
							if (num != null && numId < num.Count)
							{
								// The long is cast to int before it is passed to LanguageManager.
								s = LanguageManager.Instance.GetTextValue(_s, (int)num[numId]);
							}
							else
							{
								s = LanguageManager.Instance.GetTextValue(_s);
							}
						}
						else
						{
							string _s = ss[j];
							s = LanguageManager.Instance.GetTextValue(_s);
						}
							
						// The substitution runs once per part, so parts after the first see the
						// list already trimmed by earlier parts.
						if (str != null && str.Count > 0)
						{
							mStr = mStr + " " + GetNewString(s, ref str);
						}
						else
						{
							mStr = mStr + " " + s;
						}
					}

					_newBody[i] = mStr;
				}
				else
				{
					if (body[i].IndexOf(kPuralString) != -1)
					{
						string _s = body[i].Replace(kPuralString, string.Empty);
						
						// For a single-key line, num is indexed by the body line number i.
						if (num != null && i < num.Count)
						{
							s = LanguageManager.Instance.GetTextValue(_s, (int)num[i]);
						}
						else
						{
							s = LanguageManager.Instance.GetTextValue(_s);
						}
					}
					else
					{
						s = LanguageManager.Instance.GetTextValue(body[i]);
					}

					if (str != null && str.Count > 0)
					{
						_newBody[i] = GetNewString(s, ref str);
					}
					else
					{
						_newBody[i] = s;
					}
				}
			}

			// Button and subject keys are only looked up; they get no number and no {n}
			// substitution.
			_newButtons = new string[buttons.Length];
			for (int i = 0; i < buttons.Length; i++)
			{
				_newButtons[i] = LanguageManager.Instance.GetTextValue(buttons[i]);
			}

			_newSubject = LanguageManager.Instance.GetTextValue(subject);
		}

		/// <summary>
		/// Replaces {0}, {1}, ... in order and stops at the first index whose placeholder is
		/// missing. It then drops that many leading parameters so the next line starts again at
		/// {0}. Example: params [3, Bob, Ann] and "Won {0}" → "Won 3"; {1} is absent, so one item
		/// is removed and [Bob, Ann] remains. If the loop runs through every parameter without a
		/// miss, the whole list is cleared.
		/// </summary>
		private string GetNewString(string str, ref List<string> strParams)
		{
			string _tempStr = str;
			for(int i = 0; i < strParams.Count; i++)
			{
				string _currentStr = "{" + i + "}";
				if (_tempStr.IndexOf(_currentStr) != -1)
				{
					_tempStr = _tempStr.Replace(_currentStr, strParams[i]);
					if (i == strParams.Count - 1)
					{
						strParams.Clear();
						break;
					}
					continue;
				}
				else
				{
					// When i is 0 (no {0} in the text), RemoveRange(0, 0) removes nothing.
					if (i < strParams.Count)
					{
						strParams.RemoveRange(0, i);
					}
					else
					{
						strParams.Clear();
					}

					break;
				}
			}

			return _tempStr;
		}
	}
	
	#endregion
}
