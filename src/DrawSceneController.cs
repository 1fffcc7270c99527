using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BelreVo;
using SagoTouch;
using SagoNavigation;
using SagoEngine;
using Touch = SagoTouch.Touch;

public class DrawSceneController : SceneController, ISingleTouchObserver, IMonsterAnimatorDelegate, IMonsterAssetLoaderDelegate, IDeviceShakeDelegate
{
	const float CAMERA_SPRING_STRENGTH = 0.01f;
	const float CAMERA_SPRING_DAMPING = 0.5f;
	const int   CAMERA_START_HEIGHT = 350;
	const int   INACTIVITY_DURATION = 3;
    public const int NUM_TAPS_TO_TRIGGER = 3;
    private const int PAINT_BUBBLE_SPAWN_THRESHOLD = 1;

    int SLIME_WAIT_MIN = 2;
    int SLIME_WAIT_MAX = 4;

	Camera m_Camera = null;
	Transform m_CameraTransform = null;
    SlimeBubbleManager m_SlimeBubbleManager;
    float m_IntroAudioTriggerFrame = 0;
    bool m_IntroSoundDidPlay = false;

    SoundEffect m_IntroChime = null;

    private GameObject m_Spiderweb = null;

    Camera Camera
	{
		get { m_Camera = m_Camera ?? Camera.main; return m_Camera; }
	}
	
	Vector3 CameraAnchor { get; set; }

	Transform CameraTransform
	{
		get { m_CameraTransform = m_CameraTransform ?? Camera.transform; return m_CameraTransform; }
	}

	Vector2 CameraVelocity { get; set; }

	bool IsCameraArrived { get; set; }

	DrawSceneColorPalette ColorPalette { get; set; }
	DeviceShakeController DeviceShake { get; set; }
	ActivityButton DoneButton { get; set; }
	DrawSurface DrawSurface { get; set; }
	Transform DrawSurfaceStencil { get; set; }
	Monster Monster { get { return GameManager.Instance.Monster; } }
	MonsterPicker MonsterPicker { get; set; }
	Camera RenderingCamera { get; set; }
	
	float IdleTimer { get; set; }

    float SlimeTimer { get; set; }
    int SlimeWait { get; set; }

    SoundEffect IntroChime
    {
        get
        {

            m_IntroChime = m_IntroChime ?? ((GameObject)Instantiate(Resources.Load("AudioAssets/Abstract/IntroChime"))).GetComponent<SoundEffect>();
            return m_IntroChime;

        }
    }
    SlimeBubbleManager SlimeBubbleManager
    {
        get
        {
            m_SlimeBubbleManager = m_SlimeBubbleManager ?? gameObject.GetComponent<SlimeBubbleManager>();
            return m_SlimeBubbleManager;
        }
    }

    GameObject Spiderweb
    {
        get
        {
            if (GameManager.Instance.Transform.FindChild("Spiderweb") == null)
            {
                m_Spiderweb = (GameObject)Instantiate (Resources.Load("HalloweenAssets/Spiderweb"));
                m_Spiderweb.transform.parent = GameManager.Instance.transform;
                m_Spiderweb.name = "Spiderweb";
            }
            return m_Spiderweb;
        }
    }

    void Start()
	{
		if (GameManager.Instance.IsHalloweenMode)
        {
            if (Spiderweb != null)
            {
                StartCoroutine(SpiderWebIntro());
            }

			Halloween.Halloweenify(gameObject);
		}
        GameManager.Instance.SetDeviceAppropriateAntiAliasing();
        SetAutoRotationProperties();
		InitMonster();
        InitMonsterPicker();
		InitDrawing();
		InitCamera();
		GameManager.Instance.OnRoundStart();
		TouchDispatcher.Instance.Add(this, 0, true);
	}
	
	void Update()
	{
		UpdateCamera();
		UpdateDoneButton();
        UpdateSlimeEvents();
	}

    void OnGUI()
    {
        GUIStyle style = new GUIStyle();
        style.normal.textColor = Color.clear;
        GUI.Label(new Rect(0, 0, 10, 10), "Calterel Calterel", style);
    }
	
	public override void OnSceneWillTransitionOut(SceneController sceneController, SceneTransition transition)
	{
		Disable();
	}

	public override void OnWillBeDestroyed()
	{
		Cleanup();
	}
	
	void Disable()
	{
		TouchDispatcher.Instance.Remove(this);
        DoneButton.Hide();
        SlimeBubbleManager.enabled = false;
        Monster.Animator.RemoveDelegate(this);

        if (Monster.AssetLoader.Delegate == this)
        {
            Monster.AssetLoader.Delegate = null;
        }

        if (DeviceShake)
        {
            DeviceShake.enabled = false;
        }
	}

	void Cleanup()
	{
		DisableDrawing();
	}

	public bool OnTouchBegan(Touch touch)
	{
		if (DoneButton.DetectTouch(touch))
		{
			OnTouchDoneButton();
			return false;
		}
        if (Monster.Head.IdleMotionState == MonsterHead.IdleMotionStates.BobbingInSlime)
        {
            return OnTouchBeganMonsterHiding(touch);
        }
        else
        {
            return OnTouchBeganMonsterShowing(touch);
        }
	}

    bool OnTouchBeganMonsterHiding(Touch touch)
    {
        SlimeBubbleManager.OnTouchBegan(touch);
        if (MonsterPicker.DetectTouch(touch, ApplyTapCount, InitMonster))
        {
            return true;
        }
        else if (MonsterPicker.CurrentTouch == null) 
        {
            ApplyTapCount(MonsterPicker.TapCount);
        }
        return true;
    }

    void ApplyTapCount(int tapCount)
    {
        if (tapCount == NUM_TAPS_TO_TRIGGER)
        {
            PlayMonsterAppear();
        }
    }
	
	bool OnTouchBeganMonsterShowing(Touch touch)
	{
		IdleTimer = 0f;
		DoneButton.Pulse(false);
		
		if (ColorPalette.DetectTouch(touch))
		{
			return true;
		}
		if (Monster.FacePartDragger.DetectTouch(touch))
		{
			return true;
		}
		SlimeBubbleManager.OnTouchBegan(touch);
		return true;
	}

	public void OnTouchMoved(Touch touch)
	{
		SlimeBubbleManager.OnTouchMoved (touch);
	}

	public void OnTouchEnded(Touch touch)
	{
		SlimeBubbleManager.OnTouchEnded (touch);
	}

	public void OnTouchCancelled(Touch touch)
	{
		OnTouchEnded(touch);
	}

	public void OnMonsterPartFrame(MonsterPart part)
	{
        switch (part.CurrentState)
        {
            case Monster.States.Intro:
                if (part.Id == Monster.Parts.Head)
                {
                    if (part.CurrentFrame >= m_IntroAudioTriggerFrame)
                    {
                        if (m_IntroSoundDidPlay == false)
                        {
                            Monster.AudioController.Play(MonsterAudioController.States.Intro);
                            m_IntroSoundDidPlay = true;
                        }
                    }
                    
                }
                break;
            case Monster.States.PaintReveal:
                if (part.Id == Monster.Parts.Head)
                {
                    if (part.CurrentFrame == 11)
                    {
                        IntroChime.transform.parent = this.Transform;
                        IntroChime.PlayRandom();
                    }
                }
                break;
        }   
	}
	
	public void OnMonsterStateComplete(Monster monster)
	{
		Monster.States state = monster.Animator.CurrentState;

		switch (state)
		{
            case Monster.States.Intro:
                EnableDrawing();
                MonsterPicker.enabled = false;
                break;
            case Monster.States.PaintReveal:
                GameManager.Instance.GoToScene("EatScene", 0f);
                break;
		}
	}

    public void OnMonsterLoadQueueEmpty(MonsterAssetLoader loader)
    {
        loader.Delegate = null;
        DoneButton.Show();
    }

    public void OnMonsterLoadQueueRefreshed(MonsterAssetLoader loader)
    {

    }
	
	void InitMonster()
	{
        Monster.Head.IdleMotionState = MonsterHead.IdleMotionStates.BobbingInSlime;
	}
	
    void InitMonsterPicker()
    {
        MonsterPicker = gameObject.AddComponent<MonsterPicker>();
    }

	void PlayMonsterAppear()
	{
        SLIME_WAIT_MIN = 5;
        SLIME_WAIT_MAX = 8;
        GameObject monsterSlimeGameObject = (GameObject)Instantiate(Resources.Load("PersistentAssets/IntroSlime/" + Monster.name, typeof(GameObject)));
        monsterSlimeGameObject.name = "IntroSlime";
		monsterSlimeGameObject.transform.parent = Monster.Transform;

        Transform slimeTransform = monsterSlimeGameObject.transform;
        Vector3 slimePosition = slimeTransform.position;
        Vector3 slimeOffset = GameManager.Instance.Slime.Middle.Surface - monsterSlimeGameObject.transform.position;

        slimeTransform.position = slimePosition + (slimeOffset.z * Vector3.forward);

        // Setting the MonsterPicker to play through the paint reveal 
        // animation of it's IntroSlime when it's hidden state was tapped enough.
        MonsterPicker.MonsterSlime = monsterSlimeGameObject.transform;

        MeshAnimator meshAnimator = monsterSlimeGameObject.GetComponent<MeshAnimator>();
        meshAnimator.Play();

        
        Monster.Animator.AddDelegate (this);

        Monster.AssetLoader.Delegate = this;
        Monster.AssetLoader.RequiredAssetGroups = new List<MonsterAssetLoader.AssetGroups> { MonsterAssetLoader.AssetGroups.Paint, MonsterAssetLoader.AssetGroups.Eat };
        
        Monster.Animator.Play (Monster.States.Intro, 0);
        Monster.FacePartDragger.HeadController.SpringMode = MonsterFacePartDragger.SpringModes.Firm;
         
        Monster.Head.IdleMotionState = MonsterHead.IdleMotionStates.None;
        Monster.Head.SubmergedPart.FalloffMode = MonsterPartSubmerged.FalloffModes.Normal;

        m_IntroSoundDidPlay = false;
        m_IntroAudioTriggerFrame = Monster.AudioController.LoadAudioClip(MonsterAudioController.States.Intro);
        StartCoroutine(ShowPaletteAfterDelay(1.5f));
    }
	
	void SetMonsterDisplayMode(Monster.Parts partId, MonsterBodyPart.DisplayMode mode)
	{
		MonsterBodyPart part = (MonsterBodyPart)Monster.GetPart(partId);
		part.Mode = mode;
	}
	
	void InitCamera()
	{
		CameraVelocity = Vector2.zero;
		CameraAnchor = CameraTransform.position;
		if (GameManager.Instance.NumRoundsComplete == 0)
		{
			CameraTransform.position += CAMERA_START_HEIGHT * Vector3.up;
		}
		IsCameraArrived = false;
	}

	void UpdateCamera()
	{
		if (IsCameraArrived)
		{
			return;
		}
		CameraVelocity *= CAMERA_SPRING_DAMPING;
		CameraVelocity += CAMERA_SPRING_STRENGTH * (Vector2)(CameraAnchor - CameraTransform.position);
		CameraTransform.position += (Vector3)CameraVelocity;
		
		if (((Vector2)(CameraTransform.position - CameraAnchor)).sqrMagnitude < 1f)
		{
			CameraVelocity = Vector2.zero;
			CameraTransform.position = CameraAnchor;
			IsCameraArrived = true;
		}
	}

	void UpdateDoneButton()
	{
		IdleTimer += Time.deltaTime;
		
		if (IdleTimer > INACTIVITY_DURATION)
		{
			DoneButton.Pulse(true);
			IdleTimer = 0f;
		}
	}

    void UpdateSlimeEvents()
    {
        SlimeTimer += Time.deltaTime;

        // The wait is drawn once for each idle bubble, not again every frame.
        SlimeWait = SlimeWait > 0 ? SlimeWait : Random.Range(SLIME_WAIT_MIN, SLIME_WAIT_MAX + 1);

        if (SlimeTimer > SlimeWait)
        {
            SlimeBubbleManager.PlayIdle();
            SlimeTimer = 0f;
            SlimeWait = 0;
        }
    }
	
	void InitDrawing()
	{
		ColorPalette = Transform.Find("DrawingManager/ColorPalette").GetComponent<DrawSceneColorPalette>();
		DoneButton = Transform.Find("DoneButton").GetComponent<ActivityButton>();
		DrawSurface = Transform.Find("DrawingManager/DrawSurface").GetComponent<DrawSurface>();
		DrawSurfaceStencil = Transform.Find("DrawingManager/DrawSurfaceStencil");
		DrawSurfaceStencil.localScale = new Vector3(2f * Camera.aspect * Camera.orthographicSize, 2f * Camera.orthographicSize, 1f);
		DrawSurfaceStencil.gameObject.SetActive(false);
		RenderingCamera = Transform.Find("RenderingCamera").GetComponent<Camera>();
		RenderingCamera.enabled = false;

		DisableDrawing();
	}
	
	void DisableDrawing()
	{
		if (DrawSurface)
		{
			DrawSurface.gameObject.SetActive(false);
		}
    }

    IEnumerator ShowPaletteAfterDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
        ColorPalette.Show();
    }
	
	void EnableDrawing()
	{
		SetMonsterDisplayMode(Monster.Parts.Head, MonsterBodyPart.DisplayMode.ShapeStencil);
		SetMonsterDisplayMode(Monster.Parts.Neck, MonsterBodyPart.DisplayMode.ShapeStencil);
		DrawSurface.BaseColor = Monster.BaseColor;
		DrawSurface.gameObject.SetActive(true);
		DrawSurface.ClearSurface();
        InitDeviceShakeController();
	}
	
	void StopDrawing()
	{
		CreateRenderTextures();
		DisableDrawing();
	}
	
	void CreateRenderTextures()
	{
		SetMonsterDisplayMode(Monster.Parts.Neck, MonsterBodyPart.DisplayMode.Hidden);
		SetMonsterDisplayMode(Monster.Parts.Head, MonsterBodyPart.DisplayMode.Hidden);
		DrawSurfaceStencil.gameObject.SetActive(true);
		CreateTextureForPart(Monster.Parts.Neck);
		CreateTextureForPart(Monster.Parts.Head);
		DrawSurfaceStencil.gameObject.SetActive(false);
		SetMonsterDisplayMode(Monster.Parts.Neck, MonsterBodyPart.DisplayMode.Texture);
		SetMonsterDisplayMode(Monster.Parts.Head, MonsterBodyPart.DisplayMode.Texture);
	}
	
	void CreateTextureForPart(Monster.Parts partId)
	{
		RenderTexture renderTexture = new RenderTexture(Screen.width, Screen.height, 24);
		RenderTexture.active = renderTexture;
		
		MonsterBodyPart part = (MonsterBodyPart)Monster.GetPart(partId);
		Bounds partBounds = part.Quad.GetComponent<Renderer>().bounds;
		Vector3 partMin = RenderingCamera.WorldToScreenPoint(partBounds.min);
		Vector3 partMax = RenderingCamera.WorldToScreenPoint(partBounds.max);
		Vector2 size = partMax - partMin;
		
		Rect textureRect = new Rect(partMin.x, partMin.y, size.x, size.y);
		RTCamera c = RenderingCamera.GetComponent<RTCamera>();
		
		c.RT = renderTexture;
		c.Part = part;
		c.TextureRect = textureRect;
		c.Capture();
		
		RenderTexture.active = null;

        // Optimization memory hack
        renderTexture.DiscardContents();
        renderTexture.Release();
        Destroy(renderTexture);
    }

    void SetAutoRotationProperties()
    {
#if UNITY_IPHONE
        Screen.autorotateToLandscapeLeft = true;
        Screen.autorotateToLandscapeRight = true;
		Screen.autorotateToPortraitUpsideDown = false;
#endif
	}

    void InitDeviceShakeController()
    {
        DeviceShake = gameObject.AddComponent<DeviceShakeController>();
        DeviceShake.Delegate = this;
        DeviceShake.ShakeAllowance = 5f;
    }

    public int OnDeviceShook(float shakeMag)
    {
        DrawSurface.ClearSurface();
        return 0;
    }

    void OnTouchDoneButton()
    {
        SoundEffect buttonSound = DoneButton.GetComponent<SoundEffect>();
        buttonSound.PlayRandom();
        ColorPalette.Hide();
        DoneButton.Hide();
        StopDrawing();
        Monster.FaceRevealer.RevealAndPlay(Monster.States.PaintReveal);
    }

    IEnumerator SpiderWebIntro()
    {
        float elapsed = 0f;
        float duration = 3f;
        Vector3 startPosition = Spiderweb.transform.position;
        Vector3 endPosition = startPosition + Vector3.down * 1000f;
        yield return new WaitForSeconds(.25f);
        while(elapsed < duration)
        {
            
            float lerpValue = Mathf.Clamp(elapsed/duration,0,1);
            Spiderweb.transform.position = SagoEasing.Quadratic.EaseOut(startPosition,endPosition,lerpValue);
            elapsed += Time.deltaTime;
            yield return null;
        }
    }
}
