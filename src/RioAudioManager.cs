/*
 * Gives the game two AudioSources on one object: one for the player, and one for enemies, blocks
 * and the finish. Awake loads every clip, and the clips that other scripts pass in are kept in
 * static fields. Each play method fires a one-shot on its source.
 */
using UnityEngine;

/// <summary>
/// 音效管理
/// </summary>
public class RioAudioManager : MonoBehaviour
{
    public static RioAudioManager Instance;
    public static AudioClip jump;
    public static AudioClip conduit;
    public static AudioClip stepEnemyA;
    public static AudioClip brockBreak;
    public static AudioClip brockCoin;
    public static AudioClip brockMush;
    public static AudioClip enemyBkillEnemy;
    private AudioClip death;
    private AudioClip finish;
    private AudioClip brockEffect;
    private AudioSource playerSource; // 玩家音效
    private AudioSource effectSource; // 敌人、砖块、过关音效

    void Awake()
    {
        Instance = this;
        playerSource = gameObject.AddComponent<AudioSource>();
        effectSource = gameObject.AddComponent<AudioSource>();
        jump = LoadClip("jump");
        conduit = LoadClip("conduit");
        stepEnemyA = LoadClip("stepEnemyA");
        brockBreak = LoadClip("brockBreak");
        brockCoin = LoadClip("brockCoin");
        brockMush = LoadClip("brockMush");
        enemyBkillEnemy = LoadClip("enemyBkillEnemy");
        death = LoadClip("death");
        finish = LoadClip("finish");
        brockEffect = LoadClip("brockEffect");
    }

    //Resources/Audio 下的音效，没有时用同名空白音效
    private AudioClip LoadClip(string clipName)
    {
        // A missing file gives a one-sample mono clip at 44100 Hz, so callers still get a clip
        // rather than null.
        return Resources.Load<AudioClip>("Audio/" + clipName) ?? AudioClip.Create(clipName, 1, 1, 44100, false);
    }

    public void PlayerPlayAudio(AudioClip clip)
    {
        playerSource.PlayOneShot(clip);
    }

    public void PlayEnemyAudio(AudioClip clip)
    {
        effectSource.PlayOneShot(clip);
    }

    //死亡：停止其它音效，播放死亡音效
    public void DeathControlAudio()
    {
        // Stopping both sources first cuts any sound still playing, so the death clip plays alone.
        playerSource.Stop();
        effectSource.Stop();
        playerSource.PlayOneShot(death);
    }

    public void PlayBrockEffectAudio()
    {
        effectSource.PlayOneShot(brockEffect);
    }

    public void PlayFinishAudio()
    {
        effectSource.PlayOneShot(finish);
    }
}
