/*
 * Swaps an Image's sprite for a per-language version whenever TextManager raises onLoadLanguage.
 * For language "en" and imageName "Title", it loads "LanguageImages/en/Title". Nothing changes
 * until the event next fires.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Zensano
{
	public class ImageLanguage : MonoBehaviour
	{
		public Image image;

		public string imageName;

		public bool autoSize;

		private void Awake()
		{
			if (null == image)
			{
				image = GetComponent<Image>();
			}
			if (null == image)
			{
				Debug.LogError("ImageLanguage.Start null == image");
			}
			// Pairing this subscription with the removal in OnDestroy stops the static event from
			// calling into a destroyed component.
			TextManager.onLoadLanguage += OnLoadLanguage;
		}

		public void OnLoadLanguage(string language)
		{
			if (null != image && !string.IsNullOrEmpty(imageName))
			{
				Function.SetImage(image, $"LanguageImages/{language}/{imageName}", autoSize);
			}
		}

		private void OnDestroy()
		{
			TextManager.onLoadLanguage -= OnLoadLanguage;
		}
	}
}
