using System;

/// <summary>
/// One avatar fashion; its position in equipDataList equals index, the avatar id the server
/// stores. AvtFashoionObj is the Resources path of its Fashion prefab, AvtLevel its 1-based
/// quality and AvtShowImage its icon's sprite pool key.
/// </summary>
[Serializable]
public class equipData
{
    public string AvtFashoionObj;
    public int AvtLevel;
    public string AvtName;
    public string AvtShowImage;
    public int index;
}
