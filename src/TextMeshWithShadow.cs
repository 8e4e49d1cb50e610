/*
 * Writes the same string to two child TextMeshes, a shadow and a foreground copy.
 */
using UnityEngine;

public class TextMeshWithShadow : MonoBehaviour {
	private TextMesh _shadow;
	private TextMesh _foreground;

	void Awake () {
		CheckText();
	}

	void CheckText()
	{
		// Picks by hierarchy order, inactive ones included, and needs at least two TextMesh
		// components.
		if (_shadow == null)
			_shadow = GetComponentsInChildren<TextMesh>(true)[0];

		if (_foreground == null)
			_foreground = GetComponentsInChildren<TextMesh>(true)[1];
	}

	public void SetText(string txt)
	{
		CheckText();
		_shadow.text = txt;
		_foreground.text = txt;
	}
}
