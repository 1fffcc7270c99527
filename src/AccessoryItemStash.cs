/*
 * Holds a shuffled list of accessory templates under this object and hands out a fresh copy of the
 * next one on each RevealNextItem call. The list is built lazily on first use and skips
 * Halloween-tagged templates outside Halloween mode. Copies go into a sibling container named
 * ActiveAccessories and start revealing toward this stash's position.
 */
using System.Collections.Generic;
using UnityEngine;

public class AccessoryItemStash : MonoBehaviour
{
	//*******************************************************************************
	// Protected Props
	//*******************************************************************************
	private int mItemIndex;
	private List<AccessoryItem> mItems;
	private Transform mTransform;

	//*******************************************************************************
	// Public Methods
	//*******************************************************************************
	public AccessoryItem RevealNextItem()
	{
		AccessoryItem item = NextItem();
		item.Reveal(Transform.position);

		return item;
	}

	//*******************************************************************************
	// Private Methods
	//*******************************************************************************
	
	private List<AccessoryItem> Items
	{
		get
		{
			// Built and shuffled once; later calls keep the same order.
			mItems = mItems != null ? mItems : FindItems();
			return mItems;
		}
	}

	public Transform Transform
	{
		get
		{
			mTransform = mTransform ? mTransform : transform;
			return mTransform;
		}
	}

	private void Awake()
	{
		
	}

	//*******************************************************************************
	// Private Methods
	//*******************************************************************************
		
	private List<AccessoryItem> FindItems()
	{
		List<AccessoryItem> items = new List<AccessoryItem>();
		
		foreach(Transform t in Transform)
		{
	        AccessoryItem item = t.GetComponent<AccessoryItem>();

			if (item.gameObject.tag == "Halloween" && !GameManager.Instance.IsHalloweenMode)
				continue;

			items.Add(item);
		}
		
		return Shuffle(items);
	}

	private List<AccessoryItem> Shuffle(List<AccessoryItem> list)
	{
		List<AccessoryItem> shuffleList = new List<AccessoryItem>();
		
		while (list.Count > 0)
		{
			// Random.Range with ints excludes the upper bound, so any remaining element can be
			// picked.
			AccessoryItem item = list[Random.Range(0, list.Count)];
			
			// Removes items from the list passed in, so the caller's list ends up empty.
			list.Remove(item);
			shuffleList.Add(item);
		}

		// Moves the first Halloween-tagged item to the front so that it is revealed first.
		if (GameManager.Instance.IsHalloweenMode)
		{
		    for(int i = 0; i < shuffleList.Count; i++)
			{
			    if (shuffleList[i].tag == "Halloween")
				{
					AccessoryItem item = shuffleList[i];
					shuffleList.Remove(item);
					shuffleList.Insert(0, item);

					break;
				}
			}
		}
		
		return shuffleList;
	}
	
	private AccessoryItem NextItem()
	{
		// Needs at least one template. The clone's Awake runs inside Instantiate, so the clone
		// starts Stashed and Reveal then accepts it.
		AccessoryItem original = Items[mItemIndex++ % Items.Count];
		Transform accessoryContainer = transform.parent.Find("ActiveAccessories");
		AccessoryItem item = Instantiate(original);
		item.transform.position = original.transform.position;
		item.StashedPosition = original.transform.position;
		item.transform.parent = accessoryContainer;
		
		return item;
	}
}
