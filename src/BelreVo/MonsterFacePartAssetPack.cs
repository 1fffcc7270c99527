/*
 * A ScriptableObject holding one asset group's mesh animations for a face part. AnimationsByName
 * builds a name-to-asset lookup from the Animations array on first read and caches it.
 */
using UnityEngine;
using System.Collections.Generic;
using SagoEngine;

namespace BelreVo
{
    public class MonsterFacePartAssetPack : ScriptableObject
    {
        [SerializeField]
        public MeshAnimationAsset[] Animations;

        [SerializeField]
        public MonsterAssetLoader.AssetGroups AssetGroup;

        Dictionary<string, MeshAnimationAsset> mAnimationsByName;

        public Dictionary<string, MeshAnimationAsset> AnimationsByName
        {
            get
            {
                // Built once. Changes made to Animations afterwards are not reflected in the
                // cached dictionary.
                if (mAnimationsByName == null)
                {
                    mAnimationsByName = new Dictionary<string, MeshAnimationAsset>();
                    foreach (MeshAnimationAsset asset in Animations)
                    {
                        // Null entries are skipped, and for duplicate names the first asset in the
                        // array wins.
                        if (asset != null && !mAnimationsByName.ContainsKey(asset.name))
                        { mAnimationsByName.Add(asset.name, asset); }
                    }
                }
                return mAnimationsByName;
            }
        }
    }
}
