/*
 * Builds and runs one scrolling column of buttons for a birthday picker, listing years, months or
 * days depending on type. Init caches the parent Agreement, the ScrollRect and its mask height,
 * and the VerticalLayoutGroup content, and adopts any buttons already under the object. SetButtons
 * creates buttonPrefab copies, names and labels them, and resizes the content to fit.
 * AddButtonsListener wires each button to ClickButton, which reports the label, a value and the
 * type to Agreement. CreateDay grows or trims the day list to match a month and year, and
 * OnDisable strips the listeners and applies the scroll ratio saved by the last click.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

namespace TALNETRO
{
    [RequireComponent(typeof(ScrollRect))]
    public class ScrollBtnSelection : MonoBehaviour
    {
        #region Constants

        /// <summary>
        /// Month names become button names; the visible labels come from localization keys instead.
        /// </summary>
        private static readonly string[] MONTHS = new string[]
        {
            "January", "February", "March", "April",
            "May", "June", "July", "August", "September",
            "October", "November", "December"
        };

        /// <summary>
        /// Gets a two-digit month number appended, for example "TALNETRO.Main.Month03" for the
        /// third button.
        /// </summary>
        private const string LOCALIZATION_KEY = "TALNETRO.Main.Month";
        /// <summary>
        /// Number of year buttons, counting back from the current year.
        /// </summary>
        private const int YEAR = 100;
        /// <summary>
        /// Sizes the content: n buttons need BTN_HEIGHT*n + BTN_SPACE*(n-1), so 31 days give 150*31
        /// + 20*30 = 5250.
        /// </summary>
        private const int BTN_HEIGHT = 150;
        private const int BTN_SPACE = 20;

        #endregion Constants

        #region Public Variables

        public BIRTHDAY type;

        public GameObject buttonPrefab;

        #endregion Public Variables

        #region Private Variables

        private Agreement _agreement;

        private ScrollRect _scrollRect;
        /// <summary>
        /// Visible height of the scroll view, read once in Init and subtracted from the content
        /// height in ClickButton.
        /// </summary>
        private float _maskHeight;
        private RectTransform _rectTransform;

        private VerticalLayoutGroup _verticalLayout;

        private List<Button> _buttons;
        /// <summary>
        /// Day count of the current list; CreateDay compares against it so that only the difference
        /// is added or removed.
        /// </summary>
        private int _oldDayNeed = 0;
        /// <summary>
        /// Normalized scroll value applied on disable; 1 is the top.
        /// </summary>
        private float _posistionRatio = 1f;
        #endregion Private Variables

        #region Event Functions

        public void Init()
        {
            // Each lookup runs only while its field is unset, so the repeated Init calls from
            // OnEnable reuse the cached references.
            if (_agreement == null)
            {
                _agreement = GetComponentInParent<Agreement>();
            }

            if (_scrollRect == null)
            {
                _scrollRect = GetComponent<ScrollRect>();
                if (_scrollRect != null)
                {
                    _maskHeight = _scrollRect.GetComponent<RectTransform>().sizeDelta.y;
                }
            }

            if (_verticalLayout == null)
            {
                _verticalLayout = GetComponentInChildren<VerticalLayoutGroup>();
            }

            if (_verticalLayout != null && _rectTransform == null)
            {
                // Must match BTN_SPACE, which the height formulas assume.
                _verticalLayout.spacing = BTN_SPACE;

                _rectTransform = _verticalLayout.GetComponent<RectTransform>();
            }

            if (_buttons == null)
            {
                Button[] buttons = GetComponentsInChildren<Button>(true);

                if (buttons == null)
                {
                    switch (type)
                    {
                        case BIRTHDAY.YEAR:
                            CreateYear();
                            break;

                        case BIRTHDAY.MONTH:
                            CreateMonth();
                            break;

                        case BIRTHDAY.DAY:
                            CreateDay();
                            break;
                    }
                }
                else
                {
                    // Existing child buttons, including inactive ones, are adopted as the list.
                    _buttons = new List<Button>(buttons);
                }
            }
        }
        public void OnReady()
        {
            _scrollRect.verticalNormalizedPosition = 1f;
        }

        /// <summary>
        /// When buttons exist, returns the day count for the given month and year without changing
        /// anything; otherwise returns the last count built.
        /// </summary>
        public int NeedUpdateDay(int month, int year = 0)
        {
            if (_buttons != null)
            {
                return UpdateDay(month, year);
            }

            return _oldDayNeed;
        }

        public void CreateDay(int month = 0, int year = 0)
        {
            int dayNeed = UpdateDay(month, year);

            if (_oldDayNeed != dayNeed)
            {
                if (_oldDayNeed < dayNeed)
                {
                    // Growing from 28 to 31 adds 3 buttons starting at index 28, named "29" to
                    // "31".
                    int dif = dayNeed - _oldDayNeed;

                    SetButtons(dif, _oldDayNeed);
                }
                else
                {
                    // Removes from the end, so the remaining buttons keep their indexes and names.
                    int loop = _oldDayNeed - dayNeed;

                    for (int i = 0; i < loop; ++i)
                    {
                        int index = _buttons.Count - 1;
                        Destroy(_buttons[index].gameObject);
                        _buttons.RemoveAt(index);
                    }

                    // For 28 days this gives 150*28 + 20*27 = 4740.
                    float height = BTN_HEIGHT * dayNeed + BTN_SPACE * (dayNeed - 1);
                    _rectTransform.sizeDelta = new Vector2(_rectTransform.sizeDelta.x, height);

                    _verticalLayout.CalculateLayoutInputVertical();
                    // Listeners are rebuilt because the removal did not go through SetButtons.
                    AddButtonsListener();
                }

                _oldDayNeed = dayNeed;
            }
        }

        public void CreateMonth()
        {
            // Builds only into an empty list, so repeated calls do not duplicate the months.
            if (_buttons.Count == 0)
            {
                SetButtons(MONTHS.Length);
            }
        }

        public void CreateYear()
        {
            if (_buttons.Count == 0)
            {
                SetButtons(YEAR);
            }
        }

        /// <summary>
        /// startIndex lets CreateDay append after the existing day buttons, with numbering
        /// continuing from there.
        /// </summary>
        private void SetButtons(int maxCount, int startIndex = 0)
        {
            if (_buttons == null)
            {
                _buttons = new List<Button>();
            }

            int max = startIndex + maxCount;
            for (int i = startIndex; i < max; ++i)
            {
                GameObject obj = Instantiate<GameObject>(buttonPrefab);

                Button button = obj.GetComponent<Button>();
                Text text = button.GetComponentInChildren<Text>();

                button.transform.SetParent(_verticalLayout.transform);
                // Local position and scale are reset after reparenting so that the layout group
                // alone places the button.
                button.transform.localPosition = Vector3.zero;
                button.transform.localScale = Vector3.one;

                if (type == BIRTHDAY.YEAR)
                {
                    // Year buttons count down: i of 0 is the current year, and i of 1 is the year
                    // before.
                    button.name = (DateTime.Now.Year - i).ToString();
                }
                else if (type == BIRTHDAY.DAY)
                {
                    int index = i + 1;
                    // Zero-pads single digits, so day 5 becomes "05".
                    button.name = (index < 10) ? "0" + index.ToString() : index.ToString();
                }
                else
                {
                    button.name = MONTHS[i];
                }

                if (type == BIRTHDAY.MONTH)
                {
                    int index = i + 1;
                    string key = LOCALIZATION_KEY;
                    if (index < 10)
                    {
                        key += "0" + index.ToString();
                    }
                    else
                    {
                        key += index.ToString();
                    }

                    LocalizedTextUI localized = text.GetComponent<LocalizedTextUI>();
                    localized.UpdateKey(key);
                }
                else
                {
                    text.text = button.name;
                }

                _buttons.Add(button);
            }

            // Height counts old and new buttons together, so appending 3 at index 28 sizes the
            // content for 31.
            float height = BTN_HEIGHT * (maxCount + startIndex) + BTN_SPACE * (maxCount + startIndex - 1);
            _rectTransform.sizeDelta = new Vector2(_rectTransform.sizeDelta.x, height);

            _verticalLayout.CalculateLayoutInputVertical();
            AddButtonsListener();
        }

        private void OnEnable()
        {
            Init();
            // Listeners are rebuilt on every enable because OnDisable strips them.
            AddButtonsListener();
        }

        private void OnDisable()
        {
            for (int i = 0; i < _buttons.Count; ++i)
            {
                _buttons[i].onClick.RemoveAllListeners();
            }

            _scrollRect.verticalNormalizedPosition = _posistionRatio;
        }
        #endregion Event Functions

        #region Private Methods

        private void AddButtonsListener()
        {
            for (int i = 0; i < _buttons.Count; ++i)
            {
                // Clears the button's handlers first so that repeated calls never stack them.
                _buttons[i].onClick.RemoveAllListeners();
                Text text = _buttons[i].GetComponentInChildren<Text>();

                // The value sent on click is the 1-based day or month number, or the year itself
                // for year buttons.
                int data = i + 1;
                if (type == BIRTHDAY.YEAR)
                {
                    data = DateTime.Now.Year - i;
                }

                // A per-iteration copy, because the loop variable i is shared by all lambdas in a
                // for loop and would be read at its final value.
                int index = i;
                _buttons[i].onClick.AddListener(() =>
                {
                    ClickButton(text, data, index);
                });
            }
        }

        private void ClickButton(Text text, int data, int index)
        {
            ForegroundManager.Instance.PlayTouchEffectForwardSound();

            float heightLeft = _rectTransform.sizeDelta.y - _maskHeight;

            // With content 5250, mask 1000 and index 3, this gives 1 - 510/4250 = 0.88; later
            // items clamp at 0.
            _posistionRatio = Mathf.Max(1f - index* 170/ heightLeft, 0f);

            _agreement.RecieveMessage(text.text, data, type);
        }

        /// <summary>
        /// A month of 0 means none is chosen and gives 31 days; a year of 0 uses the current year.
        /// </summary>
        private int UpdateDay(int month, int year)
        {
            int dayNeed = 0;

            if (month == 0)
            {
                dayNeed = 31;
            }
            else
            {
                DateTime calendar;

                if (year == 0)
                {
                    // Only the year matters here: December 31 of a leap year is day 366, which
                    // decides between 28 and 29 for February.
                    calendar = new DateTime(DateTime.Now.Year, 12, 31);
                }
                else
                {
                    calendar = new DateTime(year, 12, 31);
                }

                if (month == 2)
                {
                    if (calendar.DayOfYear == 366)
                    {
                        dayNeed = 29;
                    }
                    else
                    {
                        dayNeed = 28;
                    }
                }
                else if (month == 1 || month == 3 || month == 5 || month == 7
                    || month == 8 || month == 10 || month == 12)
                {
                    dayNeed = 31;
                }
                else
                {
                    dayNeed = 30;
                }
            }

            return dayNeed;
        }

        #endregion Private Methods
    }
}
