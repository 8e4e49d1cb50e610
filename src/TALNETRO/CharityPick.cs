/*
 * Lists charities from Constants.CHARITY_DATA in CharityObject slots found among the children,
 * inactive ones included. Slot i shows entry i, and slots beyond the data are hidden. OnPanelReady
 * rebuilds all slots on the first ready after Init or after a counter reset. Otherwise it only
 * updates the pick state when the player's CharityID has changed since the last check.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TALNETRO
{
	public class CharityPick : Panel
	{
		/// <summary>
		/// _count becomes 1 after a full rebuild, then 2 to 6 on later readies. At 6 it is past
		/// MAX_REFRESH and resets to 0, so the first, seventh and thirteenth readies rebuild fully.
		/// </summary>
		private const int MAX_REFRESH = 5;

		public Button backButton;

		private int _count;
		private CharityObject[] _charObjects;
		/// <summary>
		/// Charity ID seen at the last check. A change makes OnPanelReady refresh the slots with
		/// updatePickOnly set.
		/// </summary>
		private string _oldCharityID = "0";

		public CharityObject[] charObjects
		{
			get{ return _charObjects; }
		}

		private void OnEnable()
		{
			OnEnabled();

			if(_charObjects == null)
			{
				_charObjects = GetComponentsInChildren<CharityObject>(true);
			}
		}

		private void OnDisable()
		{
			OnDisabled();
		}

		/// <summary>
		/// Logo paths are prefixed with the site root before they go to SetupInfo.
		/// </summary>
		private void SetObject(bool updatePickOnly = false)
		{
			if(_charObjects != null)
			{
				for(int i = 0; i < _charObjects.Length; i++)
				{
					if(i < Constants.CHARITY_DATA.Length)
					{
						string name = Constants.CHARITY_DATA[i].name;
						string url = "https://www.gameportal.example" + Constants.CHARITY_DATA[i].logo;
						long tickets = Constants.CHARITY_DATA[i].currentCredit;
						string charityID = Constants.CHARITY_DATA[i].charityId;
						_charObjects[i].gameObject.SetActive(true);
						_charObjects[i].SetupInfo(name, url, tickets, charityID, updatePickOnly);
					}
					else
					{
						_charObjects[i].gameObject.SetActive(false);
					}
				}
			}
		}

		private void ClearObject()
		{
			if(_charObjects != null)
			{
				for(int i = 0; i < Constants.CHARITY_DATA.Length && i < _charObjects.Length; i++)
				{
					_charObjects[i].Cleanup();
				}
			}
		}

		public override void Init()
		{
			base.Init();
			if(_charObjects == null)
			{
				_charObjects = GetComponentsInChildren<CharityObject>(true);
			}
			_oldCharityID = PlayerProfile.CharityID;
			_count = 0;
			_panelType = PANEL.CHARITY_PICK;
			_isShowStripPanel = true;
			_isFadeInPanel = true;
			InitiliazeTransition();
		}

		public override void OnPanelReady()
		{
			base.OnPanelReady();
			if(Constants.CHARITY_DATA != null)
			{
				if(_count == 0)
				{
					ClearObject();
					SetObject(false);
					_count ++;
				}
				else
				{
					_count ++;
					if(_oldCharityID != PlayerProfile.CharityID)
					{
						_oldCharityID = PlayerProfile.CharityID;
						SetObject(true);
					}
					if(_count > MAX_REFRESH)
					{
						_count = 0;
					}
				}
			}
			else
			{
				// Without data the counter resets, so the next ready that has data rebuilds
				// everything.
				_count = 0;
			}
		}

		public override void AddListeners()
		{
			base.AddListeners();
			backButton.onClick.AddListener(ClickBack);
			if(_charObjects != null)
			{
				// Listener loops cover only the slots that have a matching data entry.
				for(int i = 0; i < Constants.CHARITY_DATA.Length && i < _charObjects.Length; i ++)
				{
					_charObjects[i].AddListeners(this);
				}
			}
		}

		public override void RemoveListeners()
		{
			backButton.onClick.RemoveAllListeners();
			if(_charObjects != null)
			{
				for(int i = 0; i < Constants.CHARITY_DATA.Length && i < _charObjects.Length; i ++)
				{
					_charObjects[i].RemoveAllListeners();
				}
			}
		}

		private void ClickBack()
		{
			RemoveListeners();
			ForegroundManager.Instance.PlayTouchEffectBackwardSound();
			PanelManager.Instance.OpenPanel(PANEL.GAME_SELECTION);
		}
	}
}
