/*
 * Counts CountdownTime down by each UI update's delta, stops it at zero, and shows its truncated
 * whole-number value in text.
 */
using UnityEngine;

public class CountDownIndicator : UIAccessory {

    public TextMesh text;
    public float CountdownTime;

    public override void UpdateUI(float delta)
    {
        base.UpdateUI(delta);
        CountdownTime -= delta;
        if (CountdownTime < 0)
        {
            CountdownTime = 0;
        }
        text.text = ((int)CountdownTime).ToString();
    }
}
