/*
 * Swaps sprites to the entries for the current language index, once at Start. A SpriteRenderer
 * takes precedence and ends the work there. Otherwise the Image sprite is swapped and its rect
 * resized, then any Button sprite states are swapped too.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageLanguage : MonoBehaviour {

	public Sprite[] imagesSprites;
	public Sprite[] hightSprites;
	public Sprite[] pressedSprites;
	public Sprite[] disabeldSprites;

	// Use this for initialization
	void Start () {
		
		int languageIndex = Language.Instance().GetLanguageIndex();

		SpriteRenderer spriteRendererUI = GetComponent<SpriteRenderer>();
		if (spriteRendererUI)
		{
			// As for an Image, a missing language entry leaves the sprite as it is.
			if (imagesSprites.Length > languageIndex)
			{
				spriteRendererUI.sprite = imagesSprites[languageIndex];
			}
			return; //只有单image
		}
		
		Image image = GetComponent<Image>();
        if (null == image) {
            return;
        }

		if (imagesSprites.Length > languageIndex)
		{
			image.sprite = imagesSprites[languageIndex];

            var rect = GetComponent<RectTransform>();
            // Keeps the rect centred where it was and sizes it to the sprite's pixel size: offsets
            // (-50,-20)/(50,20) with a 120×40 sprite become (-60,-20)/(60,20).
            var offset = (rect.offsetMax + rect.offsetMin) / 2;
            rect.offsetMax = offset + new Vector2(image.sprite.rect.width / 2, image.sprite.rect.height / 2);
            rect.offsetMin = offset - new Vector2(image.sprite.rect.width / 2, image.sprite.rect.height / 2);
        }

		Button btn = GetComponent<Button>();
		if (btn != null)
		{
			// SpriteState is a struct, so the copy is edited and then assigned back at the end.
			var spriteState = btn.spriteState;
			if (hightSprites.Length > languageIndex)
			{
				spriteState.highlightedSprite = hightSprites[languageIndex];
			}
			if (pressedSprites.Length > languageIndex)
			{
				spriteState.pressedSprite = pressedSprites[languageIndex];
			}
			if (disabeldSprites.Length > languageIndex)
			{
				spriteState.disabledSprite = disabeldSprites[languageIndex];
			}
			btn.spriteState = spriteState;
		}
	}
}
