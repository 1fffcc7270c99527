/*
 * Turns each child into a ToothBrush when it wakes, then hands the brushes out in child order,
 * round-robin, revealing each toward this stash's position. There is no shuffle or Halloween
 * filter, and the same components are handed out again on each lap.
 */
using System.Collections.Generic;
using UnityEngine;

public class BrushItemStash : MonoBehaviour
{
	//*******************************************************************************
	// Protected Props
	//*******************************************************************************
	private int mItemIndex;
	private List<ToothBrush> mItems;
	private Transform mTransform;
	
	//*******************************************************************************
	// Public Methods
	//*******************************************************************************
	public ToothBrush RevealNextItem()
	{
		ToothBrush item = NextItem();
		item.Reveal(Transform.position);
		
		return item;
	}

	//*******************************************************************************
	// Private Methods
	//*******************************************************************************
	
	private List<ToothBrush> Items
	{
		get
		{
			mItems = mItems != null ? mItems : new List<ToothBrush>();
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
		FindItems();
	}
	
	private void FindItems()
	{		
		foreach(Transform t in Transform)
		{
			// Adds a new ToothBrush to every child, whatever components it already has.
			ToothBrush item = t.gameObject.AddComponent<ToothBrush>();
			Items.Add(item);
		}
	}

	private ToothBrush NextItem()
	{
		// Needs at least one child. With two, the picks are 0, 1, 0, 1, and so on.
		return Items[mItemIndex++ % Items.Count];
	}
}
