/*
 * The board of an end-of-game popup (made from ShowEndGamePopup.prefab). Open writes the text
 * lines on the board; a tap closes the popup and removes the board.
 */
using UnityEngine;

namespace TALNETRO
{
    public class ClickableObject : MonoBehaviour
    {
        public TextMesh[] lines;

        private ShowEndGamePopup _popup;

        public void Open(ShowEndGamePopup popup, string[] text)
        {
            _popup = popup;
            for (int i = 0; i < lines.Length; i++)
            {
                lines[i].text = i < text.Length ? text[i] : string.Empty;
            }
        }

        public void Open(ShowEndGamePopup popup, string text)
        {
            Open(popup, new string[] { text });
        }

        private void Update()
        {
            if (_popup != null && Input.GetMouseButtonDown(0))
            {
                _popup.HidePopup();
                _popup = null;
                Destroy(gameObject);
            }
        }
    }
}
