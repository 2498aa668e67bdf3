/*
 * Displays one level goal as an icon with a count and an optional check mark. The LevelTarget
 * overloads pick the icon from the target's Type and Chip, and the int overloads show a cake icon
 * with an order total.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using CalreVex;

public class TargetItem : MonoBehaviour
{
    [SerializeField] private Image item;
    [SerializeField] private Text description;
    [SerializeField] private Image checkBox;
    
    [SerializeField] private Sprite completedCheck;
    [SerializeField] private Sprite uncompletedCheck;
    [SerializeField] private TMP_Text quantity;

    public void SetInfo(LevelTarget targetInfo)
    {
        // Types 1 and 3 both read Chip as a ChipType, using the pre-battle sprites in the MAIN
        // scene and the in-game sprites elsewhere. Type 2 maps to BlockType and type 4 to
        // GroundType; any other Type keeps the previous sprite.
        if (targetInfo.Type == 1)
        {
            if (GameManager.Instance.currentScene == LoadingScreen.SCENE_LIST.MAIN)
            {
                item.sprite = GameManager.Instance.SpriteCollection.previewChipPrebatleSprites[(ChipType)targetInfo.Chip];
            }
            else
            {
                item.sprite = GameManager.Instance.SpriteCollection.previewChipSprites[(ChipType)targetInfo.Chip];
            }
        }
        else if (targetInfo.Type == 2)
        {
            item.sprite = GameManager.Instance.SpriteCollection.blockSprites[(BlockType)targetInfo.Chip];
        }
        else if (targetInfo.Type == 4)
        {
            item.sprite = GameManager.Instance.SpriteCollection.groundSprites[(GroundType)targetInfo.Chip];
        }
        else if (targetInfo.Type == 3)
        {
            if (GameManager.Instance.currentScene == LoadingScreen.SCENE_LIST.MAIN)
            {
                item.sprite = GameManager.Instance.SpriteCollection.previewChipPrebatleSprites[(ChipType)targetInfo.Chip];
            }
            else
            {
                item.sprite = GameManager.Instance.SpriteCollection.previewChipSprites[(ChipType)targetInfo.Chip];
            }
        }
        
        // Null-checked here, so a slot without a count text still gets its icon.
        if (quantity != null)
        {
            quantity.text = targetInfo.Count.ToString();
        }
    }

    public void SetInfo(int totalOrder)
    {
        item.sprite = GameManager.Instance.SpriteCollection.cakeSprites[0];        
        quantity.text = totalOrder.ToString();
    }

    public void SetInfo(LevelTarget targetInfo, bool isCompleted)
    {
        SetInfo(targetInfo);
        // Picks the check sprite from the flag after the usual icon and count are set.
        checkBox.sprite = isCompleted ?  completedCheck : uncompletedCheck;
    }

    public void SetInfo(LevelTarget targetInfo, int currentCount)
    {
        SetInfo(targetInfo);
        // Shows current progress instead of the target total, and hides the check box.
        checkBox.gameObject.SetActive(false);
        if (quantity != null)
        {
            quantity.text = currentCount.ToString();
        }
    }

    public void SetInfo(int totalOrder, bool isCompleted)
    {
        item.sprite = GameManager.Instance.SpriteCollection.cakeSprites[0];
        quantity.text = totalOrder.ToString();
        checkBox.sprite = isCompleted ? completedCheck : uncompletedCheck;
    }
}
