/*
 * Loads share texts for the user id and turns server messages into a chain of popups. The 200 body
 * is read first as a TextInfo object; if JSON parsing throws, it is read again as a bare
 * SocialTextInfo array. CheckPopup shows messages one at a time by calling itself from inside each
 * closing handler, so the next popup opens only after the current one closes. Success is reported
 * right after the first popup is queued, not after all messages have been seen.
 */
namespace LanlaTix
{
	using System;
	using TALNETRO;
	using Newtonsoft.Json;

	public class SocialText : NetworkRequest
	{
		private const string FACEBOOK = "facebook";
		private const string TWITTER = "twitter";

		public SocialText(REST restType, string url, bool needToken = true) : base(restType, url, needToken)
		{
		}

		protected override void Initialize()
		{
			// With no user id the request is sent without a userId field, and the empty key is
			// only recorded.
			if (!String.IsNullOrEmpty(NetworkID.UserID))
			{
				AddField("userId", NetworkID.UserID);
			}
			else
			{
				NetworkID.RecordAnyIncorrectEmptyKey();
			}
		}

		protected override void ResponseStatus200()
		{
			if (_responseCode == 0)
			{
				try
				{
					TextInfo texts = JsonConvert.DeserializeObject<TextInfo>(_responseData);

					SetSocialText(texts.dtext);

					if (texts.umessages != null && texts.umessages.Length > 0)
					{
						CheckPopup(texts.umessages, 0);
					}
				}
				catch (JsonException)
				{
					SocialTextInfo[] texts = JsonConvert.DeserializeObject<SocialTextInfo[]>(_responseData);

					SetSocialText(texts);
				}

				if (OnCallSucceed != null)
				{
					OnCallSucceed.Invoke(_restType, _responseData);
				}
			}
			else
			{
				if (OnCallFailed != null)
				{
					OnCallFailed.Invoke(_restType, false);
				}
			}
		}

		/// <summary>
		/// index must be in range on entry: callers pass 0 for a non-empty array or a value already
		/// checked against Length. Messages with popup false are skipped at once, so a run of them
		/// is walked through recursively within one call.
		/// </summary>
		private void CheckPopup(MessageTextInfo[] msgInfos, int index)
		{
			if (msgInfos[index].popup == true)
			{
				long tickets = msgInfos[index].reward;

				if (tickets > 0)
				{
					// A positive reward shows a ticket popup. On close it credits the long reward,
					// cast to int, under "Rewards" before moving to the next message.
					ForegroundManager.Instance.OpenPopupSpecial(POPUP.TICKET_EARNED, Constants.GetSpecialInfo("watched_video"), new long[] { tickets }, new string[] { Conversion.AddCommas(tickets) }, (type) =>
					{
						ScoreManager.Instance.AddCredit("Rewards", "rewards", (int)tickets, 0);

						index++;

						if (index < msgInfos.Length)
						{
							CheckPopup(msgInfos, index);
						}
					}, null, UnityEngine.TextAnchor.UpperCenter, BUTTON_NUM.ONE);
				}
				else
				{
					UnityEngine.Debug.Log("msgInfos[count].buttonText = " + msgInfos[index].buttonText);
					// A zero or negative reward shows a plain dialog with the message's own
					// subject, text and button label. On close, its link, if non-empty, opens
					// before the chain moves on.
					ForegroundManager.Instance.OpenPopup1Btn(POPUP.SIMPLE_DIALOG, msgInfos[index].message, msgInfos[index].subject, msgInfos[index].buttonText, (obj) =>
					{
						if (!String.IsNullOrEmpty(msgInfos[index].buttonLink))
						{
							UnityEngine.Application.OpenURL(msgInfos[index].buttonLink);
						}
						index++;

						if (index < msgInfos.Length)
						{
							CheckPopup(msgInfos, index);
						}
					}, UnityEngine.TextAnchor.UpperCenter);
				}
			}
			else
			{
				index++;

				if (index < msgInfos.Length)
				{
					CheckPopup(msgInfos, index);
				}
			}
		}

		private void SetSocialText(SocialTextInfo[] sText)
		{
			// Names are compared in lower case, so "Facebook" matches too; names matching neither
			// constant are ignored, and a later duplicate overwrites an earlier one.
			for(int i = 0; i < sText.Length; i++)
			{
				if(sText[i].name.ToLower() == FACEBOOK)
				{
					Constants.FACEBOOK_TEXT = sText[i].text;
				}
				else if (sText[i].name.ToLower() == TWITTER)
				{
					Constants.TWITTER_TEXT = sText[i].text;
				}
			}
		}

		protected override void ResponseStatus412()
		{
			if (OnCallFailed != null)
			{
				OnCallFailed.Invoke(_restType, false);
			}
		}

		protected override void ResponseStatusFailed()
		{
			if (OnCallFailed != null)
			{
				OnCallFailed.Invoke(_restType, false);
			}
		}

		protected override void ResponseStatusNoInternet()
		{
			if (OnCallFailed != null)
			{
				OnCallFailed.Invoke(_restType, false);
			}
		}
	}
}
