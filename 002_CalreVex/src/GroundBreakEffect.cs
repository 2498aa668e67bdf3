/*
 * Returns this ground break effect to the pooler under its ground type; OnEnable does nothing.
 */
using UnityEngine;

public class GroundBreakEffect : MonoBehaviour
{
    [SerializeField] CalreVex.GroundType groundType;

    private void OnEnable()
    {
    }

    public void DestroyBreakEffect()
    {
        GameController.Instance.Pooler.DestroyGroundBreakEffect(groundType, gameObject);
    }
}
