/*
 * Keeps one ready-made face part per part id, so a request is answered from the buffer while a
 * replacement is instantiated from the asset library straight away. Flush hands out the buffered
 * part and refills its slot, and Fill decides which library prefab comes next. Each id keeps a
 * library index. The first fill in a group picks a random index shared by that group, and later
 * fills advance it by one (or by nothing on a slow device), wrapping within the number of types.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BelreVo {

  public class MonsterAssetBuffer {

    private Dictionary<Monster.Parts, MonsterFacePart> mPartsById;
    private Dictionary<Monster.Parts, int> mLibraryIndexesById;

    public MonsterAssetBuffer(Monster monster) {
      Monster = monster;
    }

    public MonsterEye GetEye(Monster.Parts partId) {
      // The cast throws InvalidCastException if the id maps to another kind of part, for example a
      // horn id passed here.
      return (MonsterEye)Flush(partId);
    }

    public MonsterHorn GetHorn(Monster.Parts partId) {
      return (MonsterHorn)Flush(partId);
    }

    public MonsterMouth GetMouth(Monster.Parts partId) {
      return (MonsterMouth)Flush(partId);
    }

    // Properties

    public Dictionary<Monster.Parts, MonsterFacePart>.ValueCollection Contents {
      // This is a live view of the parts waiting in the buffer, not a copy.
      get { return PartsById.Values; }
    }

    public MonsterAssetLibrary Library {
      get { return Monster.AssetLibrary; }
    }

    // Private properties

    private Monster Monster { get; set; }

    private Dictionary<Monster.Parts, MonsterFacePart> PartsById {
      get {
        mPartsById = mPartsById != null ? mPartsById : new Dictionary<Monster.Parts, MonsterFacePart>();
        return mPartsById;
      }
    }

    private Dictionary<Monster.Parts, int> LibraryIndexesById {
      get {
        mLibraryIndexesById = mLibraryIndexesById != null ? mLibraryIndexesById : new Dictionary<Monster.Parts, int>();
        return mLibraryIndexesById;
      }
    }

    // Public functions

    public void Fill(Monster.Parts partId) {
      int libraryIndex = UpdateLibraryIndexForFill(partId);

      MonsterFacePart part = null;
      switch (partId) {
        // Eye1 to Eye3 use the eye prefabs, Horn1 and Horn2 use the horn prefabs, and any other id
        // is treated as a mouth.
        case Monster.Parts.Eye1: case Monster.Parts.Eye2: case Monster.Parts.Eye3: part = Library.GetEye(libraryIndex); break;
        case Monster.Parts.Horn1: case Monster.Parts.Horn2: part = Library.GetHorn(libraryIndex); break;
        default: part = Library.GetMouth(libraryIndex); break;
      }

      part.Id = partId;
      part.Monster = Monster;
      part.gameObject.name = Monster.PartString(partId);

      AddPart(partId, part);
    }

    public MonsterFacePart Flush(Monster.Parts partId) {
      MonsterFacePart part = GetPart(partId);
      // An empty slot is filled first so there is something to hand out. The part is removed
      // before refilling because AddPart uses Dictionary.Add, which throws if the key is still
      // present.
      if (!part) Fill(partId);
      part = RemovePart(partId);      
      Fill(partId);
      return part;
    }

    // Private functions

    private void AddPart(Monster.Parts partId, MonsterFacePart part) {
      // Buffered parts are parked under the monster's buffer container until Flush hands them out.
      PartsById.Add(partId, part);
      part.Transform.parent = Monster.FacePartsBufferContainer;
    }

    private MonsterFacePart GetPart(Monster.Parts partId) {
      return PartsById.ContainsKey(partId) ? PartsById[partId] : null;
    }

    private MonsterFacePart RemovePart(Monster.Parts partId) {
      MonsterFacePart foundPart = GetPart(partId);
      if (foundPart) PartsById.Remove(partId);
      return foundPart;
    }

    private int UpdateLibraryIndexForFill(Monster.Parts partId) {
      int libraryIndex = GetLibraryIndex(partId);

      // A value of -1 means no index has been chosen for this id yet. With 5 horn types, a random
      // 3 gives Horn1 3 and Horn2 2 (3 on a slow device), and 3 is returned for this fill.
      if (libraryIndex == -1) {
        switch (partId) {
          case Monster.Parts.Eye1: case Monster.Parts.Eye2: case Monster.Parts.Eye3:
            libraryIndex = RandomLibraryIndex(partId);
            SetLibraryIndex(Monster.Parts.Eye1, libraryIndex);
            SetLibraryIndex(Monster.Parts.Eye2, libraryIndex);
            SetLibraryIndex(Monster.Parts.Eye3, libraryIndex);
            break;
          case Monster.Parts.Horn1: case Monster.Parts.Horn2:
            libraryIndex = RandomLibraryIndex(partId);
            SetLibraryIndex(Monster.Parts.Horn1, libraryIndex);
            SetLibraryIndex(Monster.Parts.Horn2, libraryIndex);
            DecrementLibraryIndex(Monster.Parts.Horn2);
            break;
          default:
            libraryIndex = RandomLibraryIndex(Monster.Parts.Mouth);
            SetLibraryIndex(Monster.Parts.Mouth, libraryIndex);
            break;
        }

        return libraryIndex;
      }

      return IncrementLibraryIndex(partId);
    }

    private int GetLibraryIndex(Monster.Parts partId) {
      return LibraryIndexesById.ContainsKey(partId) ? LibraryIndexesById[partId] : -1;
    }

    private int DecrementLibraryIndex(Monster.Parts partId) {
      // A step of 0 on slow devices keeps reusing the same prefab index.
      int step = GameManager.Instance.IsSlowDevice ? 0 : 1;
      SetLibraryIndex(partId, GetLibraryIndex(partId) - step);
      return GetLibraryIndex(partId);
    }

    private int IncrementLibraryIndex(Monster.Parts partId) {
      int step = GameManager.Instance.IsSlowDevice ? 0 : 1;
      SetLibraryIndex(partId, GetLibraryIndex(partId) + step);
      return GetLibraryIndex(partId);
    }

    private int RandomLibraryIndex(Monster.Parts partId) {
      return Random.Range(0, Library.GetNumPartTypes(partId));
    }

    private void SetLibraryIndex(Monster.Parts partId, int value) {
      value = WrappedLibraryIndex(partId, value);

      if (!LibraryIndexesById.ContainsKey(partId)) {
        LibraryIndexesById.Add(partId, value);
      } else {
        LibraryIndexesById[partId] = value;
      }
    }

    private int WrappedLibraryIndex(Monster.Parts partId, int value) {
      int max = Library.GetNumPartTypes(partId);
      // Adding max once lifts a negative value before the modulo. With 5 types, -1 becomes 4 and 5
      // becomes 0.
      value += value < 0 ? max : 0;
      return value % max;
    }

  }

}
