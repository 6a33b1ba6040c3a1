using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Other.UISupport
{
    /// <summary>
    /// Sets images by sprite name. The art is missing, so each name gets one blank sprite of
    /// that name; no name clears the image.
    /// </summary>
    public static class UISupport
    {
        private static readonly Dictionary<string, Sprite> Sprites = new Dictionary<string, Sprite>();

        public static void SetSprite(Image image, string name)
        {
            Sprite sprite = null;
            if (name != null && (!Sprites.TryGetValue(name, out sprite) || sprite == null))
            {
                sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
                sprite.name = name;
                Sprites[name] = sprite;
            }
            image.sprite = sprite;
        }
    }
}
