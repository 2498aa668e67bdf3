/*
 * Hands this block break effect back to the pooler under its serialized block type.
 */
using UnityEngine;

public class BlockBreakEffect : MonoBehaviour
{
    [SerializeField] CalreVex.BlockType blockType;

    public void DestroyBreakEffect()
    {
        GameController.Instance.Pooler.DestroyBlockBreakEffect(blockType, gameObject);
    }
}
