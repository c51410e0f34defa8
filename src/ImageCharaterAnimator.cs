using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Frame animator for a character made of UI Images: playing a clip steps each part's Image
/// through that part's frames, FrameTime seconds a frame.
/// </summary>
public class ImageCharaterAnimator : MonoBehaviour
{
    public Image BgSprite;
    public Image AccessorySprite;
    public Image HeadSprite;
    public Image BodySprite;
    public float FrameTime = 0.1f;
    public List<AnimationInfo> AnimationList = new List<AnimationInfo>();

    private AnimationInfo _current;
    private bool _loop;
    private bool _playing;
    private int _frame;
    private float _frameTimer;

    /// <summary>
    /// The clip of that name; one is added when the list has none.
    /// </summary>
    public AnimationInfo GetAnimationInfo(string animationName)
    {
        AnimationInfo info = AnimationList.Find(a => a.Name == animationName);
        if (info == null)
        {
            info = new AnimationInfo { Name = animationName };
            AnimationList.Add(info);
        }
        return info;
    }

    public void Play(string animationName, bool loop = true, int startFrame = 0)
    {
        _current = GetAnimationInfo(animationName);
        _loop = loop;
        _frame = startFrame;
        _frameTimer = 0;
        _playing = true;
        UpdateSprite();
    }

    public void Stop()
    {
        _playing = false;
    }

    /// <summary>
    /// Shows the current frame of the clip, picking up frames assigned since it started.
    /// </summary>
    public void UpdateSprite()
    {
        if (_current == null)
        {
            return;
        }
        SetFrame(BgSprite, _current.GetSprites("bg", "bg"));
        SetFrame(AccessorySprite, _current.GetSprites("body", "accessory"));
        SetFrame(HeadSprite, _current.GetSprites("body", "head"));
        SetFrame(BodySprite, _current.GetSprites("body", "body"));
    }

    /// <summary>
    /// A looping clip wraps each part round its own frames; a single run holds its last frame.
    /// </summary>
    private void SetFrame(Image image, Sprite[] frames)
    {
        if (frames == null || frames.Length == 0)
        {
            image.sprite = null;
            return;
        }
        image.sprite = frames[_loop ? _frame % frames.Length : Mathf.Min(_frame, frames.Length - 1)];
    }

    void Update()
    {
        if (!_playing)
        {
            return;
        }
        _frameTimer += Time.deltaTime;
        if (_frameTimer >= FrameTime)
        {
            _frameTimer = 0;
            _frame++;
            UpdateSprite();
        }
    }
}
