/*
 * Plays background music and one-shot sound effects in response to named message-system events, on
 * an object kept alive across scene loads. Awake subscribes each handler and Start publishes the
 * static instance. The handlers either play a fixed clip through SoundPlayer or set the volume on
 * both sources.
 */
using EasyMessageSystem;
using UnityEngine;

public class AudioManager : MessageSystemBehaviour {

    /// <summary>
    /// Assigned in Start, not Awake, so code that reads it during another object's Awake may find
    /// it null.
    /// </summary>
    public static AudioManager instance;
    /*
        AudioSource: Bgm
        AudioSource: Sound
    */
    public AudioSource BgmPlayer;
    public AudioSource SoundPlayer;
    
    public AudioClip SprayLineSound;
    public AudioClip ReelLineSound;
    public AudioClip CommonClickSound;
    public AudioClip CheersSound;
    public AudioClip SwingingSound;

    void Awake () {
        RegisterEvent("Ball.OnSprayLine", OnSprayLine);
        RegisterEvent("Ball.OnReelLine", OnReelLine);
        RegisterEvent("Sound.AlterVolume", AlterVolume);
        RegisterEvent("Sound.CommonClick", OnCommonClick);
        RegisterEvent("Game.Win", Cheers);
        RegisterEvent("Sound.PlaySwingingSound", PlaySwingingSound);
    }

    void Start() {
        DontDestroyOnLoad(gameObject);
        instance = this;
    }

    public void Mute() {
        BgmPlayer.volume = 0;
        SoundPlayer.volume = 0;
    }

    public void Resume() {
        BgmPlayer.volume = 1;
        SoundPlayer.volume = 1;
    }

    void OnSprayLine(EventMessage msg) {
        SoundPlayer.PlayOneShot(SprayLineSound);
    }

    void OnReelLine(EventMessage msg) {
        SoundPlayer.PlayOneShot(ReelLineSound);
    }

    void OnCommonClick(EventMessage msg) {
        SoundPlayer.PlayOneShot(CommonClickSound);
    }  

    void AlterVolume(EventMessage msg) {
        // The int parameter goes straight to both sources, so 1 gives full volume and 0 gives
        // silence, as Mute and Resume do.
        int value = msg.getParam<int>();
        BgmPlayer.volume = value;
        SoundPlayer.volume = value;
    }

    void Cheers(EventMessage msg) {
        SoundPlayer.PlayOneShot(CheersSound);
    }

    void PlaySwingingSound(EventMessage msg) {
        SoundPlayer.PlayOneShot(SwingingSound);
    }
    
}
