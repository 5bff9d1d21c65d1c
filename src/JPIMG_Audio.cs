using UnityEngine;
using System;

/// <summary>
/// Background music and sound effects. One source loops the music, another plays the effects;
/// the clips are blank placeholders named after the tracks, since the sounds are missing art.
/// </summary>
public class JPIMG_Audio : MonoSingleton<JPIMG_Audio> {

    public enum BG { Main, Ingame }

    public enum FX {
        ButtonClick, Bubble, Coin, Time, ReadyGo, GameOver,
        Combo1, Combo2, Combo3, Combo4, Combo5,
        Cock, Monkey, babarian, Manlaugh, magician
    }

    AudioSource mBGM;
    AudioSource mFX;
    AudioClip[] mBGClips;
    AudioClip[] mFXClips;

    void Awake()
    {
        mBGM = gameObject.AddComponent<AudioSource>();
        mBGM.loop = true;
        mFX = gameObject.AddComponent<AudioSource>();

        mBGClips = CreateClips(typeof(BG));
        mFXClips = CreateClips(typeof(FX));
    }

    AudioClip[] CreateClips(Type tracks)
    {
        string[] names = Enum.GetNames(tracks);
        AudioClip[] clips = new AudioClip[names.Length];
        for (int n = 0; n < names.Length; n++)
            clips[n] = AudioClip.Create(names[n], 1, 1, 44100, false);
        return clips;
    }

    public void PlayBG(BG bg)
    {
        if (MonoSingleton<JP_GameData>.i.PlayMusic == false)
            return;
        mBGM.clip = mBGClips[(int)bg];
        mBGM.Play();
    }

    public void StopBG()
    {
        mBGM.Stop();
    }

    public void PlayFX(FX fx)
    {
        if (MonoSingleton<JP_GameData>.i.PlaySound == false)
            return;
        mFX.clip = mFXClips[(int)fx];
        mFX.Play();
    }

    public void StopFX()
    {
        mFX.Stop();
    }

    // JPIMG_Cabinet raises its pitch during fever.
    public AudioSource GetCurBGM()
    {
        return mBGM;
    }
}
