/*
 * Plays the intro story: a Spine animation with music, then a video, then loads scene 4. Delay
 * waits WaitUtils.Wait3Secs, starts the music and the Story animation, and schedules the video for
 * the first animation's duration plus 0.5 seconds. The skip button stops the pending coroutines
 * and plays the video at once. The video's end event loads the next scene.
 */
using ValtaRa.Utils;
using ValtaRa.CameraTools;
using System.Collections;
using CalreVex;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class StoryController : MonoBehaviour
{
    //---------------------------------------------
    // EXPOSED VARIABLES
    //---------------------------------------------
    [SerializeField] SpriteRenderer backgroundRenderer;

    [SerializeField] SkeletonAnimation animStory;

    [SerializeField] Button skipButton;

    [SerializeField] RawImage videoTexture;

    [SerializeField] VideoPlayer videoPlayer;

    [SerializeField] AudioClip storyMusic;

    //---------------------------------------------
    // PRIVATE VARIABLES
    //---------------------------------------------
    private float storyLength;

    private Coroutine waitToShowVideo;

    //---------------------------------------------
    private void Awake()
    {
        // The serialized animStory is replaced by a fresh instance at (0, -8, 0) before Start
        // reads its skeleton data.
        animStory = Instantiate(GameManager.Instance.StoryAnim, new Vector3(0, -8, 0), Quaternion.identity);
    }

    private void Start()
    {
        videoTexture.gameObject.SetActive(false);
        SetBackground(); 
        // Duration of animation 0 in the skeleton data; the video timing is based on it.
        storyLength = animStory.SkeletonDataAsset.GetAnimationStateData().skeletonData.Animations.Items[0].Duration;
        StartCoroutine(Delay());
    }

    IEnumerator CoWaitToShowVideo()
    {
        // For example, a 6-second animation brings the video in 6.5 seconds after the animation
        // starts.
        yield return new WaitForSeconds(storyLength + 0.5f);
        waitToShowVideo = null;
        PlayVideo();
    }

    private void PlayVideo()
    {
        Singleton<SoundController>.Instance.StopMusic();
        animStory.gameObject.SetActive(false);
        videoTexture.gameObject.SetActive(true);
        videoPlayer.Play();
        // The handler is removed before it is added, so it stays registered only once.
        videoPlayer.loopPointReached -= OnVideoFinished;
        videoPlayer.loopPointReached += OnVideoFinished;
    }

    private void OnVideoFinished(VideoPlayer source)
    {
        Singleton<LoadingScreen>.Instance.LoadScene(4);
    }

    public void BtnSkipClick()
    {
        skipButton.gameObject.SetActive(false);
        // This also stops Delay, so skipping during the first wait means the music and animation
        // never start.
        StopAllCoroutines();
        if (waitToShowVideo != null)
        {
            StopCoroutine(waitToShowVideo);
            waitToShowVideo = null;
        }
        
        PlayVideo();
    }

    private void SetBackground()
    {
        Rect screenRect = CameraTools.GetScreenRect();
        backgroundRenderer.size = new Vector2(screenRect.width, screenRect.width);
    }

    IEnumerator Delay()
    {
        yield return WaitUtils.Wait3Secs;

        Singleton<SoundController>.Instance.PlayMusic(storyMusic);
        animStory.AnimationState.SetAnimation(0, AnimatorParameters.Story, false);

        waitToShowVideo = StartCoroutine(CoWaitToShowVideo());
    }
}
