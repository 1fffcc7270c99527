/*
 * Keeps a companion object under an activity item that shows the same mesh as the item, refreshed
 * every frame after the updates. Assigning Item parents it to that item at zero offset and unit
 * scale. The item code sets its material.
 */
using UnityEngine;

public class ActivityItemSubmerged : MonoBehaviour
{
	//*******************************************************************************
	// Private
	//*******************************************************************************
	private ActivityItem mItem;
	private Renderer mRenderer;
	private MeshFilter mMeshFilter;
	private Transform mTransform;

	//*******************************************************************************
	// Public Properties
	//*******************************************************************************

	public ActivityItem Item
	{
		get { return mItem; }
		// Assigning reparents the object straight away, so Item must not be null.
		set { mItem = value; Init(); }
	}

	public MeshFilter MeshFilter
	{
		get
		{
			mMeshFilter = mMeshFilter ? mMeshFilter : GetComponent<MeshFilter>();
			return mMeshFilter;
		}
	}

	public Renderer Renderer
	{
		get
		{
			mRenderer = mRenderer ? mRenderer : GetComponent<Renderer>();
			return mRenderer;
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

	//*******************************************************************************
	// Unity Events
	//*******************************************************************************

	private void LateUpdate()
	{
		// LateUpdate comes after every Update, so a mesh the item changed this frame is picked up
		// in the same frame.
		UpdateMesh();
	}

	//*******************************************************************************
	// Private Methods
	//*******************************************************************************
	private void Init()
	{
		Transform.parent = Item.Transform;
		Transform.localPosition = Vector3.zero;
		Transform.localScale = Vector3.one;
	}

	private void UpdateMesh()
	{
		Mesh currentMesh = Item.CurrentMesh;

		// Writes only when the mesh differs. A base ActivityItem reports null, which clears the
		// filter.
		if (MeshFilter.sharedMesh != currentMesh)
		{
			MeshFilter.sharedMesh = currentMesh;
		}
	}
}
