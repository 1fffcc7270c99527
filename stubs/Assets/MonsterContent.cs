// Placeholder content: the monster's blank prefabs, head maps, face-part library, asset packs and silent reactions
// that src/ loads by name. Only the children, components and fields the code looks up; quads, blank materials,
// silent clips and a few identical frames, enough for the flows the code waits on to finish.
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using BelreVo;
using SagoEngine;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Placeholders
{
	public static class MonsterContent
	{
		// Variants per face-part kind in the library (Eye1..Eye2, Horn1..Horn2, Mouth1..Mouth2).
		const int Types = 2;
		// A revealed part is pushed once its regenerate animation reaches frame 19 (MonsterFacePart).
		const int RegenerateFrames = 20;
		const int PartFrames = 6;

		static readonly string[] Reactions =
		{
			"intro", "accessories_reaction", "accessories_select_item", "brushing_intro", "brushing_reveal",
			"brushing_uncomfortable", "eat_burp", "eat_dropped_food", "eat_intro", "eat_mouth1", "eat_mouth2", "eat_mouth3",
			"eat_mouth4", "eat_mouth5", "eat_mouth6", "facepart_pull", "facepart_regenerate", "outro", "random", "roar",
			"scared", "move", "item_appear"
		};

		static readonly Dictionary<string, string[]> SubParts = new Dictionary<string, string[]>
		{
			{ "Eye", new[] { "Ball", "Lash", "Mask" } },
			{ "Horn", new[] { "Horn" } },
			{ "Mouth", new[] { "Hole", "TeethLower", "TeethUpper" } }
		};

		// Sub-part position in its part and quad size. The hole is big: the food is tested against it while the
		// head still sits above where the food tracker bends it to.
		static readonly Dictionary<string, (Vector3 at, float width, float height)> Shapes = new Dictionary<string, (Vector3, float, float)>
		{
			{ "Ball", (new Vector3(0, 0, -1), 24, 24) },
			{ "Lash", (new Vector3(0, 0, -2), 64, 64) },
			{ "Mask", (Vector3.zero, 60, 60) },
			{ "Horn", (Vector3.zero, 50, 80) },
			{ "Hole", (Vector3.zero, 160, 120) },
			{ "TeethLower", (new Vector3(0, -40, -1), 140, 24) },
			{ "TeethUpper", (new Vector3(0, 40, -1), 140, 24) }
		};

		// Head map names: the three eating states are per mouth type on body parts (Monster.StateStringForBodyPart).
		static readonly HashSet<string> HeadStates = new HashSet<string>(Monster.StateStrings.Where(state => state != "none").SelectMany(state =>
			state == "eat" || state == "eat_anticipate_food" || state == "eat_anticipate_food_loop"
				? Enumerable.Range(1, Types).Select(mouth => "mouth" + mouth + "_" + state) : new[] { state }));

		static readonly string TypePattern = "([1-" + Types + "])";
		const string AudioPath = "AudioAssets/Monster/";

		public static Object Load(string path)
		{
			Match match;
			if ((match = Regex.Match(path, @"^MonsterResources/Monsters/(Monster[1-7])/\1$")).Success)
				return MonsterPrefab(match.Groups[1].Value);
			if ((match = Regex.Match(path, @"^MonsterResources/Monsters/Monster[1-7]/Maps/Head/(\w+)$")).Success && HeadStates.Contains(match.Groups[1].Value))
				return HeadMap(match.Groups[1].Value);
			if (path == "MonsterResources/AssetLibrary/MonsterAssetLibrary")
				return Library();
			if ((match = Regex.Match(path, @"^MonsterResources/Parts/Components/(Submerged|MouthPaddingStencil|HeadQuad|NeckQuad|HeadStencil|NeckStencil|Ligament)$")).Success)
				return Component(match.Groups[1].Value);
			if (Regex.IsMatch(path, @"^MonsterResources/Parts/EyeMaterials/Eye[1-3](Ball|Mask)$"))
				return Content.Blank();
			if ((match = Regex.Match(path, @"^AssetPacks/(Eye|Horn|Mouth)" + TypePattern + "_(Common|Paint|Eat|Brush|Accessories)$")).Success)
				return Pack(match.Groups[1].Value, (MonsterAssetLoader.AssetGroups)System.Enum.Parse(typeof(MonsterAssetLoader.AssetGroups), match.Groups[3].Value));
			if (path == AudioPath + "MonsterPartSounds")
				return PartSounds();
			if (path.StartsWith(AudioPath) && Reactions.Contains(path.Substring(AudioPath.Length)))
				return Reaction(path.Substring(AudioPath.Length));
			if ((match = Regex.Match(path, @"^PersistentAssets/IntroSlime/(Monster[1-7])$")).Success)
				return IntroSlime(match.Groups[1].Value);
			return null;
		}

		// Head above the neck pivot; the face-part markers sit in front of the head, apart from each other and
		// from its origin (the dragger divides by their distance to it, and by Horn1's).
		static GameObject MonsterPrefab(string name)
		{
			var monster = new GameObject(name);
			var head = Content.Node("Head", monster.transform, new Vector3(0, 160, 0)).transform;
			Content.Visual(Content.Node("Shape", head), 300, 300);
			var layout = Content.Node("FacePartsLayout", head, new Vector3(0, 0, -10)).transform;
			Content.Node("Mouth", layout, new Vector3(0, -70, 0));
			Markers(layout, "Eyes1", ("Eye1", 0, 50));
			Markers(layout, "Eyes2", ("Eye1", -55, 50), ("Eye2", 55, 50));
			Markers(layout, "Eyes3", ("Eye1", 0, 75), ("Eye2", -75, 35), ("Eye3", 75, 35));
			Markers(layout, "Horns", ("Horn1", -95, 140), ("Horn2", 95, 140));
			var neck = Content.Node("Neck", monster.transform, new Vector3(0, 0, 10)).transform;
			Content.Visual(Content.Node("Shape", neck), 120, 300);
			Content.Node("Max", neck, new Vector3(0, 160, 0));
			Content.Node("Min", neck);
			return monster;
		}

		static void Markers(Transform layout, string name, params (string name, float x, float y)[] markers)
		{
			var group = Content.Node(name, layout).transform;
			foreach (var marker in markers)
				Content.Node(marker.name, group, new Vector3(marker.x, marker.y, 0));
		}

		// Still frames; paint_reveal chimes at frame 11, scared jumps from frame 20 to 41, and each eat map
		// outlasts the food's pull into the mouth.
		static MonsterBodyPartMap HeadMap(string state)
		{
			int frames = state == "paint_reveal" ? 16 : state == "scared" ? 48 : state.EndsWith("_eat") ? 30 : 8;
			var map = ScriptableObject.CreateInstance<MonsterBodyPartMap>();
			map.positions = new Vector2[frames];
			map.rotations = new float[frames];
			map.scales = Enumerable.Repeat(Vector2.one, frames).ToArray();
			return map;
		}

		// Eyes, Horns and Mouths, each part's sub-parts holding one MeshSet element per state it can show.
		static GameObject Library()
		{
			var library = new GameObject("MonsterAssetLibrary");
			foreach (var kind in SubParts)
			{
				var folder = Content.Node(kind.Key + "s", library.transform).transform;
				for (int type = 1; type <= Types; type++)
				{
					var part = Content.Node(kind.Key + type, folder).transform;
					foreach (string sub in kind.Value)
						SubPart(part, sub, kind.Key + type);
					if (kind.Key == "Horn")
						Content.Visual(Content.Node("LigamentJoint", part, new Vector3(0, -30, 0)), 30, 30);
				}
			}
			return library;
		}

		static void SubPart(Transform part, string sub, string partName)
		{
			var shape = Shapes[sub];
			var node = Content.Node(sub, part, shape.at).transform;
			var mesh = Content.Quad(shape.width, shape.height);
			var material = Content.Blank();
			foreach (string state in Monster.StateStrings.Where(state => state != "none").SelectMany(state => ElementNames(partName, state)))
			{
				var element = Content.Node(state, node);
				element.AddComponent<MeshFilter>().sharedMesh = mesh;
				element.AddComponent<MeshRenderer>().sharedMaterial = material;
				element.AddComponent<MeshSetElement>();
				var animator = element.AddComponent<MeshAnimator>();
				animator.m_AnimationAssetPath = "MonsterResources/Animations/" + partName + "/" + sub + "_" + state + ".asset";
				// Intro and Regenerate belong to no asset group, so no pack brings them: the part carries them.
				if (state == "intro" || state == "regenerate")
					animator.Animation = Animation(sub + "_" + state, shape.width, shape.height, state == "regenerate" ? RegenerateFrames : PartFrames);
			}
		}

		// Eat on eyes and horns is named per mouth type (Monster.StateStringForFacePart).
		static IEnumerable<string> ElementNames(string partName, string state)
		{
			if (state == "eat" && !partName.StartsWith("Mouth"))
				return Enumerable.Range(1, Types).Select(mouth => "eat_mouth" + mouth);
			return new[] { state };
		}

		// The animations of one part variant for one group, named as its elements' AnimationAssetPath files (the
		// names do not repeat the variant: a pack only reaches parts of its own variant).
		static MonsterFacePartAssetPack Pack(string kind, MonsterAssetLoader.AssetGroups group)
		{
			var pack = ScriptableObject.CreateInstance<MonsterFacePartAssetPack>();
			pack.AssetGroup = group;
			pack.Animations = MonsterAssetLoader.StatesByAssetGroup[group]
				.SelectMany(state => ElementNames(kind, Monster.StateStrings[(int)state]))
				.SelectMany(state => SubParts[kind].Select(sub => Animation(sub + "_" + state, Shapes[sub].width, Shapes[sub].height, PartFrames)))
				.ToArray();
			return pack;
		}

		static MeshAnimationAsset Animation(string name, float width, float height, int frames)
		{
			var animation = ScriptableObject.CreateInstance<MeshAnimationAsset>();
			animation.name = name;
			animation.Frames = Enumerable.Repeat(Content.Quad(width, height), frames).ToArray();
			return animation;
		}

		static GameObject Component(string name)
		{
			var component = new GameObject(name);
			if (name != "Ligament")
				return Content.Visual(component, 1, 1);
			// MonsterLigament shows the Base element named for the part; SlimeLineSegment lays out five pieces.
			var bases = Content.Node("Base", component.transform).transform;
			foreach (string part in new[] { "Eye", "Horn1", "Horn2", "Mouth" })
				Content.Visual(Content.Node(part, bases), 100, 100).AddComponent<MeshSetElement>();
			foreach (string segment in new[] { "SegmentA", "SegmentB" })
			{
				var pieces = Content.Node(segment, component.transform).transform;
				foreach (string piece in new[] { "CapLeft", "CapRight", "EdgeLower", "EdgeUpper", "Square" })
					Content.Node(piece, pieces);
			}
			return component;
		}

		// Children in the order the controller indexes them: Drop, Pop, Sink.
		static GameObject PartSounds()
		{
			var sounds = new GameObject("MonsterPartSounds");
			sounds.AddComponent<MonsterPartSoundController>();
			foreach (string name in new[] { "Drop", "Pop", "Sink" })
				Content.Node(name, sounds.transform).AddComponent<SoundEffect>().AudioClips = Content.Silences(2, 0.5f);
			return sounds;
		}

		// One general clip, so both genders' pools are non-empty.
		static GameObject Reaction(string name)
		{
			var prefab = new GameObject(name);
			var reaction = prefab.AddComponent<MonsterAudioReaction>();
			reaction.Male = new List<MonsterAudioReaction.AudioDetails>();
			reaction.Female = new List<MonsterAudioReaction.AudioDetails>();
			reaction.General = new List<MonsterAudioReaction.AudioDetails> { new MonsterAudioReaction.AudioDetails { clip = Content.Silence(0.5f), triggerFrame = 0 } };
			return prefab;
		}

		static GameObject IntroSlime(string name)
		{
			var slime = Content.Visual(new GameObject(name), 400, 120);
			slime.AddComponent<MeshAnimator>().Animation = Animation("IntroSlime", 400, 120, PartFrames);
			return slime;
		}
	}
}
