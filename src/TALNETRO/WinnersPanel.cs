/*
 * Paged winners list that loads 12 winners per request and adds prefab rows of row objects as the
 * list grows. The first enable requests page 1, and scrolling to the bottom requests the next page
 * until a short page marks the end. _isRefresh blocks further requests until a response or failure
 * arrives. OnWinnersRecieved works out the total row count from the page number, instantiates rows
 * to reach it, resizes the scroll content and fills the row objects for that page. Failures, and
 * pages that add no rows, roll the page number back.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace TALNETRO
{
	public class WinnersPanel : Panel 
	{
		/// <summary>
		/// Scrolling requests more pages only while the count of row objects, not winners, is at
		/// most 99.
		/// </summary>
		private const int 									ALL_MAX_WINNERS						= 99;
		/// <summary>
		/// Used both as the number of winners per row and as the number of rows present before any
		/// are added.
		/// </summary>
		private const int 									MAX_LINE							= 3;
		/// <summary>
		/// Limit at which the enable counter wraps back to 0.
		/// </summary>
		private const int 									MAX_COUNT 							= 10;
		/// <summary>
		/// Winners requested per page; a page shorter than this marks the end.
		/// </summary>
		private const int 									MAX_WINNERS 						= 12;
		/// <summary>
		/// Height of one row; the content height is the row count times this, plus spacing between
		/// rows.
		/// </summary>
		private const float 								OBJ_HEIGHT							= 105f;

		public Button 										backButton;
		public GameObject 									talnetroPrefab;

		public ScrollRect									scorllRect;
		public VerticalLayoutGroup 							verticalLayout;

		private int 										_line								= MAX_LINE;
		private int 										_refreshCount;
		private int 										_currentPage						= 1;
		private bool 										_isRefresh;
		private bool										_isEnd;
		private List<Winner>								_talnetroDatas;
		private List<TalnetroObject>							_talnetroObjects;

		// AWAKE AND ONENABLE
		private void OnEnable()
		{
			this.OnEnabled();

			NetworkCommunication.OnWinnersReceived			+= this.OnWinnersRecieved;
			NetworkCommunication.OnWinnersFailed 			+= this.OnWinnersFailed;

			// Coming from game selection resets the scrollbar to 1. The scrollbar value never
			// exceeds 1, so only the lastType test decides.
			if(PanelManager.Instance.lastType == PANEL.GAME_SELECTION && this.scorllRect.verticalScrollbar.value <= 1f)
				this.scorllRect.verticalScrollbar.value = 1f;

			// Only the first enable, before any data has arrived, requests page 1. Later enables
			// keep the loaded list and only advance the counter, which wraps after 10.
			if(this._talnetroDatas == null)
			{
				this._refreshCount				= 0;
				this._isEnd						= false;
				this._currentPage				= 1;
				this._line						= WinnersPanel.MAX_LINE;
				NetworkCommunication.Instance.GetWinners(WinnersPanel.MAX_WINNERS, this._currentPage);
			}
			else if(this._refreshCount < WinnersPanel.MAX_COUNT)
			{
				this._refreshCount++;
			}
			else
			{
				this._refreshCount 				= 0;
			}
		}
			
		// ONDISABLE
		private void OnDisable()
		{
			NetworkCommunication.OnWinnersReceived			-= this.OnWinnersRecieved;
			NetworkCommunication.OnWinnersFailed 			-= this.OnWinnersFailed;
			this.OnDisabled();
		}

		private void OnWinnersRecieved(List<Winner> winnerLists)
		{
			// While a draw is running the response is dropped; if it answered a scroll request,
			// the page number is rolled back.
			if(Constants.IS_DRAWING == false)
			{
				this._talnetroDatas							= new List<Winner>();

				for(int i = 0; i < winnerLists.Count; i++)
				{
					this._talnetroDatas.Add(winnerLists[i]);
				}

				if(this._talnetroDatas.Count >= 1)
				{
					// Cal for Total line
					int totalLines 						= Mathf.CeilToInt(this._talnetroDatas.Count / (float)WinnersPanel.MAX_LINE) + Mathf.FloorToInt((this._currentPage - 1) * WinnersPanel.MAX_WINNERS / (float)WinnersPanel.MAX_LINE);

					// Total rows are the rows for this page plus the rows of all earlier full
					// pages. Page 1 with 12 winners gives 4+0=4, and page 2 with 5 winners gives
					// 2+4=6. Rows missing from _line are instantiated from the prefab, and their
					// row objects are appended in order.
					if(totalLines > this._line)
					{
						this.scorllRect.vertical 		= true;
						this.scorllRect.verticalScrollbar.gameObject.SetActive(true);

						int linesToAdd					= totalLines - this._line;
						this._line						+= linesToAdd;

						for(int j = 0; j < linesToAdd; j++)
						{
							GameObject insObj 						= GameObject.Instantiate(this.talnetroPrefab);
							insObj.transform.SetParent(this.scorllRect.content);
							insObj.transform.localPosition 			= Vector3.zero;
							insObj.transform.localScale 			= Vector3.one;

							TalnetroObject[] arrayObject 				= insObj.GetComponentsInChildren<TalnetroObject>(true);
							this._talnetroObjects.AddRange(arrayObject);
						}

						// With 4 rows, the content height is 4*105 plus 3 gaps of the layout
						// spacing.
						float contentHeight 				= (totalLines * WinnersPanel.OBJ_HEIGHT) + (totalLines - 1) * this.verticalLayout.spacing;
						this.scorllRect.content.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, contentHeight);
					}
					else
					{
						// If no rows are added, the page number steps back but not below 1, and
						// scrolling turns off.
						this._currentPage					= Mathf.Max(this._currentPage - 1, 1);
						this.scorllRect.vertical 			= false;
						this.scorllRect.verticalScrollbar.gameObject.SetActive(false);
					}

					// Page p fills objects from (p-1)*12 onward. On page 2, winner i goes to
					// object 12+i, indexes past the list are skipped, and objects past the
					// received data are hidden. Page 1 uses object i directly and hides every
					// object past the data.
					int startIndex						= (this._currentPage - 1) * WinnersPanel.MAX_WINNERS;

					for(int i = 0; i < this._talnetroObjects.Count; i++)
					{
						int objectIndex 							= startIndex + i;

						if(this._currentPage > 1)
						{
							if(objectIndex < this._talnetroObjects.Count )
							{
								this._talnetroObjects[objectIndex].page 			= this._currentPage;
							
								if(i < this._talnetroDatas.Count)
								{
									this._talnetroObjects[objectIndex].gameObject.SetActive(true);
									this._talnetroObjects[objectIndex].UpdateWinner(this._talnetroDatas[i]);
								}
								else
								{
									this._talnetroObjects[objectIndex].gameObject.SetActive(false);
								}
							}
						}
						else
						{
							this._talnetroObjects[i].page 			= this._currentPage;

							if(i < this._talnetroDatas.Count)
							{
								this._talnetroObjects[i].gameObject.SetActive(true);
								this._talnetroObjects[i].UpdateWinner(this._talnetroDatas[i]);
							}
							else
							{
								this._talnetroObjects[i].gameObject.SetActive(false);
							}
						}
					}
				}

				// Fewer than 12 winners, including none, marks the end, so scrolling stops asking
				// for pages.
				if(this._talnetroDatas.Count < WinnersPanel.MAX_WINNERS)
				{
					this._isEnd							= true;
				}
				else
				{
					this._isEnd							= false;
				}
			}
			else if(this._isRefresh == true)
			{
				this._currentPage						= Mathf.Max(this._currentPage - 1, 1);
			}

			// Cleared after every response so the next scroll to the bottom can request again.
			this._isRefresh								= false;
		}

		private void OnWinnersFailed()
		{
			// A failed scroll request gives back its page number, and scrolling is turned off.
			if(this._isRefresh == true)
			{
				this._currentPage						= Mathf.Max(this._currentPage - 1, 1);
			}
			this._isRefresh								= false;

			this.scorllRect.vertical 					= false;
			this.scorllRect.verticalScrollbar.gameObject.SetActive(false);
		}

		// Init
		public override void Init ()
		{
			base.Init();

			this._panelType 							= PANEL.WINNERS;
			this._line									= WinnersPanel.MAX_LINE;
			this._isEnd									= false;
			this._isShowStripPanel 						= true;
			this._isFadeInPanel 						= true;
			this.scorllRect.vertical 					= false;
			this.scorllRect.verticalScrollbar.gameObject.SetActive(false);

			// Row objects already under the panel are collected, inactive ones included. Rows
			// added later are appended after them, so the list order matches the page order.
			this._talnetroObjects 							= new List<TalnetroObject>();
			TalnetroObject[] arrayObject 					= this.GetComponentsInChildren<TalnetroObject>(true);
			this._talnetroObjects.AddRange(arrayObject);

			this._isSlideInPanel 						= true;

			this.InitiliazeTransition();
		} // Init

		public override void Close(bool openingSlidingChild = false)
		{
			base.Close(openingSlidingChild);

			// Each row object removes its own listener once the panel has closed.
			for(int i = 0; i < this._talnetroObjects.Count; i++)
			{
				this._talnetroObjects[i].RemoveListener();
			}
		}

		public override void OnPanelReady()
		{
			base.OnPanelReady();
		}

		// ADD LISTENERS
		public override void AddListeners ()
		{
			base.AddListeners();
			this.backButton.onClick.AddListener(ClickBack);

			this.scorllRect.onValueChanged.AddListener(OnValueChange);
		} // Add Listeners

		// REMOVE LISTENERS
		public override void RemoveListeners ()
		{
			this.backButton.onClick.RemoveAllListeners();

			this.scorllRect.onValueChanged.RemoveAllListeners();
		} // Remove Listeners

		protected override void UpdateConnection()
		{
			if(this._isConnect == true)
			{
				// On reconnect, the current page is fetched again if nothing is loaded. Otherwise
				// scrolling is on only when rows were added beyond the first 3.
				if(this._talnetroDatas == null || this._talnetroDatas.Count == 0)
				{
					this._refreshCount = 0;
					NetworkCommunication.Instance.GetWinners(WinnersPanel.MAX_WINNERS, this._currentPage);
				}
				else if(this._line > WinnersPanel.MAX_LINE)
				{
					this.scorllRect.vertical 				= true;
					this.scorllRect.verticalScrollbar.gameObject.SetActive(true);
				}
				else
				{
					this.scorllRect.vertical 				= false;
					this.scorllRect.verticalScrollbar.gameObject.SetActive(false);
				}
			}
		}


		private void OnValueChange(Vector2 value)
		{
			// A value.y at or below 0 is the bottom of the scroll range. The page number advances
			// before the request, and _isRefresh stays set until the response or failure clears
			// it, so repeated scroll events send only one request.
			if(this._isRefresh == false && this._talnetroObjects.Count <= WinnersPanel.ALL_MAX_WINNERS && value.y <= 0f && this._isEnd == false)
			{
				this._isRefresh = true;
				this._currentPage++;
				NetworkCommunication.Instance.GetWinners(WinnersPanel.MAX_WINNERS, this._currentPage);
			}
		}

		private void ClickBack()
		{
			ForegroundManager.Instance.PlayTouchEffectBackwardSound();

			PanelManager.Instance.OpenPanel (PANEL.GAME_SELECTION);
		}
	}
} // End namespace
