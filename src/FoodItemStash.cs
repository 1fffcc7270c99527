/*
 * Hands out the food items under this object in a shuffled, repeating order, revealing each toward
 * the stash position. Unlike the accessory stash, it reuses the same components instead of copying
 * them. Reveal therefore only takes effect on an item that is back in its stash.
 */
using System.Collections.Generic;
using UnityEngine;

public class FoodItemStash : MonoBehaviour
{
	//*******************************************************************************
	// Public Methods
	//*******************************************************************************
	public FoodItem RevealNextItem()
	{
		FoodItem item = NextItem();
		item.Reveal(Transform.position);
		
		return item;
	}

	//*******************************************************************************
	// Private Methods
	//*******************************************************************************
	private List<FoodItem> mItems;
	
	private List<FoodItem> Items
	{
		get
		{
			mItems = mItems != null ? mItems : FindItems();
			return mItems;
		}
	}
	
	private int ItemIndex { get; set; }
	
	private Transform mTransform;
	public Transform Transform
	{
		get
		{
			mTransform = mTransform ? mTransform : transform;
			return mTransform;
		}
	}
	
	private List<FoodItem> FindItems()
	{
		List<FoodItem> items = new List<FoodItem>();
		
		foreach(Transform t in Transform)
		{
	        FoodItem item = t.gameObject.GetComponent<FoodItem>();
			// A child without a FoodItem gets one added.
			item = item ? item : t.gameObject.AddComponent<FoodItem>();

			// Halloween-tagged food is left out unless Halloween mode is on.
			if (item.gameObject.tag == "Halloween" && !GameManager.Instance.IsHalloweenMode)
				continue;

			items.Add(item);
		}
		
		return Shuffle(items);
	}

	private List<FoodItem> Shuffle(List<FoodItem> list)
	{
		List<FoodItem> shuffleList = new List<FoodItem>();
		
		while (list.Count > 0)
		{
			FoodItem item = list[Random.Range(0, list.Count)];
			
			list.Remove(item);
			shuffleList.Add(item);
		}

		// In Halloween mode, the first Halloween item moves to the front.
		if (GameManager.Instance.IsHalloweenMode)
		{
		    for(int i = 0; i < shuffleList.Count; i++)
			{
			    if (shuffleList[i].tag == "Halloween")
				{
					FoodItem item = shuffleList[i];
					shuffleList.Remove(item);
					shuffleList.Insert(0, item);

					break;
				}
			}
		}
		
		return shuffleList;
	}
	
	private FoodItem NextItem()
	{
		// Needs at least one item. The index keeps growing and the modulo wraps it.
		return Items[ItemIndex++ % Items.Count];
	}
}
