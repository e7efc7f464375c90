/*
 * Front end for game audio. It turns BGMType and SE values into clips through ResourceManager and
 * forwards them to a single SoundPlayer. That player is built from a prefab in Awake and parented
 * under this object. Every play, stop and mute call depends on the player, so Awake must run
 * first.
 */
using UnityEngine;

public class SoundManager : SingletonGameObject<SoundManager>
{
    private SoundPlayer _player;

    // Public -------------------------------------------
    public void playBGM(BGMType type, float volume = 1f)
    {
        var data = type.getData();
        // A type with no table entry plays nothing.
        if (data == null) {
            return;
        }
        
        // A track without an intro takes the single-clip path, and the player then compares it as
        // a track with a null intro.
        if (data.intro == null) {
            playBGM(data.loop.Value, data.looping, volume);
        } else {
            playBGM(data.intro.Value, data.loop.Value, data.looping, volume);
        }
    }
    private void playBGM(ResourcePath.BGM type, bool looping = true, float volume = 1f)
    {
        var path = ResourcePath.getPath(type);
        var clip = SingletonGameObject<ResourceManager>.instance.load<AudioClip>(path, false);
        _player.playBGM(clip, looping, volume);
    }
    private void playBGM(ResourcePath.BGM intro, ResourcePath.BGM loop, bool looping = true, float volume = 1f)
    {
        var introPath = ResourcePath.getPath(intro);
        var introClip = SingletonGameObject<ResourceManager>.instance.load<AudioClip>(introPath, false);

        var loopPath = ResourcePath.getPath(loop);
        var loopClip = SingletonGameObject<ResourceManager>.instance.load<AudioClip>(loopPath, false);

        _player.playBGM(introClip, loopClip, looping, volume);
    }
    public void stopBGM(float fadeDuration = 0f)
    {
        _player.stopBGM(fadeDuration);
    }
    public void playSE(ResourcePath.SE type, float volume = 1f)
    {
        var path = ResourcePath.getPath(type);
        var clip = SingletonGameObject<ResourceManager>.instance.load<AudioClip>(path, true);
        _player.playSE(clip, volume);
    }

    public void setMute(bool mute, float fadeDuration = 0f)
    {
        _player.setMute(mute, fadeDuration);
    }

    protected override void Awake()
    {
        base.Awake();

        {
            var path = ResourcePath.getPath(ResourcePath.Prefab.SoundPlayer);
            // Because the player is parented under this object, it is destroyed along with the
            // manager.
            _player = SingletonGameObject<ResourceManager>.instance.instantiate<SoundPlayer>(path, true);
            DebugUtil.assert(_player != null, "_player is null.");
            _player.transform.SetParent(transform, false);
        }
    }
}
