/*
 * Retry clears kill tips, queues MainUI to show, and reloads the hall scene.
 */
using UnityEngine;

public class ReconnectionPanel : MonoBehaviour
{
    public void Retry()
    {
        TipsManager.Instance.RemoveKillTips();
        UIManager.Instance.WantToShowName("MainUI");
        Loading.Instance.LoadScene("HallScenes");
    }
}
