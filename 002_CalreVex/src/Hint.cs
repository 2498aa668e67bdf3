/*
 * Poolable holder for a small list of items, cleared on reuse.
 */
using System.Collections.Generic;

public class Hint : IPoolable
{
	public List<Item> ItemList { get; set; }

	public Hint()
	{
		ItemList = new List<Item>(3);
	}

	public void Reset()
	{
		ItemList.Clear();
	}

	public bool IsEmpty()
	{
		return ItemList.Count == 0;
	}
}
