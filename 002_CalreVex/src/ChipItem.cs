/*
 * Unity component that tags a chip object with its ChipCategory.
 */
using UnityEngine;
using CalreVex;

public class ChipItem : MonoBehaviour
{
    public ChipCategory category;
}
