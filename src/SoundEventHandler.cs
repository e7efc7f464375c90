/*
 * Plays the sound effect named by a string key through SoundManager; keys that name no SE value
 * are ignored.
 */
using UnityEngine;

public class SoundEventHandler : MonoBehaviour
{
    public void playSE(string key)
    {
        var type = SETypeUtil.parse(key);
        if (type != null) {
            SingletonGameObject<SoundManager>.instance.playSE(type.Value);
        }
    }
}
