/*
 * A scene component for level backgrounds that holds an enum of background kinds and reports a
 * sprite height derived from its scale.
 */
using UnityEngine;

public class LevelBgItem : MonoBehaviour
{
    private void Start()
    {
    
    }

    private void Update()
    {
    }

    public enum LevelBgItemTypes
    {
        kLevelBgItemType_snowBack,
        kLevelBgItemType_snowFront,
        kLevelBgItemType_cityBack,
        kLevelBgItemType_cityFront,
        kLevelBgItemType_lagoonBack,
        kLevelBgItemType_lagoonFront
    }

    public float spriteHeight()
    {
        // The height comes from the x scale times 160; for example, a scale of 0.5 gives 80.
        return ZCUtility.GetScaleX(gameObject) * 160.0f;
    }
}
