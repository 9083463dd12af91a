/*
 * A fixed spawner slot: it holds a RandomEquipmentInfo, waits out that entry's refresh time, and
 * then chooses an equipment by weighted roll. It writes the choice back into PropsInfo, spawns a
 * PickableEquip a little above PropsInfo.Position, and breaks CoffinObj. PropsInfo.hasrefersh
 * gates the cycle. Spawning sets it true, which freezes the timer. Picking the equipment up
 * (PickableEquip.pickedUp) or calling removeSelf sets it false again, so counting resumes. The
 * pickup callback then restores CoffinObj for the next round. Because the same PropsInfo object is
 * handed to the spawned pickable, both classes read and write one shared flag.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using PelvoNia;
using ZCVector = TrueSync.TSVector2;
using tsfloat = TrueSync.FP;

public class ItemChassis : GraphicItem
{

    public Levelinfo.RandomEquipmentInfo PropsInfo;
    public BrokenObject CoffinObj;
    /// <summary>
    /// Holds the spawned pickable's physics position; it is written on each spawn and is zero
    /// before the first one.
    /// </summary>
    private ZCVector PickabPos = ZCVector.Zero;
    public Vector2 _spawnPoint = Vector2.zero;
    public bool _stopAtInitialY;

    void Start()
    {
    }

    public override void update(float dt)
    {
        base.update(dt);
        // No PropsInfo means nothing to refresh. A true flag means a pickable is already out, so
        // the timer is held.
        if (PropsInfo != null&&PropsInfo.hasrefersh==false)
        {          
            // Advances by the frame-rate ratio rather than by dt, so the threshold below is
            // measured in those units.
            PropsInfo.refrestime += FPSManager.sharedManager.LFPSRatioTS;
         
            if (PropsInfo.refrestime > PropsInfo.refreshData.rtime)
            {
                // The flag is set and the timer reset before the roll, so the timer does not
                // restart until the spawned item is picked up or removed.
                PropsInfo.hasrefersh = true;
                PropsInfo.refrestime = 0;

                List<RefreshInfo> items = StaticData.Instance.RefreshInfoList;
                // Weighted pick. Each listed RefreshInfo counts with its Roll weight. For example,
                // weights 3, 5 and 2 give a total of 10. A rand of 4 fails the first running sum
                // (3) and matches the second (8).
                int all = 0;
                foreach (int idx in PropsInfo.refreshData.idlist)
                {
                    all += items[idx].Roll;
                }
                int rand = VKRandom.Range(0, all);

                all = 0;
                foreach (int idx in PropsInfo.refreshData.idlist)
                {
                    all += items[idx].Roll;
                    if (rand < all)
                    {
                        PropsInfo.equipmentType = items[idx].EquipType;                  
                        PropsInfo.equipIndex = items[idx].itIndex;
                        PropsInfo.Number = items[idx].Number;

                        // Resolves the cover id from the weapon or item table by equipIndex. Any
                        // other type leaves coverEquipmentIds as it was, and PickableEquip picks
                        // its sprite from that id.
                        switch (PropsInfo.equipmentType)
                        {
                            case EquipmentType.Weapon:
                                {
                                    PropsInfo.coverEquipmentIds = (int)StaticData.Instance.WeaponDataList[PropsInfo.equipIndex].EquipId;
                                    break;
                                }
                            case EquipmentType.Item:
                                {
                                    PropsInfo.coverEquipmentIds = (int)StaticData.Instance.ItemDataList[PropsInfo.equipIndex].ItemId;
                                    break;
                                }
                            default:
                                break;
                        }
           
                        ZCVector pos = FSHelper.Vector2ToTSVector2(PropsInfo.Position);
                        // Spawns 20 units above the stored position.
                        pos.Y += 20;
                        PickableEquip pickable = PickableEquip.createWithWorld(PropsInfo, pos, new ZCVector(2, 5), true);
                        // Hooks the pickable's pick callback so that CoffinObj comes back when the
                        // item is taken.
                        pickable._onitemPick += this.onItemPick;
                        FrontGraphicsHolder.sharedHolder().addGraphicItem(pickable.gameObject);
                        PickabPos = pickable.body.Position;
                        CoffinObj.Bronken();
                        // Returns on the first match, so only one pickable spawns per refresh.
                        return;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Builds a static body with no fixtures and ignores every parameter, so the chassis sits in
    /// the world but nothing collides with it.
    /// </summary>
    public override FarseerPhysics.Dynamics.Body _b2BodyToWorld(GameObject sizeFromSprite, Vector2 bodyScale, tsfloat friction, int bodyType, bool bodyIsRound, bool isPickable)
    {

        FarseerPhysics.Dynamics.Body body = FarseerPhysics.Factories.BodyFactory.CreateBody(SceneSingletonRequireExisting<PhysicWorld>.Instance.World);
        body.BodyType = FarseerPhysics.Dynamics.BodyType.Static;

        return body;
    }
    public  ZCVector GetBodyPos()
    {

        return this.body.Position;
    }
    public bool Hasrefersh()
    {

        // Needs PropsInfo to be set; it is cleared in removeSelf.
        return PropsInfo.hasrefersh;
    }
    void onItemPick(GraphicItem item)
    {
        CoffinObj.gameObject.SetActive(true);
        CoffinObj.Reset();
    }
    /// <summary>
    /// Stores the info, runs the base init with fixed settings, turns rotation off, records the
    /// spawn point in Unity units and moves the GameObject there.
    /// </summary>
    public bool initWithWorld(Levelinfo.RandomEquipmentInfo itemInfo, ZCVector spawnPoint, ZCVector speedInMPS, bool stopAtInitialY)
    {
        PropsInfo = itemInfo;
        initWithWorld(this.gameObject, new Vector2(1f, 1f), spawnPoint, 0, speedInMPS, 0, 0.95f, 2, false, false, false, 0f);
        this.hasAngleLimit = false;
        this.doNotRotate = true;
        _spawnPoint = FSHelper.TSVector2ToVector2(spawnPoint);

        _stopAtInitialY = stopAtInitialY;



        pickableItemInfo = itemInfo;
        ZCUtility.SetPosition(this.gameObject, this._spawnPoint);

        return true;
    }
    /// <summary>
    /// Loads the prefab from Resources at GameObj/ItemChassis, instantiates it and initialises the
    /// copy.
    /// </summary>
    public static ItemChassis createWithWorld(Levelinfo.RandomEquipmentInfo itemInfo, ZCVector spawnPoint, ZCVector speedInMPS, bool stopAtInitialY)
    {
        ItemChassis asteroid = Resources.Load<ItemChassis>("GameObj/ItemChassis");
        ItemChassis _asteroid = (ItemChassis)GameObject.Instantiate(asteroid);
        _asteroid.initWithWorld(itemInfo, spawnPoint, speedInMPS, stopAtInitialY);
        return _asteroid;
    }
    /// <summary>
    /// The flag is cleared and GameLayer informed before the references are nulled, because
    /// pickableUp is passed PropsInfo and Owner.
    /// </summary>
    public void removeSelf()
    {
        PropsInfo.hasrefersh = false;
        SceneSingletonRequireExisting<GameLayer>.Instance.pickableUp(PropsInfo, this.Owner);
        this.gameObject.SetActive(false);
        this.PropsInfo = null;
        this.Owner = null;
        UnityEngine.GameObject.Destroy(this.gameObject);
    }
}
