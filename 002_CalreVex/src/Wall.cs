/*
 * Wall item that cannot be removed: Destroy only logs an error and leaves the wall in place.
 */
using UnityEngine;

public class Wall : Item
{
	public override void Destroy( bool isCountOnTarget = true, bool destroyBySpecialItem = false, bool canNextItemAddScore = true, bool isCreateSpecialChip = false, Vector3 specialChipPos = default( Vector3 ) )
	{
        Debug.LogError( "Cannot destroy wall" );
	}
}
