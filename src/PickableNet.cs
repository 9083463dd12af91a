/*
 * Has the same fields and factory signatures as the other pickables. initWithWorld only returns
 * true and createWithWorld always returns null, so any caller receives no instance.
 */
using UnityEngine;
using Microsoft.Xna.Framework;
using PelvoNia;

public class PickableNet : GraphicItem
{
    public Levelinfo.RandomEquipmentInfo PropsInfo;

    public bool _stopAtInitialY;
    public Vector2 _spawnPoint = Vector2.zero;
    public bool initWithWorld(Levelinfo.RandomEquipmentInfo itemInfo, Vector2 spawnPoint, FVector2 speedInMPS, bool stopAtInitialY)
    {
        return true;
    }
    public static PickableNet createWithWorld(Levelinfo.RandomEquipmentInfo itemInfo, Vector2 spawnPoint, FVector2 speedInMPS, bool stopAtInitialY)
    {
        return null;
    }
}
