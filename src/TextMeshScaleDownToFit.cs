/*
 * Shrinks a TextMesh's character size in proportion when its text grows past maxChars, and checks
 * again on enable and whenever the text changes.
 */
using UnityEngine;

public class TextMeshScaleDownToFit : MonoBehaviour {

	TextMesh _textField;
	string textStr = string.Empty;

	bool _needsScaling;

	[SerializeField]
	int maxChars;

	[SerializeField]
	float originalCharSize;

	void OnEnable() {
		_textField = gameObject.GetComponent<TextMesh>();
		_needsScaling = true;

		if (_textField != null)
		{
			textStr = _textField.text;
		}
	}
	
	void Update() {
		if (_textField != null)
		{
			if (_needsScaling || textStr != _textField.text)
			{
				textStr = _textField.text;
				if (textStr.Length > maxChars) {
					float charRatio = (float) maxChars/textStr.Length;
					if (charRatio < 1) {
						// maxChars 10 and 20 characters give a ratio of 0.5, half of
						// originalCharSize; shorter text keeps originalCharSize.
						_textField.characterSize = originalCharSize * charRatio;
					}
				} else {
					_textField.characterSize = originalCharSize;
				}
				_needsScaling = false;
			}
		}
	}
}
