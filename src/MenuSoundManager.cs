/*
 * Plays main-menu sounds, including fixed open, close and click UI events. A counter makes nested
 * mutes need matching unmutes.
 */
using UnityEngine;


public class MenuSoundManager : SoundManager<MenuSoundManager>
{
    string openSoundPath = "event:/UI_SFX/common/open";
    string closeSoundPath = "event:/UI_SFX/common/close";
    string clickSoundPath = "event:/UI_SFX/common/click";

    private int muteCount = 0;
    private bool isMute
    {
        get { return muteCount > 0; }
    }

    void OnEnable()
    {
        PlayBGM(BGMType.Mainmenu);
        muteCount = 1;
        SetMute(false);
    }

    public override void SetMute(bool muteAll)
    {
        if (!muteAll)
        {
            muteCount--;
            // Two SetMute(true) calls raise the count to 2. The first SetMute(false) leaves it at
            // 1 and stays muted; the second unmutes.
            if (isMute)
                return;
        }
        base.SetMute(muteAll);
        if (muteAll)
        {
            muteCount++;
        }
    }

    public void PlayCommonOpenWindowSound()
    {
        PlaySoundOnce(openSoundPath);
    }

    public void PlayCommonCloseWindowSound()
    {
        PlaySoundOnce(closeSoundPath);
    }

    public void PlayCommonButtonClickSound()
    {
        PlaySoundOnce(clickSoundPath);
    }
}
