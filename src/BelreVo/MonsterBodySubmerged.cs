/*
 * Keeps a submerged companion object matched to a MonsterBodyPart. When the part is set, the
 * object is parented to it and placed one unit along -z. After that, each LateUpdate copies the
 * part's Shape mesh onto the object's MeshFilter whenever the mesh has changed.
 */
using System;
using UnityEngine;
using SagoEngine;

namespace BelreVo
{
	public class MonsterBodySubmerged : MonsterPartSubmerged
	{
		public MonsterBodyPart BodyPart
		{
			get { return (MonsterBodyPart)Part; }
		}
		
		// MonoBehaviour
		
		void LateUpdate()
		{
			UpdateMesh();
		}
		
		// skeleton
		
		protected override void OnSetPart(MonsterPart value)
		{
			// Checked before base.OnSetPart runs, so a part of the wrong type is rejected before
			// it reaches the base class.
			if (!(value is MonsterBodyPart))
				throw new Exception("MonsterBodySubmerged.Part must be an instance of MonsterBodyPart");
			
			base.OnSetPart(value);
			
			gameObject.name = "SubmergedPart";
			
			Transform.parent = BodyPart.Transform;
			Transform.position = BodyPart.Transform.position + Vector3.back;
			
			UpdateMesh();
		}
		
		// update functions
		
		private void UpdateMesh()
		{
			if (!BodyPart || !BodyPart.Shape) return;
			
			MeshFilter f = BodyPart.Shape.GetComponent<MeshFilter>();
			Mesh partMesh = f ? f.sharedMesh : null;
			
			if (MeshFilter.sharedMesh != partMesh)
				MeshFilter.sharedMesh = partMesh;
		}
	}
}
