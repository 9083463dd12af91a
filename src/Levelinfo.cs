/*
 * Describes a level layout that can be saved to and loaded from JSON: its theme, its border
 * corners, placed elements and the random areas for players, spawns, hazards and props. Levelinfo
 * serialises only the theme and borders, and each nested info class has its own readJson or
 * toJson. Random areas keep their type as a string, and subclasses turn it into and out of their
 * enum through explainTypeName and toTypeName.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Weldarix.JSON;
using TrueSync;

public enum WorldThemes : int { Swamp, Desert, Winter, Pirate };
/// <summary>
/// Serializable so Unity can save the fields marked SerializeField; the properties below are not
/// saved by Unity.
/// </summary>
[Serializable]
public class Levelinfo
{
    [SerializeField]
    public Vector2 leftBottomBorder;
    [SerializeField]
    public Vector2 rightTopBorder;
    [SerializeField]
    public WorldThemes Themes;
    [SerializeField]
    public List<ElementInfo> ElementInforList;

    [SerializeField]
    public List<RandomPlayerInfo> randomPlayerList;
    [SerializeField]
    public List<RandomSpawnInfo> randomSpawnList;
    [SerializeField]
    public List<RandomHazardInfo> randomHazardList;
    [SerializeField]
    public List<RandomEquipmentInfo> randomPropsList;

    public string picturePath { get; set; }
    public string configPath { get; set; }

    public string levelNumber { get; set; }
    public bool levelHasCliffs { get; set; }

    /// <summary>
    /// All lists start empty, so code can add items without checking for null.
    /// </summary>
    public Levelinfo()
    {
        randomPlayerList = new List<RandomPlayerInfo>();
        randomSpawnList = new List<RandomSpawnInfo>();
        randomHazardList = new List<RandomHazardInfo>();
        randomPropsList = new List<RandomEquipmentInfo>();
        ElementInforList = new List<ElementInfo>();
    }

    /// <summary>
    /// Reads only the theme and the two border corners; the element and random-area lists are not
    /// filled here.
    /// </summary>
    public void readJson(JSONObject json)
    {
        // Enum.Parse throws when Themes is not one of the WorldThemes names.
        Themes = (WorldThemes)Enum.Parse(typeof(WorldThemes), json.GetString("Themes"));
        leftBottomBorder = new Vector2((float)json.GetNumber("lposx"), (float)json.GetNumber("lposy"));
        rightTopBorder = new Vector2((float)json.GetNumber("rposx"), (float)json.GetNumber("rposy"));


        // Only Swamp sets picturePath; the other themes leave it at its previous value.
        switch (Themes)
        {
            case WorldThemes.Swamp:
                    picturePath = "levelres/swamp/";
                break;
        }

    }
    /// <summary>
    /// Coordinates are rounded to two decimals, so 1.23456 is written as 1.23 and a save-load round
    /// trip loses that precision.
    /// </summary>
    public JSONObject toJson(){
        return  new JSONObject {
                { "Themes", Enum.GetName(typeof(WorldThemes),this.Themes)},
                { "lposx", Math.Round(leftBottomBorder.x,2)},
                { "lposy",Math.Round(leftBottomBorder.y, 2) },
                { "rposx", Math.Round(rightTopBorder.x, 2) },
                { "rposy",Math.Round(rightTopBorder.y, 2) },
            };
    }


	#region ELEMENT_INFO
    public enum ElementType { Ground, Element ,Decoration , Haystack, GroundBlock}

    /// <summary>
    /// One placed piece of level art: its kind, asset file, position, flip state and group.
    /// </summary>
    [Serializable]
    public class ElementInfo
    {
        public ElementType elementType;
        public string fileName;
        public Vector2 position;
        public bool flipped = true;
        public int GroupId = 0;

        public ElementInfo() { }

        /// <summary>
        /// Writes the position passed in, not the position field, so the caller chooses which
        /// coordinates are saved.
        /// </summary>
        public JSONObject toJson(Vector2 pos)
        {
            return new JSONObject
            {
                {"type",Enum.GetName(typeof(ElementType),this.elementType)},
                {"file", this.fileName},
                {"flip",this.flipped},
                { "posx", Math.Round(pos.x,2)},
                { "posy",Math.Round(pos.y, 2) },
                { "gid", this.GroupId},
            };
        }

        public void readJson(JSONObject json)
        {
            elementType = (ElementType)Enum.Parse(typeof(ElementType), json.GetString("type"));
            fileName = json.GetString("file");
            flipped = json.GetBoolean("flip");
            position = new Vector2((float)json.GetNumber("posx"), (float)json.GetNumber("posy"));

            // gid is optional; when it is absent GroupId keeps its value, 0 for a new object.
            if (json.ContainsKey("gid"))
            {
                this.GroupId = (int)json.GetNumber("gid");
            }
        }
    
    }
	#endregion

	#region Random Info

	#region Random Area Info

	/// <summary>
	/// Base for random areas: a position, a type kept as a string and an optional pid.
	/// </summary>
	[Serializable]
	public class RandomAreaInfo
    {
        public Vector2 Position = Vector2.zero;

        public string typename = string.Empty;

        public int PId = 0;
        
        public RandomAreaInfo(){}

        /// <summary>
        /// pid is optional and keeps its value when absent; typename is stored raw and only becomes
        /// an enum after explainTypeName runs.
        /// </summary>
        public void readJson(JSONObject json)
        {
            this.Position = new Vector2((float)json.GetNumber("posx"), (float)json.GetNumber("posy"));

            typename = json.GetString("type");

            if (json.ContainsKey("pid"))
            {
                this.PId = (int)json.GetNumber("pid");
            }
        }
        /// <summary>
        /// Writes typename as it is, so subclasses need toTypeName called first for the saved type
        /// to match their enum field.
        /// </summary>
        public JSONObject toJson(Vector2 position, Vector2 size)
        {
            return new JSONObject()
            {
                { "posx", Math.Round(position.x, 2)},
                { "posy",Math.Round(position.y, 2) },
                { "type",this.typename},
                { "pid",this.PId},
            };
        }
        /// <summary>
        /// Empty in the base class; subclasses override these pair of methods to convert between
        /// typename and their enum field.
        /// </summary>
        public virtual void explainTypeName() { }
        public virtual void toTypeName() { }
    }
	#endregion

	#region Random Player Info

	[Serializable]
    public class RandomPlayerInfo : RandomAreaInfo
    {
        public RandomPlayerInfo()
        {
        }
    }


	#endregion

	#region Random Spawn Info

	[Serializable]
	public class RandomSpawnInfo: RandomAreaInfo
    {
        public SpawnTypes type;
        
		public RandomSpawnInfo()
        {
        }

        public override void explainTypeName()
        {
            // Throws when typename is not a SpawnTypes name, such as an empty string.
            this.type = (SpawnTypes)Enum.Parse(typeof(SpawnTypes), typename);
        }

        public override void toTypeName()
        {
            this.typename = Enum.GetName(typeof(SpawnTypes), type);
        }
    }

    /// <summary>
    /// The values after Large carry no explicit number and continue the count, so platfirst is 4
    /// and platfourth is 7.
    /// </summary>
    public enum SpawnTypes { 
        NotDefined = -1,
        Tiny = 0,
        Small =1,
        Medium = 2,
        Large = 3,
        platfirst,
        platsecond,
        platthird,
        platfourth,
    }

	#endregion

	#region Random Hazard Info

	[Serializable]
	public class RandomHazardInfo: RandomAreaInfo
    {
        public HazardTypes type;

		public RandomHazardInfo()
        {

        }

        public override void explainTypeName()
        {
            // Throws when typename is not a HazardTypes name.
            this.type = (HazardTypes)Enum.Parse(typeof(HazardTypes), typename);
        }

        public override void toTypeName()
        {
            this.typename = Enum.GetName(typeof(HazardTypes), type);
        }
    }
    public enum HazardTypes {  
        Bat,
        Snake,
    }


	#endregion

	#region Random Equipment Info

	/// <summary>
	/// A random prop area, carrying equipment type, count, refresh settings and chassis data in
	/// addition to the base area fields.
	/// </summary>
	[Serializable]
	public class RandomEquipmentInfo : RandomAreaInfo
    {
		public RefreshData refreshData;
		public int refrestime;
		public bool hasrefersh;


        public int Number = 0;

        public EquipmentType equipmentType;

        public int coverEquipmentIds = -3;

        public int equipIndex;

        public ItemChassis Chassis;

        public RandomEquipmentInfo()
        {
        }
    }

    #endregion
    #endregion
}
