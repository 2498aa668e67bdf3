/*
 * Forwards three parameterless public calls to the serialized Item, which must be assigned: return
 * it to the GameController's pooler, reset its animation, or spawn its chip break effect.
 */
using UnityEngine;

namespace Assets.CalreVex.Scripts.Items
{
    public class ItemAnimationEvent : MonoBehaviour
    {
        [SerializeField] private Item item = null;
        
        public void FinishDestroyAnimation()
        {
            Singleton<GameController>.Instance.Pooler.DestroyItem(item);
        }

        public void ResetAnimationState()
        {
            item.ResetAnimation();
        }

        public void ShowBreakEffect()
        {
            item.InstantiateChipBreakEffect();
        }
    }
}
