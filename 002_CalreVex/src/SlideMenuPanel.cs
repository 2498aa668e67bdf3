/*
 * Toggles a slide-out menu. Each StartMoving call either fans the collected child transforms out
 * along x with staggered DOTween moves, or brings them back. On the same call it rotates the
 * settings button and shows or hides the extra panel and the background. Start gathers the direct
 * children into listObjects. isExpand decides which direction the next call takes. isMoving makes
 * a call do nothing while it is true: each tween sets it, and each tween's completion clears it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SlideMenuPanel : MonoBehaviour
{
    public bool isMenuInTop = false;
    public float speed = 0.4f, delayTime = 0.1f;
    public Ease typeIn;
    public Ease typeOut;
    public Ease typeRotate;
    public GameObject moreGamePanel;
    public GameObject btnSetting;
    public List<Transform> listObjects = new List<Transform>();
    private float offsetX;
    [SerializeField] private GameObject background;
    private bool isExpand = false, isMoving = false;

    private void Start()
    {
        // Children are appended after any entries already serialized in listObjects. Children
        // added after Start are not picked up.
        foreach (Transform item in transform)
        {
            listObjects.Add(item);
        }
    }
    
    public void StartMoving()
    {
        if (!isMoving)
        {
            if (listObjects.Count <= 0)
            {
                return;
            }

            // The step is the first item's Image width plus 25 spacing. For a width of 100,
            // offsetX is 125, so item 0 moves 125 and item 2 moves 375. It is negated for a top
            // menu, so items slide the opposite way along x.
            offsetX = listObjects[0].GetComponent<Image>().rectTransform.sizeDelta.x + 25;
            
            if (isMenuInTop)
            {
                offsetX *= -1;
            }

            if (!isExpand)
            {
                if (btnSetting)
                {
                    if (!isMenuInTop)
                    {
                        rotateObject(btnSetting, new Vector3(0f, 0f, 270f));
                    }
                    else
                    {
                        rotateObject(btnSetting, new Vector3(0f, 0f, -270f));
                    }
                }

                if (moreGamePanel)
                {
                    moreGamePanel.SetActive(true);
                }

                // StartCoroutine runs up to the first yield right away, so the first item starts
                // moving in this call.
                StartCoroutine(MoveCoroutineOut());
                isExpand = true;
                background.SetActive(true);
            }
            else
            {
                if (btnSetting)
                {
                    rotateObject(btnSetting, new Vector3(0f, 0f, 0f));
                }

                if (moreGamePanel)
                {
                    moreGamePanel.SetActive(false);
                }

                StartCoroutine(MoveCoroutineIn());
                background.SetActive(false);
                isExpand = false;
            }
        }
    }

    private IEnumerator MoveCoroutineOut()
    {
        // The outward pass starts with the last item, and each later move starts delayTime after
        // the one before.
        for (int i = listObjects.Count - 1; i >= 0; i--)
        {
            Vector3 pos = listObjects[i].transform.localPosition;
            // Offsets are added to the item's current local position.
            pos.x += offsetX * (i + 1);
            moveOutObject(listObjects[i].gameObject, pos);
            yield return new WaitForSeconds(delayTime);
        }
    }

    private IEnumerator MoveCoroutineIn()
    {
        for (int i = 0; i < listObjects.Count; i++)
        {
            // Collapsing always returns each item to the panel's local origin, not to the position
            // it had before expanding.
            moveInObject(listObjects[i].gameObject, Vector3.zero);
            yield return new WaitForSeconds(delayTime);
        }
    }

    private void moveOutObject(GameObject go, Vector3 pos)
    {
        // isMoving is a single flag shared by every tween, and whichever tween completes first
        // clears it.
        isMoving = true;
        go.transform.DOLocalMove(pos, speed).SetEase(typeOut).OnComplete(onLeanComplete);
    }

    private void moveInObject(GameObject go, Vector3 pos)
    {
        isMoving = true;
        go.transform.DOLocalMove(pos, speed).SetEase(typeIn).OnComplete(onLeanComplete);
    }

    private void rotateObject(GameObject go, Vector3 pos)
    {
        isMoving = true;
        go.transform.DOLocalRotate(pos, speed).SetEase(typeRotate).OnComplete(onLeanComplete);
    }

    private void onLeanComplete()
    {
        isMoving = false;
    }
}
