/*
 * Defines the base for loading screens, which receive a progress value for a given player index.
 */
using UnityEngine;

public abstract class LoadingUI : MonoBehaviour
{
    public abstract void UpdateLoadingProgress(int index,float progress);
}
