/*
 * Draws a stair decoration as left and right copies of three sprites, balcony, break and column,
 * taken from StairSpriteDict[itemId] at indices 0, 1 and 2. Init, PreviewItem and CancelPreview
 * set all six sprites at once. ChangeDecorItem swaps only the break pair, through a two-stage
 * flash on the shared DiffuseFlashMaterial. For animated items the break pair is hidden and the
 * base sprite renderer is cleared.
 */
using System.Collections;
using DG.Tweening;
using CalreVex;
using UnityEngine;

public class DecorationStairSlot : DecorationSlot
{
    private readonly WaitForSeconds WaitToDecor = WaitUtils.Wait1p5Sec;

    [Space(10), SerializeField] SpriteRenderer rightStairBalcony;
    [SerializeField] SpriteRenderer leftStairBalcony;
    [SerializeField] SpriteRenderer rightStairBreak;
    [SerializeField] SpriteRenderer leftStairBreak;
    [SerializeField] SpriteRenderer rightStairColumn;
    [SerializeField] SpriteRenderer leftStairColumn;

    #region MonoBehaviour

    void Start()
    {
        InitCountProcess();
    }

    #endregion

    #region IDecorSlot Mathod

    public override void Init(PlayerDecorSlot slotInfo)
    {
        // A CurItemId of 0 or less counts as no item, and the sprites are left unchanged.
        SetSlotState(slotInfo.State);
        InitDecorGoBackScene(slotInfo);
        if (slotInfo.CurItemId > 0)
        {
            SetSprite(slotInfo.CurItemId);
        }
    }

    public override void CancelPreview()
    {
        base.CancelPreview();
        // Restores the committed item's sprites after the base cancel, undoing PreviewItem's swap.
        SetSprite(CurrentItemInfo.Id);
    }

    public override void PreviewItem(int previewItemId)
    {
        base.PreviewItem(previewItemId);
        SetSprite(previewItemId);
    }

    public override void ChangeDecorItem(int newItemId)
    {
        base.ChangeDecorItem(newItemId);
        StartCoroutine(CoDiffuseSprite(newItemId));
    }

    /// <summary>
    /// After WaitToDecor, the break pair takes the flash material at full amount.
    /// CoDelayDiffuseSprite then waits again and tweens the amount to 0 over 2 seconds.
    /// </summary>
    private IEnumerator CoDiffuseSprite(int itemId)
    {
        yield return WaitToDecor;
        rightStairBreak.material = DiffuseFlashMaterial;
        leftStairBreak.material = DiffuseFlashMaterial;
        DiffuseFlashMaterial.SetFloat(flashAmount, 1);
        StartCoroutine(CoDelayDiffuseSprite(itemId));
    }

    private IEnumerator CoDelayDiffuseSprite(int itemId)
    {
        yield return WaitToDecor;
        // The default material and new break sprite are applied only when the tween completes; the
        // balcony and column pairs are not changed on this path.
        DiffuseFlashMaterial.DOFloat(0, flashAmount, 2).OnComplete(() =>
        {
            leftStairBreak.material = DefaultMaterial;
            rightStairBreak.material = DefaultMaterial;
            rightStairBreak.sprite = GameManager.Instance.StairSpriteData.StairSpriteDict[itemId][1];
            leftStairBreak.sprite = GameManager.Instance.StairSpriteData.StairSpriteDict[itemId][1];
        });
    }

    public override void Clean()
    {
        base.Clean();
    }

    /// <summary>
    /// Each StairSpriteDict entry must hold at least three sprites for the item id.
    /// </summary>
    private void SetSprite(int itemId)
    {
        rightStairBalcony.sprite = GameManager.Instance.StairSpriteData.StairSpriteDict[itemId][0];
        leftStairBalcony.sprite = GameManager.Instance.StairSpriteData.StairSpriteDict[itemId][0];
        rightStairBreak.sprite = GameManager.Instance.StairSpriteData.StairSpriteDict[itemId][1];
        leftStairBreak.sprite = GameManager.Instance.StairSpriteData.StairSpriteDict[itemId][1];
        rightStairColumn.sprite = GameManager.Instance.StairSpriteData.StairSpriteDict[itemId][2];
        leftStairColumn.sprite = GameManager.Instance.StairSpriteData.StairSpriteDict[itemId][2];
    }

    public override void CheckDecorAnimTypePreviewAndChangeDecor(PlayerDecorItem item, bool isShaderFlash)
    {
        // Re-enables the break pair first, because an earlier animated item may have hidden it.
        rightStairBreak.gameObject.SetActive(true);
        leftStairBreak.gameObject.SetActive(true);
        var previewDecorAnimType = item.DecorAnimType;
        switch (previewDecorAnimType)
        {
            case DecorAnimType.SpriteRender:
                DisiableAllDecorAnim();
                // Registers the shared spriteRender under the item id only once, since
                // Dictionary.Add throws on a repeated key.
                if (!decorAnimDict.ContainsKey(item.BaseInfo.Id))
                {
                    decorAnimDict.Add(item.BaseInfo.Id, spriteRender.gameObject);
                }

                SettingRender(item.BaseInfo.Image, isShaderFlash);

                decorAnimDict[item.BaseInfo.Id].SetActive(true);
                break;
            case DecorAnimType.Animation:
                DisiableAllDecorAnim();
                // The Spine object is spawned only the first time an item id appears and is cached
                // in decorAnimDict; later previews reactivate the cached object.
                if (!decorAnimDict.ContainsKey(item.BaseInfo.Id))
                {
                    spriteAnim = SpawnAnimSpine(item.BaseInfo.Prefab);
                    decorAnimDict.Add(item.BaseInfo.Id, spriteAnim);
                }

                var spriteRenderers = spriteAnim.GetComponentsInChildren<SpriteRenderer>();

                for (var i = 0; i < spriteRenderers.Length; i++)
                    SettingRender(spriteRenderers[i].sprite, true);
                rightStairBreak.gameObject.SetActive(false);
                leftStairBreak.gameObject.SetActive(false);

                spriteRender.sprite = null;

                decorAnimDict[item.BaseInfo.Id].SetActive(true);
                break;
        }
    }

    public override GameObject SpawnAnimSpine(GameObject prefab)
    {
        // Hides the break pair before the base spawns the animation prefab.
        rightStairBreak.gameObject.SetActive(false);
        leftStairBreak.gameObject.SetActive(false);
        return base.SpawnAnimSpine(prefab);
    }

    #endregion
}
