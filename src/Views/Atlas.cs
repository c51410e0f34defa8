using System.Collections.Generic;
using UnityEngine;

namespace IXNETEC.Views
{
    /// <summary>
    /// Sprites looked up by name. The packed textures are not shipped, so each name gets a blank
    /// placeholder sprite of that name, made on first use.
    /// </summary>
    public class Atlas : MonoBehaviour
    {
        private readonly Dictionary<string, Sprite> _sprites = new Dictionary<string, Sprite>();

        public Sprite GetSprite(string spriteName)
        {
            Sprite sprite;
            if (!_sprites.TryGetValue(spriteName, out sprite))
            {
                sprite = new Sprite { name = spriteName };
                _sprites[spriteName] = sprite;
            }
            return sprite;
        }
    }
}
