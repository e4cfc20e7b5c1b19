/*
 * Waits on a frozen game until the player dismisses it, then resumes play. Show stores the
 * optional callback passed as panel data and freezes time. Hiding the panel while it is active is
 * what resumes: it sets the game state to Playing, restores normal time, switches to the in-game
 * panel and runs the callback.
 */
using Sydelio.Common;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameResumePanel : MonoFrame
{
    #region Inspector Fields

    [SerializeField, Header("Countdown")] private TMPro.TMP_Text txtCount;

    #endregion

    /// <summary>
    /// Callback taken from the data passed to Show; null when none was given.
    /// </summary>
    private Action resumeCallback;

    public override void Show(object arrayData = null, bool animated = false)
    {
        base.Show(arrayData, animated);
        // The data must be an Action or null; MenuEndGame.ShowGameResumePanel passes its callback
        // here.
        resumeCallback = (Action) arrayData;
        tapGroundToHide = true;
        Time.timeScale = 0;
        txtCount.fontSize = 30;
        txtCount.text = "TAP TO CONTINUE";
    }

    public override void Hide(bool animated = true)
    {
        // Only an active panel resumes, so hiding an already hidden panel leaves state and time
        // scale alone.
        if (gameObject.activeInHierarchy)
        {
            Resume((Action) resumeCallback);
        }
        base.Hide(false);
    }

    private void Resume(Action callback)
    {
        GameManager.Instance.gameState = GameState.Playing;
        Time.timeScale = 1;
        MenuEndGame.Instance.ShowIngamePanel();
        // The callback runs last, after the game is already Playing at normal speed.
        if(callback!=null)
            callback();
    }

    IEnumerator PauseWaitResume()
    {
        Time.timeScale = 0.0000001f;
        txtCount.text = string.Format("{0}", 3 * Time.timeScale);
        yield return new WaitForSeconds(3 * Time.timeScale);
        Global.Instance.SetGameState(GameState.Playing);
        Time.timeScale = 1;
    }

    IEnumerator IEResumeCounter(int resumetime, Action callback)
    {
        Time.timeScale = 0.0000001f;

        float pauseEndTime = Time.realtimeSinceStartup + resumetime;

        float number3 = Time.realtimeSinceStartup + 1;
        float number2 = Time.realtimeSinceStartup + 2;
        float number1 = Time.realtimeSinceStartup + 3;

        while (Time.realtimeSinceStartup < pauseEndTime)
        {
            if (Time.realtimeSinceStartup <= number3)
                txtCount.text = "3";
            else
                if (Time.realtimeSinceStartup <= number2)
                txtCount.text = "2";
            else
                    if (Time.realtimeSinceStartup <= number1)
                txtCount.text = "1";

            yield return null;
        }

        Resume(callback);
    }
}
