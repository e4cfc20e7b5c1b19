/*
 * Countdown timer shown as minutes and seconds, starting from one minute or from the time left
 * when the app last quit. Update lowers the seconds once per accumulated second and stops at 0:00.
 * OnApplicationQuit stores the remaining time in PlayerPrefs as total seconds, which Awake splits
 * back up and then deletes.
 */
using UnityEngine;
using UnityEngine.UI;
public class WeaponUpgradeSystem : MonoBehaviour
{
    public int maxHealth = 3;
    public int curHealth;
    float miliseconds;
    int savedSeconds;
    int minutes = 1, seconds;
    public Text timer;
    // Start is called before the first frame update
    void Start()
    {
        curHealth = maxHealth;
    }
    private void Awake()
    {
        if (PlayerPrefs.HasKey("TimeOnExit"))
        {
            miliseconds = PlayerPrefs.GetFloat("TimeOnExit");
            // Example: a stored 75.4 gives minutes 1 and seconds 15, and a 0.4 fraction carried
            // into the next tick.
            minutes = (int)miliseconds / 60;
            miliseconds = miliseconds - minutes * 60;
            seconds = (int)miliseconds;
            miliseconds = miliseconds - seconds;
            PlayerPrefs.DeleteKey("TimeOnExit");
        }
    }
    public void Update()
    {
        miliseconds += Time.deltaTime;
        if (miliseconds >= 1.0f)
        {
            miliseconds--;
            seconds--;
            if (seconds < 0)
            {
                // At 0:00 the seconds are clamped back to 0 on each tick, so the count stays
                // there.
                if (minutes <= 0)
                {
                    seconds = 0;
                }
                else
                {
                    seconds = 59;
                    minutes--;
                }
            }
        }
        if (seconds != savedSeconds)
        {
            timer.text = string.Format("Time : {0}:{1:D2}", minutes, seconds);
            savedSeconds = seconds;
        }
    }
    private void OnApplicationQuit()
    {
        // Recombines the parts into total seconds, e.g. 1:15 plus a 0.4 fraction is saved as 75.4.
        miliseconds = miliseconds + minutes * 60 + seconds;
        PlayerPrefs.SetFloat("TimeOnExit", miliseconds);
    }
}
