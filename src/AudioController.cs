/*
 * Plays sound effects through a pool of AudioSources on child objects, and music through the
 * AudioSource on this object. Each effect method passes a fixed clip to Play, which takes the
 * first idle child source. The music methods swap the clip on the single music source. Start
 * builds the pool, so it must run before any play call.
 */
using UnityEngine;

public class AudioController : MonoBehaviour
{
    [SerializeField, Header("AudioClips")]
    private AudioClip gameMusic;
    [SerializeField] private AudioClip menuMusic;
    [SerializeField] private AudioClip gotOrderClip;
    [SerializeField] private AudioClip confirmOrderClip;
    [SerializeField] private AudioClip buyCar;
    [SerializeField] private AudioClip noMoney;

    private AudioSource[] sources;
    private AudioSource music;

    private static AudioController instance;
    /// <summary>
    /// Finds an AudioController in the scene on first access and caches it. Returns null if the
    /// scene has none.
    /// </summary>
    public static AudioController Instance
    {
        get
        {
            if(instance == null)
            {
                instance = FindObjectOfType<AudioController>();
            }
            return instance;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        music = GetComponent<AudioSource>();
        // There is one pool slot per child. A child without an AudioSource leaves a null slot, so
        // every child should carry one.
        sources = new AudioSource[transform.childCount];
        for (int i = 0; i < sources.Length; i++)
            sources[i] = transform.GetChild(i).GetComponent<AudioSource>();
    }

    public void PlayBuyCar()
    {
        Play(buyCar);
    }

    public void PlayNotEnougthMoney()
    {
        Play(noMoney);
    }

    public void PlayGotOrder()
    {
        Play(gotOrderClip);
    }

    public void PlayConfirmOrder()
    {
        Play(confirmOrderClip);
    }

    public void PlayMenuMusic()
    {
        // Assigning the clip and calling Play restarts the music from the beginning, even when the
        // same clip is already playing.
        music.clip = menuMusic;
        music.Play();
    }

    public void PlayGameMusic()
    {
        music.clip = gameMusic;
        music.Play();
    }

    /// <summary>
    /// Returns the index of the source it used. The pool needs at least one child, because a busy
    /// pool falls back to its last slot.
    /// </summary>
    public int Play(AudioClip clip, bool loop = false, float volume = 1)
    {
        AudioSource sourceToPlay = null;
        int id = 0;
        for (id = 0; id < sources.Length; id++)
            if (!sources[id].isPlaying)
            {
                sourceToPlay = sources[id];
                break;
            }
        // если вдруг все заняты возьмем последний
        if (sourceToPlay == null)
        {
            id = sources.Length - 1;
            sourceToPlay = sources[id];
        }
        sourceToPlay.clip = clip;
        sourceToPlay.volume = volume;
        sourceToPlay.loop = loop;
        sourceToPlay.Play();
        return id;
    }
}
