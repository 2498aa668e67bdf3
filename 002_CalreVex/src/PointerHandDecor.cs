/*
 * Shows a decoration raised by half the given height above a hand position. Hide deactivates it
 * only when it is active.
 */
using UnityEngine;

public class PointerHandDecor : MonoBehaviour
{
    [SerializeField] Transform cacheTrans;

    Vector3 posDelta;

    void Start()
    {
        // Overwrites the inspector reference with this object's own transform. Show or Hide called
        // before Start use the serialized value.
        cacheTrans = transform;
    }

    public void Show(Vector3 handPosition, float height)
    {
        posDelta.y = height / 2;
        cacheTrans.position = handPosition + posDelta;
        cacheTrans.gameObject.SetActive(true);
    }

    public void Hide()
    {
        if (cacheTrans.gameObject.activeSelf)
            cacheTrans.gameObject.SetActive(false);
    }
}
