using UnityEngine;

/// <summary>
/// Shared UI settings, a scene component: the quality frames of fashion items (indexed by
/// AvtLevel - 1) and the UI design resolution.
/// </summary>
public class CommonConfig : SceneSingletonRequireExisting<CommonConfig>
{
    public const float designWidth = 1280f;
    public const float designHeight = 720f;

    public Sprite[] FashionQuailyImage;
}
