/*
 * Central audio player. Play queues effect requests, and Update drains them each frame onto a pool
 * of ten AudioSources, while a separate source plays background music. Init must run before use,
 * because it creates the listener and all the sources and then applies the saved settings.
 * Background tracks play without looping: ReplayBG waits for the track to end, pauses ten seconds
 * and starts the same clip again. Update also drives the background volume fades set by
 * DelayDownBGVolume and DelayUpBGVolume, and any switch back to None snaps the volume to
 * mDefaultBGVolume.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SoundPlayQue
{
    public int id;
    public GameObject go;
}

public class SoundManager : BiSingleton<SoundManager>
{
    private const int m_AudioSourceCount = 10;

    private static SoundManager instance;
    private Dictionary<int, AudioClip> m_dicAudioClip = new Dictionary<int, AudioClip>();
    public AudioSource[] m_arAudioSource;
    private AudioSource m_BGAudioSource;

    private bool m_bEffectSound = true;
    private bool m_bBGSound = true;

    /// <summary>
    /// Last ID passed to PlayBG, kept even when playback is refused, so re-enabling background
    /// sound resumes that track.
    /// </summary>
    public int m_BeforeSoundBGID;

    // 사운드 재생 Queue.
    private Queue<SoundPlayQue> m_QuePlay = new Queue<SoundPlayQue>();
    private Dictionary<string, AudioClip> mAudioClip = new Dictionary<string, AudioClip>();

    private float mDefaultBGVolume = 1f;
    private float mMaxBGVolume = 1f;

    private float mVolumeDelayTime = 0f;
    private float mMinBGVolume = 0f;

    /// <summary>
    /// Current fade mode, read by Update each frame; None holds the volume at mDefaultBGVolume.
    /// </summary>
    private E_SOUNDVOLUME_DELAY_TYPE mDelayVolume;
    //----------------------------------------------------------------------------
    ////////////////////////////////////////////////////////////////////////////
    #region Public 함수.
    ////////////////////////////////////////////////////////////////////////////
    public bool bEffectSound
    {
        get { return m_bEffectSound; }
        set { m_bEffectSound = value; }
    }
    
    public bool bBGSound
    {
        get { return m_bBGSound; }
        set 
        {
            m_bBGSound = value; 

			// Turning music off stops it; turning it on restarts the remembered track, or does
			// nothing while that ID is 0.
			if(!m_bBGSound)
            { 
                StopBG();
            }
            else
            {
                PlayBG
                    (
                        m_BeforeSoundBGID,
                        true
                    );
            }
        }
    }
	
    private void OnEnable()
    {
		// Only the first enabled instance is stored and kept across scene loads.
		if( instance == null )
		{
			instance = this;
			DontDestroyOnLoad(gameObject);
		}
    }
	// -----------------------------------------------------------------------
    // Init.
    public override void Init()
    {
        base.Init();

        gameObject.AddComponent<AudioListener>();

		// Ten sources cap how many effects can play at once; the extra source created after them
		// is reserved for background music.
		m_arAudioSource = new AudioSource[m_AudioSourceCount];
		for(int i=0;i<m_AudioSourceCount;i++)
		{
			AudioSource cAudioSource = gameObject.AddComponent<AudioSource>();
			m_arAudioSource[i] = cAudioSource;
		}

        AudioSource BgAudioSource = gameObject.AddComponent<AudioSource>();
        m_BGAudioSource = BgAudioSource;

        SetOptionValue();
    }

    public void SetOptionValue()
    {
        // Missing keys default to 1, which means on, and any stored value other than 1 reads as
        // off.
        bool bEffectSound = PlayerPrefs.GetInt("EffectSound", 1) == 1 ? true : false;
        bool bBGMSound = PlayerPrefs.GetInt("BGMSound", 1) == 1 ? true : false;

        this.bEffectSound = bEffectSound;
        // Goes through the property setter, so loading settings also starts or stops the
        // background track.
        bBGSound = bBGMSound;
    }

	// -----------------------------------------------------------------------
    // 플레이.
	void Update()
	{
		// Play takes the same lock, so no request is enqueued while the queue is being drained;
		// while effects are off, the drain still empties the queue, so muted requests are thrown
		// away rather than played later.
		lock(m_QuePlay)
		{
			// 큐에 사운드 있으면 사운드 플레이.
			while(m_QuePlay.Count>0)
			{
                SoundPlayQue cQuePlay = m_QuePlay.Dequeue();

                //  사운드 끔.
                if (m_bEffectSound == false)
                    continue;

                // 20미터 떨어진 사운드는 듣지못하게 끔.
                if (gamemanager.Instance != null &&
                gamemanager.Instance.m_bInDungeon == true &&
                cQuePlay.go != null &&
                gamemanager.Instance != null &&
                gamemanager.Instance.localplayer != null &&
                Vector3.Distance(gamemanager.Instance.localplayer.transform.position,
                cQuePlay.go.transform.position) > 20)
                {
                    continue;
                }

				// A request is dequeued before a source is looked for, so when all ten sources are
				// busy the sound is dropped, not retried.
				AudioSource audiosource = GetEnableAudioSource();
				if(audiosource != null)
				{
                    // StartCoroutine runs _Play up to its first yield right away, so the clip is
                    // assigned and started before the next request picks a source.
                    StartCoroutine(_Play(cQuePlay.id, audiosource));
				}
			}
		}

        if (m_BGAudioSource != null)
        {
            switch (mDelayVolume)
            {
                case E_SOUNDVOLUME_DELAY_TYPE.None:                    
                    if (m_BGAudioSource.volume != mDefaultBGVolume)
                        m_BGAudioSource.volume = mDefaultBGVolume;

                    if (mVolumeDelayTime != 0f)
                        mVolumeDelayTime = 0f;

                    break;
                case E_SOUNDVOLUME_DELAY_TYPE.Down:
                    if (m_BGAudioSource.volume > mMinBGVolume)
                    {
                        // Each frame moves the fraction dt/remaining of the gap, which gives a
                        // linear fade: from 1 to 0 over 2 s with 0.5 s frames, the volume goes
                        // 0.75, 0.5, 0.25, 0.
                        float delta = Mathf.Min(1f, Time.deltaTime / mVolumeDelayTime);
                        m_BGAudioSource.volume -= (m_BGAudioSource.volume - mMinBGVolume) * delta;
                        mVolumeDelayTime -= Time.deltaTime;
                    }
                    else
                    {
                        // Once at or below the floor, the volume is pinned to mMinBGVolume and
                        // stays there until the mode changes.
                        if (m_BGAudioSource.volume != mMinBGVolume)
                            m_BGAudioSource.volume = mMinBGVolume;

                        if (mVolumeDelayTime != 0f)
                            mVolumeDelayTime = 0f;
                    }
                    break;
                case E_SOUNDVOLUME_DELAY_TYPE.Up:
                    if (m_BGAudioSource.volume < mMaxBGVolume)
                    {
                        // The rise mirrors the fade-down; with a delay of 0 the ratio is infinite,
                        // Mathf.Min caps it at 1, and the volume jumps straight to mMaxBGVolume.
                        float delta = Mathf.Min(1f, Time.deltaTime / mVolumeDelayTime);
                        m_BGAudioSource.volume += (mMaxBGVolume - m_BGAudioSource.volume) * delta;
                        mVolumeDelayTime -= Time.deltaTime;
                    }
                    else
                    {
                        if (m_BGAudioSource.volume != mMaxBGVolume)
                            m_BGAudioSource.volume = mMaxBGVolume;

                        if (mVolumeDelayTime != 0f)
                            mVolumeDelayTime = 0f;
                    }
                    break;
            }
        }
	}
	// -----------------------------------------------------------------------
    public void Reset()
    {
        foreach (KeyValuePair<string, AudioClip> entry in mAudioClip)
        {
            Destroy(entry.Value);
        }

        mAudioClip.Clear();
    }
	// -----------------------------------------------------------------------
    private IEnumerator _Play(int nID, AudioSource audiosurce)
    {
        SoundData cSoundata = DataLoader.m_SoundDataList.GetData(nID);
		if (cSoundata == null)
            yield break;

        AudioClip audioClip;
        if (!mAudioClip.TryGetValue(cSoundata.name, out audioClip))
        {
            audioClip = Resources.Load("Data/Sounds/" + cSoundata.name) as AudioClip;
        }

		audiosurce.clip = audioClip;
        audiosurce.Play();

        while (audiosurce.isPlaying)
        {
            yield return null;
        }
        audiosurce.clip = null;
    }

    public void Play(int nId, GameObject goPlayer = null)
    {
        lock(m_QuePlay)
        {
            SoundPlayQue qPlay = new SoundPlayQue();
            qPlay.id = nId;
            qPlay.go = goPlayer;

            m_QuePlay.Enqueue(qPlay);
        }
    }

    private IEnumerator DelayPlayBG(int nID)
    {
        SoundData cSoundata = DataLoader.m_SoundDataList.GetData(nID);
        AudioClip Res = Resources.Load("Data/Sounds/"+cSoundata.name) as AudioClip;
        if (Res == null)
            yield break;

        m_BGAudioSource.clip = Res;
        mDelayVolume = E_SOUNDVOLUME_DELAY_TYPE.None;
        m_BGAudioSource.Play();
        // Looping stays off so that playback ends and ReplayBG can insert its ten-second gap
        // before replaying.
        m_BGAudioSource.loop = false;

        StartCoroutine(ReplayBG());
    }

    private IEnumerator ReplayBG()
    {
        yield return null;

        while (m_BGAudioSource.isPlaying)
        {
            // If background sound was switched off mid-track, stopping here also ends this replay
            // chain.
            if (!m_bBGSound)
            {
                StopBG();
                yield break;
            }

            yield return null;

        }

        // BGM 10초 뒤 실행.
        yield return new WaitForSeconds(10f);
        // Each replay starts a fresh ReplayBG, so the track repeats as play, ten seconds of
        // silence, play, for as long as background sound stays on.
        if (m_bBGSound)
        {
            mDelayVolume = E_SOUNDVOLUME_DELAY_TYPE.None;
            m_BGAudioSource.Play();
            m_BGAudioSource.loop = false;

            StartCoroutine(ReplayBG());
        }
    }

    public void PlayBG(int nId, bool bLoop)
    {
        m_BeforeSoundBGID = nId;

        if (nId == 0)
            return;

        if (!m_bBGSound)
            return;

        // Ends any running ReplayBG chain, and every other coroutine on this component, before the
        // new track starts.
        StopAllCoroutines();

        StartCoroutine(DelayPlayBG(nId));        
    }

    public void PlayBG()
    {
        if (m_BGAudioSource != null)
        {
            mDelayVolume = E_SOUNDVOLUME_DELAY_TYPE.None;
            m_BGAudioSource.Play();
        }
    }

    public void StopBG()
    {
        StopAllCoroutines();

        if (m_BGAudioSource != null)
        {
            mDelayVolume = E_SOUNDVOLUME_DELAY_TYPE.None;
            m_BGAudioSource.Stop();
        }
    }

    public void DelayDownBGVolume(float _startvolume, float _minvolume, float _delaytime)
    {
        if (m_BGAudioSource != null)
        {
            // The volume jumps to the start value first, and Update then fades it from there over
            // _delaytime seconds.
            m_BGAudioSource.volume = _startvolume;

            mVolumeDelayTime = _delaytime;
            mMinBGVolume = _minvolume;
            mDelayVolume = E_SOUNDVOLUME_DELAY_TYPE.Down;
        }
    }

    public void DelayUpBGVolume(float _startvolume, float _maxvolume, float _delaytime)
    {
        if (m_BGAudioSource != null)
        {
            m_BGAudioSource.volume = _startvolume;

            mVolumeDelayTime = _delaytime;
            mMaxBGVolume = _maxvolume;
            mDelayVolume = E_SOUNDVOLUME_DELAY_TYPE.Up;
        }
    }
	
    private AudioSource GetEnableAudioSource()
    {
        // Scans in index order and returns the first source that is not playing, or null when all
        // ten are busy.
        for (int i = 0; i < m_arAudioSource.Length; i++)
        {
            if (!m_arAudioSource[i].isPlaying)
            {
                return m_arAudioSource[i];
            }
        }
        return null;
    }
	// -----------------------------------------------------------------------
	////////////////////////////////////////////////////////////////////////////		
    #endregion
}
