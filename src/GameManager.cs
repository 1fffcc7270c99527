/*
 * Persistent singleton that runs the round loop: it is created on first access to Instance,
 * survives scene loads, and owns the slime, background audio, home button and current monster.
 * Monsters are built lazily from a shuffled list of indices and destroyed when a round completes
 * or the title scene is about to load. GoToScene waits, then goes to the title, to a fresh game
 * round (after counting the round and unloading unused assets), or to any other scene. Each round
 * after the first shows the home button after one second.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using BelreVo;
using SagoApp;
using SagoAudio;
using SagoNavigation;
using UnityEngine;

public class GameManager : MonoBehaviour
{
	public const string GAME_START_SCENE = "DrawScene";
	public const string TITLE_SCENE = "Title";
	
	private const int ANTI_ALIASING_DEFAULT = 2;
	const int NUM_MONSTERS = 7;
	

	/// <summary>
	/// Set on quit so that Instance stops building a new manager during shutdown and returns null
	/// instead.
	/// </summary>
	static bool s_DidQuit;
	static GameManager s_Instance;
	
	// Static members
	public static GameManager Instance
	{
		get { 
			// Uses Unity's object truth test, so a destroyed manager is replaced as well as a
			// missing one.
			s_Instance = s_Instance ? s_Instance : CreateInstance(); 
			return s_Instance;
		}
	}
	
	static GameManager CreateInstance()
	{
		if (s_DidQuit)
			return null;
		
		var gameObj = new GameObject("GameManager");
		// AddComponent runs Awake at once, which builds the slime, audio and monster list and
		// makes the object persistent.
		return gameObj.AddComponent<GameManager>();
	}
	
	Monster m_Monster;
	MonsterAssetLibrary m_MonsterAssetLibrary;
	List<int> m_MonsterIndices;
	int m_MonsterIndex;
	HomeButton m_HomeButton;
	Transform m_Transform;
	
	public GameObject BGAudio{
    get;
		private set;
	}
	
	public Monster Monster 
	{
		get
		{
			// ?? skips Unity's null overload, so DestroyMonster sets m_Monster to null explicitly
			// to let the next access build a new monster.
			m_Monster = m_Monster ?? CreateMonster();
			return m_Monster;
		}
		// Only null is acted on: assigning null destroys the current monster, and any other value
		// is ignored.
		set
		{
			if (value == null)
				DestroyMonster();
		}
	}
	
	public Vector3 MonsterAnchorPosition
	{
		get
		{
			return new Vector3(0, -120, 300);
		}
	}
	
	public Slime Slime
	{
		get;
		private set;
	}
	
	MonsterAssetLibrary MonsterAssetLibrary 
	{
		get
		{
			return m_MonsterAssetLibrary;
		}
		set
		{
			m_MonsterAssetLibrary = value;
			// Parenting the library under the manager keeps it alive with the manager across
			// scenes.
			m_MonsterAssetLibrary.transform.parent = transform;
		}
	}
	
	HomeButton HomeButton
	{
		get 
		{
			m_HomeButton = m_HomeButton ?? CreateHomeButton();
			return m_HomeButton;
		}
	}
	
	public int NumRoundsComplete
	{
		get;
		set;
	}
	
	public Transform Transform
	{
		get
		{
			m_Transform = m_Transform ?? GetComponent<Transform>();
			return m_Transform;
		}
	}
	
	List<int> MonsterIndices
	{
		get 
		{
			m_MonsterIndices = m_MonsterIndices ?? new List<int>();
			return m_MonsterIndices;
		}
	}
	
	public bool IsHalloweenMode
	{
		get
		{
			// Any theme other than "halloween", including a missing key, counts as not Halloween.
			var theme = PlayerPrefs.GetString("appTheme", "default");
			if (theme == "default")
				return false;
				
			if (theme == "halloween")
				return true;
				
			return false;
		}
	}
	
	// Public Functions
	public void GoToScene(string nextSceneName, float delay)
	{
		StartCoroutine(JumpToScene(nextSceneName, delay));
	}
	
	public void OnRoundStart()
	{
		if (NumRoundsComplete > 0)
			StartCoroutine(ShowHomeButton());
		else
			HideHomeButton();

		// Relies on Slime, which Awake creates.
		Slime.Back.Renderer.enabled = true;
		Slime.Front.Renderer.enabled = true;
	}
	
	public void SetDeviceAppropriateAntiAliasing()
	{
	}
	
	public void SetDefaultAntiAliasing()
	{
	}
	
	//MARK: Getter
	public static bool IsLowMemoryDevice
	{
		get
		{
			// systemMemorySize is in megabytes, so this means less than 1000 MB.
			if (SystemInfo.systemMemorySize < 1000)
				return true;
			
			return false;
		}
	}
	
	public bool IsSlowDevice
	{
		get
		{
			var gcPlatformModels = new string[]
			{
				"PowerVR SGX 540"
			};

			var glClass = new AndroidJavaClass("android.opengl.GLES10");
			const int GL_RENDERER = 7937;
			var glRenderer = glClass.CallStatic<string>("glGetString", GL_RENDERER);
			
			// A device is slow if the GL renderer string exactly matches a listed model, or if the
			// native OS version, parsed as an integer, is 15 or lower.
			foreach (var model in gcPlatformModels)
			{
				if (model == glRenderer)
					return true;
			}
			
			// Check the Android version
			if (SagoBiz.Controller.Instance && Convert.ToInt32(SagoBiz.Controller.Instance.Native.OperatingSystemVersion) <= 15)
				return true;
			
			return false;
		}
	}
	
	
	// Unity Callbacks
	void Awake()
	{
		Application.targetFrameRate = 60;
		AudioManager.Instance.Volume = AudioManager.Instance.Volume;
		
		// Whenever the title is about to load, this handler resets the round count and removes the
		// monster, the web and the home button.
		SceneNavigator.Instance.OnWillNavigateToScene += OnWillNavigateToScene;
		
		CreateShuffledMonsterList();
		CreateSlime();
		CreateBGAudio();
		// Everything parented under the manager survives scene loads along with it.
		DontDestroyOnLoad(gameObject);
		
	}
	
	void OnApplicationQuit()
	{
		s_DidQuit = true;
	}
	
	void CreateBGAudio()
	{
		var objName = "PersistentAssets/BGSound";
		BGAudio = Instantiate(Resources.Load(objName, typeof(GameObject))) as GameObject;
		BGAudio.transform.parent = Transform;
	}
	//MARK: Create Function
	Monster CreateMonster()
	{	
		// Cycles through the shuffled list without reshuffling: with 7 indices, the eighth monster
		// gets m_MonsterIndex 7, and 7 % 7 = 0 reuses the first index.
		var index = MonsterIndices[m_MonsterIndex++ % MonsterIndices.Count];
		
		// The prefab path comes from the index; e.g. index 3 loads
		// MonsterResources/Monsters/Monster3/Monster3.
		var obj = Resources.Load("MonsterResources/Monsters/Monster" + index + "/Monster" + index, typeof(GameObject)) as GameObject;
		var monster = (Instantiate(obj, MonsterAnchorPosition, Quaternion.identity) as GameObject).AddComponent<Monster>();
		monster.Transform.parent = gameObject.transform;
		monster.gameObject.name = obj.name;
		
		// The first monster creates the shared asset library and later monsters reuse it.
		if (MonsterAssetLibrary == null)
		{
			MonsterAssetLibrary = monster.Init();
		}
		else
		{
			monster.InitWithLibrary(MonsterAssetLibrary);
		}
		
		return monster;
	}
	
	void DestroyMonster()
	{
		if (m_Monster != null)
		{
			// Unloads the monster's assets before destroying its object; the shared library is
			// kept.
			m_Monster.AssetLoader.UnloadAll();
			Destroy(m_Monster.gameObject);
			m_Monster = null;
		}
	}
	
	void CreateSlime()
	{
		var slimeObj = Resources.Load("PersistentAssets/Slime", typeof(GameObject)) as GameObject;
		
		Slime = Instantiate(slimeObj).AddComponent<Slime>();
		
		Slime.gameObject.name = slimeObj.name;
		Slime.Transform.parent = Transform;
	}
	
	IEnumerator JumpToScene(string sceneName, float delay)
	{
		yield return new WaitForSeconds(delay);
		
		// Scene names other than the title and game start go through the overload below.
		if (sceneName == TITLE_SCENE)
			NavigateToTitle();
		else if (sceneName == GAME_START_SCENE)
			StartCoroutine(NavigateToGameStart());
		else
			JumpToScene(sceneName);
	}
	
	void NavigateToTitle()
	{
		SceneNavigator.Instance.NavigateToScene(TITLE_SCENE);
	}
	
	IEnumerator NavigateToGameStart()
	{
		// The monster is destroyed before UnloadUnusedAssets, so its assets are no longer
		// referenced and can be freed before the next round loads.
		OnRoundComplete();
		yield return Resources.UnloadUnusedAssets();
		JumpToScene(GAME_START_SCENE);
	}
	
	void JumpToScene(string sceneName)
	{
		SceneNavigator.Instance.NavigateToScene(sceneName, EmptyTransition.Create(), EmptyTransition.Create(), null, true, false);
	}
	
	void OnRoundComplete()
	{
		++NumRoundsComplete;
		DestroyMonster();
	}
	
	void OnWillNavigateToScene(SceneController sceneController)
	{
		if (sceneController.SceneName == TITLE_SCENE)
		{
			NumRoundsComplete = 0;
			DestroySpiderweb();
			DestroyMonster();
			HideHomeButton();
		}
	}
	
	HomeButton CreateHomeButton()
	{
		var button = HomeButton.Create();
		button.Transform.parent = Transform;
		return button;
	}
	
	IEnumerator ShowHomeButton()
	{
		yield return new WaitForSeconds(1);
		// The action is assigned again on each show, so the button always returns to the title.
		HomeButton.Action = NavigateToTitle;
		HomeButton.Show();
	}
	
	void HideHomeButton()
	{
		HomeButton.HideImmediate();
	}
	
	void DestroySpiderweb()
	{
		if (IsHalloweenMode)
		{
			// Finds the web by the name Halloweenify gives it; DestroyImmediate removes it at once
			// instead of at the end of the frame.
			var web = Transform.FindChild("Spiderweb");
			if (web)
			{
				DestroyImmediate(web.gameObject);
			}
		}
	}
	
	void CreateShuffledMonsterList()
	{
		// Fills the list with 1 to NUM_MONSTERS, which matches the numbered Monster folders.
		for (var i = 1; i < NUM_MONSTERS + 1; ++i)
		{
			MonsterIndices.Add(i);
		}
		
		RandomizeMonsterIndices();
	}
	
	void RandomizeMonsterIndices()
	{
		for (var i = 0; i < MonsterIndices.Count; ++i)
		{
			var a = MonsterIndices[i];
			// The integer Range excludes its max, so randomIndex always stays inside the list.
			var randomIndex = UnityEngine.Random.Range(0, MonsterIndices.Count);
			var b = MonsterIndices[randomIndex];
			MonsterIndices[i] = b;
			MonsterIndices[randomIndex] = a;
		}
	}
}
