using UnityEngine;

/// <summary>
/// 场景对象定时播放声音触发, 一般给公用区域对象刷新框绑定使用
/// </summary>
public class RepeatSoundInGame : MonoBehaviour {

    [SerializeField]
    private bool is3D;

    [SerializeField,FMODUnity.EventRef]
    string soundPath;

    [SerializeField]
    float offset;

    [SerializeField]
    float offsetIncrement;

    [SerializeField]
    float offsetMin;

    private float lastTime = 0;
    private float timeDelta;

    float currentOffset;

    void OnEnable()
    {
        // timed from level load, so the first play comes offset seconds after enabling.
        lastTime = Time.timeSinceLevelLoad;
        currentOffset = offset;
    }

	// Update is called once per frame
	void Update () {
        timeDelta = Time.timeSinceLevelLoad - lastTime;
        if (timeDelta > currentOffset)
        {
            // advancing by the interval, not to now, keeps plays on a fixed grid; offset 5, step
            // 2, min 2 gives gaps of 5, 3, 2.
            lastTime += currentOffset;

            if (currentOffset > offsetMin)
                currentOffset = Mathf.Max(currentOffset - offsetIncrement, offsetMin);
            // nothing plays when is3D is false, but the timer still advances.
            if (is3D) SoundManager<GameSoundManager>.Instance.PlaySoundOnce3D(soundPath, this.transform.position);
        }
	}
}
