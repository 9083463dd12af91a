/*
 * Shows one head slot per player while the game loads. Start fills in names and 0% for the room's
 * players, and each progress update writes that player's percentage.
 */
using UnityEngine;
using UnityEngine.UI;
public class LoadToGame : LoadNormal
{
    [SerializeField]
    protected Sprite HeadBGOther;
    public GameObject[] Head;
    public Image[] HeadBG;
    public Image[] HeadIcon;
    public Text[] Name;
    public Text[] Process;
    protected void Start()
    {
        int playerCount = RoomManager.Instance.PlayerCount;
        for (int i = 0; i < Head.Length; i++)
        {
            Head[i].gameObject.SetActive(i < playerCount);
        }
        for (int i = 0; i < playerCount; i++)
        {
            Name[i].text = RoomManager.Instance.PlayerInfos[i].name;
            Process[i].text = "0%";
            // The slot whose index equals SelfId keeps its serialized background; every other
            // filled slot gets HeadBGOther.
            if (i != RoomManager.Instance.SelfId)
            {
                HeadBG[i].sprite = HeadBGOther;
            }
        }
    }
    public override void UpdateLoadingProgress(int index, float progress)
    {
        if (index >= 0 && index < Head.Length)
        {
            // The "00%" format multiplies by 100, so 0.456 shows as "46%".
            Process[index].text = progress.ToString("00%");
        }
    }
}
