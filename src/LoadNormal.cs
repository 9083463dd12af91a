/*
 * Shows loading progress on a single slider and ignores the player index.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadNormal : LoadingUI
{
    public Slider loadingSlider;

    public override void UpdateLoadingProgress(int index, float progress)
    {
        loadingSlider.value = progress;
    }
}
