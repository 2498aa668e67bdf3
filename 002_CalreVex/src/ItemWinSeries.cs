/*
 * Shows one milestone slot of a win-series track: each enable hides the box image and halo, and
 * callers switch them on to mark a reached slot or the current one, or swap the box sprite.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ItemWinSeries : MonoBehaviour
{
    [SerializeField]
    private Image imgOpenBox;

    [SerializeField]
    private Image haloFx;

    private Vector3 vtRotate;

    private void OnEnable()
    {
        ResetStateDefault();
    }

    private void Start()
    {
        vtRotate = new Vector3(0f, 0f, 360f);
        haloFx.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
        // A loop count of -1 repeats endlessly, and Incremental adds another 360 degrees each
        // 10-second loop, so the halo keeps spinning at a steady speed.
        haloFx.transform.DORotate(vtRotate, 10f, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1, LoopType.Incremental);
    }

    public void ResetStateDefault()
    {
        imgOpenBox.enabled = false;
        haloFx.enabled = false;
    }

    public void SetStateCurrentUnlock()
    {
        imgOpenBox.enabled = true;
        haloFx.enabled = true;
    }

    public void SetStateUnlock()
    {
        imgOpenBox.enabled = true;
    }

    public void SetImage(Sprite sprite)
    {
        imgOpenBox.sprite = sprite;
    }
}
