/*
 * Keeps a queue of face-part asset packs and loads them one at a time with Resources.LoadAsync
 * from a coroutine that Start runs for as long as the component is enabled. Setting
 * RequiredAssetGroups calls RefreshQueue. That drops queue items that are no longer needed, fills
 * parts at once from packs already cached, queues a load for every other pack that a monster or
 * buffer part needs, unloads packs nothing uses, and notifies the delegate. Each finished load is
 * cached in AssetPacksByName under its pack name and applied to matching parts on the monster and
 * in the buffer. Queue and QueuedAssetNames must only change together, through AddQueueItem and
 * RemoveQueueItem, so that name lookups match what is actually queued.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace BelreVo
{
  public class MonsterAssetLoader : MonoBehaviour
  {
    public enum AssetGroups
    {
      None,
      Common,
      Paint,
      Eat,
      Brush,
      Accessories,
    }

    /// <summary>
    /// Maps each asset group to the monster states whose animations come from that group's packs.
    /// </summary>
    public static Dictionary<AssetGroups, List<Monster.States>> StatesByAssetGroup = new Dictionary<AssetGroups, List<Monster.States>>() {
      {
        AssetGroups.Accessories,
        new List<Monster.States>() {
          Monster.States.AccessoriesIntro,
          Monster.States.AccessoriesAnticipateAccessories,
          Monster.States.AccessoriesAnticipateAccessoriesLoop,
          Monster.States.AccessoriesBackToIdle,
          Monster.States.AccessoriesSelectItem,
          Monster.States.AccessoriesSelectItemLoop,
          Monster.States.AccessoriesReaction,
          Monster.States.Scared,
        }
      },
      {
        AssetGroups.Brush,
        new List<Monster.States>() {
          Monster.States.BrushingIntro,
          Monster.States.BrushingIdle,
          Monster.States.BrushingIdleToBrushing,
          Monster.States.BrushingMouthOpening,
          Monster.States.BrushingAwaitingBrushing,
          Monster.States.BrushingLoop,
          Monster.States.BrushingToIdle,
          Monster.States.BrushingReveal,
          Monster.States.BrushingBiteToothbrush,
        }
      },
      {
        AssetGroups.Common,
        new List<Monster.States>() {
          Monster.States.Blink,
          Monster.States.Idle,
          Monster.States.IdleRoar
        }
      },
      {
        AssetGroups.Eat,
        new List<Monster.States>() {
          Monster.States.EatIntro,
          Monster.States.EatAnticipateIn,
          Monster.States.EatAnticipateLoop,
          Monster.States.EatDroppedFood,
          Monster.States.Eat,
          Monster.States.EatBurp,
          Monster.States.BrushingAwaitingBrushing,
        }
      },
      {
        AssetGroups.Paint,
        new List<Monster.States>() {
          Monster.States.PaintReveal
        }
      },
    };

    /// <summary>
    /// Cache of loaded packs, keyed by the name built in AssetPackName; it is created empty on
    /// first access.
    /// </summary>
    Dictionary<string, MonsterFacePartAssetPack> AssetPacksByName
    {
      get
      {
        m_AssetPacksByName = m_AssetPacksByName != null ? m_AssetPacksByName : new Dictionary<string, MonsterFacePartAssetPack>();
        return m_AssetPacksByName;
      }
    }

    Dictionary<string, MonsterFacePartAssetPack> m_AssetPacksByName;    

    /// <summary>
    /// The item taken off the queue and being loaded now, or null between loads;
    /// AssetPackIsCurrentlyLoading reads it so the pack in flight is not unloaded.
    /// </summary>
    MonsterAssetLoaderQueueItem CurrentQueueItem { get; set; }

    List<MonsterAssetLoaderQueueItem> Queue
    {
      get
      {
        m_Queue = m_Queue != null ? m_Queue : new List<MonsterAssetLoaderQueueItem>();
        return m_Queue;
      }
    }

    List<MonsterAssetLoaderQueueItem> m_Queue;

    /// <summary>
    /// Mirrors the names in Queue so that duplicate checks are a set lookup instead of a list scan.
    /// </summary>
    HashSet<string> QueuedAssetNames
    {
      get
      {
        m_QueuedAssetNames = m_QueuedAssetNames != null ? m_QueuedAssetNames : new HashSet<string>();
        return m_QueuedAssetNames;
      }
    }

    HashSet<string> m_QueuedAssetNames;

    List<AssetGroups> m_RequiredAssetGroups;

    /// <summary>
    /// The getter returns a new copy of the stored list, so changing the returned list changes
    /// nothing here; only the setter stores groups, and it refreshes the queue.
    /// </summary>
    public List<AssetGroups> RequiredAssetGroups
    {
      get
      {
        m_RequiredAssetGroups = m_RequiredAssetGroups != null ? m_RequiredAssetGroups : new List<AssetGroups>();

        List<AssetGroups> requiredGroups = new List<AssetGroups>();
        foreach (AssetGroups group in m_RequiredAssetGroups)
        {
          requiredGroups.Add(group);
        }
        // Insert the 'Common' group after the first entry, when there is at least one entry.
        if (requiredGroups.Count > 0)
        {
          // Index 1 puts Common second, so it ranks just below the first group in
          // CalculatePriority; for example, stored [Eat, Brush] reads back as [Eat, Common,
          // Brush], and a single stored [Paint] reads back as [Paint, Common].
          requiredGroups.Insert(1, AssetGroups.Common);
        }
        return requiredGroups;
      }

      set
      {
        m_RequiredAssetGroups = value;
        RefreshQueue();
      }
    }

    MonsterAssetBuffer m_Buffer;

    public MonsterAssetBuffer Buffer
    {
      get
      {
        // Created lazily and bound to this object's Monster, which is itself looked up with
        // GetComponent on first use.
        m_Buffer = m_Buffer != null ? m_Buffer : new MonsterAssetBuffer(Monster);
        return m_Buffer;
      }
    }

    Monster m_Monster;

    public Monster Monster
    {
      get
      {
        m_Monster = m_Monster != null ? m_Monster : GetComponent<Monster>();
        return m_Monster;
      }
    }

    public IMonsterAssetLoaderDelegate Delegate { get; set; }

    public int QueueLength
    {
      get
      {
        return Queue.Count;
      }
    }

    public MonsterEye GetEye(Monster.Parts partId)
    {
      return Buffer.GetEye(partId);
    }

    public MonsterHorn GetHorn(Monster.Parts partId)
    {
      return Buffer.GetHorn(partId);
    }

    public MonsterMouth GetMouth(Monster.Parts partId)
    {
      return Buffer.GetMouth(partId);
    }

    public void RefreshQueue()
    {
      PruneQueue();
      PopulateQueue();
      NotifyQueueRefreshed();
    }

    /// <summary>
    /// Clears the stored group list in place, so any later use check fails its group test.
    /// </summary>
    public void UnloadAll()
    {
      m_RequiredAssetGroups.Clear();
      UnloadAllAssetPacks();
    }

    /*
     *  Private interface
     */

    IEnumerator Start()
    {
      // Unity runs an IEnumerator Start as a coroutine; waiting on LoadQueueItem means only one
      // pack loads at a time, and an empty queue just waits a frame.
      while (enabled)
      {
        if (Queue.Count > 0)
        {
          // Priorities are worked out again before every pop, because the monster's parts and the
          // required groups can change while earlier items load.
          SortQueue();
          ShiftQueue();
          yield return StartCoroutine(LoadQueueItem(CurrentQueueItem));
        }
        else
        {
          yield return null;
        }
      }
    }

    /// <summary>
    /// Matches are collected first and removed afterwards, because removing from Queue while
    /// enumerating it would throw.
    /// </summary>
    void PruneQueue()
    {
      List<MonsterAssetLoaderQueueItem> itemsToRemove = new List<MonsterAssetLoaderQueueItem>();
      foreach (MonsterAssetLoaderQueueItem item in Queue)
      {
        if (ShouldPruneQueueItem(item))
        {
          itemsToRemove.Add(item);
        }
      }
      foreach (MonsterAssetLoaderQueueItem item in itemsToRemove)
      {
        RemoveQueueItem(item);
      }
    }

    void PopulateQueue()
    {
      // Walks every required group against both the attached face parts and the buffer parts, so
      // each part gets one candidate pack per group.
      foreach (MonsterAssetLoader.AssetGroups group in RequiredAssetGroups)
      {
        foreach (MonsterFacePart part in Monster.GetAllFaceParts())
        {
          PopulateQueue(group, part);
        }
        foreach (MonsterFacePart part in Buffer.Contents)
        {
          PopulateQueue(group, part);
        }
      }
      // Cached packs that the new group set or the current parts no longer use are released right
      // after the queue is rebuilt.
      UnloadUnusedAssetPacks();
    }

    /// <summary>
    /// A pack that is already cached is applied to the part straight away; otherwise it is queued
    /// unless its name is already queued, so parts that share a pack cause a single load.
    /// </summary>
    void PopulateQueue(AssetGroups group, MonsterFacePart part)
    {
      string assetName = AssetPackName(part, group);
      if (AssetPacksByName.ContainsKey(assetName))
      {
        MonsterFacePartAssetPack pack = AssetPacksByName[assetName];
        part.PopulateFromAssetPack(pack);
      }
      else if (!QueueContainsItemNamed(assetName))
      {
        MonsterAssetLoaderQueueItem item = new MonsterAssetLoaderQueueItem(assetName, group);
        AddQueueItem(item);
      }
    }

    void SortQueue()
    {
      foreach (MonsterAssetLoaderQueueItem item in Queue)
      {
        item.Priority = CalculatePriority(item);
      }
      Queue.Sort((MonsterAssetLoaderQueueItem a, MonsterAssetLoaderQueueItem b) =>
      {
        // CompareTo orders higher Priority first, so Queue[0] is the most urgent item when
        // ShiftQueue takes it.
        return a.CompareTo(b);
      });
    }

    int CalculatePriority(MonsterAssetLoaderQueueItem item)
    {

      // Example with the groups read back as [Eat, Common, Brush]: "Mouth3_Eat" used by the
      // monster scores 100 + (3−0)×10 + 5 = 135, while an unused "Eye2_Common" scores 0 + (3−1)×10
      // + 1 = 21.
      int priority = 0;
      // Give items being used by the Monster a huge priority bump.
      priority += MonsterUsesAssetPack(item.AssetName, item.AssetGroup) ? 100 : 0;
      // Give items higher in the group list higher priority.
      priority += (RequiredAssetGroups.Count - RequiredAssetGroups.IndexOf(item.AssetGroup)) * 10;
      // Give necessary face parts higher priority.
      priority += item.AssetName.Contains("Mouth") ? 5 : item.AssetName.Contains("Eye") ? 1 : 0;
      return priority;
    }

    IEnumerator LoadQueueItem(MonsterAssetLoaderQueueItem item)
    {
      yield return StartCoroutine(LoadAssetPack(item));
      // The item is already off the queue, so clearing it here ends the loading protection in
      // UnloadUnusedAssetPacks.
      CurrentQueueItem = null;

      // AssetPack stays null when the load was skipped because the pack was already cached, when
      // the request failed, or when the loaded asset is not a MonsterFacePartAssetPack; nothing is
      // populated in those cases.
      if (item.AssetPack != null)
      {
        MonsterFacePartAssetPack assetPack = AssetPackFromLoadedQueueItem(item);
        PopulateMonsterFromAssetPack(assetPack);
        PopulateBufferFromAssetPack(assetPack);
      }

      // The delegate hears about an empty queue only after a load finishes, not when a refresh
      // leaves the queue empty.
      if (QueueLength < 1)
      {
        NotifyQueueEmpty();
      }

      UnloadUnusedAssetPacks();
    }

    MonsterFacePartAssetPack AssetPackFromLoadedQueueItem(MonsterAssetLoaderQueueItem item)
    {
      // We may have detected by now that this asset pack is already in dictionary from some earlier point in
      // the queue, so in that case simply reference the existing asset pack.
      MonsterFacePartAssetPack result = AssetPacksByName.ContainsKey(item.AssetName) ? AssetPacksByName[item.AssetName] : null;
      if (result == null)
      {
        result = item.AssetPack;
        // Naming the asset matters: the use and unload checks compare pack.name with the name
        // built by AssetPackName.
        result.name = item.AssetName;
        AssetPacksByName.Add(item.AssetName, result);
      }
      return result;
    }

    void NotifyQueueEmpty()
    {
      if (Delegate != null)
      {
        Delegate.OnMonsterLoadQueueEmpty(this);
      }
    }

    void NotifyQueueRefreshed()
    {
      if (Delegate != null)
      {
        Delegate.OnMonsterLoadQueueRefreshed(this);
      }
    }

    /// <summary>
    /// Ignores duplicates by name, so each pack name is queued at most once.
    /// </summary>
    void AddQueueItem(MonsterAssetLoaderQueueItem item)
    {
      if (QueueContainsItemNamed(item.AssetName))
        return;

      Queue.Add(item);
      QueuedAssetNames.Add(item.AssetName);
    }

    void RemoveQueueItem(MonsterAssetLoaderQueueItem item)
    {
      Queue.Remove(item);
      QueuedAssetNames.Remove(item.AssetName);
    }

    /// <summary>
    /// Moves the head of the already sorted queue into CurrentQueueItem and removes it from both
    /// the list and the name set.
    /// </summary>
    void ShiftQueue()
    {
      if (Queue.Count > 0)
      {
        CurrentQueueItem = Queue[0];
        RemoveQueueItem(CurrentQueueItem);
      }
    }

    /// <summary>
    /// Items whose group is not required are pruned, because both use checks return false for
    /// groups outside RequiredAssetGroups.
    /// </summary>
    bool ShouldPruneQueueItem(MonsterAssetLoaderQueueItem item)
    {
      // Prune already loaded asset packs from the queue.
      if (AssetPacksByName.ContainsKey(item.AssetName))
      {
        return true;
      }

      // Don't prune if used by face parts in the buffer. Those will be loaded out of order in case the player needs them, like a faulty buffer face part.
      if (BufferUsesAssetPack(item.AssetName, item.AssetGroup))
      {
        return false;
      }

      // Always prune outside of used asset groups.
      if (MonsterUsesAssetPack(item.AssetName, item.AssetGroup))
      {
        return false;
      }

      return true;
    }

    bool QueueContainsItemNamed(string name)
    {
      return QueuedAssetNames.Contains(name);
    }

    IEnumerator LoadAssetPack(MonsterAssetLoaderQueueItem item)
    {
      // If we've already loaded this asset, don't load it again - just populate from existing pack.
      if (!AssetPacksByName.ContainsKey(item.AssetName))
      {
        string path = AssetPackPath(item.AssetName);
        // The request's asset is null when nothing exists at the path, and the cast below also
        // gives null if the type differs.
        item.AssetRequest = Resources.LoadAsync(path);
        if (item.AssetRequest == null)
        {
          Debug.LogWarning(string.Format("Could not load AssetPack {0} from path {1}!", item.AssetName, path));
          yield break;
        }
        yield return item.AssetRequest;
        item.AssetPack = item.AssetRequest.asset as MonsterFacePartAssetPack;
      }
    }

    void PopulateBufferFromAssetPack(MonsterFacePartAssetPack pack)
    {
      foreach (MonsterFacePart part in Buffer.Contents)
      {
        if (PartUsesAssetPack(part, pack))
        {
          part.PopulateFromAssetPack(pack);
        }
      }
    }

    void PopulateMonsterFromAssetPack(MonsterFacePartAssetPack pack)
    {
      foreach (MonsterFacePart part in Monster.GetAllFaceParts())
      {
        if (PartUsesAssetPack(part, pack))
        {
          part.PopulateFromAssetPack(pack);
        }
      }
    }

    void UnloadAllAssetPacks()
    {
      List<string> assetPackNames = new List<string>();
      foreach(MonsterFacePartAssetPack pack in AssetPacksByName.Values)
      {
        assetPackNames.Add(pack.name);
  	  }
      UnloadAssetPacksByName(assetPackNames);
    }

    /// <summary>
    /// Names are gathered before unloading, because UnloadAssetPackByName removes entries from the
    /// dictionary being enumerated.
    /// </summary>
    void UnloadUnusedAssetPacks()
    {
      // Construct a list of packs to remove.
      List<string> assetPacksToRemove = new List<string>();
      foreach (MonsterFacePartAssetPack pack in AssetPacksByName.Values)
      {
        // Don't unload packs that are currently loading.
        if (AssetPackIsCurrentlyLoading(pack))
        {
          continue;
        }

        // Don't unload packs that are queued.
        if (QueueContainsItemNamed(pack.name))
        {
          continue;
        }

        // Don't unload packs that are used by loaded buffer parts.
        if (BufferUsesAssetPack(pack))
        {
          continue;
        }

        // Don't unload packs that are used by loaded face parts.
        if (MonsterUsesAssetPack(pack))
        {
          continue;
        }

        // All other asset packs get removed.
        assetPacksToRemove.Add(pack.name);
      }
      UnloadAssetPacksByName(assetPacksToRemove);
    }

    void UnloadAssetPacksByName(List<string> names)
    {
      foreach (string name in names)
      {
        UnloadAssetPackByName(name);
      }
    }

    /// <summary>
    /// The entry is removed from the cache first, then every buffer part and monster part (attached
    /// or detached) built from the pack is emptied, and only then is the asset released through
    /// Resources.UnloadAsset.
    /// </summary>
    void UnloadAssetPackByName(string name)
    {
      if (AssetPacksByName.ContainsKey(name))
      {
        MonsterFacePartAssetPack pack = AssetPacksByName[name];
        AssetPacksByName.Remove(name);
        UnloadAssetPackOnBuffer(pack);
        UnloadAssetPackOnMonster(pack);
        Resources.UnloadAsset(pack);
      }
    }

    void UnloadAssetPackOnBuffer(MonsterFacePartAssetPack pack)
    {
      foreach (MonsterFacePart part in Buffer.Contents)
      {
        if (PartUsesAssetPack(part, pack))
        {
          part.DepopulateFromAssetPack(pack);
        }
      }
    }

    void UnloadAssetPackOnMonster(MonsterFacePartAssetPack pack)
    {
      foreach (MonsterFacePart part in Monster.GetAllFaceParts())
      {
        if (PartUsesAssetPack(part, pack))
        {
          part.DepopulateFromAssetPack(pack);
        }
      }
      foreach (MonsterFacePart detachedPart in Monster.GetAllDetachedFaceParts())
      {
        if (PartUsesAssetPack(detachedPart, pack))
        {
          detachedPart.DepopulateFromAssetPack(pack);
        }
      }
    }

    string AssetPackPath(string name)
    {
      return string.Format("AssetPacks/{0}", name);
    }

    /// <summary>
    /// Both horn ids map to "Horn" and every id other than Mouth and the horns maps to "Eye"; for
    /// example, a Mouth with TypeIndex 3 in group Eat gives "Mouth3_Eat", which loads from
    /// "AssetPacks/Mouth3_Eat".
    /// </summary>
    string AssetPackName(MonsterFacePart part, AssetGroups group)
    {
      string eyeHornOrMouth;
      switch (part.Id)
      {
        case Monster.Parts.Mouth: eyeHornOrMouth = "Mouth"; break;
        case Monster.Parts.Horn1:
        case Monster.Parts.Horn2: eyeHornOrMouth = "Horn"; break;
        default: eyeHornOrMouth = "Eye"; break;
      }
      return string.Format("{0}{1}_{2}", eyeHornOrMouth, part.TypeIndex, group.ToString());
    }

    bool AssetPackIsCurrentlyLoading(MonsterFacePartAssetPack pack)
    {
      return CurrentQueueItem != null ? CurrentQueueItem.AssetName == pack.name : false;
    }

    bool BufferUsesAssetPack(MonsterFacePartAssetPack pack)
    {
      return BufferUsesAssetPack(pack.name, pack.AssetGroup);
    }

    /// <summary>
    /// Checks only the buffer contents; MonsterUsesAssetPack covers the monster's attached and
    /// detached parts.
    /// </summary>
    bool BufferUsesAssetPack(string packName, AssetGroups group)
    {
      // If the group isn't required, don't bother checking inside the buffer. It sure doesn't use it.
      if (!RequiredAssetGroups.Contains(group))
      {
        return false;
      }

      foreach (MonsterFacePart part in Buffer.Contents)
      {
        if (PartUsesAssetPack(part, packName, group))
        {
          return true;
        }
      }

      return false;
    }

    bool MonsterUsesAssetPack(MonsterFacePartAssetPack pack)
    {
      return MonsterUsesAssetPack(pack.name, pack.AssetGroup);
    }

    bool MonsterUsesAssetPack(string packName, AssetGroups group)
    {
      // If the group isn't required, don't bother checking it on the Monster. It sure doesn't use it.
      if (!RequiredAssetGroups.Contains(group))
      {
        return false;
      }

      foreach (MonsterFacePart part in Monster.GetAllFaceParts())
      {
        if (PartUsesAssetPack(part, packName, group))
        {
          return true;
        }    
      }

      foreach (MonsterFacePart part in Monster.GetAllDetachedFaceParts())
      {
        if (PartUsesAssetPack(part, packName, group))
        {
          return true;
        }    
      }

      return false;
    }

    bool PartUsesAssetPack(MonsterFacePart part, MonsterFacePartAssetPack pack)
    {
      return PartUsesAssetPack(part, pack.name, pack.AssetGroup);
    }

    /// <summary>
    /// A part uses a pack only when the pack name equals the name built from the part's id, type
    /// index and group.
    /// </summary>
    bool PartUsesAssetPack(MonsterFacePart part, string packName, AssetGroups group)
    {
      return (packName == AssetPackName(part, group));
    }
  }

  public class MonsterAssetLoaderQueueItem
  {
    public MonsterAssetLoader.AssetGroups AssetGroup { get; set; }

    public string AssetName { get; set; }

    public MonsterFacePartAssetPack AssetPack { get; set; }

    public ResourceRequest AssetRequest { get; set; }

    public int Priority { get; set; }

    public int CompareTo(MonsterAssetLoaderQueueItem other)
    {
      // Only the sign of the difference is returned, as −1, 0 or 1; a positive result sorts this
      // item after other, so higher priorities come first.
      int diff = other.Priority - Priority;
      if (diff == 0) return 0;
      else return (int)Mathf.Sign(diff);
    }

    public MonsterAssetLoaderQueueItem(string name, MonsterAssetLoader.AssetGroups group)
    {
      AssetGroup = group;
      AssetName = name;
    }

    public override string ToString()
    {
      return string.Format("{0} {1}", Priority, AssetName);
    }
  }
}
