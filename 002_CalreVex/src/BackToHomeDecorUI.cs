/*
 * Leaves decoration mode and returns to the home screen. It cancels any slot preview, restores
 * every top bar, hides the decor selection panel, shows the side and bottom panels, clears
 * IsDecorMode and hides this element.
 */
using DoozyUI;
using CalreVex;
using UnityEngine;

public class BackToHomeDecorUI : BaseUI
{
    public void ShowUIElement()
    {
        uIElement.Show(false);
    }

    public void HideElement()
    {
        uIElement.Hide(false);
    }
    
    public void BackToHome()
    {
        Singleton<SoundController>.Instance.PlayOneShot(SoundType.ButtonClick);

        DecorationController.Instance.CancelPreviewSelectedSlot();

        //Show all topbar
        MainMenuUIController.Instance.PlayerHudPanel.ShowHideAllTopBar(true);

        //Hide decor panel
        MainMenuUIController.Instance.DecorItemSelectionPanel.UIPanel.Hide(false);
        MainMenuUIController.Instance.ShowLeftRightBottomPanel();
        DecorationController.Instance.IsDecorMode = false;

        uIElement.Hide(false);
    }
}
