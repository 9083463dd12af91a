/*
 * Plays the configured FMOD event each time the Button on the same object is clicked, sending it
 * to whichever sound manager currently has an instance.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 按钮绑定触发声音组件
/// </summary>
[RequireComponent(typeof(Button))]
public class ButtonClickAudioPlay : MonoBehaviour {

    [SerializeField,FMODUnity.EventRef]
    string clickAduioPath;

    /// <summary>
    /// 播放给定的音效
    /// </summary>
    private void PlayClickAudio()
    {
        // The menu manager is tried first; if neither instance field is set, the click makes no
        // sound.
        if (SoundManager<MenuSoundManager>.DoesInstanceExist)
            SoundManager<MenuSoundManager>.Instance.PlaySoundOnce(clickAduioPath);
        else if (SoundManager<GameSoundManager>.DoesInstanceExist)
            SoundManager<GameSoundManager>.Instance.PlaySoundOnce(clickAduioPath);
    }

    void Awake()
    {
        this.GetComponent<Button>().onClick.AddListener(PlayClickAudio);
    }
}
