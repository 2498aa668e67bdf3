/*
 * Plays a curtain transition around an asynchronous scene load. LoadScene turns on the overlay
 * objects and starts CoLoadLevel. That coroutine closes the curtain and fades in a random hint and
 * the loading text, records the scene change on GameManager, and waits for its CheckLoadMoreLevel.
 * It then loads the scene, fades the overlay out and opens the curtain. The isShowDot flag and
 * CoShowDot handle let the finish animation end the dot loop that the fade-in started.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DoozyUI;
using DG.Tweening;
using Coffee.UIEffects;
using Sirenix.Utilities;
using TMPro;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;

using Spine.Unity;

[Singleton(nameof(LoadingScreen), true)]
public class LoadingScreen : Singleton<LoadingScreen>
{
    public static class SCENE_LIST { public const int MAIN = UnityConstants.Scenes.MainMenu, MATCH3_2 = UnityConstants.Scenes.GamePlay; }
    [SerializeField] Image imageBg;
    AsyncOperation asyncOperation;
    [SerializeField] UIElement uiElement;
    [SerializeField] GameObject canvas;
    [SerializeField] SkeletonGraphic curtainEffect;
    [SerializeField] Camera camera;
    [SerializeField] Image hintImg;
    [SerializeField] Sprite[] hintSprites;
    [SerializeField] TextMeshProUGUI loadingTxt;
    [SerializeField] TextMeshProUGUI dotTxt;
    bool isShowDot;
    Coroutine CoShowDot;
    readonly WaitForSeconds curtainStartAnimTime = WaitUtils.Wait0p3Sec;
    readonly WaitForSeconds curtainFinishAnimTime = WaitUtils.Wait0p3Sec;
    readonly WaitForSeconds hintAppearTime = WaitUtils.Wait0p3Sec;
    readonly WaitForSeconds sceneLoatIntervalTime = WaitUtils.Wait0p5Sec;
    readonly WaitForSeconds waitText = WaitUtils.Wait0p2Sec;
    
    public void LoadScene(int nextScene)
    {
        loadingTxt.gameObject.SetActive(true);
        dotTxt.maxVisibleCharacters = 0;
        dotTxt.gameObject.SetActive(true);
        hintImg.gameObject.SetActive(true);
        curtainEffect.gameObject.SetActive(true);
        // Clearing the tracks drops any open animation left from the previous transition, so the
        // close animation starts from a clean state.
        curtainEffect.AnimationState.ClearTracks();
        
        StartCoroutine(CoLoadLevel(nextScene));
    }
    System.Collections.IEnumerator checkInternetConnection(System.Action<bool> action)
    {
        WWW www = new WWW("http://google.com");
        yield return www;
        if (www.error != null) action(false);
        else action(true);
    }
    System.Collections.IEnumerator CoLoadLevel(int nextScene)
    {
        yield return StartCoroutine(StartCurtainAnim());

        // The old value must be copied before currentScene is overwritten, or oldScene would end
        // up equal to the new scene.
        SerializedSingleton<GameManager>.Instance.oldScene = SerializedSingleton<GameManager>.Instance.currentScene;
        SerializedSingleton<GameManager>.Instance.currentScene = nextScene;

        yield return StartCoroutine( SerializedSingleton<GameManager>.Instance.CheckLoadMoreLevel());

        asyncOperation = SceneManager.LoadSceneAsync(nextScene);
        asyncOperation.allowSceneActivation = true;

        yield return StartCoroutine(  Load(asyncOperation) );

        yield return StartCoroutine( FinishCurtainAnim() );
    }
    IEnumerator StartCurtainAnim()
    {
        imageBg.raycastTarget = true;
        loadingTxt.color = new Color(1,1,1,0);
        hintImg.color = new Color(1,1,1,0);
        // A zero-duration tween sets the scale at once, so the later grow tweens start from 0.3.
        hintImg.transform.DOScale(0.3f, 0);
        loadingTxt.transform.DOScale(0.3f,0);

        // The upper bound of the int overload is exclusive, so every sprite can be picked;
        // hintSprites needs at least one entry.
        int random = Random.Range(0, hintSprites.Length);
        hintImg.sprite = hintSprites[random];
        
        // Close plays on track 1 and open on track 2, on the tracks cleared in LoadScene.
        curtainEffect.AnimationState.SetAnimation(1, "close", false);
        
        yield return curtainStartAnimTime;
        
        hintImg.DOFade(1, 0.3f);
        hintImg.transform.DOScale(1, 0.3f).SetEase(Ease.OutBack);
        loadingTxt.DOFade(1, 0.3f).OnComplete(() =>
        {
            isShowDot = true;
            // Dots start only once the text is fully visible.
            CoShowDot = StartCoroutine(CoShowDotAnim());
        });
        loadingTxt.transform.DOScale(1, 0.3f).SetEase(Ease.OutBack);

        yield return hintAppearTime;
    }
    
    IEnumerator FinishCurtainAnim()
    {
        hintImg.DOFade(0, 0.3f);
        hintImg.transform.DOScale(0.3f, 0.3f).SetEase(Ease.InBack);
        loadingTxt.DOFade(0, 0.3f);
        isShowDot = false;
        StopCoroutine(CoShowDot);
        dotTxt.gameObject.SetActive(false);
        loadingTxt.transform.DOScale(0.3f, 0.3f).SetEase(Ease.InBack);
        yield return hintAppearTime;

        curtainEffect.AnimationState.SetAnimation(2, "open", false);
        
        yield return curtainFinishAnimTime;
        curtainEffect.gameObject.SetActive(false);
        hintImg.gameObject.SetActive(false);
        loadingTxt.gameObject.SetActive(false);
        imageBg.raycastTarget = false;
    }
    
    IEnumerator CoShowDotAnim()
    {
        int index = 0; 
        while (isShowDot)
        {
            // This cycles the visible count from 0 to the text length and back, every 0.2 seconds;
            // for a three-character text it shows 0, 1, 2, 3, then 0 again.
            dotTxt.maxVisibleCharacters = index;
            yield return waitText;
            index++;
            if (index > dotTxt.text.Length)
            {
                index = 0;
            }
        }
    }
	IEnumerator Load(AsyncOperation ass)
	{
        float waitTime = 0;
        while (ass.progress < 0.9f)
        {
            // Each poll adds 0.5 to match the 0.5-second wait, so waitTime estimates the time
            // spent polling.
            waitTime += 0.5f;
            yield return sceneLoatIntervalTime;
        }
        yield return sceneLoatIntervalTime;
        // This pads short loads. A load already at 0.9 waits 0.5 seconds plus 1 second. One poll
        // gives 0.5, 0.5 and then 0.5 more.
        if (waitTime < 1)
        {
            yield return new WaitForSeconds(1-waitTime);
        }
	}
}
