/*
 * Test-scene script: on Start it logs, tweens TestingImage to black over three seconds with a
 * DOTween sequence, and logs again on completion.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class Testing : MonoBehaviour {

    public Image TestingImage;
    // Use this for initialization
    void Start () {
        Debug.Log("fuck you testing scene");
        Sequence sequence = DOTween.Sequence();
        sequence.Append(TestingImage.DOColor(Color.black, 3f));
        sequence.OnComplete(() => { Debug.Log("fuck you testing scene finish"); });
        sequence.Play();
    }
}
