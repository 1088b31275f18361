/*
 * Tracks a pet's dungeon class level and experience, and derives class bonuses, drop multipliers
 * and description text from them. Serialize stores only the class type, level, experience and the
 * two random states; Deserialize reads them back, then rebuilds the rest through Init and
 * SetTotalExpUsed and clamps the level to 100. AddExpGained drives progression: it may redirect
 * exp to another pet or the Dojo, then adds exp and levels up in a loop. Level thresholds come
 * from 1000 + level² × 2000, a formula repeated in SetExpNeeded, SetTotalExpUsed,
 * ExpNeededToLevelX and GetNewLevel. BonusPercentLevelIncrease also writes BaseEvoBonus, which
 * Init then reads for its description.
 */
using System;
using System.Linq;
using System.Text;
using Assets.Scripts.Data;
using Assets.Scripts.Helper;

namespace Assets.Scripts.Dungeons
{
  public class PetClass
  {
    public CDouble Level = 0d;
    public CDouble Experience = 0d;
    public string Name = "";
    public string Description = "";
    public string EvoBonusDesc = "";
    public PetType Pet = PetType.None;
    public string EvoConditionDescBase = "";
    public string EvoConditionDesc = "";
    /// <summary>
    /// Both bonus getters derive their multiplier from this value as 1 + value / 50000, with a flat
    /// 4 at 200000 or more.
    /// </summary>
    public CDouble NeededGrowthForEvo = 99999d;
    public Item NeededItemsForEvo = new Item
    {
      Type = Items.BoundFeathers,
      Count = 99999
    };
    public Item NeededItemsForClassChange = new Item
    {
      Type = Items.BoundFeathers,
      Count = 99999
    };
    public PetClasses Type;
    public CDouble ExpToNextLevel = 1000d;
    /// <summary>
    /// Zero counts as unset: Init draws a value for Blacksmith classes only when this is zero, and
    /// the same holds for RandomStateT4.
    /// </summary>
    public int RandomState = 0;
    public int RandomStateT4 = 0;
    public CDouble BaseEvoBonus = 0d;
    public EvoBonus EvoBoni = EvoBonus.None;
    public CDouble MultiCoinIncrease = 0d;
    /// <summary>
    /// Total exp spent to reach the current level plus the current experience. SetTotalExpUsed
    /// recomputes it, and MoveClassLevels refunds half of it.
    /// </summary>
    public CDouble TotalsExpUsed = 0d;

    public string Serialize()
    {
      var sp = new StringBuilder();
      // Keys a to e must match those read in Deserialize. Every other field is rebuilt by Init
      // instead of being stored.
      Conv.AppendValue(sp, "a", (int)Type);
      Conv.AppendValue(sp, "b", Level.ToString());
      Conv.AppendValue(sp, "c", Experience.ToString());
      Conv.AppendValue(sp, "d", RandomState);
      Conv.AppendValue(sp, "e", RandomStateT4);

      return Conv.ToBase64(sp.ToString(), nameof(PetClass));
    }

    internal static PetClass Deserialize(string base64String)
    {
      // On empty input an error is logged and a default level 0 class is returned without calling
      // Init.
      if (string.IsNullOrEmpty(base64String))
      {
        Log.Error($"{nameof(PetClass)}.FromString with empty value!");
        return new PetClass();
      }

      var tmpArray = Conv.StringPartsFromBase64(base64String, nameof(PetClass));
      var ret = new PetClass
      {
        Type = (PetClasses)Conv.getIntFromParts(tmpArray, "a", 0),
        Level = Conv.getCDoubleFromParts(tmpArray, "b", true),
        Experience = Conv.getCDoubleFromParts(tmpArray, "c", false),
        RandomState = Conv.getIntFromParts(tmpArray, "d", 0),
        RandomStateT4 = Conv.getIntFromParts(tmpArray, "e", 0)
      };
      // Pet stays AfkyClone until Init runs again. With a null pet, the Goblin and upgraded
      // LuckyCoin description branches are skipped.
      ret.Init(PetType.AfkyClone, null);
      ret.SetTotalExpUsed();

      // The clamp runs after Init and SetTotalExpUsed, so the exp threshold and TotalsExpUsed were
      // computed from the unclamped level.
      if (ret.Level > 100)
        ret.Level = 100;
      return ret;
    }

    public CDouble BonusPercentLevelIncrease
    {
      get
      {
        // The bonus applies when the EvoBonus enum name equals the class enum name, or when it is
        // AllClasses.
        bool shouldLevelAdvFocus =
          EvoBoni != EvoBonus.None && Type.ToString().Equals(EvoBoni.ToString()) ||
          EvoBoni == EvoBonus.AllClasses;

        // LuckyCoin returns before BaseEvoBonus is updated, so BaseEvoBonus keeps any earlier
        // value.
        if (Pet == PetType.LuckyCoin)
          return MultiCoinIncrease;

        // Example: NeededGrowthForEvo 100000 gives mult 3 and BaseEvoBonus 1.5. At Level 40 the
        // result is 40 × 0.5 × 3 / 100 = 0.6, or 40 × 0.2 × 3 / 100 = 0.24 under AllClasses.
        CDouble mult = 1d + NeededGrowthForEvo / 50000d;
        if (Pet == PetType.Gnome || Pet == PetType.Salamander || Pet == PetType.Undine || Pet == PetType.Sylph || Pet == PetType.Aether)
          mult = 3;
        if (NeededGrowthForEvo >= 200000 || Pet == PetType.HoneyBadger)
          mult = 4;
        if (Pet == PetType.Strategist)
          mult = 2.67;
        // Set before the focus check, so it is refreshed even when the getter returns 0.
        BaseEvoBonus = 0.5 * mult;
        if (!shouldLevelAdvFocus)
          return 0;

        CDouble increase = Level * 0.5 * mult;
        CDouble advFocusIncrease = Level * 0.2 * mult;
        if (EvoBoni == EvoBonus.AllClasses)
          return advFocusIncrease / 100d;

        return increase / 100d;
      }
    }

    public CDouble DropMulti(GameState state, Pet pet, bool inDungeon)
    {
      CDouble mult = 1d;
      // Inside a dungeon the bonuses count only while the pet has HP left; outside one they always
      // count. The pet's own class is read, not this instance.
      bool shouldApply = !inDungeon || pet.Dungeon.CurrentHP > 0;
      if (pet.Dungeon.Class.Type == PetClasses.Rogue && shouldApply)
        mult += pet.Dungeon.Class.Level * 0.03 * (1d + pet.Dungeon.Class.BonusPercentLevelIncrease);

      if (pet.TypeEnum == PetType.LuckyCoin && pet.IsEvolved && shouldApply)
        mult += pet.LuckyCoinDropBonusPerc(state) / 100;

      return mult;
    }

    /// <summary>
    /// Example: a level 50 upgraded Assassin gives 1.0, and an unupgraded one gives 0.64. All other
    /// class and upgrade combinations leave MultiCoinIncrease unchanged.
    /// </summary>
    public void SetCoinIncrease(Pet pet)
    {
      if (Type == PetClasses.Assassin)
      {
        if (pet.IsUpgraded)
          MultiCoinIncrease = 0.02 * Level;
        else
          MultiCoinIncrease = 0.0128 * Level;
      }
      else if (Type == PetClasses.Rogue && pet.IsUpgraded)
      {
        MultiCoinIncrease = 0.0128 * Level;
      }
    }

    public CDouble BonusPercentLevelIncreaseRTI
    {
      get
      {
        bool shouldLevelAdvFocus =
          EvoBoni != EvoBonus.None && Type.ToString().Equals(EvoBoni.ToString()) ||
          EvoBoni == EvoBonus.AllClasses;
        if (!shouldLevelAdvFocus)
          return 0;

        // Unlike BonusPercentLevelIncrease, this variant ignores Pet, special-cases 55555, leaves
        // BaseEvoBonus alone and caps the multiplier.
        CDouble mult = 1d + NeededGrowthForEvo / 50000d;
        if (NeededGrowthForEvo == 55555)
          mult = 3;
        if (NeededGrowthForEvo >= 200000)
          mult = 4;

        // Example: growth 100000 gives mult 3; a Blacksmith without AllClasses drops to 1.8, so
        // Level 20 yields 20 × 0.5 × 1.8 / 100 = 0.18. Growth 200000 gives 4, which is capped back
        // to 3.
        if ((Type == PetClasses.Blacksmith || Type == PetClasses.Alchemist) && mult > 1.8 && EvoBoni != EvoBonus.AllClasses)
          mult = 1.8;
        else if (mult > 3)
          mult = 3;

        CDouble increase = Level * 0.5 * mult;
        CDouble advFocusIncrease = Level * 0.2 * mult;

        if (EvoBoni == EvoBonus.AllClasses)
          return advFocusIncrease / 100d;

        return increase / 100d;
      }
    }

    public void Init(PetType type, Pet pet, GameState state = null)
    {
      Name = Type.ToString();
      Description = Type.Description();
      // Pet must be assigned before the getter below, because the getter branches on it.
      Pet = type;
      // Called for its side effect: it refreshes BaseEvoBonus, which the default description
      // further down uses.
      var levelBoni = BonusPercentLevelIncrease;
      if (EvoBoni == EvoBonus.Chocolate)
        EvoBonusDesc = $"Will find an extra {20d + Level * 0.5} % (20 + 0.5 * class level) per hour chocolate in food campaigns.";
      else if (state != null && pet != null && pet.TypeEnum == PetType.Goblin)
      {
        // Example: 50 finished challenges give 0.5; 200 switch to 0.9 + 0.2554 = 1.1554; from
        // about 470 on, the cap of 1.5 applies.
        CDouble mult = 0.1+0.008*state.Statistic.OverflowChallengesFinished;
        if (state.Statistic.OverflowChallengesFinished > 100)
          mult = 0.9 + 0.001277 * state.Statistic.OverflowChallengesFinished;
        if (mult > 1.5)
          mult = 1.5;
        CDouble bonus = mult * pet.Dungeon.Class.Level;
        EvoBonusDesc = $"Increases the bonus for all campaigns by an extra "+bonus.ToGuiText()+"% ("+mult.ToGuiText()+" * class level) if its class is an adventurer.";
      }
      else
        EvoBonusDesc = EnumName.Description(EvoBoni, Level, BaseEvoBonus);
      if (type == PetType.LuckyCoin)
      {        
        // For upgraded pets the whole description is replaced; otherwise the loot text is appended
        // to the one built above.
        if (pet!=null && pet.IsUpgraded)
        {
          EvoBonusDesc = "Increases the drop chance for loot in dungeons by " +
              "(total damage done ^0.3 / 10, additive to rogue bonus, capped at 100)%.\n" +
              "If its class is a Rogue: Increases its loot bonus by 1.28% per class level.\n" +
              "If its class is an Assassin: Increases its damage by 2% per class level.";
          // The 1.28 rate is used for the Rogue line. The Rogue line is only added when a state is
          // given, because the additive part needs it.
          CDouble increase = pet.Dungeon.Class.Level * 1.28;
          if (pet.Dungeon.Class.Type == PetClasses.Assassin)
          {
            increase = pet.Dungeon.Class.Level * 2d;
            EvoBonusDesc += $"\nCurrent damage bonus: {increase.ToGuiText()}%";
          }
          else if (pet.Dungeon.Class.Type == PetClasses.Rogue && state!=null)
            EvoBonusDesc += $"\nCurrent loot bonus: {increase.ToGuiText()}% (multiplicative) + {pet.LuckyCoinDropBonusPerc(state).ToGuiText()}% (additive)";
        }
        else
          EvoBonusDesc += " Increases the drop chance for loot in dungeons by " +
            "(total damage done ^0.3 / 10, additive to rogue bonus, capped at 100)%";          
      }
      if (type == PetType.Swan)
        EvoBonusDesc += "Increases the fishing speed if set as auto fishing pet by 0.2% * class level.";
      if (type == PetType.Koi)
        EvoBonusDesc += "Multiplies the fishing points you get if set as seller fishing pet by (1 + 0.002 * class level).";
      if (type == PetType.Monk)
        EvoBonusDesc += "Gets an extra 0.25% per class level bonus exp in the Dojo.";    
      if (type == PetType.Pignata)
        EvoBonusDesc += "Gives you 10 + 0.5 * class level rebirth bacon every time you bash it open.";
      if (type == PetType.BHC)
        EvoBonusDesc += $" Gives an extra campaign bonus of (1.3 million seconds - fastest time in seconds needed to defeat ITRTGV4)^0.3-30 and twice as much for all elements.";
      if (type == PetType.Hourglass)
        EvoBonusDesc += $" Replaces the damage reduction from the supporter class to a speed bonus to all party members of 1% per class level (maxed at 50%).";
      // Runs after the descriptions so that ExpToNextLevel matches the current Level.
      SetExpNeeded();
      if (RandomState == 0 && Type == PetClasses.Blacksmith)
        RandomState = Conv.GetRandomState();
      if (RandomStateT4 == 0 && Type == PetClasses.Blacksmith)
        RandomStateT4 = Conv.GetRandomState();
    }

    private void SetExpNeeded()
    {
      // Example: Level 0 needs 1000 and Level 10 needs 1000 + 100 × 2000 = 201000. At Level 100
      // the max value stops every level-up loop.
      ExpToNextLevel = 1000d + Math.Pow(Level.Double, 2) * 2000d;
      ExpToNextLevel.Round();
      if (Level == 100)
        ExpToNextLevel = double.MaxValue;
    }

    /// <summary>
    /// Drains the pet's class levels into the free exp pool; half of the exp is lost.
    /// </summary>
    public static void MoveClassLevels(GameState state, Pet pet)
    {
      PetClass petClass = pet.Dungeon.Class;
      // The total is recomputed before the reset; swapping the order would refund nothing.
      petClass.SetTotalExpUsed();
      state.Ext.FreeExpPool += petClass.TotalsExpUsed / 2;
      petClass.Level = 0;
      petClass.Experience = 0;
      petClass.SetExpNeeded();
    }

    public void SetTotalExpUsed()
    {
      // At Level 0 only the current experience counts.
      if (Level < 1)
      {
        TotalsExpUsed = Experience;
        return;
      }

      CDouble used = 0;
      // Sums levels 1 to Level − 1; the added 1000 covers the step from level 0. Example: Level 3
      // with 500 exp gives 3000 + 9000 + 1000 + 500 = 13500.
      for (int i = 1; i < Level; i++)
        used += 1000d + Math.Pow(i, 2) * 2000d;

      TotalsExpUsed = used + Experience + 1000d;
    }

    public CDouble ExpNeededToLevelX(CDouble level)
    {
      CDouble expNeeded = 0;
      // Example: Level 2 with 1000 exp and target 4 gives 9000 + 19000 − 1000 = 27000. A target at
      // or below Level yields minus the current experience.
      for (int i = Level.ToInt(); i < level; i++)
        expNeeded += 1000d + Math.Pow(i, 2) * 2000d;

      return expNeeded - Experience;
    }

    public string AddExpGained(GameState state, Pet pet, CDouble experience, bool fromFeeExp = false)
    {     
      // A gray child's exp goes at 60 % to the Gray pet, skipping this pet's class multiplier. Its
      // dungeon ExpGained is cleared, and SetGray runs only if the Gray pet leveled.
      if (pet.Status == SpecialStatus.GrayChild)
      {
        Pet gray = state.Ext.AllPets.FirstOrDefault(x => x.TypeEnum == PetType.Gray);
        CDouble currentLevel = gray.Dungeon.Class.Level;
        CDouble factor = 0.6d;    
        experience *= factor;
        gray.Dungeon.Class.AddExpGained(state, gray, experience, false);
        pet.Dungeon.ExpGained = 0;
        if (gray.Dungeon.Class.Level > currentLevel)
          state.SetGray();
        return $"{pet.Name} gave {experience.GuiText} class exp to her mother.\n";
      }
      // Owl bonus: a percentage copy goes to the lowest-level evolved class (excluding Owl and the
      // gray children) and to the lowest dungeon-level party pet. The Owl still gets its full exp.
      // On ties the first pet found wins.
      if (pet.TypeEnum == PetType.Owl && pet.Dungeon.Armor.Type== Equips.ShroudOfEnlightenment)
      {
        CDouble percentMulti = pet.Dungeon.Armor.SpecialEffectBoost;
        CDouble owlExperience = (experience * percentMulti) /100;
        Pet lowestClassPet = null;
        CDouble lowestLevel = 100000000;
        foreach (Pet petToCheck in state.Ext.AllPets)
        {
          if (petToCheck.IsEvolved && petToCheck.TypeEnum != PetType.Owl && petToCheck.TypeEnum != PetType.GrayChild1
            && petToCheck.TypeEnum != PetType.GrayChild2 && petToCheck.Dungeon.Class.Level < lowestLevel)
          {
            lowestClassPet = petToCheck;
            lowestLevel = petToCheck.Dungeon.Class.Level;
          }
        }
        if(lowestClassPet!=null)
        {
          lowestClassPet.Dungeon.Class.AddExpGained(state, lowestClassPet, owlExperience, false);
          state.Statistic.OwlBonusExpGained += owlExperience;
        }
        Pet currentLowest = null;
        foreach (DungeonParty party in state.Ext.DungeonParties)
        {
          foreach (Pet petInPary in party.Pets)
          {
            if (currentLowest == null || petInPary.Dungeon.Level < currentLowest.Dungeon.Level)
              currentLowest = petInPary;
          }
        }
        if(currentLowest!=null)
        {
          currentLowest.Dungeon.AddExpGained(state, currentLowest, owlExperience);
          state.Statistic.OwlBonusExpGained += owlExperience;
        }
      }
      
      // The multiplier also applies to exp redirected to the Dojo.
      experience *= pet.ClassExpMultiNoDungeon;
      // Reads as (Dojo flag and pet's class level 50 or more) or this level 100 or more.
      if (pet.ShouldGiveExpToDojo && pet.Dungeon.Class.Level >= 50 || Level >= 100)
      {
        state.Village.Dojo.Experience += experience * state.Village.Dojo.DojoExpMulti;
        state.ClassExpSinceRebirth += experience;
        return $"{pet.Name} contributed the class exp to the Dojo.\n";
      }

      string ret = "";
      Experience += experience;
      CDouble levels = 0;
      // Exp flagged as fee exp is excluded from the rebirth statistic.
      if (!fromFeeExp)
        state.ClassExpSinceRebirth += experience;
      var beforeLevel = Level;
      // Thresholds are refreshed and experience rounded before the loop, so it compares against
      // the current level.
      SetExpNeeded();
      Experience.Round();
      while (Experience >= ExpToNextLevel)
      {
        Experience -= ExpToNextLevel;
        Level++;
        levels++;
        SetExpNeeded();
        // Fishing stats are rebuilt on each level gained while the pet sits in the fishing slot.
        if (pet.VillageSlot == PetVillageSlot.Fishing)
          state.Fishing.InitStats(state);
      }

      if (Level > 100)
        Level = 100;

      if (levels > 0)//1 or more levels
      {
        // Only triggers on the level-up that crosses 75.
        if (pet.TypeEnum == PetType.Caterpillar && beforeLevel < 75 && pet.Dungeon.Class.Level >= 75)
        {
          if(state.Statistic.CaterpillarUpgrades >= 40000)
          {
            pet.AlternativeArt = 2;
            pet.FinishUnlocking();
          }
        }
        ret = $"{pet.Name} increased its class to level {Level.GuiText}!\n";
      }
      SetTotalExpUsed();
      if (pet.TypeEnum == PetType.Gray)
      {
        state.SetGray();
      }

      return ret;
    }

    /// <summary>
    /// Same level-up loop as AddExpGained, but without clamp, statistics or messages.
    /// </summary>
    public void CheckLevel()
    {
      while (Experience >= ExpToNextLevel)
      {
        Experience -= ExpToNextLevel;
        Level++;
        SetExpNeeded();
      }
    }

    /// <summary>
    /// Previews the level on a temporary copy of the pet's class without changing anything.
    /// Example: level 0 plus 5000 exp goes 1000, then 3000, leaves 1000 against 9000 and returns 2.
    /// </summary>
    public CDouble GetNewLevel(Pet pet, CDouble experience)
    {      
      var exp = experience;
      var tempClass = new PetClass
      {
        Level = pet.Dungeon.Class.Level,
        Experience = pet.Dungeon.Class.Experience + exp
      };
      tempClass.SetExpNeeded();
      tempClass.Experience.Round();
      while (tempClass.Experience >= tempClass.ExpToNextLevel)
      {
        tempClass.Experience -= tempClass.ExpToNextLevel;
        tempClass.Level++;
        tempClass.SetExpNeeded();
      }
      if (tempClass.Level > 100)
        tempClass.Level = 100;

      return tempClass.Level;
    }
  }
}
