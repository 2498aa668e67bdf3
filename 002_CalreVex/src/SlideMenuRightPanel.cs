/*
 * Slides a row of menu buttons out from the "more" button and back, and opens the panel behind
 * each button. StartMoving toggles the menu, rotates the more button, tweens each item with
 * DOTween and raises EventShowGroup so RightMainUI can hide or restore its bubble. isMoving and
 * DisableButton stay set until the last tween calls onLeanComplete. Only then does a collapse hide
 * activeObject.
 */
using DG.Tweening;
using DoozyUI;
using Gley.TrafficSystem;
using CalreVex;
using System.Collections;
using UnityEngine;

public class SlideMenuRightPanel : MonoBehaviour
{
	private void Start()
	{
		this.eventShow = new EventShowGroup();
		this.DisableButton.SetActive(false);
		this.activeObject.SetActive(false);
		EventManager.Instance.AddListener<EventSlidebar>(new EventManager.EventDelegate<EventSlidebar>(this.OnHideSlideBar));
	}

	private void OnDestroy()
	{
		EventManager.Instance.RemoveListener<EventSlidebar>(new EventManager.EventDelegate<EventSlidebar>(this.OnHideSlideBar));
	}

	public void OnHideSlideBar(EventSlidebar eventSlidebar)
	{
		if (eventSlidebar.isShowMenubar && this.isExpand)
		{
			if ((this.btnShowMore) && this.isRotate)
			{
				this.rotateObject(this.btnShowMore.transform, new Vector3(0f, 0f, 0f));
			}
			this.MoveCoroutineIn();
			this.isExpand = false;
		}
	}

	/// <summary>
	/// A call while tweens run is ignored after DisableButton is shown. The step is the first
	/// item's width plus objectSpace, negated when isMenuInTop is set. For example, width 100 with
	/// space 20 gives 120, so item 0 shifts 120 and item 1 shifts 240.
	/// </summary>
	public void StartMoving()
	{
		this.DisableButton.SetActive(true);
		if (this.isMoving)
		{
			return;
		}
		if (this.listObjects.Length == 0)
		{
			return;
		}
		this.activeObject.SetActive(true);
		this.offsetX = this.listObjects[0].GetComponent<RectTransform>().sizeDelta.x + this.objectSpace;
		if (this.isMenuInTop)
		{
			this.offsetX *= -1f;
		}
		if (!this.isExpand)
		{
			if ((this.btnShowMore) && this.isRotate)
			{
				if (!(this.isMenuInTop))
				{
					this.rotateObject(this.btnShowMore.transform, new Vector3(0f, 0f, 90f + 180f));
				}
				else
				{
					this.rotateObject(this.btnShowMore.transform, new Vector3(0f, 0f, -90f - 180f));
				}
			}
			this.MoveCoroutineOut();
			this.isExpand = true;
			this.eventShow.isShowGroup = true;
			EventManager.Instance.Raise(this.eventShow);
			return;
		}
		else
		{
			if ((this.btnShowMore) && this.isRotate)
			{
				this.rotateObject(this.btnShowMore.transform, new Vector3(0f, 0f, 0f));
			}
			this.MoveCoroutineIn();
			this.isExpand = false;
			this.eventShow.isShowGroup = false;
			EventManager.Instance.Raise(this.eventShow);
		}
	}

	/// <summary>
	/// Items move from their current local position, each by the step times its index plus one.
	/// </summary>
	private void MoveCoroutineOut()
	{
		this.DisableButton.SetActive(true);
		this.isMoving = true;
		for (int i = this.listObjects.Length - 1; i >= 0; i--)
		{
			Vector3 pos = this.listObjects[i].transform.localPosition;
			pos.x -= this.offsetX * (i + 1);
			if (i == 0)
			{
				this.moveOutObject(i, this.listObjects[i], pos, new System.Action(this.onLeanComplete));
			}
			else
			{
				this.moveOutObject(i, this.listObjects[i], pos, null);
			}
		}
	}

	private void MoveCoroutineIn()
	{
		this.DisableButton.SetActive(true);
		this.isMoving = true;
		for (int i = 0; i < this.listObjects.Length; i++)
		{
			if (i == this.listObjects.Length - 1)
			{
				this.moveInObject(i, this.listObjects[i], Vector3.zero, new System.Action(this.onLeanComplete));
			}
			else
			{
				this.moveInObject(i, this.listObjects[i], Vector3.zero, null);
			}
		}
	}

	/// <summary>
	/// The delay grows as the index falls: with 4 items and speed 0.5, indices 0 to 3 wait 0.375,
	/// 0.25, 0.125 and 0, so item 0 finishes last and carries the callback. Scale jumps to 0.65 at
	/// once, then grows back to 1 during the move.
	/// </summary>
	private void moveOutObject(int _index, CanvasGroup go, Vector3 pos, System.Action completedCallback = null)
	{
		float time = speed / this.listObjects.Length * (this.listObjects.Length - _index - 1);
		go.transform.DOScale(0.65f, 0);
		go.transform.DOLocalMove(pos, speed).SetEase(typeIn).SetDelay(time);
		go.transform.DOScale(1f, speed).SetEase(typeIn).SetDelay(time).OnComplete(() =>
		{
			completedCallback?.Invoke();
		});
	}

	/// <summary>
	/// Here the delays run the other way, index times speed over the count, so the last item
	/// finishes last. Items return to local zero and shrink to 0.65.
	/// </summary>
	private void moveInObject(int _index, CanvasGroup go, Vector3 pos, System.Action completedCallback = null)
	{
		float total = speed / listObjects.Length;
		float time = total * _index;
		go.transform.DOScale(0.65f, speed).SetEase(typeIn).SetDelay(time);
		go.transform.DOLocalMove(pos, speed).SetEase(typeIn).SetDelay(total * _index).OnComplete(() =>
		{
			completedCallback?.Invoke();
		});
	}

	private void rotateObject(Transform go, Vector3 pos)
	{
		go.DOLocalRotate(pos, this.speed).SetEase(this.typeRotate);
	}

	/// <summary>
	/// isExpand has already flipped when the tweens started, so activeObject is hidden only after a
	/// collapse.
	/// </summary>
	private void onLeanComplete()
	{
		this.isMoving = false;
		this.DisableButton.SetActive(false);
		if (!this.isExpand)
		{
			this.activeObject.SetActive(false);
		}
	}

	/// <summary>
	/// Each Show method checks its panel reference, because the coroutine uses that reference a
	/// frame later without checking.
	/// </summary>
	public void ShowMailbox()
	{
		if (MainMenuUIController.Instance.MailBoxUI != null)
		{
			ShowPanel(EnumPanelUI.MailBox);
		}
	}

	public void ShowDailyGif()
	{
		if (MainMenuUIController.Instance.DailyGiftUICanvas != null)
		{
			ShowPanel(EnumPanelUI.DailyGift);
		}
	}

	public void ShowGuestpedia()
	{
		if (MainMenuUIController.Instance.GuestpediaUICanvas != null)
		{
			ShowPanel(EnumPanelUI.Guestpedia);
		}
	}

	public void ShowAchievementUI()
	{
		if (MainMenuUIController.Instance.AchievementCanvasUI != null)
		{
			ShowPanel(EnumPanelUI.Achievement);
		}
	}

	public void ShowSetting()
	{
		if (MainMenuUIController.Instance.SettingUI != null)
		{
			ShowPanel(EnumPanelUI.Setting);
		}
	}

	public void ShowLuckySpin()
	{
		if (MainMenuUIController.Instance.LuckyWheelUICanvas != null)
		{
			ShowPanel(EnumPanelUI.LuckyWheel);
		}
	}

	public void ShowOnlineGif()
	{
		if (MainMenuUIController.Instance.OnlineGiftUICanvas != null)
		{
			ShowPanel(EnumPanelUI.OnlineGif);
		}
	}

	private void ShowPanel(EnumPanelUI panelUI)
	{
		SoundController.Instance.PlayOneShot(SoundType.ButtonClick);
		StartCoroutine(IeShowpanel(panelUI));
	}

	/// <summary>
	/// The click sound plays at once, and the panel is shown on the following frame.
	/// </summary>
	private IEnumerator IeShowpanel(EnumPanelUI panelUI)
	{
		yield return WaitUtils.WaitForFrame;
		switch (panelUI)
		{
			case EnumPanelUI.DailyGift:
				MainMenuUIController.Instance.DailyGiftUICanvas.UiElement.Show(false);
				break;
			case EnumPanelUI.LuckyWheel:
				MainMenuUIController.Instance.LuckyWheelUICanvas.UiElement.Show(false);
				break;
			case EnumPanelUI.Setting:
				MainMenuUIController.Instance.SettingUI.UiElement.Show(false);
				break;
			case EnumPanelUI.Guestpedia:
				MainMenuUIController.Instance.GuestpediaUICanvas.UiElement.Show(false);
				break;
			case EnumPanelUI.MailBox:
				MainMenuUIController.Instance.MailBoxUI.UiElement.Show(false);
				break;
			case EnumPanelUI.OnlineGif:
				MainMenuUIController.Instance.OnlineGiftUICanvas.UiElement.Show(false);
				break;
			case EnumPanelUI.Achievement:
				MainMenuUIController.Instance.AchievementCanvasUI.UiElement.Show(false);
				break;
			default:
				break;
		}
	}

	[SerializeField]
	public CanvasGroup[] listObjects;
	public Ease typeIn;
	public Ease typeOut;
	public Ease typeRotate;
	/// <summary>
	/// Used as the duration of every move, scale and rotate tween, and as the total spread of the
	/// stagger delays.
	/// </summary>
	public float speed = 0.5f;
	public float delayTime = 0.1f;
	public GameObject btnShowMore;
	public GameObject DisableButton;
	[SerializeField]
	private float objectSpace = 20f;
	[SerializeField]
	private bool isRotate = true;
	private float offsetX;
	public bool isMenuInTop;
	[SerializeField]
	private GameObject background;
	[SerializeField]
	public GameObject activeObject;
	private bool isExpand;
	private bool isMoving;
	/// <summary>
	/// Flips as soon as a slide starts, not when its tweens finish.
	/// </summary>
	public bool IsExpand => isExpand;
	private EventShowGroup eventShow;
}
