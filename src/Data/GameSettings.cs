/*
 * Keeps the player's options and the clone presets, and turns them into one base64 string and
 * back. Serialize writes each field under a short fixed key, and Deserialize reads the same keys;
 * some reads pass the field's starting value as a fallback. SetPetEquipId and SetPetEquipIds share
 * LastPetEquipId, the highest id handed out so far. It is saved with the other settings, so the
 * numbering carries on after a reload.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Assets.Scripts.Dungeons;
using Assets.Scripts.Helper;

namespace Assets.Scripts.Data
{
    /// <summary>
    /// The player's settings.
    /// </summary>
    public class GameSettings : Serializer
    {
        public bool HideTabTooltips;
        public bool ShowToolTipsOnTop;
        public bool HideBuildingNames;
        public bool HideNonCrafters;
        public bool HideMaxedChallenges;
        public bool HideLockedChallenges;
        public bool HardModeChallenges;
        public bool DontConfirmGPBuys;

        public bool AutoUseLiquid;
        public bool AutoUseLiquidV2;
        public bool AutoUseChakra;
        public bool AutoUseChakraV2;

        /// <summary>
        /// God power that is kept and not spent; the value from before a god power reset
        /// challenge is stored while it runs.
        /// </summary>
        public int MinGodPower;
        public int MinGodPowerBeforeResetChallenge;

        /// <summary>
        /// The pet clones of the custom half stats button, in ‰ (1 to 1000).
        /// </summary>
        public int PetClonesPhysical = 500;
        public int PetClonesMystic = 500;
        public int PetClonesBattle = 500;

        /// <summary>
        /// The clones the + and - buttons use, the clone count tooltips assume when none are
        /// assigned, and the preset buttons of the clone amount.
        /// </summary>
        public CDouble ClonesToAddCount = 1;
        public CDouble TooltipCloneSetting = 1;
        public List<CloneButton> CloneButtons = new List<CloneButton>();
        public bool StickyClones;
        public bool CreateShadowClonesIfNotMax;
        public long DivGenCreatiosToAdd = 1;
        public int CreationToCreateCount = 1;
        public bool AutoBuyCreationsForMonuments;
        public bool MaxAfterEquipCrystal;
        public bool UseEMCBonus;
        public bool Chicken;
        public bool TBSEyesIsMirrored;

        public long LightClonesToUse = 1;
        public CDouble LightClonesReset = 0;
        public bool SpaceDimSpread;
        public bool UBV4AutoProgress;
        /// <summary>
        /// The starting value 5 is also the fallback that Deserialize passes for key "ai", so a
        /// change here should be made in both places.
        /// </summary>
        public int UBV4AutoStop = 5;
        public bool UBV4ManualLightClones;

        /// <summary>
        /// Both dungeon durations start at 1, and Deserialize uses the same fallback for keys "ak"
        /// and "al".
        /// </summary>
        public int DungeonDurationRooms = 1;
        public int DungeonDurationInfinity = 1;
        public bool AutoSaveDungeonLogs;
        public bool LevelRTIPets;
        public int TavernAleSetting;

        /// <summary>
        /// The last id given to a pet equip (PetEquip.ExportId).
        /// </summary>
        public int LastPetEquipId;

        /// <summary>
        /// The seven preset buttons of the clone amount: 1 to 1M.
        /// </summary>
        public void SetDefaultCloneButtons()
        {
            // Replaces the whole list rather than adding to it, so any custom buttons are dropped.
            CloneButtons = new List<CloneButton>
            {
                new CloneButton {Clones = 1, ButtonText = "1"},
                new CloneButton {Clones = 10, ButtonText = "10"},
                new CloneButton {Clones = 100, ButtonText = "100"},
                new CloneButton {Clones = 1000, ButtonText = "1K"},
                new CloneButton {Clones = 10000, ButtonText = "10K"},
                new CloneButton {Clones = 100000, ButtonText = "100K"},
                new CloneButton {Clones = 1000000, ButtonText = "1M"}
            };
        }

        /// <summary>
        /// Gives a new pet equip the next free id.
        /// </summary>
        public void SetPetEquipId(PetEquip equip)
        {
            // An equip that already has a positive id keeps it, so calling this twice on the same
            // equip does not renumber it. A null equip is ignored.
            if (equip == null || equip.ExportId > 0)
            {
                return;
            }

            // The counter goes up before it is assigned, so ids start at 1 when nothing has been
            // handed out, and 0 or less still means "no id".
            LastPetEquipId++;
            equip.ExportId = LastPetEquipId;
        }

        /// <summary>
        /// Gives every owned pet equip without an id, or with an id another one has, its own id.
        /// </summary>
        public void SetPetEquipIds(GameState state)
        {
            // The first pass raises the counter to the highest id any owned equip holds, so new
            // ids can't clash with loaded ones. For example, if the counter is 3 but an equip
            // holds 7, the next id handed out is 8.
            foreach (var equip in state.Ext.PetEquips)
            {
                if (equip.ExportId > LastPetEquipId)
                {
                    LastPetEquipId = equip.ExportId;
                }
            }

            // In the second pass, the first equip holding an id keeps it, and a later one with the
            // same id fails the Add and gets a new id. For example, ids 5, 5, 0 with the counter
            // at 5 become 5, 6, 7.
            var usedIds = new HashSet<int>();
            foreach (var equip in state.Ext.PetEquips)
            {
                if (equip.ExportId <= 0 || !usedIds.Add(equip.ExportId))
                {
                    LastPetEquipId++;
                    equip.ExportId = LastPetEquipId;
                    usedIds.Add(equip.ExportId);
                }
            }
        }

        /// <summary>
        /// Each key is fixed to one field, and Deserialize must read the same key. Moving a key to
        /// another field makes old saves load into the wrong setting.
        /// </summary>
        public string Serialize()
        {
            var sb = new StringBuilder();
            sb.AppendValue("b", HideTabTooltips);
            sb.AppendValue("c", ShowToolTipsOnTop);
            sb.AppendValue("d", HideBuildingNames);
            sb.AppendValue("e", HideNonCrafters);
            sb.AppendValue("f", HideMaxedChallenges);
            sb.AppendValue("g", HideLockedChallenges);
            sb.AppendValue("h", HardModeChallenges);
            sb.AppendValue("i", DontConfirmGPBuys);
            sb.AppendValue("j", AutoUseLiquid);
            sb.AppendValue("k", AutoUseLiquidV2);
            sb.AppendValue("l", AutoUseChakra);
            sb.AppendValue("m", AutoUseChakraV2);
            sb.AppendValue("n", MinGodPower);
            sb.AppendValue("o", MinGodPowerBeforeResetChallenge);
            sb.AppendValue("p", PetClonesPhysical);
            sb.AppendValue("q", PetClonesMystic);
            sb.AppendValue("r", PetClonesBattle);
            sb.AppendValue("s", ClonesToAddCount.Serialize());
            sb.AppendValue("t", TooltipCloneSetting.Serialize());
            // The buttons are stored as a list under "u", each as its own serialized string, and
            // Deserialize rebuilds them from those strings.
            sb.AppendList(CloneButtons, "u");
            sb.AppendValue("v", StickyClones);
            sb.AppendValue("w", CreateShadowClonesIfNotMax);
            sb.AppendValue("x", DivGenCreatiosToAdd);
            sb.AppendValue("y", CreationToCreateCount);
            sb.AppendValue("z", AutoBuyCreationsForMonuments);
            sb.AppendValue("aa", MaxAfterEquipCrystal);
            sb.AppendValue("ab", UseEMCBonus);
            sb.AppendValue("ac", Chicken);
            sb.AppendValue("ad", TBSEyesIsMirrored);
            sb.AppendValue("ae", LightClonesToUse);
            sb.AppendValue("af", LightClonesReset.Serialize());
            sb.AppendValue("ag", SpaceDimSpread);
            sb.AppendValue("ah", UBV4AutoProgress);
            sb.AppendValue("ai", UBV4AutoStop);
            sb.AppendValue("aj", UBV4ManualLightClones);
            sb.AppendValue("ak", DungeonDurationRooms);
            sb.AppendValue("al", DungeonDurationInfinity);
            sb.AppendValue("am", AutoSaveDungeonLogs);
            sb.AppendValue("an", LevelRTIPets);
            sb.AppendValue("ao", TavernAleSetting);
            sb.AppendValue("ap", LastPetEquipId);
            // The "GameSettings" tag must match the one Deserialize passes to
            // StringPartsFromBase64.
            return sb.ToString().ToBase64("GameSettings");
        }

        public void Deserialize(string base64String)
        {
            string[] parts = base64String.StringPartsFromBase64("GameSettings");
            HideTabTooltips = parts.getBoolFromParts("b");
            ShowToolTipsOnTop = parts.getBoolFromParts("c");
            HideBuildingNames = parts.getBoolFromParts("d");
            HideNonCrafters = parts.getBoolFromParts("e");
            HideMaxedChallenges = parts.getBoolFromParts("f");
            HideLockedChallenges = parts.getBoolFromParts("g");
            HardModeChallenges = parts.getBoolFromParts("h");
            DontConfirmGPBuys = parts.getBoolFromParts("i");
            AutoUseLiquid = parts.getBoolFromParts("j");
            AutoUseLiquidV2 = parts.getBoolFromParts("k");
            AutoUseChakra = parts.getBoolFromParts("l");
            AutoUseChakraV2 = parts.getBoolFromParts("m");
            MinGodPower = parts.getIntFromParts("n");
            MinGodPowerBeforeResetChallenge = parts.getIntFromParts("o");
            // The fallback 500 matches the field's starting value, so a save without these keys
            // gets the same split as a new object.
            PetClonesPhysical = parts.getIntFromParts("p", 500);
            PetClonesMystic = parts.getIntFromParts("q", 500);
            PetClonesBattle = parts.getIntFromParts("r", 500);
            ClonesToAddCount = parts.getCDoubleFromParts("s");
            TooltipCloneSetting = parts.getCDoubleFromParts("t");
            // A stored tooltip clone count below 1, such as 0, is raised to 1, so tooltips always
            // assume at least one clone.
            if (TooltipCloneSetting < 1)
            {
                TooltipCloneSetting = 1;
            }

            // Empty list entries are skipped, so no CloneButton is built from an empty string.
            CloneButtons = parts.getListArrayFromParts("u").Where(x => !string.IsNullOrEmpty(x))
                .Select(x => new CloneButton(x)).ToList();
            StickyClones = parts.getBoolFromParts("v");
            CreateShadowClonesIfNotMax = parts.getBoolFromParts("w");
            // This field and LightClonesToUse are longs, so they are read as strings and converted
            // with StringToLong rather than read as ints.
            DivGenCreatiosToAdd = parts.getStringFromParts("x").StringToLong();
            // This read and the ones below that pass a value repeat the field's starting value, so
            // a missing key does not fall back to a different default.
            CreationToCreateCount = parts.getIntFromParts("y", 1);
            AutoBuyCreationsForMonuments = parts.getBoolFromParts("z");
            MaxAfterEquipCrystal = parts.getBoolFromParts("aa");
            UseEMCBonus = parts.getBoolFromParts("ab");
            Chicken = parts.getBoolFromParts("ac");
            TBSEyesIsMirrored = parts.getBoolFromParts("ad");
            LightClonesToUse = parts.getStringFromParts("ae").StringToLong();
            LightClonesReset = parts.getCDoubleFromParts("af");
            SpaceDimSpread = parts.getBoolFromParts("ag");
            UBV4AutoProgress = parts.getBoolFromParts("ah");
            UBV4AutoStop = parts.getIntFromParts("ai", 5);
            UBV4ManualLightClones = parts.getBoolFromParts("aj");
            DungeonDurationRooms = parts.getIntFromParts("ak", 1);
            DungeonDurationInfinity = parts.getIntFromParts("al", 1);
            AutoSaveDungeonLogs = parts.getBoolFromParts("am");
            LevelRTIPets = parts.getBoolFromParts("an");
            TavernAleSetting = parts.getIntFromParts("ao");
            // Restoring the counter lets SetPetEquipId continue past the highest saved id, and
            // SetPetEquipIds can still raise it if an equip holds a larger id.
            LastPetEquipId = parts.getIntFromParts("ap");
        }
    }
}
