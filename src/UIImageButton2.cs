/*
 * Button made of four child sprites, where only the sprite for the current state is active. NGUI
 * hover and press messages pick the sprite, and setting isEnabled to false shows the disabled one.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Image Button2")]
public class UIImageButton2 : MonoBehaviour
{
	public UISprite normalSprite;
	public UISprite hoverSprite;
	public UISprite pressedSprite;
	public UISprite disabledSprite;

	public bool pixelSnap = true;

	bool _enabled = true;

	/// <summary>
	/// Only a real change refreshes the sprites, so setting the same value twice does nothing.
	/// </summary>
	public bool isEnabled { get { return _enabled; } set { if (_enabled != value) { _enabled = value; UpdateImage(); } } }

	void OnEnable() { UpdateImage(); }
	void OnDisable() { }
	void OnValidate() { }

	void UpdateImage()
	{
		if (isEnabled)
		{
			// On enable or release, the hover sprite is chosen if the pointer is still over the
			// button.
			SetSprite(UICamera.IsHighlighted(gameObject) ? hoverSprite : normalSprite);
		}
		else
		{
			SetSprite(disabledSprite);
		}
	}

	// Highlighted or pressed
	void OnHover(bool isOver) { if (isEnabled) SetSprite(isOver ? hoverSprite : normalSprite); }
	
	// Pressed or not
	void OnPress(bool pressed)
	{
		if (isEnabled)
		{
			if (pressed) SetSprite(pressedSprite);
			else UpdateImage();
		}
	}
	void SetSprite(UISprite sprite)
	{
		// Activates the child matching the chosen sprite and deactivates the others; all four
		// sprite fields must be assigned.
		normalSprite.gameObject.SetActive(normalSprite == sprite);
		hoverSprite.gameObject.SetActive(hoverSprite == sprite);
		pressedSprite.gameObject.SetActive(pressedSprite == sprite);
		disabledSprite.gameObject.SetActive(disabledSprite == sprite);		
	}
}
