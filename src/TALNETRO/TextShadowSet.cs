/*
 * Puts one caption into two Text children, the first found used as the shadow and the second as
 * the main label. Components are looked up lazily, so the setters work even before Awake has run.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TALNETRO{
public class TextShadowSet : MonoBehaviour {

	private Text _shadow;
	private Text _info;

	private void Awake() {
		CheckText();
	}

	private void CheckText () {
		if (_shadow == null) {
			// Needs at least two Text components under this object, inactive ones included;
			// hierarchy order decides which one is the shadow.
			_shadow = GetComponentsInChildren<Text>(true)[0];
		}
		if (_info == null) {
			_info = GetComponentsInChildren<Text>(true)[ 1 ];
		}
	}

	public void SetText (string txt) {
		CheckText();
		_shadow.text = txt;
		_info.text = txt;
	}

	public void SetTextAlignment(TextAnchor anchor = TextAnchor.UpperLeft) {
		CheckText();
		_shadow.alignment = anchor;
		_info.alignment = anchor;
	}

    public void SetTextWithColorOnly(string txt) {
        CheckText();
        string shadowTxt = string.Empty;
        // Keeps the text before each '<' in every '>'-ended piece, e.g. "a<color=red>b</color>c"
        // gives the shadow "abc".
        string[] split = txt.Split('>');
        for (int i = 0; i < split.Length; ++i) {
            if (split[i].IndexOf("</") > -1) {
                string[] tagParts = split[i].Split(new string[] { "</" }, System.StringSplitOptions.None);
                if (tagParts.Length > 1) {
                    shadowTxt += tagParts[0];
                }
            }
            else if (split[i].IndexOf("<") > -1) {
                string[] tagParts = split[i].Split('<');
                if (tagParts.Length > 1) {
                    shadowTxt += tagParts[0];
                }
            }
            else {
                shadowTxt += split[i];
            }
        }
        _shadow.text = shadowTxt;
        _info.text = txt;
    }
}
}
