using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One clip of an ImageCharaterAnimator: the frames of each part, grouped by layer ("body" holds
/// "head", "body" and "accessory"; "bg" holds "bg").
/// </summary>
[System.Serializable]
public class AnimationInfo
{
    public string Name;

    private readonly Dictionary<string, Sprite[]> _frames = new Dictionary<string, Sprite[]>();

    /// <summary>
    /// Null frames clear the part.
    /// </summary>
    public void AssignSprite(string layer, string part, Sprite[] frames)
    {
        _frames[layer + "/" + part] = frames;
    }

    public Sprite[] GetSprites(string layer, string part)
    {
        Sprite[] frames;
        _frames.TryGetValue(layer + "/" + part, out frames);
        return frames;
    }
}
