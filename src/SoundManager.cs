/*
 * Plays background music and sound effects through two AudioSources, with on/off switches and
 * volumes kept in PlayerPrefs. Awake loads the saved settings and makes sure both sources exist,
 * so later calls can use them. The Play shortcuts pass a serialized clip to PlaySE or PlayBgm.
 * PlayBgm remembers the last track asked for in currentBgm, and SetBgmStatus replays that track
 * when music is turned back on. The setters update the property, the source and the saved value
 * together, and save at once.
 */
using UnityEngine;

/// <summary>
/// Music and sound effects. Background music and effects each play on their own AudioSource; the
/// on/off switches and volumes are saved in PlayerPrefs.
/// </summary>
public class SoundManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first SoundManager to wake; later ones leave it as it is.
    /// </summary>
    public static SoundManager instance;

    [Header("Sources")]
    [SerializeField] AudioSource bgmSource;
    [SerializeField] AudioSource seSource;

    [Header("Music")]
    [SerializeField] AudioClipInfor lobbyBgm;
    [SerializeField] AudioClipInfor ingameBgm;
    [SerializeField] AudioClipInfor ingameBossBgm;

    [Header("UI")]
    [SerializeField] AudioClip buttonSE;
    [SerializeField] AudioClip collectItemSE;
    [SerializeField] AudioClip collectCoinSE;

    [Header("Ingame")]
    public AudioClip ChestIngameAC;
    public AudioClip BarrelIngameAC;
    public AudioClip OpenRewardAC;
    public AudioClip ShowMaterialAC;
    [SerializeField] AudioClip[] hitClips;

    [Header("Player")]
    public AudioClipInfor p_Run;
    public AudioClipInfor p_Jump;
    public AudioClipInfor p_Dead;
    public AudioClipInfor p_Hit;
    public AudioClipInfor renKiem;

    [Header("Swords")]
    public AudioClip[] S1;
    public AudioClip S2_01, S2_02, S2_03;
    public AudioClip S3_01, S4_01, S5_01;
    public AudioClip S6_01, S6_02, S7_01, S8_01, S9_01, S10_01;
    public AudioClip S11_01, S11_02, S11_03, S12_01, S12_02;
    public AudioClip S13_01, S14_01, S15_01, S16_01, S17_01, S17_02, S18_01;

    /// <summary>
    /// Saved settings live under these keys; renaming one loses what players already stored.
    /// </summary>
    const string BgmEnableKey = "BackgroundMusicEnable";
    const string SeEnableKey = "SoundEffectEnable";
    const string BgmVolumeKey = "BackgroundVolume";
    const string SeVolumeKey = "SoundEffectVolume";

    public bool BackgroundMusicEnable { get; private set; }
    public bool SoundEffectEnable { get; private set; }
    public float BackgroundVolume { get; private set; }
    public float SoundEffectVolume { get; private set; }

    // The track last asked for, also while music is off.
    AudioClipInfor currentBgm;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            // Kept across scene loads so the music does not restart with each scene.
            DontDestroyOnLoad(gameObject);
        }
        // Missing keys fall back to on and full volume (1).
        BackgroundMusicEnable = PlayerPrefs.GetInt(BgmEnableKey, 1) == 1;
        SoundEffectEnable = PlayerPrefs.GetInt(SeEnableKey, 1) == 1;
        BackgroundVolume = PlayerPrefs.GetFloat(BgmVolumeKey, 1f);
        SoundEffectVolume = PlayerPrefs.GetFloat(SeVolumeKey, 1f);
        // Added when not wired in the Inspector, so the play and stop calls below never meet a
        // null source.
        if (bgmSource == null) bgmSource = gameObject.AddComponent<AudioSource>();
        if (seSource == null) seSource = gameObject.AddComponent<AudioSource>();
    }

    public void PlaySE(AudioClip clip)
    {
        if (!SoundEffectEnable || clip == null) return;
        seSource.PlayOneShot(clip, SoundEffectVolume);
    }

    public AudioClip GetRandomHit()
    {
        if (hitClips == null || hitClips.Length == 0) return null;
        // Random.Range with ints excludes the upper bound, so three clips give index 0, 1 or 2.
        return hitClips[Random.Range(0, hitClips.Length)];
    }

    public void PlayButtonSe() { PlaySE(buttonSE); }

    public void PlayCollectItemSE() { PlaySE(collectItemSE); }

    public void PlayCollectCoinSE() { PlaySE(collectCoinSE); }

    public void PlayLobbyBgm() { PlayBgm(lobbyBgm); }

    public void PlayIngameBgm() { PlayBgm(ingameBgm); }

    public void PlayIngameBossBgm() { PlayBgm(ingameBossBgm); }

    public void StopIngameBgm()
    {
        // Leaves currentBgm as it is, so switching music back on plays this track again.
        bgmSource.Stop();
    }

    void PlayBgm(AudioClipInfor info)
    {
        if (info == null) return;
        // Recorded before playing, so SetBgmStatus(true) can replay it; a null track returns early
        // and keeps the previous one.
        currentBgm = info;
        bgmSource.PlayBGM(info);
    }

    public void SetBGMVolume(float volume)
    {
        BackgroundVolume = volume;
        bgmSource.volume = volume;
        // No clamping here; the value is stored as given and saved straight away.
        PlayerPrefs.SetFloat(BgmVolumeKey, volume);
        PlayerPrefs.Save();
    }

    public void SetSEVolume(float volume)
    {
        SoundEffectVolume = volume;
        seSource.volume = volume;
        PlayerPrefs.SetFloat(SeVolumeKey, volume);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Turning music off stops it; turning it on again plays the track last asked for.
    /// </summary>
    public void SetBgmStatus(bool enable)
    {
        BackgroundMusicEnable = enable;
        PlayerPrefs.SetInt(BgmEnableKey, enable ? 1 : 0);
        PlayerPrefs.Save();
        if (!enable) bgmSource.Stop();
        else PlayBgm(currentBgm);
    }

    public void SetSeStatus(bool enable)
    {
        SoundEffectEnable = enable;
        PlayerPrefs.SetInt(SeEnableKey, enable ? 1 : 0);
        PlayerPrefs.Save();
        // Stops sounds still playing; turning effects back on replays nothing, and only later
        // PlaySE calls sound.
        if (!enable) seSource.Stop();
    }
}
