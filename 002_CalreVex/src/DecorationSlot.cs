/*
 * Runs one decoration slot of a room: its state, the item it shows and the timed build of a new
 * item. Init restores a slot from the player profile. ChangeDecorItem either launches the
 * countdown when build time remains, or finishes at once. Each countdown tick raises a
 * DecorTimeBuildEvent, and the end of the countdown runs DoCompletedTime. That saves Decorated to
 * the profile and plays the worker's finish. The pooled worker, smoke and progress objects are
 * shared by these flows: each flow creates one only when its reference is null, and the finishing
 * flows set the references back to null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using ValtaRa.Process;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Rendering;

public class DecorationSlot : SerializedMonoBehaviour
{
	/// <summary>
	/// Progress object from the pooler, created only while a build is running; DoCompletedTime
	/// hands it back to the pooler and clears it.
	/// </summary>
	public DecorationRaced DecorationRaced { get; set; }

	/// <summary>
	/// Worker effect placed by SetWorkerPosY; any flow that finds it non-null reuses it instead of
	/// spawning another.
	/// </summary>
	public WorkerDecorEffect WorkerDecorEffect { get; set; }

	/// <summary>
	/// Smoke effect object; it is set to null after DestroySmoke so the next flow spawns a new one.
	/// </summary>
	public GameObject EffectSmoke { get; set; }

	[SerializeField]
	private SpriteRenderer _renderer;
	[SerializeField]
	protected SpriteRenderer spriteRender;

	/// <summary>
	/// Holds the most recently spawned animated prefab; CheckDecorAnimTypePreviewAndChangeDecor
	/// reads its child sprite renderers.
	/// </summary>
	public GameObject spriteAnim;

	[SerializeField]
	private BoxCollider2D _collider;

	/// <summary>
	/// Item id to the object shown for it: the shared spriteRender object for sprite items, a
	/// spawned prefab for animated items. Created on the first enable and kept across later ones.
	/// </summary>
	protected Dictionary<int, GameObject> decorAnimDict;

	[SerializeField]
	private DecorSlotInfo slotTypeInfo;

	[SerializeField]
	private RoomDecorSlotInfo roomSlotInfo;

	[SerializeField]
	private DecorItemInfo currentItemInfo;

	private CalreVex.DecorSlotState state;

	/// <summary>
	/// Reused buffer that SetRenderSize fills and returns by value.
	/// </summary>
	private Vector2 renderSize;
	public Material DiffuseFlashMaterial { get { return diffuseFlashMaterial; } }
	public Material DefaultMaterial { get { return defaultMaterial; } }
	[HideInInspector]
	public string flashAmount = "_FlashAmount";

	/// <summary>
	/// Delay before the flash fade starts in CoDelayDiffuseSprite.
	/// </summary>
	private WaitForSeconds waitDiffuse = WaitUtils.Wait1Sec;

	private WaitForSeconds WaitToDecor = WaitUtils.Wait1p5Sec;

	private bool isPlayerLevelUp;

	/// <summary>
	/// Set by SpawnAnimSpine; whether it is found decides between a sorting order and a sorting
	/// layer name.
	/// </summary>
	public MeshRenderer meshRenderSpinAnim;

	/// <summary>
	/// Offset of half the slot height above the slot, used to place the progress object and the
	/// smoke and blink effects.
	/// </summary>
	private Vector3 deltaPosition;

	[SerializeField]
	private Material defaultMaterial;

	[SerializeField]
	private Material diffuseFlashMaterial;

	public Vector3 DeltaPosition { get { return deltaPosition; } set { deltaPosition = value; } }



	public SpriteRenderer SpriteRender
	{
		get
		{
			return spriteRender;
		}
		set
		{
			spriteRender = value;
		}
	}

	public BoxCollider2D Collider { get { return _collider; } set { _collider = value; } }

	public CalreVex.DecorSlotState DecorSlotState { get { return state; } }

	public DecorItemInfo CurrentItemInfo
	{
		get { return currentItemInfo; }
		set
		{
			currentItemInfo = value;
		}
	}

	public DecorSlotInfo SlotTypeInfo
	{
		get { return slotTypeInfo; }
		set
		{
			slotTypeInfo = value;
		}
	}
	public RoomDecorSlotInfo RoomSlotInfo
	{
		get
		{
			return roomSlotInfo;
		}
		set
		{
			roomSlotInfo = value;
		}
	}

	/// <summary>
	/// A single event object reused for every raise; its fields are overwritten on each tick, so
	/// every listener receives the same instance.
	/// </summary>
	public DecorTimeBuildEvent decorTimeBuildEvent { get; set; }
	public CountDownProcess countDownProcess { get; set; }

	/// <summary>
	/// Copies the remaining seconds and the item's total CompleteTime, so a listener can compute
	/// progress as timeCountdown out of totalTime.
	/// </summary>
	private void OnCountDownProcessUpdated(int _currentValue)
	{
		decorTimeBuildEvent.timeCountdown = _currentValue;
		decorTimeBuildEvent.totalTime = currentItemInfo.CompleteTime;
		decorTimeBuildEvent.slotId = roomSlotInfo.Id;
		decorTimeBuildEvent.slotType = currentItemInfo.DecorSlotType;
		decorTimeBuildEvent.isComplete = false;
		EventManager.Instance.Raise(decorTimeBuildEvent);
	}

	private void OnCountDownProcessFinished()
	{
		// StartCoroutine runs DoCompletedTime up to its first yield before returning, so the slot
		// is already Decorated and saved when the completed event below is raised.
		CheckCompleted();
		decorTimeBuildEvent.isComplete = true;
		EventManager.Instance.Raise(decorTimeBuildEvent);
	}

	/// <summary>
	/// Needs countDownProcess to exist, which InitCountProcess guarantees.
	/// </summary>
	public void SetCurrentTimeRunning(int time)
	{
		countDownProcess.Current = time;
	}

	#region Base Func
	private void OnEnable()
	{
		// The level change handler only records a flag.
		EventManager.Instance.AddListener<PlayerLevelChangeEvent>(OnPlayerLevelChanged);
		if (decorAnimDict == null)
		{
			decorAnimDict = new Dictionary<int, GameObject>(3);
		}
		// OnDisable has unhooked the callbacks; a process made in an earlier Start gets them back.
		if (countDownProcess != null)
		{
			countDownProcess.TimeUpdateCallback += OnCountDownProcessUpdated;
			countDownProcess.TerminateCallback += OnCountDownProcessFinished;
		}

	}

	private void Start()
	{
		// On the first enable countDownProcess is still null, so OnEnable hooks nothing and this
		// call hooks the callbacks once.
		InitCountProcess();
	}

	/// <summary>
	/// Callbacks are hooked only when the process is first created; later calls just refresh
	/// deltaPosition. OnDisable unhooks them and OnEnable hooks them again.
	/// </summary>
	public void InitCountProcess()
	{
		deltaPosition = new Vector3(0, slotTypeInfo.Height / 2, 0);
		if (countDownProcess == null)
		{
			countDownProcess = new CountDownProcess();
			decorTimeBuildEvent = new DecorTimeBuildEvent();
			countDownProcess.TimeUpdateCallback += OnCountDownProcessUpdated;
			countDownProcess.TerminateCallback += OnCountDownProcessFinished;
		}
	}
	private void OnPlayerLevelChanged(PlayerLevelChangeEvent e)
	{
		isPlayerLevelUp = true;
	}
	private void OnDisable()
	{
		EventManager.Instance.RemoveListener<PlayerLevelChangeEvent>(OnPlayerLevelChanged);

		if (countDownProcess != null)
		{
			countDownProcess.TimeUpdateCallback -= OnCountDownProcessUpdated;
			countDownProcess.TerminateCallback -= OnCountDownProcessFinished;
		}
	}
	#endregion

	public virtual void Init(PlayerDecorSlot slotInfo)
	{
		SetSlotState(slotInfo.State);
		InitDecorGoBackScene(slotInfo);
	}
	protected void InitDecorGoBackScene(PlayerDecorSlot slotInfo)
	{
		// A CurItemId of 0 or less means the slot holds no item, so nothing is restored.
		if (slotInfo.CurItemId > 0)
		{
			InitCountProcess();
			deltaPosition = new Vector3(0, slotTypeInfo.Height / 2, 0);
			PlayerDecorItem playerItem = GameManager.Instance.PlayerProfile.DecorationProfile.DecorItemDict[slotInfo.CurItemId];
			currentItemInfo = playerItem.BaseInfo;
			spriteRender.gameObject.SetActive(false);
			long now = (long)TimeUtils.ConvertToTimeInSecond(UnbiasedTime.Instance.Now());
			long timeDecorRace = GameManager.Instance.PlayerProfile.DecorationProfile.GetTimeDecorRaced(playerItem.BaseInfo.DecorSlotType, roomSlotInfo.Id);
			// Remaining build time in seconds, for example a saved finish of 1000 with now at 940
			// gives 60; zero or less means the build ended while the scene was away.
			long timeCount = timeDecorRace - now;
			// Only a slot with a running build gets its progress, worker and smoke objects back;
			// in other states the item is just shown.
			if (slotInfo.State == CalreVex.DecorSlotState.StateRaced)
			{
				if (DecorationRaced == null)
				{
					DecorationRaced = DecorationController.Instance.Pooler.InstantiateRacedSliderPoint(transform.position + deltaPosition);
				}
				if (WorkerDecorEffect == null)
				{
					WorkerDecorEffect = DecorationController.Instance.Pooler.InstantiateWorkerPoint(SetWorkerPosY());
				}
				if (EffectSmoke == null)
				{
					EffectSmoke = DecorationController.Instance.Pooler.InstantiateEffectGo(CalreVex.EffectType.ChangeDecorSmoke, transform.position + deltaPosition);
				}
				SmokeEffect smokeEffect = EffectSmoke.GetComponent<SmokeEffect>();
				if (timeCount > 0)
				{
					// Slots wider than 4 use worker animation 2, others 1: width 5 gives 2 and
					// width 4 gives 1.
					int type = slotTypeInfo.Width > 4 ? 2 : 1;
					StartCoroutine(WorkerDecorEffect.WaitFix(type, true));
					smokeEffect.SetSize(slotTypeInfo.Width, slotTypeInfo.Height, 1);
					DecorationRaced.StartRaced(currentItemInfo.DecorSlotType, roomSlotInfo.Id, timeCount, currentItemInfo.CompleteTime, OnShowDecor);
					// The countdown runs from the remaining seconds down to 0, and its tick and
					// end callbacks drive the events above.
					countDownProcess.SetInfo((int)timeCount, 0);
					GameManager.Instance.Processor.LaunchProcess(countDownProcess);
				}
				else
				{
					// The build finished while the scene was away, so the slot goes straight to
					// the completion flow without a countdown.
					SetSlotState(CalreVex.DecorSlotState.Decorated);
					CheckCompleted();
				}
			}
			// Shows the saved item without the flash in every state reached here.
			CheckDecorAnimTypePreviewAndChangeDecor(playerItem, false);
		}
	}

	/// <summary>
	/// Shows another item without touching currentItemInfo or the state, so CancelPreview can put
	/// the slot back.
	/// </summary>
	public virtual void PreviewItem(int previewItemId)
	{
		PlayerDecorItem playerItem = GameManager.Instance.PlayerProfile.DecorationProfile.DecorItemDict[previewItemId];
		CheckDecorAnimTypePreviewAndChangeDecor(playerItem, false);
	}

	public virtual void CancelPreview()
	{
		// Restores the display that matches the current state; StateRaced has no case here, so its
		// display is left as it is.
		switch (state)
		{
			case CalreVex.DecorSlotState.Lock:
				Debug.Log("<color=cyan>Decor is lock</color>");
				break;
			case CalreVex.DecorSlotState.Unlock:
				DisiableAllDecorAnim();
				spriteRender.gameObject.SetActive(true);
				spriteRender.sprite = roomSlotInfo.DefaultImage;
				break;
			case CalreVex.DecorSlotState.Cleaned:
				spriteRender.sprite = null;
				DisiableAllDecorAnim();
				break;
			case CalreVex.DecorSlotState.Decorated:

				CheckDecorAnimTypeCanclePreview();
				break;
		}
	}

	private void CheckDecorAnimTypeCanclePreview()
	{
		// Requires CurrentItemInfo.Id to be present in the profile's DecorItemDict.
		switch (GameManager.Instance.PlayerProfile.DecorationProfile.DecorItemDict[CurrentItemInfo.Id].DecorAnimType)
		{
			case CalreVex.DecorAnimType.SpriteRender:
				DisiableAllDecorAnim();
				// For a sprite item, the dictionary entry is the spriteRender object itself, so
				// this turns it back on.
				if (decorAnimDict.ContainsKey(CurrentItemInfo.Id))
				{
					decorAnimDict[CurrentItemInfo.Id].SetActive(true);
				}
				spriteRender.sprite = CurrentItemInfo.Image;
				spriteRender.size = SetRenderSize(SlotTypeInfo.Width, SlotTypeInfo.Height);
				// Resets the material in case a flash fade was still running on it.
				spriteRender.sharedMaterial = defaultMaterial;
				break;

			case CalreVex.DecorAnimType.Animation:
				DisiableAllDecorAnim();
				if (decorAnimDict.ContainsKey(CurrentItemInfo.Id))
				{
					decorAnimDict[CurrentItemInfo.Id].SetActive(true);
				}
				break;
		}
	}

	public virtual void CheckDecorAnimTypePreviewAndChangeDecor(PlayerDecorItem item, bool isShaderFlash)
	{
		CalreVex.DecorAnimType type = item.DecorAnimType;
		switch (type)
		{
			case CalreVex.DecorAnimType.SpriteRender:
				// Both branches hide every object already shown first, so only one item is visible
				// at a time.
				DisiableAllDecorAnim();
				if (!decorAnimDict.ContainsKey(item.BaseInfo.Id))
				{
					decorAnimDict.Add(item.BaseInfo.Id, spriteRender.gameObject);
				}
				SettingRender(item.BaseInfo.Image, isShaderFlash);
				decorAnimDict[item.BaseInfo.Id].SetActive(true);
				break;

			case CalreVex.DecorAnimType.Animation:
				DisiableAllDecorAnim();
				if (!decorAnimDict.ContainsKey(item.BaseInfo.Id))
				{
					// Each animated item's prefab is spawned only once; later calls reactivate the
					// cached object.
					spriteAnim = SpawnAnimSpine(item.BaseInfo.Prefab);
					decorAnimDict.Add(item.BaseInfo.Id, spriteAnim);
				}
				SpriteRenderer[] sprDecors = spriteAnim.GetComponentsInChildren<SpriteRenderer>();
				for (int i = 0; i < sprDecors.Length; i++)
				{
					sprDecors[i].sharedMaterial = defaultMaterial;
					// Each call also assigns that child's sprite to spriteRender and starts a
					// flash coroutine, once per child.
					SettingRender(sprDecors[i].sprite, true);
				}
				// Clears the shared renderer after the loop so only the prefab draws the item.
				spriteRender.sprite = null;
				decorAnimDict[item.BaseInfo.Id].SetActive(true);
				break;
		}
	}


	private Vector2 SetRenderSize(float width, float height)
	{
		renderSize.x = width;
		renderSize.y = height;
		return renderSize;
	}
	public virtual void ChangeDecorItem(int newItemId)
	{
		Singleton<MainMenuUIController>.Instance.DontClickPanel.Show(false);
		StartCoroutine(ChangeDecorItemEffect(newItemId));
	}
	public virtual GameObject SpawnAnimSpine(GameObject prefab)
	{
		// The parent is the slot registered in DecorationController under this slot's room id and
		// slot id.
		Transform container = DecorationController.Instance.RoomDict[roomSlotInfo.RoomId].DecorSlotDict[roomSlotInfo.Id].transform;
		GameObject spawnObj = Instantiate(prefab, transform.position, Quaternion.identity);
		spawnObj.transform.SetParent(container);
		meshRenderSpinAnim = spawnObj.GetComponentInChildren<MeshRenderer>();
		if (meshRenderSpinAnim != null)
		{
			// A prefab with a MeshRenderer child is sorted by order: Layer 3 gives sortingOrder 3.
			meshRenderSpinAnim.sortingOrder = roomSlotInfo.Layer;
			spawnObj.SetActive(true);
		}
		else
		{
			// Without a MeshRenderer the prefab must carry a SortingGroup; Layer 3 selects the
			// sorting layer named "Decor/3".
			spawnObj.GetComponent<SortingGroup>().sortingLayerName = "Decor/" + roomSlotInfo.Layer;
		}

		return spawnObj;
	}
	private IEnumerator ChangeDecorItemEffect(int newItemId)
	{
		PlayerDecorItem playerDecorItem = GameManager.Instance.PlayerProfile.DecorationProfile.DecorItemDict[newItemId];
		// The new item becomes current before the branch below, whether or not its build time has
		// passed.
		currentItemInfo = playerDecorItem.BaseInfo;
		long now = (long)TimeUtils.ConvertToTimeInSecond(UnbiasedTime.Instance.Now());
		long timeDecorRace = GameManager.Instance.PlayerProfile.DecorationProfile.GetTimeDecorRaced(currentItemInfo.DecorSlotType, roomSlotInfo.Id);
		long timeRemain = timeDecorRace - now;
		int type = slotTypeInfo.Width > 4 ? 2 : 1;
		if (WorkerDecorEffect == null)
		{
			WorkerDecorEffect = DecorationController.Instance.Pooler.InstantiateWorkerPoint(SetWorkerPosY());
		}
		if (EffectSmoke == null)
		{
			EffectSmoke = DecorationController.Instance.Pooler.InstantiateEffectGo(CalreVex.EffectType.ChangeDecorSmoke, transform.position + deltaPosition);
		}
		SmokeEffect smokeEffect = EffectSmoke.GetComponent<SmokeEffect>();
		smokeEffect.SetSize(slotTypeInfo.Width, slotTypeInfo.Height, 1);
		// While build time remains, the slot enters StateRaced both locally and in the profile,
		// and the worker stays in its fixing loop. The finish comes later through
		// OnCountDownProcessFinished.
		if (timeRemain > 0)
		{
			DecorationController.Instance.ChangeDecorComplete(true);
			yield return StartCoroutine(WorkerDecorEffect.WaitAppear(type));
			SetSlotState(CalreVex.DecorSlotState.StateRaced);
			GameManager.Instance.PlayerProfile.DecorationProfile.ChangeStateDecorSlot(roomSlotInfo.RoomId, roomSlotInfo.Id, CalreVex.DecorSlotState.StateRaced);
			CheckDecorAnimTypePreviewAndChangeDecor(playerDecorItem, false);
			if (DecorationRaced == null)
			{
				DecorationRaced = DecorationController.Instance.Pooler.InstantiateRacedSliderPoint(transform.position + deltaPosition);
			}
			DecorationRaced.StartRaced(currentItemInfo.DecorSlotType, roomSlotInfo.Id, timeRemain, currentItemInfo.CompleteTime, OnShowDecor);
			countDownProcess.SetInfo((int)timeRemain, 0);
			GameManager.Instance.Processor.LaunchProcess(countDownProcess);
			yield return StartCoroutine(WorkerDecorEffect.WaitFix(type, true));
		}
		else
		{
			// With no time left, Decorated is saved before any animation, then the item appears
			// with the flash and the completion steps run inline.
			SetSlotState(CalreVex.DecorSlotState.Decorated);
			GameManager.Instance.PlayerProfile.DecorationProfile.ChangeStateDecorSlot(roomSlotInfo.RoomId, roomSlotInfo.Id, CalreVex.DecorSlotState.Decorated);
			DecorationController.Instance.ChangeDecorComplete(true);
			yield return StartCoroutine(WorkerDecorEffect.WaitAppear(type));
			CheckDecorAnimTypePreviewAndChangeDecor(playerDecorItem, true);
			yield return StartCoroutine(WorkerDecorEffect.WaitFix(type, false));
			DecorationController.Instance.AddDecorItemCompleted(currentItemInfo.Id, this);
			if (EffectSmoke != null)
			{
				smokeEffect.DestroySmoke();
			}
			yield return StartCoroutine(WorkerDecorEffect.WaitFinish(type));
			GameObject completeEffect = DecorationController.Instance.Pooler.InstantiateEffectGo(CalreVex.EffectType.DecorFinishBlink, transform.position + deltaPosition);
			completeEffect.GetComponent<SmokeEffect>().SetSize(slotTypeInfo.Width, slotTypeInfo.Height, 2.5f);
			DecorationController.Instance.Pooler.DestroyWorker(WorkerDecorEffect);
			// Cleared so the next flow's null checks spawn fresh objects.
			WorkerDecorEffect = null;
			EffectSmoke = null;
		}
	}

	private void OnShowDecor()
	{
		// Passed to StartRaced as its callback; it opens the build-time panel for this slot.
		Singleton<MainMenuUIController>.Instance.DecorTimeBuild.ShowInfo(this);
	}

	private void OnDestroy()
	{
		if (WorkerDecorEffect != null)
		{
			// Stops the worker's looping sound if a worker is still attached when the slot is
			// destroyed.
			WorkerDecorEffect.StopPlayOneShotLoop();
		}

	}

	private void CheckCompleted()
	{
		StartCoroutine(DoCompletedTime());
	}

	/// <summary>
	/// Runs on its own after a reload too: a missing worker or smoke object is spawned here before
	/// being finished. The state is saved and reported complete before the first yield.
	/// </summary>
	private IEnumerator DoCompletedTime()
	{
		int type = slotTypeInfo.Width > 4 ? 2 : 1;
		DecorationController.Instance.Pooler.DestroyDecorationRaced(DecorationRaced);
		if (WorkerDecorEffect == null)
		{
			WorkerDecorEffect = DecorationController.Instance.Pooler.InstantiateWorkerPoint(SetWorkerPosY());
		}
		if (EffectSmoke == null)
		{
			EffectSmoke = DecorationController.Instance.Pooler.InstantiateEffectGo(CalreVex.EffectType.ChangeDecorSmoke, transform.position + deltaPosition);
		}
		SmokeEffect smokeEffect = EffectSmoke.GetComponent<SmokeEffect>();
		if (EffectSmoke != null)
		{
			// The smoke is removed immediately, even when it was spawned just above.
			smokeEffect.DestroySmoke();
		}
		SetSlotState(CalreVex.DecorSlotState.Decorated);
		GameManager.Instance.PlayerProfile.DecorationProfile.ChangeStateDecorSlot(roomSlotInfo.RoomId, roomSlotInfo.Id, CalreVex.DecorSlotState.Decorated);
		DecorationRaced = null;
		DecorationController.Instance.ChangeDecorComplete(true);
		DecorationController.Instance.AddDecorItemCompleted(currentItemInfo.Id, this);
		yield return StartCoroutine(WorkerDecorEffect.WaitFinish(type));
		GameObject completeEffect = DecorationController.Instance.Pooler.InstantiateEffectGo(CalreVex.EffectType.DecorFinishBlink, transform.position + deltaPosition);
		completeEffect.GetComponent<SmokeEffect>().SetSize(slotTypeInfo.Width, slotTypeInfo.Height, 2.5f);
		DecorationController.Instance.Pooler.DestroyWorker(WorkerDecorEffect);
		WorkerDecorEffect = null;
		EffectSmoke = null;
	}

	/// <summary>
	/// Odin shows this as an inspector button that runs the clean flow.
	/// </summary>
	[Button("test clean")]
	public virtual void Clean()
	{
		StartCoroutine(ShowCleanEffect());
	}
	public void SettingRender(Sprite sp, bool isDiffuse)
	{
		spriteRender.enabled = true;
		spriteRender.sprite = sp;
		// The sprite is stretched to the slot's width and height from SlotTypeInfo.
		spriteRender.size = SetRenderSize(SlotTypeInfo.Width, SlotTypeInfo.Height);
		if (isDiffuse)
		{
			// With isDiffuse, the current material is kept and faded out later; otherwise it
			// switches to the default material at once.
			StartCoroutine(CoDelayDiffuseSprite());
		}
		else
		{
			spriteRender.sharedMaterial = defaultMaterial;
		}
	}
	private IEnumerator CoDelayDiffuseSprite()
	{
		yield return waitDiffuse;
		// The fade acts on the shared diffuseFlashMaterial asset, so every renderer using it fades
		// together: 1 second of delay, then 1.8 seconds down to 0.
		diffuseFlashMaterial.DOFloat(0, flashAmount, 1.8f).OnComplete(() =>
		{
			spriteRender.sharedMaterial = defaultMaterial;
		});

	}

	private IEnumerator ShowCleanEffect()
	{
		int type = slotTypeInfo.Width > 4 ? 2 : 1;
		// The profile records Cleaned first, while the slot's own state changes only after the
		// fixing step below.
		GameManager.Instance.PlayerProfile.DecorationProfile.ChangeStateDecorSlot(roomSlotInfo.RoomId, roomSlotInfo.Id, CalreVex.DecorSlotState.Cleaned);
		WorkerDecorEffect workerEffect = DecorationController.Instance.Pooler.InstantiateWorkerPoint(SetWorkerPosY());
		yield return StartCoroutine(workerEffect.WaitAppear(type));
		GameObject cleanEffect = DecorationController.Instance.Pooler.InstantiateEffectGo(CalreVex.EffectType.ChangeDecorSmoke, transform.position + deltaPosition);
		SmokeEffect smokeEffect = cleanEffect.GetComponent<SmokeEffect>();
		smokeEffect.SetSize(slotTypeInfo.Width, slotTypeInfo.Height, 1f);
		yield return StartCoroutine(workerEffect.WaitFix(type, false));
		// Clearing the sprite through the Cleaned state happens while the smoke still covers the
		// slot.
		SetSlotState(CalreVex.DecorSlotState.Cleaned);
		smokeEffect.DestroySmoke();
		yield return StartCoroutine(workerEffect.WaitFinish(type));

		GameObject finishEff = DecorationController.Instance.Pooler.InstantiateEffectGo(CalreVex.EffectType.DecorFinishBlink, transform.position + deltaPosition);
		finishEff.GetComponent<SmokeEffect>().SetSize(slotTypeInfo.Width, slotTypeInfo.Height, 2.5f);
		DecorationController.Instance.Pooler.DestroyWorker(workerEffect);
	}
	/// <summary>
	/// Lock deactivates the GameObject, which runs OnDisable and unhooks the listeners and
	/// countdown callbacks. The collider is enabled only in Decorated and StateRaced.
	/// </summary>
	public void SetSlotState(CalreVex.DecorSlotState state)
	{
		this.state = state;
		switch (state)
		{
			case CalreVex.DecorSlotState.Lock:
				gameObject.SetActive(false);
				break;
			case CalreVex.DecorSlotState.Unlock:
				gameObject.SetActive(true);
				_collider.enabled = false;
				break;
			case CalreVex.DecorSlotState.Cleaned:
				gameObject.SetActive(true);
				_collider.enabled = false;
				spriteRender.sprite = null;
				break;
			case CalreVex.DecorSlotState.Decorated:
			case CalreVex.DecorSlotState.StateRaced:
				gameObject.SetActive(true);
				_collider.enabled = true;

				break;
			default:
				break;
		}
	}

	public void DisiableAllDecorAnim()
	{
		// Returns without action when the dictionary was never created.
		if (decorAnimDict == null) return;
		foreach (KeyValuePair<int, GameObject> item in decorAnimDict)
		{
			item.Value.SetActive(false);
		}
	}

	public Vector3 SetWorkerPosY()
	{
		// Keeps the slot's x and z and replaces y with the room's PosY: a slot at (3, 7, 0) in a
		// room with PosY 2 gives (3, 2, 0).
		Vector3 offsetWorkerPoint = transform.position;
		// If no room matches, List.Find returns null and the next line throws.
		RoomInfo room = GameManager.Instance.RoomData.roomInfos.Find(x => x.Id == roomSlotInfo.RoomId);
		offsetWorkerPoint.y = room.PosY;
		return offsetWorkerPoint;
	}
}
