/*
 * Runs a single music player that survives scene loads and changes fight music only on the first
 * beat of an eight-measure cycle. Play stores the requested phase and arms a flag. On each beat
 * reported by the beat observer, Update checks for that downbeat. When it hits, Update starts the
 * matching track, moves the mixer to the snapshot of the same name and stops the other tracks.
 * Update then advances a four-beat, eight-measure counter.
 */
using UnityEngine;
using UnityEngine.Audio;

public class FightSystemMusic : MonoBehaviour
{
    /// <summary>
    /// Indexed by the SnapShot value, so the array order must follow the enum: Phase1 at 0 through
    /// IntroPhase3 at 5.
    /// </summary>
    public AudioSource[] audioSources;
    public static FightSystemMusic instance;
    public AudioMixer mixer;
    public BeatObserver _beatObserver;
    public int measure = 1;
    public int beat;

    private bool _canPlay = false;
    private SnapShot _snapshot;

    private void Awake()
    {
        if (instance == null)
        {
            DontDestroyOnLoad(this.gameObject);
            this.tag = "Destroy-Zone";
            instance = this;
        }
        else
            Destroy(this.gameObject);
    }

    private void Update()
    {
        // Only frames whose beat mask includes OnBeat move the counter, so it counts beats rather
        // than frames.
        if((this._beatObserver.beatMask&SynchronizerData.BeatType.OnBeat) == SynchronizerData.BeatType.OnBeat)
        {
            if (beat == 1 && measure == 1 && this._canPlay)
            {
                this.audioSources[(int)this._snapshot].Play();
                // The mixer snapshot is looked up by the enum member's name, so a snapshot named
                // like "Phase2" must exist in the mixer.
                AudioMixerSnapshot snapShot = mixer.FindSnapshot(this._snapshot.ToString());
                snapShot.TransitionTo(0.0f);
                this._canPlay = false;
                for(int i = 0; i < this.audioSources.Length; ++i)
                {
                    if (i != (int)this._snapshot)
                        this.audioSources[i].Stop();
                }
                this._canPlay = false;
            }
            // When beat 4 of measure 8 passes, the counter wraps to beat 1, measure 1, which is
            // the next moment a queued track can start.
            if(this.beat < 4)
                ++this.beat;
            else
            {    
                this.beat = 1;
                if(this.measure < 8)
                    ++this.measure;
                else
                    this.measure = 1;
            }
        }
    }

    public void Play(SnapShot snapshot)
    {
        this._snapshot = snapshot;
        this._canPlay = true;
    }
    public enum SnapShot
    {
        Phase1 = 0,
        Phase2 = 1,
        Phase3 = 2,
        IntroPhase1 = 3,
        IntroPhase2 = 4,
        IntroPhase3 = 5
    }
}
