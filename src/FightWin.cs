/*
 * Plays a two-stage DOTween victory sequence, then loads the main scene. In the first stage,
 * started from Start, three parallel chains each grow an OhRT piece, slide its text in and out,
 * and then slide a follow-up piece in from a coroutine. Only the third chain continues, through
 * OhHide, to the second stage. There the WinRT pieces converge, scale up tenfold and, when
 * finished, load the main scene. OhRT needs at least nine entries, BgImage six and WinRT three.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;
using UI;
using Config.Manager;
using Config.Script;
using DG;
using UI.Common;
using DG.Tweening;

public class FightWin : MonoBehaviour
{
    public float WinStartValue = 0.3f;
    public float WinBgMove = 0.3f;

    public float OhStartValue = 0.3f;
    public float OhFontStartSpeed = 0.09f;
    public float OhFontStopSpeed = 0.3f;

    public float YeahSpeed = 0.3f;

    public float HideOhPanel = 0.3f;

    public GameObject WinPanelGo;
    public RectTransform WinBgRT;

    public GameObject WinGo;

    public GameObject OhGo;
    /// <summary>
    /// OhRT indices 0-2 are scaled on Y, 3-5 slide out on X and 6-8 slide in on X; BgImage 0-2 fade
    /// with OhRT 0-2, and BgImage 3-5 with OhRT 6-8.
    /// </summary>
    public List<RectTransform> OhRT;
    public List<RectTransform> WinRT;
    public List<Image> BgImage;

    void Start()
    {
        OhShow();
    }

    //===胜利文字前面======胜利文字前面======胜利文字前面======胜利文字前面===//

    void OhShow()
    {
        OhGo.SetActive(true);
        // Zero-duration tweens snap every background to 0.1 alpha and the three scaled pieces to
        // zero height; the last one's OnComplete starts OhStart, so the grow tweens begin only
        // after the snap.
        for (int i = 0; i < BgImage.Count; i++)  BgImage[i].DOFade(0.1f, 0f);
        OhRT[0].DOScaleY(0, 0);
        OhRT[1].DOScaleY(0, 0);
        OhRT[2].DOScaleY(0, 0).OnComplete(OhStart);        
    }

    void OhStart()
    {
        OhFontOneShow();
        OhFontTwoShow();
        OhFontThreeShow();

        // Each piece grows over the same duration as its text slide, while its background fades in
        // over that duration plus 0.4 s.
        OhRT[0].DOScaleY(1, OhFontStartSpeed);
        BgImage[0].DOFade(1,OhFontStartSpeed+0.4f);
        OhRT[1].DOScaleY(1, OhFontStartSpeed - 0.05f);
        BgImage[1].DOFade(1, OhFontStartSpeed -0.05f + 0.4f);
        OhRT[2].DOScaleY(1, OhFontStartSpeed - 0.1f);
        BgImage[2].DOFade(1, OhFontStartSpeed - 0.1f + 0.4f);
    }

    void OhFontOneShow()
    {
        OhRT[3].DOLocalMoveX(274, OhFontStartSpeed).OnComplete(OhFontOneHide).SetEase(Ease.Linear);
    }
    void OhFontTwoShow()
    {
        OhRT[4].DOLocalMoveX(274, OhFontStartSpeed - 0.05f).OnComplete(OhFontTwoHide).SetEase(Ease.Linear);
    }
    void OhFontThreeShow()
    {
        OhRT[5].DOLocalMoveX(274, OhFontStartSpeed-0.1f).OnComplete(OhFontThreeHide).SetEase(Ease.Linear);
    }

    void OhFontOneHide()
    {
        // The exit tweens all wait 0.4 s; the piece shrinks to 0.6 height, not zero, over the stop
        // time plus half of YeahSpeed.
        OhRT[3].DOLocalMoveX(-820, OhFontStopSpeed).SetDelay(0.4f).SetEase(Ease.Linear);
        OhRT[0].DOScaleY(0.6f, OhFontStopSpeed+YeahSpeed/2).SetDelay(0.4f);
        BgImage[0].DOFade(0.1f, OhFontStopSpeed).SetDelay(0.4f);
        StartCoroutine(YeahOneSHow());
    }
    void OhFontTwoHide()
    {
        OhRT[4].DOLocalMoveX(-820, OhFontStopSpeed).SetDelay(0.4f).SetEase(Ease.Linear);
        OhRT[1].DOScaleY(0.6f, OhFontStopSpeed + YeahSpeed / 2).SetDelay(0.4f);
        BgImage[1].DOFade(0.1f, OhFontStopSpeed).SetDelay(0.4f);
        StartCoroutine(YeahTwoSHow());
    }
    void OhFontThreeHide()
    {
        OhRT[5].DOLocalMoveX(-820, OhFontStopSpeed).SetDelay(0.4f).SetEase(Ease.Linear);
        OhRT[2].DOScaleY(0.6f, OhFontStopSpeed + YeahSpeed / 2).SetDelay(0.4f);
        BgImage[2].DOFade(0.1f, OhFontStopSpeed).SetDelay(0.4f);
        StartCoroutine(YeahThreeSHow());
    }

    IEnumerator YeahOneSHow()
    {
        // Waits 0.4 s plus a tenth of the stop time: 0.43 s at the default 0.3, so the follow-up
        // piece starts 0.03 s after the exit tweens.
        yield return new WaitForSeconds(0.4f + OhFontStopSpeed/10);
        OhRT[6].DOLocalMoveX(0, YeahSpeed).SetEase(Ease.Linear);
        BgImage[3].DOFade(1, YeahSpeed+0.3f);

    }
    IEnumerator YeahTwoSHow()
    {
        yield return new WaitForSeconds(0.4f + OhFontStopSpeed / 10);
        OhRT[7].DOLocalMoveX(0, YeahSpeed).SetEase(Ease.Linear);
        BgImage[4].DOFade(1, YeahSpeed + 0.3f);
    }
    IEnumerator YeahThreeSHow()
    {
        yield return new WaitForSeconds(0.4f + OhFontStopSpeed / 10);
        OhRT[8].DOLocalMoveX(0, YeahSpeed).SetEase(Ease.Linear);
        BgImage[5].DOFade(1, YeahSpeed + 0.3f);
        StartCoroutine(OhHide());
    }

    IEnumerator OhHide()
    {
        // Matches the duration of the last background fade, so the panel hides as that fade
        // completes: 0.6 s at defaults.
        yield return new WaitForSeconds(YeahSpeed + 0.3f);
        OhGo.SetActive(false);
        WinShow();
    }




    //===胜利字幕======胜利字幕======胜利字幕======胜利字幕========胜利字幕=====//
    void WinShow()
    {
        WinGo.SetActive(true);
        for (int i = 0; i < WinRT.Count; i++)
        {
            WinRT[i].DOScale(0, 0f);
            WinRT[i].DOLocalMoveY(0,0,false);
        }

        WinBgRT.DOLocalMove(new Vector3(0,0,0), WinBgMove);



        StartCoroutine(WinStart());
    }

    IEnumerator WinStart()
    {
        yield return new WaitForSeconds(0.01f);
        for (int i = 0; i < WinRT.Count; i++)
        {
            WinRT[i].DORotate(new Vector3(0, 0, 0), WinStartValue + 0.3f);

            WinRT[i].DOScale(1, WinStartValue+0.3f);
            // Only pieces 0 and 2 move, in opposite directions with InBack easing; when piece 2
            // arrives after WinStartValue (0.3 s by default), WinBigShow starts.
            if (i == 0)
            {
                WinRT[i].DOLocalMove(new Vector3(-100, -450, 0), WinStartValue).SetEase(Ease.InBack);
            }
            if (i == 2)
            {
                WinRT[i].DOLocalMove(new Vector3(100, 450, 0), WinStartValue).SetEase(Ease.InBack).OnComplete(WinBigShow);
            }
        }
    }

    void WinBigShow()
    {
        WinBgRT.DOScale(10, WinStartValue);
        for (int i = 0; i < WinRT.Count; i++)
        {
            WinRT[i].DOScale(10, WinStartValue).SetDelay(0.3f);
            // Piece 2 gets a second scale tween with the same target and timing, and this one
            // carries the WinHide callback; at defaults WinHide runs 0.6 s after WinBigShow
            // begins.
            if (i == 2)
            {
                WinRT[i].DOScale(10, WinStartValue).SetDelay(0.3f).OnComplete(WinHide);
            }
        }
    }

    void WinHide()
    {
        WinGo.SetActive(false);
        LoadScene.Load(LoadScene.MainScene);
    }

}
