/*
 * Shows one tip line in a child Text named "TipText". Awake finds that Text, and OnEnable resets
 * it to a fixed motivational line each time the object is enabled. UpdateTip replaces the line
 * with a random one from a built-in list. Because OnEnable overwrites the text, a tip chosen by
 * UpdateTip lasts only until the object is next disabled and enabled.
 */
#region Namespaces

using UnityEngine;
using UnityEngine.UI;

#endregion Namespaces

namespace TALNETRO
{
    /// <summary>
    /// A class represents for a useful tip to user.
    /// </summary>
    public class ProTip : MonoBehaviour
    {
        #region Private Variables

        /// <summary>
        /// Found in Awake, which Unity runs before OnEnable, so OnEnable can write to it.
        /// </summary>
        private Text _textInfo;

        #endregion Private Variables
        #region Event Functions

        #region Initialization

        private void OnEnable()
        {
            // Replaces any tip picked earlier by UpdateTip.
            _textInfo.text = "The harder you work for something, the greater you'll feel when you achieve it.";
        }

        private void OnDestroy()
        {
        }

        // Use this for creation
        private void Awake()
        {
            // Throws if there is no child named "TipText", because Find then returns null.
            _textInfo = transform.Find("TipText").GetComponent<Text>();
        }

        #endregion Initialization

        #region Initialization

        private void Start()
        {

        }
        #endregion Initialization

        #endregion Event Functions

        #region Public Methods

        /// <summary>
        /// Public entry point for a new random tip; nothing in this class calls it.
        /// </summary>
        public void UpdateTip()
        {
            // The array is built anew on every call and holds 37 entries.
            string[] infos = new string[]
            {
              "Click the \"Free!\" button for some easy extra tickets.",
              "Share your high score to make your friends jealous.",
              "Watch a quick video for some easy tickets.",
              "Invite your friends to play to increase the fun!",
              "You can save your tickets from the draw in your bank.",
              "The more tickets you have the higher chance of winning.",
              "You can convert tickets into dollars in your wallet.",
              "Let others know how awesome Big Time is by writing a review.",
              "The more people that play, the higher the next prize will be.",
              "Complete the challenges to earn extra tickets and stars.",
              "Level up to earn a ticket booster.",
              "Leveling up unlocks new characters with special powers.",
              "See real past winners from around the world in the WINRS section.",
              "Take your chances with the Big Time Slots for huge payoffs.",
              "Get your friends to input your referral code to earn tickets and dollars.",
              "Try out different games, you never know which you'll be best at.",
              "Each new game has a whole new set of challenges to conquer.",
              "Why play other games when Big Time pays you to play?",
              "Where else can you have fun and the chance to win for free?",
              "The more draws you enter, the higher your chance of winning.",
              "Click into past winners to see how they plan on spending their winnings.",
              "Share a post on twitter for some quick tickets.",
              "Share a post on Facebook for some easy tickets.",
              "Checkout the offer wall in the \"Free Stuff\" area for some big tickets.",
              "Real dollars can be cashed out to PayPal from your wallet.",
              "Leveling up unlocks new games.",
              "Some boosters are better than others.",
              "Come back every day for increasing daily bonuses.",
              "Try out all of the games for your best chance at success.",
              "Adjust the music and SFX in the settings area.",
              "Luck is believing you are lucky.",
              "The harder you work, the luckier you get!",
              "You make your own luck.",
              "No goal was ever met without a little sweat.",
              "Winners are not people who never fail, but people who never quit.",
              "Never, never, never, give up.",
              "If at first you don't succeed, try, try again.",
            };

            if (infos != null && infos.Length > 0)
            {
                // Random.Range with int arguments excludes the upper bound, so with Length 37 the
                // index runs from 0 to 36.
                int index = Random.Range(0, infos.Length);
                if (_textInfo != null)
                {
                    // If the Text was not found, no tip is shown.
                    _textInfo.text = infos[index];
                }
            }
        }
        #endregion Public Methods
    }
}
