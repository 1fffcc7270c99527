/*
 * Holds the prefab variants for eyes, horns and mouths as children of its Eyes, Horns and Mouths
 * child objects, and instantiates one on request with the matching part component attached. Each
 * list is built once from the active children of its container. The type counts and valid indexes
 * therefore reflect what was active at first use.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

namespace BelreVo {

  public class MonsterAssetLibrary : MonoBehaviour {

    private List<Transform> mEyes;
    private List<Transform> mHorns;
    private List<Transform> mMouths;
    private Transform mTransform;

    // Public functions

    public MonsterEye GetEye(int index) {
      // Out-of-range indexes are pinned to the first or last variant rather than wrapped.
      index = Mathf.Clamp(index, 0, NumEyeTypes - 1);
      GameObject eyePartPrefab = Eyes[index].gameObject;
      GameObject eyePartObject = Instantiate(eyePartPrefab) as GameObject;
      MonsterEye eye = eyePartObject.AddComponent<MonsterEye>();
      eye.TypeIndex = TypeFromPartName(eyePartPrefab.name);
      return eye;
    }

    public MonsterHorn GetHorn(int index) {
      index = Mathf.Clamp(index, 0, NumHornTypes - 1);
      GameObject hornPartPrefab = Horns[index].gameObject;
      GameObject hornPartObject = Instantiate(hornPartPrefab) as GameObject;
      hornPartObject.name = hornPartPrefab.name;
      MonsterHorn horn = hornPartObject.AddComponent<MonsterHorn>();
      horn.TypeIndex = TypeFromPartName(hornPartPrefab.name);
      return horn;                                 
    }

    public MonsterMouth GetMouth(int index) {
      index = Mathf.Clamp(index, 0, NumMouthTypes - 1);
      GameObject mouthPartPrefab = Mouths[index].gameObject;
      GameObject mouthPartObject = Instantiate(mouthPartPrefab) as GameObject;
      mouthPartObject.name = mouthPartPrefab.name;
      MonsterMouth mouth = mouthPartObject.AddComponent<MonsterMouth>();
      mouth.TypeIndex = TypeFromPartName(mouthPartPrefab.name);
      return mouth;                                 
    }

    public int GetNumPartTypes(Monster.Parts partId) {
      switch (partId) {
        case Monster.Parts.Eye1: case Monster.Parts.Eye2: case Monster.Parts.Eye3: return NumEyeTypes;
        case Monster.Parts.Horn1: case Monster.Parts.Horn2: return NumHornTypes;
        // Any id other than an eye or horn counts as a mouth.
        default: return NumMouthTypes;
      }
    }

    // Properties

    public int NumEyeTypes {
      get { return Eyes.Count; }
    }

    public int NumHornTypes {
      get { return Horns.Count; }
    }

    public int NumMouthTypes {
      get { return Mouths.Count; }
    }

    // Private properties

    private List<Transform> Eyes {
      get {
        mEyes = mEyes != null ? mEyes : ChildList(Transform.Find("Eyes"));
        return mEyes;
      }
    }

    private List<Transform> Horns {
      get {
        mHorns = mHorns != null ? mHorns : ChildList(Transform.Find("Horns"));
        return mHorns;
      }
    }

    private List<Transform> Mouths {
      get {
        mMouths = mMouths != null ? mMouths : ChildList(Transform.Find("Mouths"));
        return mMouths;
      }
    }

    private Transform Transform {
      get {
        mTransform = mTransform ? mTransform : transform;
        return mTransform;
      }
    }

    // Private functions

    private List<Transform> ChildList(Transform container) {
      List<Transform> partsList = new List<Transform>();

      foreach (Transform child in container) {
        // Inactive children are left out, so they are never instantiated and don't add to the type
        // counts. The order follows the hierarchy.
        if (child.gameObject.activeSelf) partsList.Add(child);
      }

      return partsList;
    }

    private int TypeFromPartName(string name) {
      // Strips ASCII letters and parses the rest, so a name like "Horn07" gives 7. A name with no
      // digits, or with other characters left over, makes int.Parse throw a FormatException.
      return int.Parse(Regex.Replace(name, "[a-zA-Z]", string.Empty));
    }

  }

}
