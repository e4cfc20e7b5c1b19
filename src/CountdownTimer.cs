/*
 * Counts down a mini-mode round while the game is in the Playing state and shows the remaining
 * time as minutes:seconds. On expiry it adds the player's current value to the season amount for
 * the active mini mode, compares that value against the season target, and shows a complete or
 * uncomplete result panel. Init starts the count, while Reset and disabling the component stop it.
 */
using System;
using UnityEngine;
using TMPro;

public class CountdownTimer : MonoBehaviour
{
    [SerializeField] private TMP_Text _txtTime;

    private bool startCount;
    private float targetTime = 60.0f;

    void Start()
    {
    }

    private void OnDisable()
    {
        startCount = false;
    }

    void Update()
    {
        // Time pauses rather than runs on while the game is out of the Playing state.
        if (!startCount || GameManager.Instance.gameState != GameState.Playing) return;
        
        targetTime -= Time.deltaTime;
        if (targetTime <= 0.0f)
        {
            TimeOut();
        }
        else
        {
            var timeSpan = TimeSpan.FromSeconds(targetTime);
                
            // With 75.4 s left this shows 1:15; TimeSpan.Minutes drops whole hours, so 3700 s
            // shows 1:40.
            _txtTime.text = string.Format("{0}:{1:00}", timeSpan.Minutes, timeSpan.Seconds);
        }
    }

    public void Init(float duration)
    {
        targetTime = duration;
        startCount = true;
    }

    public void Reset()
    {
        targetTime = 60;
        startCount = false;
    }

    private void TimeOut()
    {
        // Cleared first so Update stops reaching TimeOut on later frames.
        startCount = false;
        int score = 0;
        int currentValue = PlayerController.Instance.GetCurrentValue();

        if (Menu.Instance.MinimodePanel.currentMode == MiniModeType.DEFEND)
        {
            score = DataManager.instance.CurrentSeason.Target1No;
            PrefData.AddCurrentSeasonAmount("TARGET1_AMOUNT", currentValue); 
        } else if (Menu.Instance.MinimodePanel.currentMode == MiniModeType.MATRIX)
        {
            score = DataManager.instance.CurrentSeason.Target2No;
            PrefData.AddCurrentSeasonAmount("TARGET2_AMOUNT", currentValue);
        } else if (Menu.Instance.MinimodePanel.currentMode == MiniModeType.JUMPQUEST)
        {
            score = DataManager.instance.CurrentSeason.Target3No;
            PrefData.AddCurrentSeasonAmount("TARGET3_AMOUNT", currentValue);
        }
        
        // For any other mode score stays 0, so any non-negative value counts as a win.
        bool isWin = currentValue >= score;
        MenuEndGame.Instance.ShowMiniResultPanel(isWin ? MiniResultPanel.ShowType.Complete : MiniResultPanel.ShowType.UnComplete);
    }
}
