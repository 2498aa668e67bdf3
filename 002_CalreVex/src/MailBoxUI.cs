/*
 * Shows the mailbox as a recycled scroll list built on LoopListView2, reading mails straight from
 * the profile's MailBoxData by index. The list asks OnGetItemByIndex for each visible row and
 * binds it with MailBoxItem.SetInfo. A MailBoxEvent, listened for while the object is enabled,
 * resets the count and rebinds the shown rows.
 */
using CalreVex;
using SuperScrollView;
using UnityEngine;

public class MailBoxUI : BaseUI
{
    [SerializeField] private LoopListView2 mLoopListView;

    private void Start()
    {
        CreateListMailItem();
    }

    private void CreateListMailItem()
    {
        var itemTotalCount = GameManager.Instance.PlayerProfile.MailBoxProfile.MailBoxData.Count;
        // The count is read once here; later additions or deletions reach the list only through
        // ReloadMail.
        mLoopListView.InitListView(itemTotalCount, OnGetItemByIndex);
    }

    LoopListViewItem2 OnGetItemByIndex(LoopListView2 listView, int index)
    {
        int cellCount = GameManager.Instance.PlayerProfile.MailBoxProfile.MailBoxData.Count;
        // Indexes outside the current mail count return null rather than a row.
        if (index < 0 || index >= cellCount)//  cellCount: total item cell count
        {
            return null;
        }
        
        Mail itemData = GetMailItemDataByIndex(index);
        if (itemData == null)
        {
            return null;
        }

        //Please note this statement when using multi item prefab!!!
        LoopListViewItem2 item = listView.NewListViewItem("mail");
        MailBoxItem itemScript = item.GetComponent<MailBoxItem>();
        itemScript.SetInfo(itemData, index);
        return item;
    }

    Mail GetMailItemDataByIndex(int index)
    {
        if (index < 0 || index >= GameManager.Instance.PlayerProfile.MailBoxProfile.MailBoxData.Count)
            return null;
        
        return GameManager.Instance.PlayerProfile.MailBoxProfile.MailBoxData[index];
    }
    
    private void ReloadMail(MailBoxEvent mailEvent)
    {
        // The count is re-read so that a deleted mail drops out; RefreshAllShownItem then rebinds
        // the visible rows through OnGetItemByIndex.
        mLoopListView.SetListItemCount(GameManager.Instance.PlayerProfile.MailBoxProfile.MailBoxData.Count, false);
        mLoopListView.RefreshAllShownItem();
    }
    
    public override void OnInAnimationStart()
    {
        ExLoopListView2.OnBeginShowItem(mLoopListView);
        base.OnInAnimationStart();
        // Only the life bar is shown while the mailbox is open; all top bars come back in
        // OnOutAnimationStart.
        Singleton<MainMenuUIController>.Instance.PlayerHudPanel.ShowHideTopBarEnum(TopPanelEnum.LifeBar);
    }

    public override void OnOutAnimationStart()
    {
        base.OnOutAnimationStart();
        Singleton<MainMenuUIController>.Instance.PlayerHudPanel.ShowHideAllTopBar(true);
    }

    private void OnEnable()
    {
        EventManager.Instance.AddListener<MailBoxEvent>(ReloadMail);
    }

    private void OnDisable()
    {
        EventManager.Instance.RemoveListener<MailBoxEvent>(ReloadMail);
    }
}
