/*
 * Enemy whose behaviour is all inherited unchanged from EnemyType1.
 */
using UnityEngine;
using CalreVex;

public class EnemyType4 : EnemyType1
{
   
}
