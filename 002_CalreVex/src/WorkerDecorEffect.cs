/*
 * Drives a Spine worker animation together with its own AudioSource. WaitAppear, WaitFix and
 * WaitFinish each pick an animation by type (1 or anything else), start a sound and yield for a
 * duration read from the skeleton data's animation list at a fixed position. PlayOneShot and
 * PlayOneShotLoop set the clip and a volume of 1 or 0 from the player profile, and both do nothing
 * while the AudioSource is disabled. A SoundDecorEvent listener, added in OnEnable and removed in
 * OnDestroy, updates the volume of a sound that is already playing.
 */
using Spine.Unity;
using System.Collections;
using UnityEngine;

public class WorkerDecorEffect : MonoBehaviour
{
    string fix1 = "1_Fix";
    string fix2 = "2_Fix";
    string appear_1 = "1_appear";
    string appear_2 = "2_appear";
    string finish_1 = "1_finish";
    string finish_2 = "2_finish";
    string idle = "idle";
    string move = "move";

    [SerializeField] private SkeletonAnimation spineAnimation;
    [SerializeField] private AudioSource soundSource;
    [SerializeField] private AudioClip appearSound;
    [SerializeField] private AudioClip decorSound1;
    [SerializeField] private AudioClip decorSound2;

    private void OnEnable()
    {
        EventManager.Instance.AddListener<SoundDecorEvent>(OnSoundDecorEvent);
    }

    private void OnDestroy()
    {
        EventManager.Instance.RemoveListener<SoundDecorEvent>(OnSoundDecorEvent);
    }

    void OnSoundDecorEvent(SoundDecorEvent sound)
    {
        // Volume is switched only between full and silent, and a disabled source is left as it is.
        if(soundSource.enabled) 
        { 
            soundSource.volume = sound.IsSoundOnOff ? 1 : 0;
        }
    }

    public void PlayOneShotLoop(AudioClip audio)
    {
        if(!soundSource.enabled)
        {
            return;
        }

        if (audio != null)
        {
            // Any clip already playing on the same source is replaced, because both play methods
            // share one AudioSource.
            soundSource.clip = audio;
            soundSource.loop = true;
            soundSource.volume = GameManager.Instance.PlayerProfile.IsSoundOn ? 1 : 0;
            soundSource.Play();
        }
    }

    public void PlayOneShot(AudioClip audio, System.Action finishedAction = null)
    {
        if (!soundSource.enabled)
        {
            return;
        }

        if (audio != null)
        {
            soundSource.clip = audio;
            soundSource.loop = false;
            soundSource.volume = GameManager.Instance.PlayerProfile.IsSoundOn ? 1 : 0;
            soundSource.Play();
            
            if(finishedAction != null)
            {
                // The callback is awaited only when a clip actually started; with a null clip or a
                // disabled source it is never called.
                StartCoroutine(WaitToFinishSound(finishedAction));
            }
        }
    }

    private IEnumerator WaitToFinishSound(System.Action finishedAction)
    {
        // This checks isPlaying every frame, so the callback fires on the first frame after the
        // clip stops, whether it ended or was stopped.
        yield return new WaitUntil(() => !soundSource.isPlaying);
        finishedAction?.Invoke();
    }

    public void StopPlayOneShotLoop()
    {
        if (soundSource != null)
        {
            // This stops whatever is on the source, including a non-looping clip.
            soundSource.Stop();
        }
    }

    public IEnumerator WaitAppear(int type)
    {
        // Only the type 1 appear animation loops.
        spineAnimation.loop = type == 1 ? true : false;
        spineAnimation.AnimationName = type == 1 ? appear_1 : appear_2;
        PlayOneShot(appearSound);

        // The wait comes from the animation at position 1 or 4 in the skeleton's list, not from
        // the animation just set by name, so reordering the skeleton's animations changes how long
        // this waits.
        int index = type == 1 ? 1 : 4;
        yield return new WaitForSeconds(spineAnimation.SkeletonDataAsset.GetAnimationStateData().skeletonData.Animations.Items[index].Duration);
    }

    public IEnumerator WaitFix(int type, bool loop)
    {
        spineAnimation.loop = true;
        spineAnimation.AnimationName = type == 1 ? fix1 : fix2;
        if(!loop)
        {
            // In the non-looping case, decorSound1 plays twice back to back: the second play
            // starts from the first one's finish callback.
            PlayOneShot(decorSound1, () =>
            {
                PlayOneShot(decorSound1, null);
            });
        }
        else
        {
            PlayOneShotLoop(decorSound1);
        }
        // Both types wait for the length of the animation at position 3.
        yield return new WaitForSeconds(spineAnimation.SkeletonDataAsset.GetAnimationStateData().skeletonData.Animations.Items[3].Duration);
    }

    public IEnumerator WaitFinish(int type)
    {
        spineAnimation.loop = false;
        spineAnimation.AnimationName = type == 1 ? finish_1 : finish_2;
        PlayOneShot(decorSound2);

        // The finish wait reads position 2 or 5 by type, with the same reliance on animation order
        // as WaitAppear.
        int index = type == 1 ? 2 : 5;
        yield return new WaitForSeconds(spineAnimation.SkeletonDataAsset.GetAnimationStateData().skeletonData.Animations.Items[index].Duration);
    }
}
