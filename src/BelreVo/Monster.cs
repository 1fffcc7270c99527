/*
 * Assembles a monster character at runtime and maps its animation states to clip names.
 * InitWithLibrary adds the controller components to this GameObject and puts components on the
 * existing Head and Neck children. It also fetches an eye, horn and mouth from the asset loader
 * for each marker found under Head/FacePartsLayout and attaches them under a FaceParts container.
 * Parts are later found by name: head and neck directly under the monster, and face parts under
 * FaceParts. The init order matters: the asset loader must exist before face parts are fetched,
 * and BaseColor must be chosen before body parts are colored. Enum states become strings by index
 * into stateStrings, with a mouth-type prefix or suffix for eating states.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace BelreVo {

    public class Monster : MonoBehaviour {

#region constants

    public enum Genders {
        Male,
        Female
    }

    /// <summary>
    /// InitEyes draws a layout index from 1 to this value inclusive, so with 3 it looks for a child
    /// named Eyes1, Eyes2 or Eyes3 under the face layout.
    /// </summary>
    private const int MAX_NUM_EYES = 3;

    /// <summary>
    /// StateString converts a state by indexing stateStrings with its integer value, so this order
    /// must match that list entry for entry. For example Eat is 17 and maps to "eat", and
    /// EatAnticipateIn maps to "eat_anticipate_food", not to a name built from the enum.
    /// </summary>
    public enum States {
        AccessoriesAnticipateAccessories,
        AccessoriesAnticipateAccessoriesLoop,
        AccessoriesBackToIdle,
        AccessoriesIntro,
        AccessoriesReaction,
        AccessoriesSelectItem,
        AccessoriesSelectItemLoop,
        Blink,
        BrushingAwaitingBrushing,
        BrushingBiteToothbrush,
        BrushingIdle,
        BrushingIdleToBrushing,
        BrushingIntro,
        BrushingLoop,
        BrushingMouthOpening,
        BrushingReveal,
        BrushingToIdle,
        Eat,
        EatAnticipateIn,
        EatAnticipateLoop,
        EatBurp,
        EatDroppedFood,
        EatIntro,
        Idle,
        IdleRoar,
        Intro,
        PaintReveal,
        Regenerate,
        Scared,
        None
    }

    /// <summary>
    /// PartString uses these names unchanged as child transform names, so each value must match the
    /// name of its child or marker in the prefab.
    /// </summary>
    public enum Parts {
        Head, Neck, Eye1, Eye2, Eye3, Horn1, Horn2, Mouth
    }

#endregion constants

#region properties

    public MonsterAssetLibrary AssetLibrary {
        get; private set;
    }

    public MonsterAssetLoader AssetLoader {
        get; private set;
    }

    public MonsterAnimator Animator {
        get; private set;
    }

    public MonsterAudioController AudioController {
        get; private set;
    }

    public MonsterFaceRevealer FaceRevealer {
        get; private set;
    }

    public MonsterFacePartDragger FacePartDragger {
        get; private set;
    }

    /// <summary>
    /// Derived only from the GameObject name: Monster1, Monster3 and Monster5 are female, and every
    /// other name, including a renamed instance, is male.
    /// </summary>
    public Monster.Genders Gender {
        get {
            switch (gameObject.name) {
                    case "Monster1":
                    case "Monster3":
                    case "Monster5":
                    return Genders.Female;
                default:
                    return Genders.Male;
            }
        }
    }

    public MonsterHitDetector HitDetector {
        get; private set;
    }

    public static List<string> StateStrings {
        get {
            return stateStrings;
        }
    }

    public Color BaseColor {
        get; private set;
    }

    /// <summary>
    /// Built from the GameObject name, so an object named Monster2 gives
    /// "MonsterResources/Monsters/Monster2/", and HeadMapPath becomes that plus "Maps/Head/".
    /// </summary>
    public string BasePath {
        get {
            return "MonsterResources/Monsters/" + gameObject.name + "/";
        }
    }

    private Transform mBodyPartsContainer;

    public Transform BodyPartsContainer {
        get {
            // Unity's bool conversion treats a destroyed transform as false, so the cache is
            // refilled. The body container is simply the monster's own transform, which is where
            // GetPart looks for Head and Neck.
            mBodyPartsContainer = mBodyPartsContainer ? mBodyPartsContainer : Transform;
            return mBodyPartsContainer;
        }
    }

    private Transform mFacePartsBufferContainer;

    /// <summary>
    /// Created on first access as an inactive child of the monster, so anything parented under it
    /// stays inactive in the hierarchy.
    /// </summary>
    public Transform FacePartsBufferContainer {
        get {
            if (!mFacePartsBufferContainer) {
                mFacePartsBufferContainer = new GameObject("FacePartsBuffer").transform;
                mFacePartsBufferContainer.gameObject.SetActive(false);
                mFacePartsBufferContainer.parent = Transform;
            }
            return mFacePartsBufferContainer;
        }
    }

    private Transform mFacePartsContainer;

    /// <summary>
    /// Created on first access, including through GetPart or GetAllFaceParts, and requires
    /// Head/FacePartsLayout to exist. Its position is set before it is parented under the Head
    /// child, so it starts at the layout container's world position.
    /// </summary>
    public Transform FacePartsContainer {
        get {
            if (!mFacePartsContainer) {
                mFacePartsContainer = new GameObject("FaceParts").transform;
                mFacePartsContainer.position = FacePartsLayoutContainer.position;
                mFacePartsContainer.parent = Transform.Find("Head");
            }
            return mFacePartsContainer;
        }
    }

    private Transform mFacePartsLayoutContainer;

    public Transform FacePartsLayoutContainer {
        get {
            mFacePartsLayoutContainer = mFacePartsLayoutContainer ? mFacePartsLayoutContainer : BodyPartsContainer.Find("Head/FacePartsLayout");
            return mFacePartsLayoutContainer;
        }
    }

    public String HeadMapPath {
        get {
            return BasePath + "Maps/Head/";
        }
    }

    public MonsterHead Head {
        get {
            return (MonsterHead) GetPart(Parts.Head);
        }
    }

    private Transform mLoosePartsContainer;

    /// <summary>
    /// Created on first access at the world origin under the monster. GetAllDetachedFaceParts reads
    /// its children, but nothing in this class moves parts into it.
    /// </summary>
    public Transform LoosePartsContainer {
        get {
            if (!mLoosePartsContainer) {
                mLoosePartsContainer = new GameObject("LooseParts").transform;
                mLoosePartsContainer.position = Vector3.zero;
                mLoosePartsContainer.parent = Transform;
            }
            return mLoosePartsContainer;
        }
    }

    public String LibraryPath {
        get {
            return "MonsterResources/AssetLibrary/MonsterAssetLibrary";
        }
    }

    public MonsterMouth Mouth {
        get {
            return (MonsterMouth) GetPart(Parts.Mouth);
        }
    }

    public String NeckMapPath {
        get {
            return BasePath + "Maps/Neck/";
        }
    }

    public MonsterNeck Neck {
        get {
            return (MonsterNeck) GetPart(Parts.Neck);
        }
    }

    public static String PartsPath {
        get {
            return "MonsterResources/Parts/";
        }
    }

    public static String ComponentsPath {
        get {
            return PartsPath + "Components/";
        }
    }

    public static String EyeMaterialPath {
        get {
            return PartsPath + "EyeMaterials/";
        }
    }

    public static String EyeMapPath {
        get {
            return PartsPath + "EyeMaps/";
        }
    }

    /// <summary>
    /// Holds the layout marker each face part id was attached at, so ReplaceFacePart can put a new
    /// part on the same spot. The init methods fill it with Add, which throws on a key that is
    /// already present.
    /// </summary>
    private Dictionary<Parts, Transform> mLayoutMarkersByPartId;

    private Dictionary<Parts, Transform> LayoutMarkersByPartId {
        get {
            mLayoutMarkersByPartId = (mLayoutMarkersByPartId != null) ? mLayoutMarkersByPartId : new Dictionary<Parts, Transform>();
            return mLayoutMarkersByPartId;
        }
    }

    private Transform mTransform;

    public Transform Transform {
        get {
            mTransform = mTransform ? mTransform : transform;
            return mTransform;
        }
    }

#endregion properties

#region public

    public MonsterAssetLibrary Init() {
        return InitWithLibrary(null);
    }

    /// <summary>
    /// The library passed in is stored first but is then replaced by InitAssetLoader with the
    /// loader buffer's library, so the returned value is that library.
    /// </summary>
    public MonsterAssetLibrary InitWithLibrary(MonsterAssetLibrary library) {
        InitAnimator();
        InitAssetLibrary(library);
        InitAssetLoader();
        InitAudioController();
        InitBaseColor();
        InitBodyParts();
        InitFaceParts();
        InitFacePartDragger();
        InitFaceRevealer();
        InitHitDetector();
        // The Animator component was added first, so it exists here. Face parts are only gathered
        // after InitFaceParts has filled the FaceParts container.
        Animator.Jump(States.Intro, 1);
        foreach (MonsterFacePart part in GetAllFaceParts()) {
            part.Jump(States.Regenerate, 0);
        }
        return AssetLibrary;
    }

    /// <summary>
    /// Visits every Parts value in declaration order and skips ids with no matching child, so the
    /// result runs from Head and Neck through the eyes and horns to Mouth.
    /// </summary>
    public MonsterPart[] GetAllParts() {
        List<MonsterPart> parts = new List<MonsterPart>();
        foreach (Parts partId in Enum.GetValues(typeof(Parts))) {
            MonsterPart part = GetPart(partId);
            if (part) {
                parts.Add(part);
            }
        }
        return parts.ToArray();
    }

    /// <summary>
    /// Looks only at direct children of FacePartsContainer, whatever their names, and keeps those
    /// carrying a MonsterFacePart component.
    /// </summary>
    public MonsterFacePart[] GetAllFaceParts() {
        List<MonsterFacePart> parts = new List<MonsterFacePart>();
        foreach(Transform child in FacePartsContainer) {
            MonsterFacePart part = child.GetComponent<MonsterFacePart>();
            if (part) {
                parts.Add(part);
            }
        }
        return parts.ToArray();
    }

    public MonsterFacePart[] GetAllDetachedFaceParts() {
        List<MonsterFacePart> parts = new List<MonsterFacePart>();
        foreach(Transform child in LoosePartsContainer) {
            MonsterFacePart part = child.GetComponent<MonsterFacePart>();
            if (part) {
                parts.Add(part);
            }
        }
        return parts.ToArray();
    }

    /// <summary>
    /// Looks up Eye1 to Eye3 by name. An absent eye gives null and is skipped, but a part with an
    /// eye name that is not a MonsterEye would make the cast throw.
    /// </summary>
    public MonsterEye[] GetAllEyes() {
        List<MonsterEye> eyes = new List<MonsterEye>();
        foreach (Parts partId in eyePartIds) {
            MonsterEye eye = (MonsterEye) GetPart(partId);
            if (eye) {
                eyes.Add(eye);
            }
        }
        return eyes.ToArray();
    }

    public MonsterHorn[] GetAllHorns() {
        List<MonsterHorn> horns = new List<MonsterHorn>();
        foreach (Parts partId in hornPartIds) {
            MonsterHorn horn = (MonsterHorn) GetPart(partId);
            if (horn) {
                horns.Add(horn);
            }
        }
        return horns.ToArray();
    }

    /// <summary>
    /// Head and Neck are searched directly under the monster; every other id is searched under
    /// FacePartsContainer. Find with a bare name checks direct children only, and the method
    /// returns null when the child or its MonsterPart component is missing.
    /// </summary>
    public MonsterPart GetPart(Parts partId){
        Transform container = ((partId == Parts.Head) || (partId == Parts.Neck)) ? BodyPartsContainer : FacePartsContainer;
        String partName = PartString(partId);
        Transform partTransform = container.Find(partName);
        return (partTransform ? partTransform.GetComponent<MonsterPart>() : null);
    }

    /// <summary>
    /// Throws KeyNotFoundException for an id that never got a marker, such as Eye3 when the chosen
    /// eye layout has no Eye3. Mouth falls to the default branch. The new part comes from the asset
    /// loader and goes on the old part's marker before OnReplacePart receives the old part.
    /// </summary>
    public MonsterFacePart ReplaceFacePart(MonsterFacePart oldPart) {
        Transform layoutTransform = LayoutMarkersByPartId[oldPart.Id];
        MonsterFacePart newPart = null;
        switch (oldPart.Id) {
            case Parts.Eye1:
            case Parts.Eye2:
            case Parts.Eye3:
                newPart = AttachEye(oldPart.Id, layoutTransform, FacePartsContainer);
                break;
            case Parts.Horn1:
            case Parts.Horn2:
                newPart = AttachHorn(oldPart.Id, layoutTransform, FacePartsContainer);
                break;
            default:
                newPart = AttachMouth(oldPart.Id, layoutTransform, FacePartsContainer);
                break;
        }
        newPart.OnReplacePart(oldPart);
        return newPart;
    }

    /// <summary>
    /// Enum.Parse is case-sensitive and throws ArgumentException for a name that is not a Parts
    /// value.
    /// </summary>
    public static Parts PartIdByName(String name) {
        return (Parts) Enum.Parse(typeof(Parts), name);
    }

    public static String PartString(Parts partId){
        return partId.ToString();
    }

    /// <summary>
    /// Body parts depend on the mouth for Eat, EatAnticipateIn and EatAnticipateLoop. Face parts
    /// other than the mouth depend on it only for Eat. The mouth itself and any other part type
    /// never do.
    /// </summary>
    public static bool StateForPartDependsOnMouth(States state, MonsterPart part) {
        if (part is MonsterBodyPart) {
            switch (state) {
                case Monster.States.Eat:
                case Monster.States.EatAnticipateIn:
                case Monster.States.EatAnticipateLoop:
                    return true;
                default:
                    return false;
            }
        }
        else if (part is MonsterFacePart) {
            if (part is MonsterMouth) {
                return false;
            } else {
                if (state == States.Eat) {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Anything that is not a MonsterBodyPart is cast to MonsterFacePart, so a part of neither type
    /// makes the cast throw.
    /// </summary>
    public String StateStringForPart(States state, MonsterPart part){
        return (part is MonsterBodyPart) ? StateStringForBodyPart(state, (MonsterBodyPart) part) : StateStringForFacePart(state, (MonsterFacePart) part);
    }

    /// <summary>
    /// Body parts take the mouth type as a prefix. For example EatAnticipateLoop on the neck with
    /// mouth type 2 gives "mouth2_eat_anticipate_food_loop", while Idle stays "idle".
    /// </summary>
    public String StateStringForBodyPart(States state, MonsterBodyPart part){
        String stateString = StateString(state);
        if (StateForPartDependsOnMouth(state, part)) {
            stateString = "mouth" + CurrentMouthType().ToString() + "_" + stateString;
        }
        return stateString;
    }

    public String StateStringForFacePart(States state, MonsterFacePart part){
        return StateStringForFacePart(state, part, CurrentMouthType());
    }

    /// <summary>
    /// Face parts take the mouth type as a suffix, and only for Eat. With mouthType 1 an eye gets
    /// "eat_mouth1", the mouth gets plain "eat", and Blink stays "blink".
    /// </summary>
    public String StateStringForFacePart(States state, MonsterFacePart part, int mouthType){
        String stateString = StateString(state);
        switch (state) {
            case States.Eat:
                stateString += StateStringMouthSuffixForFacePart(part, mouthType);
                break;
            default:
                break;
        }
        return stateString;
    }

#endregion public

#region private

    private String StateStringMouthSuffixForFacePart(MonsterFacePart part, int mouthType){
        return ((part is MonsterMouth) ? String.Empty : "_mouth" + mouthType);
    }

    /// <summary>
    /// Relies on States and stateStrings having the same order and length; for example None, value
    /// 29, maps to "none".
    /// </summary>
    private String StateString(States state){
        return stateStrings[(int)state];
    }

    /// <summary>
    /// Requires a child named Mouth under FacePartsContainer; without one, Mouth is null and
    /// reading TypeIndex throws.
    /// </summary>
    public int CurrentMouthType() {
        MonsterMouth mouth = Mouth;
        return mouth.TypeIndex;
    }

    /// <summary>
    /// For Eye1 this loads "MonsterResources/Parts/EyeMaterials/Eye1Ball". Resources.Load returns
    /// null when no such material exists, and that null is returned as is.
    /// </summary>
    public Material MaterialForEyeBall(MonsterEye eye){
        String materialPath = String.Format("{0}{1}Ball", EyeMaterialPath, eye.Id);
        Material material = (Material) Resources.Load(materialPath, typeof(Material));
        return material;
    }

    public Material MaterialForEyeMask(MonsterEye eye){
        String materialPath = String.Format("{0}{1}Mask", EyeMaterialPath, eye.Id);
        Material material = (Material) Resources.Load(materialPath, typeof(Material));
        return material;
    }

    // Initialization Methods

    private void InitAnimator(){
        Animator = gameObject.AddComponent<MonsterAnimator>();
    }

    /// <summary>
    /// A null library makes a new one from the prefab at LibraryPath.
    /// </summary>
    private void InitAssetLibrary(MonsterAssetLibrary library){
        AssetLibrary = (library != null) ? library : CreateLibrary();
    }

    /// <summary>
    /// The instance is renamed, deactivated and parented under the monster, so it never appears as
    /// an active object in the scene.
    /// </summary>
    private MonsterAssetLibrary CreateLibrary(){
        MonsterAssetLibrary library = ((GameObject) Instantiate(Resources.Load(LibraryPath, typeof(GameObject)))).AddComponent<MonsterAssetLibrary>();
        library.gameObject.name = "FacePartsLibrary";
        library.gameObject.SetActive(false);
        library.transform.parent = Transform;
        return library;
    }

    private void InitAssetLoader(){
        AssetLoader = gameObject.AddComponent<MonsterAssetLoader>();
        // Replaces the library chosen by InitAssetLibrary with the one held by the new loader's
        // buffer.
        AssetLibrary = AssetLoader.Buffer.Library;
    }

    private void InitAudioController(){
        AudioController = gameObject.AddComponent<MonsterAudioController>();
    }

    private void InitBaseColor(){
        // The integer overload of Random.Range excludes its upper bound, so the index runs from 0
        // to Count - 1 and picks one of the three colors.
        BaseColor = baseColors[UnityEngine.Random.Range(0, baseColors.Count)];
    }

    /// <summary>
    /// Requires children named Head and Neck directly under the monster. Each one gets its
    /// component, id, map path, owner and BaseColor, then a Submerged prefab copy tied to it. The
    /// head copy uses Long falloff and the neck copy uses Normal.
    /// </summary>
    private void InitBodyParts(){
        // head
        Transform headTransform = BodyPartsContainer.Find(PartString(Parts.Head));
        MonsterHead head = headTransform.gameObject.AddComponent<MonsterHead>();
        head.Id = Parts.Head;
        head.MapResourcePath = HeadMapPath;
        head.Monster = this;
        head.SetColor(BaseColor);
        // neck
        Transform neckTransform = BodyPartsContainer.Find(PartString(Parts.Neck));
        MonsterNeck neck = neckTransform.gameObject.AddComponent<MonsterNeck>();
        neck.Id = Parts.Neck;
        neck.MapResourcePath = NeckMapPath;
        neck.Monster = this;
        neck.SetColor(BaseColor);
        // submerged body
        MonsterBodySubmerged submergedHead = ((GameObject) Instantiate(Resources.Load(ComponentsPath + "Submerged", typeof(GameObject)))).AddComponent<MonsterBodySubmerged>();
        submergedHead.Part = head;
        submergedHead.FalloffMode = MonsterPartSubmerged.FalloffModes.Long;
        MonsterBodySubmerged submergedNeck = ((GameObject) Instantiate(Resources.Load(ComponentsPath + "Submerged", typeof(GameObject)))).AddComponent<MonsterBodySubmerged>();
        submergedNeck.Part = neck;
        submergedNeck.FalloffMode = MonsterPartSubmerged.FalloffModes.Normal;
    }

    /// <summary>
    /// The mouth is attached first, which creates FacePartsContainer while the layout is still
    /// active. The layout is then hidden, but its markers stay in LayoutMarkersByPartId for later
    /// replacement.
    /// </summary>
    private void InitFaceParts(){
        InitMouth();
        InitEyes();
        InitHorns();
        // Disable Layout Markers
        FacePartsLayoutContainer.gameObject.SetActive(false);
    }

    /// <summary>
    /// Every attach, both at init and on replacement, makes a new Submerged companion, calls
    /// OnAttach with the marker and parent, and then asks the asset loader to refresh its queue.
    /// </summary>
    private MonsterFacePart AttachFacePart(MonsterFacePart part, Transform layout, Transform parent){
        AddSubmergedFacePart(part);
        part.OnAttach(layout, parent);
        AssetLoader.RefreshQueue();
        return part;
    }

    private void AddSubmergedFacePart(MonsterFacePart part){
        MonsterFacePartSubmerged submerged = ((GameObject) Instantiate(Resources.Load(ComponentsPath + "Submerged", typeof(GameObject)))).AddComponent<MonsterFacePartSubmerged>();
        submerged.Part = part;
    }

    // Eyes

    private void InitEyes(){
        // Random Layout
        int layoutIndex = UnityEngine.Random.Range(1, Monster.MAX_NUM_EYES + 1);
        // The chosen layout child must exist, or the Find calls on it below would throw.
        Transform layout = FacePartsLayoutContainer.Find("Eyes" + layoutIndex);
        int offsetIndex = 0;
        int offsetScale = 2;

        foreach (Parts eyeId in eyePartIds) {
            Transform eyeLayoutTransform = layout.Find(PartString(eyeId));
            if (eyeLayoutTransform) {
                // Moves the marker itself along negative z by 2 times (layoutIndex minus the count
                // of eyes already placed), giving each eye a different depth. With layout 3 and
                // all three markers, Eye1 moves 6 units, Eye2 4 and Eye3 2. A later replacement
                // reuses the moved marker.
                eyeLayoutTransform.position = eyeLayoutTransform.position + (offsetScale * (layoutIndex - offsetIndex++)) * Vector3.back;
                AttachEye(eyeId, eyeLayoutTransform, FacePartsContainer);
                LayoutMarkersByPartId.Add(eyeId, eyeLayoutTransform);
            }
        }
    }

    private MonsterEye AttachEye(Parts partId, Transform layout, Transform parent) {
        MonsterEye eye = AssetLoader.GetEye(partId);
        // Set before attaching, using the eye type from the loader; type 4 gives
        // "MonsterResources/Parts/EyeMaps/4/".
        eye.MapResourcePath = EyeMapPath + eye.TypeIndex + "/";
        AttachFacePart(eye, layout, parent);
        return eye;
    }

    private void InitMouth(){
        Transform layout = FacePartsLayoutContainer.Find("Mouth");
        AttachMouth(Parts.Mouth, layout, FacePartsContainer);
        LayoutMarkersByPartId.Add(Parts.Mouth, layout);
    }

    /// <summary>
    /// Each new mouth, including a replacement, gets its own padding stencil instance.
    /// </summary>
    private MonsterMouth AttachMouth(Parts partId, Transform layout, Transform parent) {
        MonsterMouth mouth = AssetLoader.GetMouth(partId);
        AttachFacePart(mouth, layout, parent);
        AddMouthPaddingStencil(mouth);
        return mouth;
    }

    private void AddMouthPaddingStencil(MonsterMouth mouth){
        MonsterMouthPaddingStencil stencil = ((GameObject) Instantiate(Resources.Load(ComponentsPath + "MouthPaddingStencil", typeof(GameObject)))).AddComponent<MonsterMouthPaddingStencil>();
        stencil.Mouth = mouth;
    }

    // Horns

    private void InitHorns(){
        // Only Horn1 and Horn2 markers that exist under Horns get a horn and a dictionary entry; a
        // missing Horns child would make the Find below throw.
        Transform layout = FacePartsLayoutContainer.Find("Horns");
        foreach (Parts hornId in hornPartIds) {
            Transform hornTransform = layout.Find(PartString(hornId));
            if (hornTransform) {
                AttachHorn(hornId, hornTransform, FacePartsContainer);
                LayoutMarkersByPartId.Add(hornId, hornTransform);
            }
        }
    }

    private MonsterHorn AttachHorn(Parts partId, Transform layout, Transform parent) {
        MonsterHorn horn = AssetLoader.GetHorn(partId);
        AttachFacePart(horn, layout, parent);
        return horn;
    }

    // Controllers

    private void InitFacePartDragger(){
        FacePartDragger = gameObject.AddComponent<MonsterFacePartDragger>();
    }

    private void InitFaceRevealer(){
        FaceRevealer = gameObject.AddComponent<MonsterFaceRevealer>();
    }

    private void InitHitDetector(){
        HitDetector = gameObject.AddComponent<MonsterHitDetector>();
    }

#endregion private

    private MonsterAssetLibrary mAssetLibrary;
    private Transform mAssetLoader;

    /// <summary>
    /// Channels are written on the 0–255 scale and divided by 255. For example the first entry
    /// becomes about (0.60, 0.52, 0.75, 1).
    /// </summary>
    private static List<Color> baseColors = new List<Color> {
        new Vector4(153, 133, 190, 255) / 255,
        new Vector4(27, 168, 136, 255) / 255,
        new Vector4(246, 147, 33, 255) / 255
    };

    /// <summary>
    /// This order sets the order of eye placement and depth offsets in InitEyes and the order of
    /// GetAllEyes.
    /// </summary>
    private static List<Parts> eyePartIds = new List<Parts> {
        Parts.Eye1, Parts.Eye2, Parts.Eye3
    };

    private static List<Parts> hornPartIds = new List<Parts> {
        Parts.Horn1, Parts.Horn2
    };

    /// <summary>
    /// Must keep exactly 30 entries in the same order as States, because StateString indexes it by
    /// enum value.
    /// </summary>
    private static List<String> stateStrings = new List<String> {
        "accessories_anticipate_accessories", "accessories_anticipate_accessories_loop", "accessories_back_to_idle", "accessories_intro", "accessories_reaction", "accessories_select_item", "accessories_select_item_loop", "blink", "brushing_awaiting_brushing", "brushing_bite_toothbrush", "brushing_idle", "brushing_idle_to_brushing", "brushing_intro", "brushing_loop", "brushing_mouth_opening", "brushing_reveal", "brushing_to_idle", "eat", "eat_anticipate_food", "eat_anticipate_food_loop", "eat_burp", "eat_dropped_food", "eat_intro", "idle", "idle_roar", "intro", "paint_reveal", "regenerate", "scared", "none"
    };
}
}
