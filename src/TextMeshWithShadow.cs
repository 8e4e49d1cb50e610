/*
 * Writes the same string to two child TextMeshes, a shadow and a foreground copy.
 */
using UnityEngine;

public class TextMeshWithShadow : MonoBehaviour {
	private TextMesh _shadow;
	private TextMesh _info;

	void Awake () {
		CheckText();
	}

	void CheckText()
	{
		// Picks by hierarchy order, inactive ones included, and needs at least two TextMesh
		// components.
		if (_shadow == null)
			_shadow = GetComponentsInChildren<TextMesh>(true)[0];

		if (_info == null)
			_info = GetComponentsInChildren<TextMesh>(true)[1];
	}

	public void SetText(string txt)
	{
		CheckText();
		_shadow.text = txt;
		_info.text = txt;
	}
}
