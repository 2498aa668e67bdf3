/*
 * Unity component flagging whether a block can hold a chip, and listing which chip category bytes
 * it accepts.
 */
using System.Collections.Generic;
using UnityEngine;

public class BlockItem : MonoBehaviour
{
    public bool CanContainChip;

    public List<byte> ChipCategoryList;
}
