/*
 * Loads GameManager.Instance.currentScene asynchronously and fills a progress bar, holding the
 * scene back until the bar reaches full. Update copies the real load progress into loadingIndex.
 * Once loading nears 0.9, a single DOTween tween carries loadingIndex to 1, and the tween's
 * completion allows activation.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoadingScene : MonoBehaviour
{
    public Image LoadingBar;
    public float smoothTime = 1f;
    public float loadingIndex;
    private AsyncOperation ao;
    private bool isAdding;

    private void Start()
    {
        StartCoroutine(Load());
    }

    private IEnumerator Load()
    {
        ao = SceneManager.LoadSceneAsync(GameManager.Instance.currentScene);
        // While activation is held back, Unity's progress stops at 0.9, which is why the loop
        // waits for 0.89.
        ao.allowSceneActivation = false;
        while (ao.progress < 0.89f)
        {
            if(!isAdding)
            {
                isAdding = true;
                // isAdding ensures the tween starts only once.
                DOTween.To(() => loadingIndex, x => loadingIndex = x, 1f, smoothTime).OnUpdate(() => tweenOnUpdateCallBack(loadingIndex)).OnComplete(OnLoadTo09Done);
            }
            yield return null;
        }
        yield return ao;
    }

    private void Update()
    {
        // After loadingIndex passes this threshold, Update stops overwriting it with ao.progress,
        // leaving only the tween to drive it.
        if (loadingIndex < 0.895555f)
        {
            loadingIndex = ao.progress;
        }
        LoadingBar.fillAmount = loadingIndex;
    }

    private void OnLoadTo09Done()
    {
        ao.allowSceneActivation = true;
    }

    void tweenOnUpdateCallBack(float newValue)
    {
        LoadingBar.fillAmount = loadingIndex;
    }
}
