/*
 * Gives a sprite a blur material loaded from Resources and passes the blur strength and width and
 * the sprite color on to it.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class ZoomBlurSprite : MonoBehaviour
{
	private SpriteRenderer _spriteRenderer;

	[Range(0, 100)]
	public float BlurStrength = 10;

	[Range(0, 100)]
	public float BlurWidth = 1;

	void Start()
	{
		// The renderer is fetched on demand here and in every method, so they can be called before
		// Start has run.
		if (_spriteRenderer == null)
		{
			_spriteRenderer = GetComponent<SpriteRenderer>();
		}

		_spriteRenderer.material = Resources.Load("TALNETRO/Materials/BgZoom") as Material;
	}

	public void SetColor(Color color)
	{
		if (_spriteRenderer == null)
		{
			_spriteRenderer = GetComponent<SpriteRenderer>();
		}

		_spriteRenderer.color = color;
	}

	public void UpdateZoom()
	{
		if (_spriteRenderer == null)
		{
			_spriteRenderer = GetComponent<SpriteRenderer>();
		}

		// sharedMaterial changes the material object itself, so every renderer using it gets the
		// same values.
		_spriteRenderer.sharedMaterial.SetFloat("_BlurStrength", BlurStrength);
		_spriteRenderer.sharedMaterial.SetFloat("_BlurWidth", BlurWidth);
	}

	public void UpdateColor(Color to, float time)
	{
		if (_spriteRenderer == null)
		{
			_spriteRenderer = GetComponent<SpriteRenderer>();
		}

		// Moves a fraction `time` of the way to the target, clamped to 0..1, e.g. 0.5 goes
		// halfway; calling it each frame eases toward `to`.
		_spriteRenderer.color = Color.Lerp(_spriteRenderer.color, to, time);
	}
}
