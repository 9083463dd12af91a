/*
 * Declares an ability with no per-level values of its own; both constructors pass straight to the
 * base and read none of the parameter lists.
 */
using System.Collections.Generic;
using TrueSync;
public class BackShootWhenBulletSpawnedAbility : WeaponAbility
{
   
    public BackShootWhenBulletSpawnedAbility(short maxLevel, List<float> parameters1, List<float> parameters2, List<float> parameters3) : base(maxLevel, parameters1, parameters2, parameters3)
    {
       
    }

    public BackShootWhenBulletSpawnedAbility(short maxLevel) :base(maxLevel) 
    {
        
    }
}
