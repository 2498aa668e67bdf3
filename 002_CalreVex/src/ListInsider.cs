/*
 * Component whose Start replaces orders with a new empty list, dropping any orders set in the
 * inspector.
 */
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;

public class ListInsider : MonoBehaviour
{
    public List<LevelOrder> orders;

    private void Start()
    {
        orders = new List<LevelOrder>();
    }
}
