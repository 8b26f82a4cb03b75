/*
 * Runs a three-step first-play tutorial that is shown only until PlayerPrefs holds SEEN_GUIDE as
 * 1. Start shows step 1 after one second, and each GuideDone event then advances the static
 * counter and posts NeedGuide with the new step. Steps 2 and 3 replay the hand pointer from a slot
 * picked by the static block flags, and the last step saves the flag and fades the guide out.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GuideController : MonoBehaviour
{
    public GameObject _myhand;
    public Text _txtStart;
    public GameObject _txtTap;
    /// <summary>
    /// Current step: 0 when no guide runs, 1 to 3 while it runs, and reaching 4 ends it.
    /// </summary>
    public static int isGuide=0;
    public static bool isFirstBlock;
    public static bool isSecondBlock;
    private Vector3 _1Start = new Vector3(-205, -498);
    private Vector3 _2Start = new Vector3(16, -498);
    private Vector3 _3Start = new Vector3(235, -498);
    /// <summary>
    /// Statics keep their values across scene loads, so they are reset here before the saved flag
    /// decides whether to hide the guide.
    /// </summary>
    private void Awake()
    {
        isFirstBlock = false;
        isSecondBlock = false;
        isGuide = 0;
        if (PlayerPrefs.GetInt("SEEN_GUIDE", 0) == 1)
        {
            gameObject.SetActive(false);
        }
        else
        {
            isGuide = 1;
        }
    }

    private void OnEnable()
    {
        this.RegisterListener(EventID.GuideDone, (sender, param) => {
            GuideDone();
        });
    }

    void Start()
    {
        StartCoroutine(Show());
    }

    IEnumerator Show()
    {
        yield return new WaitForSeconds(1);
        this.PostEvent(EventID.NeedGuide,isGuide);
        _myhand.transform.localPosition = _1Start;
        _myhand.SetActive(true);
        // Snapped move to the step-1 target after a one-second delay, and the hand hides when it
        // arrives.
        _myhand.transform.DOLocalMove(new Vector3(-12, -5), 2, true).SetDelay(1).OnComplete(CompleteGuide);
    }

    private void GuideDone()
    {
        isGuide++;
        // Starting from step 1, the third GuideDone call brings the count to 4 and finishes the
        // guide.
        if (isGuide >= 4)
        {
            isGuide = 0;
            PlayerPrefs.SetInt("SEEN_GUIDE", 1);
            _txtTap.SetActive(false);
            _txtStart.gameObject.SetActive(true);
            // Three yoyo loops pulse the text before the whole guide object is switched off.
            _txtStart.DOFade(0.2f, 1).SetLoops(3, LoopType.Yoyo).OnComplete(DisableGuide);
            return;
        }
        else
        {
            this.PostEvent(EventID.NeedGuide,isGuide);
        }
        if (isGuide == 2)
        {
            // Kills an unfinished move so two tweens never drive the hand at once, and hides it as
            // the tween's completion would have.
            if (_myhand.activeSelf)
            {
                _myhand.transform.DOKill();
                CompleteGuide();
            }
            if (isSecondBlock)
            {
                _myhand.transform.localPosition = _1Start;
            }
            else
            {
                _myhand.transform.localPosition = _2Start;
            }
            _myhand.SetActive(true);
            _myhand.transform.DOLocalMove(new Vector3(-15, -10), 2, true).SetDelay(1).OnComplete(CompleteGuide);
        }
        else if (isGuide == 3)
        {
            if (_myhand.activeSelf)
            {
                _myhand.transform.DOKill();
                CompleteGuide();
            }
            // With both flags set the third slot is used, with only the first the second slot, and
            // otherwise the first.
            if (isFirstBlock)
            {
                if (isSecondBlock)
                {
                    _myhand.transform.localPosition = _3Start;
                }
                else
                {
                    _myhand.transform.localPosition = _2Start;
                }
            }
            else
            {
                _myhand.transform.localPosition = _1Start;
            }
            _myhand.SetActive(true);
            _myhand.transform.DOLocalMove(new Vector3(49, -74), 2, true).SetDelay(1).OnComplete(CompleteGuide);
        }
    }

    private void CompleteGuide()
    {
        _myhand.SetActive(false);
    }

    private void DisableGuide()
    {
        gameObject.SetActive(false);
    }
}
