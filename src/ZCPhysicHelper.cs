/*
 * Converts between pixel coordinates and the metre units of a Farseer physics world, at 32 pixels
 * per metre, and sets collision filters, friction, restitution or mass on every fixture of a body
 * in one call. createShapeWithVerts builds a polygon fixture from vertices, optionally mirrored,
 * and gives it friction and filter bits at once. The Category fields name fifteen collision
 * categories, Cat1 to Cat15, plus masks listing the categories each kind of object collides with,
 * and the categories array holds their names in that order for GetCategoryName. All state is
 * public static fields that any caller can reassign.
 */
using System.Collections.Generic;
using UnityEngine;
using TrueSync;
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Common;

public static class ZCPhysicHelper
{
    /// <summary>
    /// The float and FP ratios must hold the same value; changing only one makes toMeters and
    /// toPixels stop being inverses.
    /// </summary>
    public static float PTM_RATIO = 32;
    public static FP PTM_RATIO_FP = 32;

    /// <summary>
    /// Divides each axis by the FP ratio, so pixels (64, -16) become (2, -0.5) metres; the Vector2
    /// overload does the same from float input.
    /// </summary>
    public static TSVector2 toMeters(TSVector2 point)
    {
        return new TSVector2(point.X / PTM_RATIO_FP, point.Y / PTM_RATIO_FP);
    }

    public static TSVector2 toMeters(Vector2 point)
    {
        return new TSVector2(point.x / PTM_RATIO_FP, point.y / PTM_RATIO_FP);
    }

    /// <summary>
    /// Casts each FP axis to float before scaling, so the pixel result is float arithmetic: metres
    /// (2, -0.5) give (64, -16).
    /// </summary>
    public static Vector2 toPixels(TSVector2 point)
    {
        return new Vector2((float)point.X * PTM_RATIO, (float)point.Y * PTM_RATIO);
    }

    /// <summary>
    /// Scales an already-float vector, so a Vector2 holding metres can be converted without going
    /// through TSVector2.
    /// </summary>
    public static Vector2 toPixels(Vector2 point)
    {
        return new Vector2(point.x * PTM_RATIO, point.y * PTM_RATIO);
    }

    /// <summary>
    /// Like the other changeBody helpers, a null body is ignored and every fixture gets the same
    /// value, overwriting any per-fixture difference.
    /// </summary>
    public static void changeBodyCategoryBits(Body body, Category categoryBits)
    {
        if (body == null)
        {
            return;
        }

        List<Fixture> childFixtures = body.FixtureList;
        foreach (Fixture fixt in childFixtures)
        {
            fixt.CollisionCategories = categoryBits;
        }
    }

    public static void changeBodyMaskBits(Body body, Category maskBits)
    {
        if (body == null)
        {
            return;
        }

        List<Fixture> childFixtures = body.FixtureList;
        foreach (Fixture fixt in childFixtures)
        {
            fixt.CollidesWith = maskBits;
        }
    }

    /// <summary>
    /// Sets category and mask in one pass over the fixtures, giving the same result as calling
    /// changeBodyCategoryBits and then changeBodyMaskBits.
    /// </summary>
    public static void changeBodyFilterBits(Body body, Category categoryBits, Category maskBits)
    {
        if (body == null)
        {
            return;
        }

        List<Fixture> childFixtures = body.FixtureList;
        foreach (Fixture fixt in childFixtures)
        {
            fixt.CollisionCategories = categoryBits;
            fixt.CollidesWith = maskBits;
        }
    }

    public static void changeBodyFriction(Body body, float friction)
    {
        if (body == null)
        {
            return;
        }

        List<Fixture> childFixtures = body.FixtureList;
        foreach (Fixture fixt in childFixtures)
        {
            fixt.Friction = friction;
        }
    }

    public static void changeBodyRestitution(Body body, float restitution)
    {
        if (body == null)
        {
            return;
        }

        List<Fixture> childFixtures = body.FixtureList;
        foreach (Fixture fixt in childFixtures)
        {
            fixt.Restitution = restitution;
        }
    }

    /// <summary>
    /// Scales every fixture's density by the same ratio so the total reaches the requested mass: a
    /// body of mass 2 asked for 6 gets ratio 3, each density is tripled, and ResetMassData then
    /// sums the mass to 6; the current mass must be nonzero for the ratio.
    /// </summary>
    public static void changeBodyMass(Body body, float mass)
    {
        if (body == null)
        {
            return;
        }

        // Read once before the loop, because the densities changed inside it would otherwise feed
        // later ratios.
        FP oldMass = body.Mass;

        List<Fixture> childFixtures = body.FixtureList;

        foreach (Fixture fixt in childFixtures)
        {
            FP massRatio = mass / oldMass;
            FP newDensity = fixt.Shape.Density * massRatio;

            fixt.Shape.Density = newDensity;
        }

        // Recomputes the body's mass, centre and inertia from the new densities; without it
        // body.Mass keeps the old value.
        body.ResetMassData();
    }

    /// <summary>
    /// Builds one polygon fixture with density 1, then applies friction and both filter fields, so
    /// the body's mass comes from the polygon's area.
    /// </summary>
    public static Fixture createShapeWithVerts(TSVector2[] verts, Body body, bool flipped, FP friction, Category categoryBits, Category maskBits)
    {
        if(flipped)
        {
            // Negates X in place, mirroring the shape about the Y axis; the caller's array is
            // changed, so passing the same array again with flipped true restores the original.
            int index = verts.Length - 1;
            while (index >= 0)
            {
				verts[index].X = -verts[index].X;
				index--;
			}
        }

        PolygonShape newShape = new PolygonShape(new Vertices(verts), 1f);
        Fixture newFixture = body.CreateFixture(newShape);
        newFixture.Friction = friction;
        newFixture.CollisionCategories = categoryBits;

        newFixture.CollidesWith = maskBits;

        return newFixture;
    }

    /// <summary>
    /// Index i names category Cat(i+1): 0 gives CATEGORY_PLAYER, 14 gives CATEGORY_PICKABLE_ITEM,
    /// and -1 or 15 give UNDEFINED_CATEGORY.
    /// </summary>
    public static string GetCategoryName(int index)
    {
        if (index >= 0 && index < categories.Length)
        {
            return categories[index];
        }

        return "UNDEFINED_CATEGORY";
    }

    /// <summary>
    /// Counts the names array, 15 entries, which matches the Cat1 to Cat15 fields below only while
    /// both lists are edited together.
    /// </summary>
    public static int CategoryCount
    {
        get
        {
            return categories.Length;
        }
    }

    /// <summary>
    /// Order must follow the Category fields below, since GetCategoryName maps position to bit.
    /// </summary>
    private static string[] categories = 
    {
        "CATEGORY_PLAYER", "CATEGORY_PLAYER_FEET", "CATEGORY_ZOMBIE", "CATEGORY_ZOMBIE_FEET", "CATEGORY_SPAWNING_ZOMBIE", "CATEGORY_ZOMBIE_HARPOONED", "CATEGORY_PLAYER_BULLET", "CATEGORY_HARPOON_ROPE", "CATEGORY_ONLY_TOUCHES_GROUND",
        "CATEGORY_SCENERY", "CATEGORY_SCENERY_ITEM", "CATEGORY_ONE_SIDED_PLATFORM", "CATEGORY_LEVEL_HAZARD", "CATEGORY_LEVEL_OBJECT", "CATEGORY_PICKABLE_ITEM"
    };

    /// <summary>
    /// Each category is one bit; a fixture's CollisionCategories holds it and other fixtures' masks
    /// list it to collide.
    /// </summary>
    public static Category CATEGORY_PLAYER = Category.Cat1;
    public static Category CATEGORY_PLAYER_FEET = Category.Cat2;
    public static Category CATEGORY_ZOMBIE = Category.Cat3;
    public static Category CATEGORY_ZOMBIE_FEET = Category.Cat4;
    public static Category CATEGORY_SPAWNING_ZOMBIE = Category.Cat5;
    public static Category CATEGORY_ZOMBIE_HARPOONED = Category.Cat6;
    public static Category CATEGORY_PLAYER_BULLET = Category.Cat7;
    public static Category CATEGORY_HARPOON_ROPE = Category.Cat8;
    public static Category CATEGORY_ONLY_TOUCHES_GROUND = Category.Cat9;

    public static Category CATEGORY_SCENERY = Category.Cat10;
    public static Category CATEGORY_SCENERY_ITEM = Category.Cat11;
    public static Category CATEGORY_ONE_SIDED_PLATFORM = Category.Cat12;
    public static Category CATEGORY_LEVEL_HAZARD = Category.Cat13;
    public static Category CATEGORY_LEVEL_OBJECT = Category.Cat14;
    public static Category CATEGORY_PICKABLE_ITEM = Category.Cat15;

    /// <summary>
    /// Includes Cat1, so player fixtures collide with other player fixtures, but not Cat7, so
    /// player bullets are left out.
    /// </summary>
    public static Category MASK_PLAYER =  Category.Cat1 | Category.Cat3 | Category.Cat4 | Category.Cat6 | Category.Cat8 | Category.Cat10 | Category.Cat11 | Category.Cat12 | Category.Cat14 | Category.Cat15;
    /// <summary>
    /// Same as MASK_PLAYER without Cat1, Cat4 and Cat11.
    /// </summary>
    public static Category MASK_PLAYER_FEET = Category.Cat3 | Category.Cat6 | Category.Cat8 | Category.Cat10 | Category.Cat12 | Category.Cat14 | Category.Cat15;

    public static Category MASK_ZOMBIE = Category.Cat1 | Category.Cat2 | Category.Cat3 | Category.Cat7 | Category.Cat10 | Category.Cat11 | Category.Cat12 | Category.Cat14 | Category.Cat15;
    public static Category MASK_ZOMBIE_FEET = Category.Cat1 | Category.Cat3 | Category.Cat7 | Category.Cat10 | Category.Cat12 | Category.Cat14;
    public static Category MASK_SPAWNING_ZOMBIE = Category.Cat7 | Category.Cat14 | Category.Cat15;
    public static Category MASK_ZOMBIE_HARPOONED = Category.Cat10 | Category.Cat11 | Category.Cat14;
    /// <summary>
    /// Holds the same bits as MASK_ZOMBIE_HARPOONED, as MASK_HARPOON_BALLOON does for
    /// MASK_HARPOON_ROPE below.
    /// </summary>
    public static Category MASK_ZOMBIE_HARPOONED_HEAD = Category.Cat10 | Category.Cat11 | Category.Cat14;
    public static Category MASK_LEVEL_HAZARD = Category.Cat1 | Category.Cat7 | Category.Cat10 | Category.Cat14;

    public static Category MASK_PLAYER_BULLET = Category.Cat1 | Category.Cat2 | Category.Cat3 | Category.Cat4 | Category.Cat5 | Category.Cat10 | Category.Cat11 | Category.Cat12 | Category.Cat13 | Category.Cat14 | Category.Cat15;
    /// <summary>
    /// MASK_PLAYER_BULLET with Cat10 and Cat11 removed, so the bullet ignores CATEGORY_SCENERY and
    /// CATEGORY_SCENERY_ITEM.
    /// </summary>
    public static Category Mask_PLAYER_BULLET_THROUGH_GROUND = Category.Cat1 | Category.Cat2 | Category.Cat3 | Category.Cat4 | Category.Cat5 | Category.Cat12 | Category.Cat13 | Category.Cat14 | Category.Cat15;
    /// <summary>
    /// Lists none of the actor categories Cat1 to Cat5, so such a bullet touches only scenery,
    /// platforms, level objects and pickable items.
    /// </summary>
    public static Category MASK_PLAYER_BULLET_INEFFECTIVE = Category.Cat10 | Category.Cat11 | Category.Cat12 | Category.Cat14 | Category.Cat15;
    public static Category MASK_PLAYER_TRANQUILIZER_BULLET = Category.Cat3 | Category.Cat4 | Category.Cat5 | Category.Cat10 | Category.Cat11 | Category.Cat12 | Category.Cat13 | Category.Cat14 | Category.Cat15;
    public static Category MASK_PLAYER_TESLA_BULLET = Category.Cat3 | Category.Cat4 | Category.Cat5 | Category.Cat10 | Category.Cat13;

    public static Category MASK_HARPOON_ROPE = Category.Cat10 | Category.Cat11 | Category.Cat14;
    public static Category MASK_HARPOON_BALLOON = Category.Cat10 | Category.Cat11 | Category.Cat14;
    public static Category MASK_ONLY_TOUCHES_GROUND = Category.Cat10;
    public static Category MASK_SCENERY_WHERE_BULLETS_CAN_PASS = Category.Cat1 | Category.Cat7;

    /// <summary>
    /// Complement of None sets every bit, including bits no category here uses, so it matches any
    /// category.
    /// </summary>
    public static Category MASK_SCENERY = ~Category.None;
    public static Category MASK_CUSTOM_OBSTACLE = Category.Cat1 | Category.Cat10;
    public static Category MASK_SHIP_FLOOR_OPEN = Category.Cat3 | Category.Cat4 | Category.Cat5 | Category.Cat10 | Category.Cat11 | Category.Cat12 | Category.Cat14 | Category.Cat15;

    public static Category MASK_SCENERY_ITEM = Category.Cat1 | Category.Cat3 | Category.Cat6 | Category.Cat7 | Category.Cat8 | Category.Cat10 | Category.Cat14 | Category.Cat15;
    /// <summary>
    /// Besides MASK_SCENERY, the only mask listing Cat9, CATEGORY_ONLY_TOUCHES_GROUND.
    /// </summary>
    public static Category MASK_ONE_SIDED_PLATFORM = Category.Cat1 | Category.Cat3 | Category.Cat6 | Category.Cat7 | Category.Cat9 | Category.Cat10 | Category.Cat14 | Category.Cat15;

    /// <summary>
    /// Empty mask: a fixture given it collides with nothing.
    /// </summary>
    public static Category MASK_VISIBILITY_BLOCK = Category.None;
    public static Category MASK_LEVEL_OBJECT = Category.Cat1 | Category.Cat2 | Category.Cat3 | Category.Cat4 | Category.Cat5 | Category.Cat6 | Category.Cat7 | Category.Cat8 | Category.Cat10 | Category.Cat12 | Category.Cat13 | Category.Cat14 | Category.Cat15;
    public static Category MASK_ACTOR_BLOCK = Category.Cat1 | Category.Cat2 | Category.Cat3 | Category.Cat4 | Category.Cat6;

    public static Category MASK_PICKABLE_ITEM = Category.Cat3 | Category.Cat4 | Category.Cat5 | Category.Cat6 | Category.Cat10 | Category.Cat11 | Category.Cat12 | Category.Cat14;
    public static Category MASK_THROWN_ZOMBIE_WEAPON = Category.Cat1 | Category.Cat2 | Category.Cat10 | Category.Cat11 | Category.Cat14;

    /// <summary>
    /// Lists only the player and player-feet categories.
    /// </summary>
    public static Category MASK_ZOMBIE_SOUND_WAVE = Category.Cat1 | Category.Cat2;
    public static Category MASK_ONLY_TOUCHES_HARPONED_ZOMBIES_AND_HOOK = Category.Cat6 | Category.Cat10;
    public static Category MASK_HOOK = Category.Cat10;
    public static Category MASK_SURFBOARD = Category.Cat1 | Category.Cat2 | Category.Cat7;
    public static Category MASK_SURFBOARD_DROPPED = Category.Cat10;
    public static Category MASK_Poisons = Category.Cat1 | Category.Cat2;
    public static Category MASK_ZOMBIE_BALLOON = Category.Cat7;
    public static Category MASK_ZOMBIE_BUBBLE = Category.Cat1 | Category.Cat2 | Category.Cat7 | Category.Cat10 | Category.Cat14 | Category.Cat15;
}
