using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sprites looked up by id (e.g. a status symbol id like "4_0") from Resources/Sprites, loaded once
/// and cached.
/// </summary>
public static class SpriteLibrary
{
    private const string SPRITE_PATH = "Sprites/";

    private static readonly Dictionary<string, Sprite> _sprites = new Dictionary<string, Sprite>();

    public static Sprite GetSprite(string id)
    {
        Sprite sprite;
        if (!_sprites.TryGetValue(id, out sprite) || sprite == null)
        {
            sprite = Resources.Load<Sprite>(SPRITE_PATH + id);
            _sprites[id] = sprite;
        }

        return sprite;
    }
}
