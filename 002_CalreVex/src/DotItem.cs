/*
 * Shows a sprite and tweens its own scale, either up to 1.6 times over a given time or back to one
 * almost at once.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class DotItem : MonoBehaviour
{
    [SerializeField] private Image image;
    public void SetImage(Sprite img)
    {
        image.sprite = img;
    }

    public void DoScale(float time)
    {
        transform.DOScale(Vector3.one * 1.6f, time);
    }
    public void SetScaleNormal()
    {
        transform.DOScale(Vector3.one, 0.01f);
    }
}
