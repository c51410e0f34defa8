using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Loops an Image through its frames, FrameTime seconds a frame, while enabled (the loading
/// screen's animation).
/// </summary>
public class ImageAnimator : MonoBehaviour
{
    public Image Image;
    public Sprite[] Frames = new Sprite[0];
    public float FrameTime = 0.1f;

    void OnEnable()
    {
        StartCoroutine(RunAnimation());
    }

    private IEnumerator RunAnimation()
    {
        for (int frame = 0; Frames.Length > 0; frame = (frame + 1) % Frames.Length)
        {
            Image.sprite = Frames[frame];
            yield return new WaitForSeconds(FrameTime);
        }
    }
}
