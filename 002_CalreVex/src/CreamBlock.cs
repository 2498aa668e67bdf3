/*
 * Declares a block type with no behaviour of its own beyond Block.
 */
using CalreVex;
using UnityEngine;

public class CreamBlock : Block
{
}
