/*
 * Declares the state shared by the parts of the PetDungeonUi partial class: dungeon and tower
 * lists, the current party, dungeon and depth, equipment lists to buy, show and recommend, dungeon
 * and room results, and label arrays. Every list, record and text field starts with an object or
 * an empty string rather than null.
 */
using System.Collections.Generic;
using Assets.Scripts.Data;
using Assets.Scripts.Dungeons;
using UnityEngine;

namespace Assets.Scripts.Gui
{
    public partial class PetDungeonUi : GuiBase
    {
        private List<Dungeon> Dungeons = new List<Dungeon>();
        private List<Dungeon> InfinityTowers = new List<Dungeon>();

        /// <summary>
        /// Single shared instance, built by the static initializer; DungeonViewsType is also
        /// static, so both are shared by all users of the class.
        /// </summary>
        public static PetDungeonUi Instance = new PetDungeonUi();
        private DungeonParty CurrentParty = new DungeonParty();

        public static int DungeonViewsType;
        private int MarginTop = 10;

        private Dungeon CurrentDungeon = new Dungeon();

        /// <summary>
        /// Depth starts at 1, not 0.
        /// </summary>
        private int CurrentDepth = 1;
        private string[] DungeonViews = {"Dungeons", "Infinity", "Equip", "Challenge"};
        private string[] InventoryViews = {"Items", "Gems", "Inf"};

        private List<PetEquip> EquipToBuy = new List<PetEquip>();
        private string TeamWhichDoesDungeon = "";
        private List<DungeonMonster> TowerMonsters = new List<DungeonMonster>();
        /// <summary>
        /// Five gems, one per element, each fixed at level 10.
        /// </summary>
        private Gem FireGem = new Gem(Elements.Fire) {Level = 10};
        private Gem WaterGem = new Gem(Elements.Water) {Level = 10};
        private Gem EarthGem = new Gem(Elements.Earth) {Level = 10};
        private Gem NeutralGem = new Gem(Elements.Neutral) {Level = 10};
        private Gem WindGem = new Gem(Elements.Wind) {Level = 10};
        private List<PetEquip> RecommendEquips = new List<PetEquip>();
        private DungeonResult FinishedDungeonResult = new DungeonResult();
        private RoomResult ShownRoomResult = new RoomResult();
        private int ToolbarFood = 3;
        private List<Item> T4Items = new List<Item>();

        private int GemUpgradeTarget = 1;
        private Data.CDouble UpgradeCost = 2;
        private string[] ExpTypes = {"Dungeon Exp", "Class Exp"};
        private List<PetEquip> EquipToShow = new List<PetEquip>();
    }
}
