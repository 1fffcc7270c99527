/*
 * Finds which monster part lies under a screen point by ray casting, using box colliders as a
 * coarse test and, when asked, each part's mesh collider for an exact test. Colliders are switched
 * on only for the length of a query and switched off again before it returns.
 */
using UnityEngine;

namespace BelreVo {
	public class MonsterHitDetector : MonoBehaviour {
		private Camera mCamera;
		private Monster mMonster;

		// -------------------------------------------------------
		// Public
		// -------------------------------------------------------

		// Detect all parts
		public MonsterPart Detect(Vector3 screenPoint, bool useMeshColliders) {
			MonsterPart result = null;
			Ray ray = Camera.ScreenPointToRay(screenPoint);
			// Every box is also moved onto the detector layer so that the layer-masked raycast can
			// see it.
			BoxCollidersEnableAll(true);
			// A part whose box is hit but whose mesh is missed has its box turned off, so the next
			// pass reaches the part behind it.
			foreach (MonsterPart part in Monster.GetAllParts()) {
				MonsterPart detected = PerformRaycast(ray);
				bool valid = (detected && useMeshColliders) ? DetectMeshCollider(detected, ray) : true;
				// A miss ends the search with null; a hit that passes the mesh test, or skips it,
				// returns that part.
				if (valid || detected == null) {
					result = detected;
					break;
				}
				detected.BoxColliderEnable(false);
			}
			// BoxColliders seems to cost performance
			BoxCollidersEnableAll(false);
			return result;
		}

		// Detect only one part
		public bool Detect(Vector3 screenPoint, Monster.Parts partId, bool useMeshCollider) {
			bool ret = false;
			MonsterPart part = Monster.GetPart(partId);
			part.BoxColliderEnable(true);
			BoxCollider boxCollider = part.BoxCollider;
			Ray ray = Camera.ScreenPointToRay(screenPoint);
			RaycastHit hit;
			// Collider.Raycast tests only this one box, regardless of its layer or of other
			// colliders in front of it.
			if (boxCollider.Raycast(ray, out hit, Camera.farClipPlane)) {
				if (useMeshCollider) {
					ret = DetectMeshCollider(part, ray);
				} else {
					ret = true;
				}
			}
			part.BoxColliderEnable(false);
			return ret;
		}
		
		// -------------------------------------------------------
		// Accessors
		// -------------------------------------------------------

		public Camera Camera {
			get { mCamera = (mCamera) ? mCamera : Camera.main; return mCamera; }
		}

		int ColliderLayer {
			// NameToLayer gives a layer index; the raycast shifts it into a bit mask.
			get { return LayerMask.NameToLayer("MonsterHitDetector"); }
		}

		public Monster Monster {
			get { mMonster = (mMonster) ? mMonster : GetComponent<Monster>(); return mMonster; }
		}
		
		// -------------------------------------------------------
		// Protected
		// -------------------------------------------------------

		void BoxCollidersEnableAll(bool value) {
			MonsterPart[] parts = Monster.GetAllParts();
			foreach (MonsterPart p in parts) {
				p.BoxColliderEnable(value);
				p.BoxCollider.gameObject.layer = ColliderLayer;
			}
		}

		bool DetectMeshCollider(MonsterPart part, Ray ray) {
			if (part.IsFlipped) {
				// For a flipped part, the same line is cast from its far end back toward the
				// camera.
				ray.origin = ray.GetPoint(Camera.farClipPlane);
				ray.direction = -ray.direction;
			}
			part.MeshColliderEnable(true);
			MeshCollider meshCollider = part.MeshCollider;
			RaycastHit hit;
			bool ret = meshCollider.Raycast(ray, out hit, Camera.farClipPlane);
			part.MeshColliderEnable(false);
			return ret;
		}
		
		MonsterPart PerformRaycast(Ray ray) {
			MonsterPart part = null;
			RaycastHit hit;
			bool hitTest = Physics.Raycast(ray, out hit, Camera.farClipPlane, 1 << ColliderLayer);
			if (hitTest) {
				part = MonsterPart.PartFromCollider(hit.collider);
			}
			return part;            
		}
	}
}
