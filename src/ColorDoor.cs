/*
 * Loops this object's material colour through half-bright red, green and yellow, 0.3 seconds per
 * step, restarting without end and with a linear ease.
 */
using UnityEngine;
using DG.Tweening;
public class ColorDoor : MonoBehaviour
{

    Material mat;
    // Use this for initialization
    void Start()
    {
        mat = GetComponent<Renderer>().material;

        var mySequence = DOTween.Sequence();
        mySequence.Append(mat.DOColor(Color.red * .5f, .3f));
        mySequence.Append(mat.DOColor(Color.green * .5f, .3f));
        mySequence.Append(mat.DOColor(Color.yellow * .5f, .3f));
        mySequence.SetLoops(-1, LoopType.Restart).SetEase(Ease.Linear);

    }

}
