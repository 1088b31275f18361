/*
 * Turns a GameState into the text and numbers shown for one challenge. Init switches on the
 * ChallengeType, and each case reads its completion counter and unlock condition from the state,
 * mostly from state.Statistic. It then fills the name, count and cap, points per completion, the
 * description texts and the reward values. Most requirement formulas grow with the completion
 * count, and a fixed value replaces them while state.Statistic.HasStartedUCC is set. After the
 * switch, shared steps derive the point total, the default god power and statistic multi texts,
 * the rebirth text and the statistic multi total from what the case left, then hand over to
 * InitHardMode.
 */
using System.Linq;
using Assets.Scripts.Helper;

namespace Assets.Scripts.Data
{
    public partial class Challenge
    {
        /// <summary>
        /// Fills every display field of this challenge from the current game state and can be
        /// called again to refresh them. Apart from StatisticMultiTotal, fields are not cleared
        /// first. A case that does not assign
        /// a property, such as RebirthType, GodPowerReward, Description or UnlockInfo, keeps
        /// whatever value that property already held. The order after the switch matters: the UCC
        /// 50+ multiplier overrides replace per-case values, the challenge point total depends on
        /// the final CompletedCount and MaxCount, the PGC text replacement needs the GPReset text
        /// to be in place, and InitHardMode runs last.
        /// </summary>
        public void Init(ChallengeType type, GameState state)
        {
            // Type is stored before the switch because the point step after it tests the Type
            // property, not the type argument, when it withholds the 1.5 bonus from UCC.
            Type = type;
            // Zeroing here is what lets the last step tell the cases apart. The day challenges and
            // RTI write their own StatisticMultiTotal inside the switch. Every other case leaves
            // it at 0, so at the end it becomes StatisticMulti * CompletedCount. DGPC writes it
            // only when its highest god power is above 50, so below that it also takes the
            // product.
            StatisticMultiTotal = 0;

            // Counted challenges set MaxCount and ChallengePoints, and the shared step after the
            // switch turns them into ChallengePointsTotal. The day challenges and RTI set
            // ChallengePointsTotal and ChallengePointsDesc directly and assign neither MaxCount
            // nor ChallengePoints. The shared step therefore recomputes their points only if
            // ChallengePoints is already positive on this object.
            switch (type)
            {
                case ChallengeType.None:
                    // None assigns nothing but Name, yet the steps after the switch still run on
                    // whatever counts, rewards and texts the object already carries.
                    Name = "None";
                    break;
                case ChallengeType.OC:
                    Name = "Overflow Challenge";
                    CompletedCount = state.Statistic.OverflowChallengesFinished;
                    // MaxCount 9999 at 1 point per completion lets the point total grow up to
                    // 9999, and the 1.5 bonus applies only at 9999 completions. The goal text is
                    // fixed, so no requirement is formatted here.
                    MaxCount = 9999;
                    ChallengePoints = 1;
                    GoalToFinishDescription =
                        "Get as many universes, black holes, black hole upgrades, pet multiplier, might levels, spacedim levels, rti levels and ubv4 kills as possible. You need to finish this challenge manually and the minimum time is 6 hours.";
                    RewardDescription =
                        "You will receive a score depending on what you have at the end: universes^0.6/2 + (black holes + black hole upgrades) * 10 + total might this rebirth / 5 +total spacedim levels this rebirth / 3 + total temp rti levels this rebirth / 3 + combined pet multi ^0.38/3 + ubv4 defeats 200 * tier. The overflow points you get is the square root of that score.\nThis challenge goes around UCCs and does not give statistic multis for UCCs.";
                    UnlockInfo = "This will be unlocked if you have beaten at least one Ultimate Being V4.";
                    // Unlock reads state.UBV4Battle.Points rather than a statistic counter, so any
                    // positive point count is enough.
                    IsUnlocked = state.UBV4Battle.Points > 0;
                    RebirthType = ChallengeRebirthType.Normal;
                    GodPowerReward = 0;
                    StatisticMulti = 1000000;
                    break;
                case ChallengeType.UUC:
                    Name = "Ultimate Universe Challenge";
                    // The same GetUCCReward(ChallengeType.UUC) value is added to both
                    // CompletedCount and MaxCount. Whatever it returns therefore shifts the count
                    // and the cap together, and the distance to the cap stays that of
                    // UniverseChallengesFinished to 45. With 40 finished and a value of 10, the
                    // display reads 50 of 55.
                    CompletedCount = state.Statistic.UniverseChallengesFinished + GetUCCReward(ChallengeType.UUC);
                    MaxCount = 45 + GetUCCReward(ChallengeType.UUC);
                    ChallengePoints = 1;
                    GoalToFinishDescription = "Create one Universe.";
                    RewardDescription = "Increases your planet level by one, increasing the speed of Powersurge.";
                    UnlockInfo = "This will be unlocked if you have a planet level of 5.";
                    // Unlock needs a home planet upgrade level of at least 5.
                    IsUnlocked = state.HomePlanet.UpgradeLevel >= 5;
                    RebirthType = ChallengeRebirthType.Normal;
                    GodPowerReward = 0;
                    StatisticMulti = 500000;
                    break;
                case ChallengeType.UMC:
                    Name = "Ultimate Multiverse Challenge";
                    CompletedCount = state.Statistic.UMCsFinished;
                    MaxCount = 21;
                    ChallengePoints = 25;
                    // The goal is the Multiverse level to reach, one above the finished count:
                    // with 3 UMCs finished it reads level 4.
                    var multiverseChallenge = state.Statistic.UMCsFinished + 1;
                    // More than 20 finished makes the level jump to 500. At exactly 20 finished it
                    // is still 21.
                    if (state.Statistic.UMCsFinished > 20)
                    {
                        multiverseChallenge = 500;
                    }
                    // This test runs after the >20 test, so during a UCC the level is 21 even for
                    // a player who has finished more than 20 and would otherwise see 500.
                    if (state.Statistic.HasStartedUCC) //caps the requirement
                    {
                        multiverseChallenge = 21;
                    }
                    GoalToFinishDescription =
                        "Create a level " + multiverseChallenge.GuiText + " Multiverse.\nIn this challenge you will have a new Tab where you can create a Multiverse.";
                    RewardDescription =
                        "Finishing the first completion of this challenge will permanently unlock the Multiverse tab. Finishing more of them will increase the speed to level up your Multiverse and elements, except boost, by 5% each challenge.";
                    UnlockInfo =
                        "This will be unlocked if your day universe score is at least 1 million.";
                    // Unlock compares the best day universe record with 1,000,000.
                    IsUnlocked = state.Statistic.HighestUniversesOneDay >= 1000000;
                    RebirthType = ChallengeRebirthType.Normal;
                    GodPowerReward = 0;
                    StatisticMulti = 5000000;
                    break;
                case ChallengeType.PGC:
                    Name = "Patreon Gods Challenge";
                    CompletedCount = state.Statistic.PatreonGodChallengesFinished;
                    MaxCount = 25;
                    ChallengePoints = 30;

                    var PGName = "";
                    // CompletedCount.ToInt() is the index into the static name list on App, so the
                    // god to defeat is the entry after those already beaten: with 3 finished,
                    // index 3 is shown. The Count test keeps the index inside the list. When the
                    // list is too short, the fallback message becomes the god part of the goal
                    // text instead.
                    if (App.PatreonGodNames.Count > CompletedCount.ToInt())
                    {
                        PGName = App.PatreonGodNames[CompletedCount.ToInt()];
                    }
                    else
                    {
                        PGName = "Not enough T5 patreons or you didn't load them. This needs internet connection.";
                    }

                    // Inside a UCC a fixed god name replaces both the list entry and the fallback
                    // message, so the requirement no longer depends on the completion count or the
                    // list length.
                    if (state.Statistic.HasStartedUCC) //caps the requirement
                    {
                        PGName = "Varnok";
                    }

                    GoalToFinishDescription =
                        "Defeat Gods which were named by patreons in UBC style. Patreons can have the option to add a twist to their challenge. Some patreons might try to be funny, others help you out and make it easier, others are evil and make it harder. The specific twist is secret but the game will give you hints if something needs to be done to overcome a twist.\nThis time you need to defeat: " + PGName;
                    RewardDescription =
                        "1% more growth for all pets per challenge finished. Doubled if maxed at 25. This is a multiplier to growth and is retroactive.";
                    UnlockInfo =
                        "This will be unlocked after you have finished at least five Ultimate Baal Challenges.";
                    // More than 4 finished UBCs means at least five.
                    IsUnlocked = state.Statistic.UltimateBaalChallengesFinished > 4;
                    RebirthType = ChallengeRebirthType.GPReset;
                    // GodPowerReward 150 becomes the GP line after the switch, as long as
                    // GPDescription is still empty then.
                    GodPowerReward = 150;
                    StatisticMulti = 7500000;
                    break;
                case ChallengeType.NTC:
                    Name = "No Training Challenge";
                    CompletedCount = state.Statistic.NTCsFinished;
                    MaxCount = 20;
                    ChallengePoints = 20;
                    GoalToFinishDescription =
                        "Beat P.Baal V20 (Mew) with training and skills disabled (this also disables might).";
                    RewardDescription =
                        "Increases the mystic and physical you get from Skills and Physical trainings by 5% per challenge finished. Finishing all 20 will also include the regen from battle to the boost from the Mystic Regen + might.";
                    UnlockInfo =
                        "This will be unlocked after you maxed out your Monster Queen Challenges.";
                    // MQCFinished > 19 matches the MQC MaxCount of 20, so NTC opens exactly when
                    // MQC is maxed.
                    IsUnlocked = state.Statistic.MQCFinished > 19;
                    RebirthType = ChallengeRebirthType.DRC;
                    StatisticMulti = 1500000;
                    break;
                case ChallengeType.PLC:
                    Name = "Pet Level Challenge";
                    CompletedCount = state.Statistic.PLCsFinished;
                    MaxCount = 25;
                    ChallengePoints = 1;

                    // The pet level goal grows by 1500 per completion: 0 finished asks for 1500, 2
                    // finished for 4500 and 24 finished for 37,500.
                    var petLevels = 1500 * (1 + CompletedCount);
                    // In a UCC the goal is a fixed 10,000,000 pet levels instead.
                    if (state.Statistic.HasStartedUCC) //caps the requirement in a UCC or adding OCs to UCCs.
                    {
                        petLevels = 10000000;
                    }

                    GoalToFinishDescription =
                        "Get " + petLevels.GuiText + " total pet levels.";
                    RewardDescription =
                        "Pets will start out with 20 * challenges completed levels after rebirthing.";
                    UnlockInfo =
                        "This will be unlocked after finishing two Ultimate Pet Challenges.";
                    // A count above 1 means two Ultimate Pet Challenges.
                    IsUnlocked = state.Statistic.UltimatePetChallengesFinished > 1;
                    RebirthType = ChallengeRebirthType.Normal;
                    StatisticMulti = 200000;
                    break;
                case ChallengeType.TGSC:
                    Name = "True God Skip Challenge";
                    CompletedCount = state.Statistic.TGSCsFinished;
                    MaxCount = 26;
                    ChallengePoints = 20;
                    // The god index counts down from 27 by one per completion: 0 finished gives
                    // 27, 10 finished gives 17 and 26 finished gives 1.
                    var evilGodType = 27 - state.Statistic.TGSCsFinished.ToInt();
                    // The floor keeps the index at 1 once completions reach 26 or more. For
                    // example, 30 finished would otherwise give -3.
                    if (evilGodType < 1)
                    {
                        evilGodType = 1;
                    }
                    // A UCC pins the index at 2 regardless of completions.
                    if (state.Statistic.HasStartedUCC) //caps the requirement
                    {
                        evilGodType = 2;
                    }
                    // The int is cast to God.GodType and its Name() supplies the text. GSC further
                    // down builds its god name from ToString() with underscores removed instead.
                    string EvilGods = ((God.GodType) evilGodType).Name();
                    GoalToFinishDescription =
                        "Similar to a normal God Skip Challenge, but all gods which were skipped from previous completions will be skipped instead of only one.\nAll gods from Baal up to " +
                        EvilGods + " are skipped.";
                    RewardDescription =
                        "Adds a bonus to the time multiplier of 2% per completion. The 26th challenge will double that for a 100% bonus.The bonus will gradually increase by 1% per minute after rebirthing.";
                    UnlockInfo =
                        "This will be unlocked after you did 26 God Skip Challenges.";
                    // GodSkipChallengesFinished > 25 means all 26 GSCs, the GSC base MaxCount.
                    IsUnlocked = state.Statistic.GodSkipChallengesFinished > 25;
                    RebirthType = ChallengeRebirthType.DRC;
                    StatisticMulti = 2000000;
                    break;
                case ChallengeType.EMC:
                    Name = "Expensive Monument Challenge";
                    CompletedCount = state.Statistic.EMCsFinished;
                    MaxCount = 25;
                    ChallengePoints = 30;

                    // The base requirement is 700 levels per step: 0 finished gives 700 and 4
                    // finished give 3500. In a UCC it is 10,000.
                    var monumentsReq = 700 * (CompletedCount + 1);
                    if (state.Statistic.HasStartedUCC) //caps the requirement in a UCC or adding OCs to UCCs.
                    {
                        monumentsReq = 10000;
                    }
                    // Each tier gets monumentsReq / 7 * (8 - tier) levels and half of that in
                    // upgrades. Black holes need CompletedCount + 1 of each. With 0 finished this
                    // reads: Mighty Statues 700/350, Mystic Gardens 600/300, Tomb of Gods 500/250,
                    // Everlasting Lighthouses 400/200, Godly Statues 300/150, Pyramids of Power
                    // 200/100, Temple of Gods 100/50, and Black Holes 1/1.
                    GoalToFinishDescription =
                        "Build all types of monuments with upgrades (100/50) * (8 - tier (MS = tier 1, ToG = tier 7)) * (1 + challenges completed), for black holes it is 1/1 * (1 + challenges completed) instead. Monuments are much more expensive (250k time increase monuments, 1m time increase upgrades, 10m cost increase both) in this challenge but the divinity generator is unlocked by default. " +
                        "\nFor this challenge you need " + monumentsReq.GuiText + "/" + (monumentsReq / 2).GuiText + " Mighty Statues, " + (monumentsReq / 7 * 6).GuiText + "/" + (monumentsReq / 14 * 6).GuiText + " Mystic Gardens, " +
                        (monumentsReq / 7 * 5).GuiText + "/" + (monumentsReq / 14 * 5).GuiText + " Tomb of Gods, " + (monumentsReq / 7 * 4).GuiText + "/" + (monumentsReq / 14 * 4).GuiText + " Everlasting Lighthouses, " +
                        (monumentsReq / 7 * 3).GuiText + "/" + (monumentsReq / 14 * 3).GuiText + " Godly Statues, " + (monumentsReq / 7 * 2).GuiText + "/" + (monumentsReq / 14 * 2).GuiText +
                        " Pyramids of Power, " + (monumentsReq / 7).GuiText + "/" + (monumentsReq / 14).GuiText + " Temple of Gods and " + (CompletedCount + 1).GuiText + "/" + (CompletedCount + 1).GuiText + " Black Holes";
                    RewardDescription =
                        "Completing them will add boosts from monuments to boost other monuments by 0.04 * challenges completed * level^0.3% / (9 - tier) for current multis. Completing 25 will add overcapping for monuments, the overcap has a 90% penalty on extra levels gained.";
                    UnlockInfo =
                        "This will be unlocked after finishing Ultimate Black Hole challenge 10.";
                    // More than 9 means ten finished UBHCs.
                    IsUnlocked = state.Statistic.UltimateBlackHoleChallengesFinished > 9;
                    RebirthType = ChallengeRebirthType.Normal;
                    GodPowerReward = 300;
                    StatisticMulti = 3000000;
                    break;
                case ChallengeType.SDGC:
                    Name = "Super Divinity Generator Challenge";
                    CompletedCount = state.Statistic.SDGCsFinished;
                    MaxCount = 20;
                    ChallengePoints = 35;

                    // Each completion adds 10 to each of the three upgrade levels asked for. 0
                    // finished needs 10/10/10, 4 finished need 50/50/50, and a UCC asks
                    // 100/100/100. The number is concatenated directly, not through GuiText.
                    var sdgcReq = 10 + (state.Statistic.SDGCsFinished * 10);
                    if (state.Statistic.HasStartedUCC) //for challenges caps the requirement
                    {
                        sdgcReq = 100;
                    }
                    GoalToFinishDescription =
                        "Build a " + sdgcReq + "/" + sdgcReq + "/" + sdgcReq + " Super Divinity Generator. In this challenge you can upgrade your Divinity Generator to a Super Divinity Generator after it has level 100k/100k/100k.";
                    RewardDescription =
                        "Unlocks an upgrade for your Divinity Generator to a Super Divinity Generator after 15 minutes into a rebirth.\nA Super Divinity Generator is much more expensive and slower to build. This means the BB-limitations and offline cap does not affect the Super Div Gen. Its efficiency is 20% per upgrade type + 4% per challenge completed, maxed at 100%. The average divinity gain at 100% efficiency is a bit higher than a normal Div Gen compared to the build time.";
                    UnlockInfo =
                        "This will be unlocked after your Divinity Generator is level 100k/100k/100k.";
                    // && binds tighter than ||, so this means one of two things: at least one SDGC
                    // is finished, or generator upgrades 0, 1 and 2 are all at level 100000 or
                    // more. Because || short-circuits, the Upgrades list is only indexed when no
                    // SDGC is finished yet, and then it needs at least three entries.
                    IsUnlocked = state.Statistic.SDGCsFinished > 0 ||
                                 state.Generator.Upgrades[0].Level >= 100000 &&
                                 state.Generator.Upgrades[1].Level >= 100000 &&
                                 state.Generator.Upgrades[2].Level >= 100000;
                    RebirthType = ChallengeRebirthType.Normal;
                    StatisticMulti = 3500000;
                    break;
                case ChallengeType.GPC:
                    Name = "God Power Challenge";
                    CompletedCount = state.Statistic.GodPowerChallengesFinished;
                    MaxCount = 25;
                    ChallengePoints = 1;

                    // The god power goal grows by 50 per completion from 100: 10 finished ask 600
                    // and 24 finished ask 1300. A UCC asks 1500.
                    var gpReq = 100 + (CompletedCount * 50);
                    if (state.Statistic.HasStartedUCC) //caps the requirement in a UCC or adding OCs to UCCs.
                    {
                        gpReq = 1500;
                    }

                    GoalToFinishDescription = "Earn " + gpReq.GuiText + " god power.";
                    RewardDescription =
                        "It will unlock the god power pet with the first completion. The pet will have a 2% chance to give god power per feeding. For each challenge finished after that, that is increased by 2%, doubled for a total of 100% if maxed out.";
                    UnlockInfo =
                        "This will be unlocked after finishing one Double Rebirth Challenge.";
                    // One finished Double Rebirth Challenge is enough.
                    IsUnlocked = state.Statistic.DoubleRebirthChallengesFinished > 0;
                    RebirthType = ChallengeRebirthType.Normal;
                    GodPowerReward = 10;
                    StatisticMulti = 200000;
                    break;
                case ChallengeType.MQC:
                    Name = "Monster Queen Challenge";
                    CompletedCount = state.Statistic.MQCFinished;
                    MaxCount = 20;
                    ChallengePoints = 15;
                    GoalToFinishDescription =
                        "Defeat Monster Queen while the divinity generator is disabled. With every completion, Monster Queen will be stronger than before (base power * (1+challenges)^10).";
                    // In a UCC the formula text itself is edited: the "1+challenges" term becomes
                    // "21". The Replace depends on that exact substring being present in the goal
                    // text assigned just above.
                    if (state.Statistic.HasStartedUCC)
                    {
                        GoalToFinishDescription = GoalToFinishDescription.Replace("1+challenges", "21");
                    }
                    RewardDescription =
                        "Increases the divinity gained from monsters by 10% per completion. If all 20 challenges are done, it will unlock a new monster: Demon Lord, as well as providing hp recovery to the battle stat for rebirths lasting longer than 15 minutes.";
                    UnlockInfo =
                        "This will be unlocked after you have done at least 5 Double Rebirth Challenges.";
                    // At least 5 finished Double Rebirth Challenges are needed.
                    IsUnlocked = state.Statistic.DoubleRebirthChallengesFinished >= 5;
                    RebirthType = ChallengeRebirthType.DRC;
                    StatisticMulti = 750000;
                    break;
                case ChallengeType.LCC:
                    Name = "Light Clone Challenge";
                    CompletedCount = state.Statistic.LCCFinished;
                    MaxCount = 25;
                    ChallengePoints = 20;

                    // The average light clone goal is 100 per step: 0 finished gives 100 and 9
                    // finished give 1000. A UCC fixes 1000.
                    var lccReq = 100 * (1 + CompletedCount);
                    if (state.Statistic.HasStartedUCC) //caps the requirement in a UCC or adding OCs to UCCs.
                    {
                        lccReq = 1000;
                    }

                    GoalToFinishDescription =
                        "Your average Light Clones gained per rebirth needs to exceed " + lccReq.GuiText +
                        ".";
                    RewardDescription =
                        "For each challenge finished, you will receive 1% more light clones on buys. Finishing all 25 will give you 50 light clone resets as a bonus.";
                    UnlockInfo =
                        "This will be unlocked after you have maxed your Spacedim Challenges.";
                    // Maxed here means 20 SpaceDim Challenges, the SDC MaxCount.
                    IsUnlocked = state.Statistic.SpaceDimChallengesFinished >= 20;
                    RebirthType = ChallengeRebirthType.DRC;
                    StatisticMulti = 1000000;
                    break;
                case ChallengeType.SDRC:
                    Name = "SpaceDim Reset Challenge";
                    CompletedCount = state.Statistic.SDRCsfinished;
                    MaxCount = 30;
                    ChallengePoints = 20;
                    // The SpaceDim level goal is 500 per step: 3 finished ask 2000. A UCC fixes
                    // 10,000.
                    var sdrcReq = 500 * (1 + CompletedCount);
                    if (state.Statistic.HasStartedUCC) //caps the requirement in a UCC or adding OCs to UCCs.
                    {
                        sdrcReq = 10000;
                    }
                    Description =
                        "This challenge will reduce your light clones to 0 after you start it, but you will get it back after you finish it. Buying light clones in this challenge always costs 1\nYou can only get Baal Power from P.Baals if your rebirth is longer than 3h.\nAll light clones you had at the end of this challenge will be converted to Baal Power 1:1.\n";
                    GoalToFinishDescription = "Have a combined level of " + sdrcReq.GuiText + " between all SpaceDim elements. Ghost levels don't count.";
                    RewardDescription =
                        "For each challenge finished, you can buy 10 more base light clones before the cost increases.";
                    UnlockInfo =
                        "This will be unlocked after you have maxed your Light Clone Challenges.";
                    // SDRC needs 25 LCCs, the LCC MaxCount.
                    IsUnlocked = state.Statistic.LCCFinished >= 25;
                    RebirthType = ChallengeRebirthType.DRC;
                    StatisticMulti = 10000000;
                    break;
                case ChallengeType.USC:
                    Name = "Ultimate Stats Challenge";
                    CompletedCount = state.Statistic.USCsFinished;
                    MaxCount = 25;
                    ChallengePoints = 20;
                    // The point goal grows by 100,000 per step: 0 finished give 100,000 and 4
                    // finished give 500,000. No capped number exists here for a UCC. Instead, the
                    // block below swaps both texts for a manual-finish description.
                    var uscReq = 100000 * (1 + CompletedCount);
                    GoalToFinishDescription =
                        "You need to have a total of " + uscReq.GuiText +
                        " points to finish this challenge.\nPoints are calculated like this (only stats from the current rebirth count):\n(universes created * pet class exp (not from free exp) * Planet Multiplier % * combined petMultiplier % * Black Holes * Black Hole upgrades * combined RTI temp levels * attack unleash % * god power earned * combined pet growth)^0.1";
                    RewardDescription =
                        "The first finished challenge will give you a unique armor for blacksmiths: Rune Patch. It will not be possible to upgrade it with crafting but every completion of this challenge will upgrade it by 1, maxed at 25.\nThis armor will multiply the crafting speed and quality by 1% * upgrades. If it is maxed at 25, a blacksmith who equips this in dungeons will give an extra damage boost to all non mages of 25% and to mages of 50%.";
                    // Both GoalToFinishDescription and RewardDescription are replaced wholesale
                    // during a UCC, so the values assigned just above are only shown outside one.
                    if (state.Statistic.HasStartedUCC)
                    {
                        GoalToFinishDescription =
                            "You need to manually finish the challenge. The minimum time is 9 hours.";
                        RewardDescription =
                            "You will get the amount of points as base statistic multi. The points won't increase anymore after 12 hours.\nPoints = (universes created * pet class exp (not from free exp) * Planet Multiplier % * combined petMultiplier % * Black Holes * Black Hole upgrades * combined RTI temp levels * attack unleash % * god power earned * combined pet growth)\nIf log10(points) < 65: Points = Log1.9(points) * Max(900 * Log10(points) - 36000, 9000)\nIf log10(points) >= 65: Points = (Log1.9(points) * Log10(points) * 10000) ^ 0.74871";
                    }
                    UnlockInfo =
                        "This will be unlocked after you have done one RTI Challenge with highest P.Baal defeated >= 50.";
                    // Unlock needs a highest P.Baal of at least 50 in an RTI challenge.
                    IsUnlocked = state.Statistic.HighestPBaalInRTI >= 50;
                    RebirthType = ChallengeRebirthType.Normal;
                    StatisticMulti = 5000000;
                    break;
                case ChallengeType.UfCC:
                    Name = "Universes for Clones Challenge";
                    CompletedCount = state.Statistic.UfCCsinished;
                    MaxCount = 25;
                    ChallengePoints = 30;
                    // maxClones starts at 1 and only changes below 25 completions, so 25 or more
                    // keep 1.
                    CDouble maxClones = 1;
                    if (state.Statistic.UfCCsinished < 25)
                    {
                        // The starting clone cap halves with each completion. 0 finished give 2^24
                        // = 16,777,216, 10 finished give 2^14 = 16,384, and 24 finished give 2^0 =
                        // 1.
                        maxClones = (CDouble) System.Math.Pow(2, 24 - state.Statistic.UfCCsinished.ToInt());
                    }
                    // A UCC overrides the computed value with 32.
                    if (state.Statistic.HasStartedUCC)
                    {
                        maxClones = 32;
                    }
                    GoalToFinishDescription =
                        "Reach a maximum shadow clone count of 20 million. You will start the challenge with a maximum of " +
                        maxClones.GuiText +
                        " shadow clones and can't increase the maximum clones in this challenge with god power or through rebirthing.\nThe only way to get more maximum clones is to trade universes for clones (1:1 ratio, you can do that in the universe buy page).";
                    RewardDescription =
                        "Your building speed will be multiplied by 100% + 0.5% * challenges finished. Finishing all 25 will double the effect and so multiply your building speed by 125%.";
                    UnlockInfo =
                        "This will be unlocked after you have have at least 20 million clones.";
                    // Unlock needs at least 20,000,000 maximum shadow clones.
                    IsUnlocked = state.Clones.MaxShadowClones >= 20000000;
                    RebirthType = ChallengeRebirthType.Normal;
                    StatisticMulti = 3000000;
                    break;
                case ChallengeType.TLC:
                    Name = "RTI Temp Level Challenge";
                    CompletedCount = state.Statistic.TLCFinished;
                    MaxCount = 20;
                    ChallengePoints = 25;
                    // The temp level goal is 100 per step: 0 finished give 100 and 9 finished give
                    // 1000. A UCC fixes 1000.
                    var tlcLevelReq = 100 * (1 + CompletedCount);
                    if (state.Statistic.HasStartedUCC) //caps the requirement in a UCC or adding OCs to UCCs.
                    {
                        tlcLevelReq = 1000;
                    }
                    GoalToFinishDescription =
                        "Get at least " + tlcLevelReq.GuiText + " temp levels for all RTI elements.";
                    RewardDescription =
                        "Increases the base multiplier for RTI speed by 1% per challenge finished (not multiplied with the RTI > V100 multi).";
                    UnlockInfo =
                        "This will be unlocked after you have at least 100,000 permanent levels for all RTI elements.";
                    // IsUnlocked starts true, and any RTI element with fewer than 100,000
                    // permanent levels clears it. The loop does not stop early, and with no
                    // elements at all the flag stays true.
                    IsUnlocked = true;
                    foreach (RtiElement elem in state.RTI.Elements)
                    {
                        if (elem.LevelPerm < 100000)
                        {
                            IsUnlocked = false;
                        }
                    }
                    RebirthType = ChallengeRebirthType.Normal;
                    StatisticMulti = 1500000;
                    break;
                case ChallengeType.UGC:
                    Name = "Ultimate Gods Challenge";
                    CompletedCount = state.Statistic.UltimateGodsChallengesFinished;
                    MaxCount = 20;
                    ChallengePoints = 15;
                    // The P.Baal version to defeat starts at 11 and rises by one per completion,
                    // so 5 finished mean V16. A UCC fixes V21.
                    var uGodType = 11 + state.Statistic.UltimateGodsChallengesFinished;
                    if (state.Statistic.HasStartedUCC) //caps the requirement
                    {
                        uGodType = 21;
                    }
                    GoalToFinishDescription =
                        "Yep, the name says it all, do your best! Gods are stronger than normal (they are (1.2 + 0.2 * challenges finished) ^ number of current god) as strong). Defeat P.Baal V" +
                        uGodType.GuiText + " to finish it.";
                    RewardDescription =
                        "Increases the baal power reward of gods above Baal by 2% for each challenge finished. Increased to a total of 50% after maxing this challenge.";
                    UnlockInfo =
                        "This will be unlocked after you have finished at least one RTI challenge.";
                    // Unlock needs at least one finished RTI challenge.
                    IsUnlocked = state.Statistic.RTIChallengesFinished > 0;
                    RebirthType = ChallengeRebirthType.DRC;
                    GodPowerReward = 50;
                    StatisticMulti = 2500000;
                    break;
                case ChallengeType.OCCC:
                    Name = "One CC Challenge";
                    CompletedCount = state.Statistic.OneCCChallengesFinished;
                    MaxCount = 25;
                    ChallengePoints = 15;
                    // The fixed maximum clone count is 10,000,000 plus 2,000,000 per completion,
                    // so 5 finished give 20,000,000. A UCC uses 30,000,000.
                    var mClones = 10000000 + 2000000 * CompletedCount;
                    if (state.Statistic.HasStartedUCC) //caps the requirement in a UCC or adding OCs to UCCs.
                    {
                        mClones = 30000000;
                    }
                    GoalToFinishDescription =
                        "Unlike in normal reset multi challenges, this challenge will also reset your creation count, current gp, and your maximum clones are a set number of " +
                        mClones.GuiText +
                        ".\nThe goal is to reach your max clone count. Using ultimate shadow summons and buying creation count is disabled.\nIn this challenge you won't earn any god power from gods if your previous rebirth is less than 30 minutes and Pets can't earn god power. God Power from God Crystal and Black Holes is doubled";
                    RewardDescription =
                        "Increases your creation count for creating shadow clones by 1% per challenge finished. Doubled for a total of 50% after maxing this challenge.";
                    UnlockInfo =
                        "This will be unlocked when you have more than 10 million maximum clones.";
                    IsUnlocked = state.Clones.AbsoluteMaximum >= 10000000;
                    RebirthType = ChallengeRebirthType.DRC;
                    // The GP reward grows with completions too, at 300 plus 60 each: 5 finished
                    // give 600 and 25 finished give 1800. It is computed from CompletedCount with
                    // no bound applied.
                    GodPowerReward = 300 + (CompletedCount * 60);
                    StatisticMulti = 3000000;
                    break;
                case ChallengeType.MMC:
                    Name = "Monument Multi Challenge";
                    CompletedCount = state.Statistic.MonumentMultiChallengesFinished;
                    MaxCount = 40;
                    GodPowerReward = 10;
                    ChallengePoints = 4;
                    UnlockInfo =
                        "This will be unlocked if you have at least 1000% building speed and 200k clones.";
                    // BuildingSpeedMulti(false) is compared with a factor of 10, and at least
                    // 200,000 maximum shadow clones are required as well.
                    IsUnlocked = state.BuildingSpeedMulti(false) >= 10 && state.Clones.MaxShadowClones >= 200000;
                    // mReq is the number of MMCs still open out of 40.
                    var mReq = 40 - state.Statistic.MonumentMultiChallengesFinished;
                    // At 40 or more finished, mReq would be 0 or negative. Setting it to 0.1 keeps
                    // the division below finite and positive.
                    if (mReq <= 0)
                    {
                        mReq = 0.1;
                    }
                    // The multiplier goal is 60 billion divided by the remaining count. 0 finished
                    // give 1.5 billion, 20 finished 3 billion and 39 finished 60 billion. Through
                    // the 0.1 floor, 40 or more finished give 600 billion.
                    var monumentMultiReq = 60000000000L / mReq;
                    var monumentMultiInfo =
                        "\nThe first challenge is easier than an Ultimate Universe challenge but it gets progressively harder.";
                    // These thresholds are checked in rising order without else, so the last one
                    // that holds wins. 12 finished pass 5 and 10 and end on the Tomb of Gods text.
                    // 40 or more clear the extra text to an empty string.
                    if (state.Statistic.MonumentMultiChallengesFinished >= 5)
                    {
                        monumentMultiInfo =
                            "\nOnly the Monuments Mystic Garden and stronger will count towards the multiplier.";
                    }
                    if (state.Statistic.MonumentMultiChallengesFinished >= 10)
                    {
                        monumentMultiInfo =
                            "\nOnly the Monuments Tomb of Gods and stronger will count towards the multiplier.";
                    }
                    if (state.Statistic.MonumentMultiChallengesFinished >= 15)
                    {
                        monumentMultiInfo =
                            "\nOnly the Monuments Everlasting Lighthouse and stronger will count towards the multiplier.";
                    }
                    if (state.Statistic.MonumentMultiChallengesFinished >= 20)
                    {
                        monumentMultiInfo =
                            "\nOnly the Monuments Godly Statue and stronger will count towards the multiplier.";
                    }
                    if (state.Statistic.MonumentMultiChallengesFinished >= 25)
                    {
                        monumentMultiInfo =
                            "\nOnly the Monuments Pyramids of Power and stronger will count towards the multiplier.";
                    }
                    if (state.Statistic.MonumentMultiChallengesFinished >= 30)
                    {
                        monumentMultiInfo =
                            "\nOnly the Monuments Temple of God and stronger will count towards the multiplier.";
                    }
                    if (state.Statistic.MonumentMultiChallengesFinished >= 35)
                    {
                        monumentMultiInfo =
                            "\nOnly Black Holes will count towards the multiplier.";
                    }
                    if (state.Statistic.MonumentMultiChallengesFinished >= 40)
                    {
                        monumentMultiInfo =
                            "";
                    }
                    GoalToFinishDescription =
                        "Achieve a Monument multi of " + monumentMultiReq.GuiText +
                        ". The multiplier is calculated just like in Ultimate Pet Challenges and not affected by rebirth multipliers. While in the challenge, the tooltip below the rebirth button will show you the current multiplier." + monumentMultiInfo;
                    RewardDescription =
                        "The lowest Monument that counts for the multiplier will receive 5% more stats for each finished challenge up to 25%. Completing all 40 challenges will double that reward for a total of 50% increase in stats for all monuments.";
                    RebirthType = ChallengeRebirthType.Normal;
                    StatisticMulti = 500000;
                    break;
                case ChallengeType.SDC:

                    Name = "SpaceDim Challenge";
                    CompletedCount = state.Statistic.SpaceDimChallengesFinished;
                    MaxCount = 20;
                    ChallengePoints = 15;
                    // If SpaceDim has no elements yet, its Init is called here, so building this
                    // text can change the state. The indexing below needs the list filled.
                    if (state.SpaceDim.Elements.Count == 0)
                    {
                        state.SpaceDim.Init();
                    }
                    // The element to upgrade walks through the list by completion count, and the
                    // level is 100 per step. 3 finished pick element index 3 at level 400.
                    var sdcLevel = state.Statistic.SpaceDimChallengesFinished.ToInt();
                    // A count past the last index picks the last element, while the level keeps
                    // growing with the count.
                    if (sdcLevel > state.SpaceDim.Elements.Count - 1)
                    {
                        sdcLevel = state.SpaceDim.Elements.Count - 1;
                    }
                    var sdcElement = state.SpaceDim.Elements[sdcLevel];
                    var sdcLvlReq = (1 + state.Statistic.SpaceDimChallengesFinished) * 100;
                    if (state.Statistic.HasStartedUCC) //caps the requirement in a UCC or adding OCs to UCCs.
                    {
                        // A UCC always uses the element at index 9 with a fixed level of 1000,
                        // which needs at least ten elements in the list.
                        sdcElement = state.SpaceDim.Elements[9];
                        sdcLvlReq = 1000;
                    }
                    GoalToFinishDescription =
                        "Upgrade " + sdcElement.Name + " to level " + (sdcLvlReq).GuiText;
                    RewardDescription =
                        "Increases the level speed of spacedim elements by 2% per challenge finished. Maxing this challenge will remove the cap of all elements. Some elements get a lower bonus after level 2500.";
                    UnlockInfo =
                        "This will be unlocked if you have at least 10,000 light clones.";
                    IsUnlocked = state.SpaceDim.LightClones >= 10000;
                    RebirthType = ChallengeRebirthType.Normal;
                    GodPowerReward = 0;
                    StatisticMulti = 1750000;
                    break;
                case ChallengeType.SAC:
                    Name = "SpaceDim Accumulation Challenge";
                    CompletedCount = state.Statistic.ASCsFinished;
                    MaxCount = 25;
                    ChallengePoints = 20;
                    // The combined level goal is 1000 per step: 0 finished give 1000 and 24
                    // finished give 25,000. A UCC fixes 25,000.
                    var sacLevel = (1 + state.Statistic.ASCsFinished) * 1000;
                    if (state.Statistic.HasStartedUCC) //caps the requirement in a UCC or adding OCs to UCCs.
                    {
                        sacLevel = 25000;
                    }
                    GoalToFinishDescription =
                        "Have a combined level of " + sacLevel.GuiText + " between all SpaceDim elements.";
                    RewardDescription =
                        "You will gain 2 ghost SpaceDim levels and the soft cap increases by 2 per completion.";
                    UnlockInfo =
                        "This will be unlocked if you have the CHP upgrade early SpaceDim.";
                    // Unlock follows the EarlySpaceDim flag on state.Ext.
                    IsUnlocked = state.Ext.EarlySpaceDim;
                    RebirthType = ChallengeRebirthType.Normal;
                    GodPowerReward = 0;
                    StatisticMulti = 4000000;
                    break;
                case ChallengeType.UBV4C:
                    Name = "Ultimate Beings V4 Challenge";
                    CompletedCount = state.Statistic.UBV4ChallengesFinished;
                    MaxCount = 5;
                    ChallengePoints = 20;
                    GoalToFinishDescription =
                        "To complete it you need to defeat ITRTGV4 and the nerf all UBV4s get from defeating their normal UBs is reduced by (1 + challenges completed) * 20%. This means for the final one you need to defeat ITRTGV4 with full stats.";
                    RewardDescription =
                        "Each completion will reduce the timer for UBV4 fights by 1 minute.";
                    UnlockInfo =
                        "This will be unlocked if you have defeated ITRTGV4 at least once.";
                    IsUnlocked = state.Statistic.FastestITRTGV4Defeat > 0;
                    RebirthType = ChallengeRebirthType.Normal;
                    // The GP reward is 5 per finished UBV4C, passed through Check.MinMax with
                    // bounds 0 and 200, so 4 finished give 20.
                    GodPowerReward = Check.MinMax(state.Statistic.UBV4ChallengesFinished * 5, 0, 200);
                    StatisticMulti = 1500000;
                    break;
                case ChallengeType.UBV2C:
                    Name = "Ultimate Beings V2 Challenge";
                    CompletedCount = state.Statistic.UBV2ChallengesFinished;
                    MaxCount = 10;
                    ChallengePoints = 10;
                    GoalToFinishDescription =
                        "Defeat ITRTGV2. In this challenge, the UBV2s are harder after each challenge finished and they will get about 2 actions per turn, do more damage and (evil) creations are not as effective. In this challenge, Mystic Defense + can reduce the damage you take further than 75%. Doubling the levels will half the damage you take. Example. Level 750 = 25% damage taken, level 1500 = 12.5%, level 3000 = 6.25%...If you do this challenge more than 10 times, the normal reward doesn't increase, but you get a gp reward of challenges finished * 5 (capped at 200) after you finish it.\nThe autokill of UBV2s does not work in this challenge.";
                    RewardDescription =
                        "Will increase the multiplier gained from killing UBV2s by 10% per tier each challenge finished. This bonus is only added if you kill them after might is unlocked. After maxing this challenge, you will automatically kill UBV2s after you leveled up the attack+ might to level 250 * UBV2 Tier and you have created at least 10 of the relevant (normal) creation. Autokilling ITRTGV2 will give 70 god power.";
                    UnlockInfo =
                        "This will be unlocked if you have at least 5 million clones and finished at least one UBC.";
                    // Both conditions are needed: at least 5,000,000 maximum shadow clones and at
                    // least one finished UBC.
                    IsUnlocked = state.Clones.MaxShadowClones >= 5000000 && state.Statistic.UltimateBaalChallengesFinished > 0;
                    RebirthType = ChallengeRebirthType.Normal;
                    // The same GP rule as UBV4C applies. 12 finished give 60, and 40 or more reach
                    // the upper bound of 200.
                    GodPowerReward = Check.MinMax(state.Statistic.UBV2ChallengesFinished * 5, 0, 200); ;
                    StatisticMulti = 1000000;
                    break;
                case ChallengeType.BHC:
                    Name = "Black Hole Challenge";
                    CompletedCount = state.Statistic.BlackHoleChallengesFinished;
                    MaxCount = 40;
                    ChallengePoints = 2;
                    GoalToFinishDescription =
                        "Build one Black Hole and one Upgrade.";
                    RewardDescription =
                        "The cost for building black holes and upgrades will be decreased by 2% * challenges finished.\nIt also adds a chance for passive God Power gain of 5% for each black hole built and challenge finished.\nWith 40 challenges finished, you will only pay 20% of the original cost and 40 black holes built will give you 3 God Power every hour.";
                    UnlockInfo =
                        "This will be unlocked if you have finished at least one All Achievement Challenge.";
                    // Unlock needs one finished All Achievements Challenge.
                    IsUnlocked = state.Statistic.AchievementChallengesFinished > 0;
                    RebirthType = ChallengeRebirthType.Normal;
                    GodPowerReward = 0;
                    StatisticMulti = 750000;
                    break;
                case ChallengeType.UBHC:
                    Name = "Ultimate Black Hole Challenge";
                    CompletedCount = state.Statistic.UltimateBlackHoleChallengesFinished;
                    MaxCount = 9999;
                    ChallengePoints = 30;
                    // The number of black holes and upgrades doubles per completion, starting at
                    // 2. 0 finished give 2^1 = 2 and 14 finished give 2^15 = 32,768.
                    CDouble bhAmount = (CDouble) System.Math.Pow(2, 1 + state.Statistic.UltimateBlackHoleChallengesFinished.ToInt());
                    // In a UCC the amount is 10,000. That is below the 32,768 threshold, so the
                    // growth loop is skipped.
                    if(state.Statistic.HasStartedUCC) //caps the requirement in a UCC or adding OCs to UCCs.
                    {
                        bhAmount = 10000;
                    }
                    // Above 32,768, 50% steps replace the doubling. The amount resets to 32,768
                    // and is multiplied by 1.5 once for each completion beyond 14. 15 finished
                    // give 49,152 and 16 finished give 73,728.
                    if (bhAmount > 32768)
                    {
                        bhAmount = 32768;
                        for (int i = state.Statistic.UltimateBlackHoleChallengesFinished.ToInt() - 14; i > 0; i--)
                        {
                            bhAmount *= 1.5;
                        }
                    }
                    GoalToFinishDescription =
                        "Build " + bhAmount.GuiText +
                        " Black Holes and " + bhAmount.GuiText + " Upgrades. The amount you need to build doubles after every completion up to 15 completions, after that it increases by 50% per further completion.";
                    RewardDescription =
                        "Increases the god power you get from Black Hole upgrades after rebirthing by (5 * challenges completed)% after might unlock.";
                    UnlockInfo =
                        "This will be unlocked if you have finished at least one Black Hole Challenge.";
                    // Unlock needs one finished Black Hole Challenge.
                    IsUnlocked = state.Statistic.BlackHoleChallengesFinished > 0;
                    RebirthType = ChallengeRebirthType.Normal;
                    GodPowerReward = 0;
                    StatisticMulti = 3000000;
                    break;
                case ChallengeType.UOC:
                    Name = "Ultimate Overflow Challenge";
                    CompletedCount = state.Statistic.UOCsFinished;
                    MaxCount = 9999;
                    ChallengePoints = 10;
                    GoalToFinishDescription =
                        "Get as many Multiverses, multiverse upgrades, pet multiplier, might levels, divinity / s, rti levels, god power since rebirth as possible. You need to finish this challenge manually and the minimum time is 23:30 hours.";
                    RewardDescription =
                        "You will receive a score depending on what you have at the end: ((Multiverse and elements levels) * Multiverse Boost Levels * pet multiplier * might levels * divinity /s * rti levels * god power)^0.05 * time multiplier.\nThe first completion will unlock new multiverse elements and you can spend points to upgrade them.\nThis challenge goes around UCCs and does not give statistic multis for UCCs.";
                    UnlockInfo =
                        "This will be unlocked if you have beaten at least one Day Multiverse Challenge.";
                    // Unlock needs one finished Day Multiverse Challenge.
                    IsUnlocked = state.Statistic.DayMultiverseChallengesFinished > 0;
                    RebirthType = ChallengeRebirthType.Normal;
                    GodPowerReward = 0;
                    StatisticMulti = 10000000;
                    break;
                case ChallengeType.DRC:
                    Name = "Double Rebirth Challenge";
                    // Half of GetUCCReward(ChallengeType.DRC) is added to both count and cap, and
                    // NDC and CBC do the same. UUC, PMC, 1KC, GSC, AAC and CPC add the full value
                    // instead.
                    CompletedCount = state.Statistic.DoubleRebirthChallengesFinished + GetUCCReward(ChallengeType.DRC) / 2;
                    MaxCount = 25 + GetUCCReward(ChallengeType.DRC) / 2;
                    ChallengePoints = 10;
                    Description =
                        "";
                    GoalToFinishDescription =
                        "Defeat Tyrant Overlord Baal.";
                    RewardDescription =
                        "Instantly trains 2 Might levels of all mights * challenges finished whenever you unlock Might. This will also increase your total Might.";
                    // DRC is open from the start, and this case assigns neither UnlockInfo nor
                    // RebirthType.
                    IsUnlocked = true;
                    GodPowerReward = 10;
                    StatisticMulti = 500000;
                    break;
                case ChallengeType.UPC:
                    Name = "Ultimate Pet Challenge";
                    CompletedCount = state.Statistic.UltimatePetChallengesFinished;
                    MaxCount = 20;
                    ChallengePoints = 8;
                    Description =
                        "You can't fight gods by yourself. Your pets will fight the gods instead. The god page will show your total pet power for this run and this will be used to fight gods. Your god still needs to tank some damage for your pets.\n";
                    GoalToFinishDescription =
                        "Defeat Tyrant Overlord Baal with your pets. While the challenge is active, your pets can find pet pills in item campaigns (10% of pet stones for 1 hour, for longer camps * 1.5^hours-1) which will boost their power until the challenge is over.";
                    RewardDescription =
                        "Each challenge finished will increase all rewards from pet campaigns by 5%. Maxed at 100%";
                    UnlockInfo =
                        "This will be unlocked if your total pet growth is higher than 10000 or you have at least 20 pets.";
                    // Total growth is summed over unlocked pets whose GetTotalGrowth is positive.
                    // GetTotalGrowth is called twice per counted pet, once for the test and once
                    // for the sum.
                    CDouble growth = 0;
                    foreach (Pet p in state.Ext.AllPets)
                    {
                        if (p.IsUnlocked && p.GetTotalGrowth(state) > 0)
                        {
                            growth += p.GetTotalGrowth(state);
                        }
                    }
                    // Either more than 10,000 summed growth or at least 20 unlocked pets opens
                    // UPC.
                    IsUnlocked = growth > 10000 || state.Statistic.UnlockedPets >= 20;
                    RebirthType = ChallengeRebirthType.Normal;
                    GodPowerReward = 0;
                    StatisticMulti = 2000000;
                    break;
                case ChallengeType.GSC:
                    Name = "God Skip Challenge";
                    CompletedCount = state.Statistic.GodSkipChallengesFinished + GetUCCReward(ChallengeType.GSC);
                    MaxCount = 26 + GetUCCReward(ChallengeType.GSC);
                    ChallengePoints = 8;
                    // The countdown works as in TGSC: 27 minus the finished count, held at 1 or
                    // above, and 2 during a UCC. The count here is the raw
                    // GodSkipChallengesFinished, not the CompletedCount that includes the UCC
                    // reward.
                    var missingGodType = 27 - state.Statistic.GodSkipChallengesFinished.ToInt();
                    if (missingGodType < 1)
                    {
                        missingGodType = 1;
                    }
                    if (state.Statistic.HasStartedUCC) //caps the requirement
                    {
                        missingGodType = 2;
                    }
                    var missingGod = (God.GodType) missingGodType;
                    // The enum member name, with underscores stripped, is the display text for the
                    // next skipped god.
                    var missingGodName = missingGod.ToString().Replace("_", "");
                    Description =
                        "Everytime you start this challenge, 1 god will be missing. The missing god starts at Chronos, moves down to the previous god after you finished one challenge until you reach Itztli for a total of 26 challenges.\nIt is as easy as a DRC for the first gods, but a few missing gods like Diana will make it much harder. \nThe next god which is skipped is: " +
                        missingGodName + "\n";
                    GoalToFinishDescription =
                        "Defeat Tyrant Overlord Baal.";
                    RewardDescription =
                        "Increases the effect of your Crystal Power by 2% * challenges finished. If you finish 26, this will double (2% * 25 * 2 for a total of 100%).";
                    UnlockInfo =
                        "This will be unlocked if you have finished at least 1 Double Rebirth Challenge.";
                    // One finished Double Rebirth Challenge is enough.
                    IsUnlocked = state.Statistic.DoubleRebirthChallengesFinished >= 1;
                    StatisticMulti = 750000;
                    GodPowerReward = 0;
                    break;
                case ChallengeType.CBC:
                    Name = "Clone Buildup Challenge";

                    // As with DRC, half of the GetUCCReward value for CBC is added to both count
                    // and cap.
                    CompletedCount = state.Statistic.CloneBuildupChallengesFinished + GetUCCReward(ChallengeType.CBC) / 2;
                    MaxCount = 25 + GetUCCReward(ChallengeType.CBC) / 2;
                    ChallengePoints = 20;
                    Description =
                        "While the challenge is active, you can't buy clones, or use options to summon clones faster.\n";
                    GoalToFinishDescription = "Reach 99.999 clones.";
                    RewardDescription =
                        "Each challenge finished will give you 2 levels to each Might after it is unlocked. This will neither count towards your total Might nor increase the level up time. Additionally you will receive 20,000 Clones added to your maximum, and 30 chocolate.";
                    UnlockInfo = "";
                    IsUnlocked = true;
                    RebirthType = ChallengeRebirthType.GPReset;
                    GodPowerReward = 0;
                    StatisticMulti = 1000000;
                    break;
                case ChallengeType.OKC:
                    Name = "1000 Clones Challenge";
                    // OKC adds the full GetUCCReward value for its type to both count and cap.
                    CompletedCount = state.Statistic.OnekChallengesFinished + GetUCCReward(ChallengeType.OKC);
                    MaxCount = 40 + GetUCCReward(ChallengeType.OKC);
                    ChallengePoints = 10;
                    Description =
                        "You will only have 1000 Clones which can't be increased until you finish this challenge. After you finish it, you will receive your old clones back.\n";
                    GoalToFinishDescription =
                        "Defeat Tyrant Overlord Baal.";
                    RewardDescription =
                        "Your Might training will be 5% * challenges finished faster.";
                    UnlockInfo =
                        "This will be unlocked if you have finished at least 2 Double Rebirth Challenges.";
                    // Two finished Double Rebirth Challenges are needed.
                    IsUnlocked = state.Statistic.DoubleRebirthChallengesFinished > 1;
                    GodPowerReward = 20;
                    StatisticMulti = 1500000;
                    break;
                case ChallengeType.TMC:
                    Name = "Total Might Challenge";
                    RebirthType = ChallengeRebirthType.Normal;
                    CompletedCount = state.Statistic.TotalMightChallengesFinished;
                    MaxCount = 25;
                    ChallengePoints = 10;
                    // The total might goal is 5000 plus 1000 per completion, with the added part
                    // passed through Check.MinMax with bounds 0 and 25,000. 10 finished ask
                    // 15,000. 25 or more ask 30,000, the same as the UCC value set below.
                    var mightReq = 5000 + Check.MinMax(state.Statistic.TotalMightChallengesFinished.ToInt() * 1000, 0,
                                       25000);
                    if (state != null && state.Statistic.HasStartedUCC) //caps the requirement in a UCC or adding OCs to UCCs.
                    {
                        mightReq = 30000;
                    }
                    Description =
                        "This challenge will reduce your total might to 0 after you start it, but you will get it back after you finish it.\n";
                    GoalToFinishDescription =
                        "Generate a total might of " + mightReq +
                        " (5000 + 1000 * challenges finished, always 30k in UCC, DRC counts, CBC not).";
                    RewardDescription =
                        "Increases the effect of your total might by 2% for each challenge. Doubles if you finish all 25.";
                    UnlockInfo =
                        "This will be unlocked if you have finished at least one 1000 Clones Challenge.";
                    // One finished 1000 Clones Challenge is enough.
                    IsUnlocked = state.Statistic.OnekChallengesFinished > 0;
                    GodPowerReward = 20;
                    StatisticMulti = 1500000;
                    break;
                case ChallengeType.BSC:
                    Name = "Base Speed Challenge";
                    RebirthType = ChallengeRebirthType.Normal;
                    CompletedCount = state.Statistic.BaseSpeedChallengesFinished;
                    MaxCount = 25;
                    ChallengePoints = 25;
                    // The goal is one more black hole plus upgrades than the finished count, so 0
                    // finished ask 1 and 24 finished ask 25. A UCC asks 25.
                    var speedReq = 1 + state.Statistic.BaseSpeedChallengesFinished;
                    if (state != null && state.Statistic.HasStartedUCC) //caps the requirement in a UCC or adding OCs to UCCs.
                    {
                        speedReq = 25;
                    }
                    Description =
                        "This challenge will set your building speed and creating speed to 100%. This can only be increased in this challenge with RTI bonuses.\nUsing ultimate shadow summons is disabled. Items which increase your BS or CS don't have any effect here.\n";
                    GoalToFinishDescription =
                        "Build " + speedReq.GuiText +
                        " Black Holes + upgrades.";
                    RewardDescription =
                        "Increases the Creating Speed and Building Speed you get from GP purchases by 2% per challenge, doubled at 25 completions for a total of 100%.";
                    UnlockInfo =
                        "This will be unlocked if you have at least 250 million clones.";
                    // Unlock needs an absolute clone maximum of at least 250,000,000.
                    IsUnlocked = state.Clones.AbsoluteMaximum >= 250000000;
                    StatisticMulti = 15000000;
                    break;
                case ChallengeType.TGC:
                    Name = "Total Growth Challenge";
                    RebirthType = ChallengeRebirthType.Normal;
                    CompletedCount = state.Statistic.TotalGrowthChallengesFinished;
                    MaxCount = 9999;
                    ChallengePoints = 10;
                    // The pet growth goal is 10,000 plus 3,000 per completion, so 5 finished ask
                    // 25,000. A UCC asks 30,000.
                    var tGrowth = 10000 + 3000 * CompletedCount;
                    if (state != null && state.Statistic.HasStartedUCC) //caps the requirement in a UCC or adding OCs to UCCs.
                    {
                        tGrowth = 30000;
                    }
                    Description =
                        "The growth you get from unlocking new pets does not count in this challenge and growth gained from dungeons and tavern only counts if you are at least 6 hours in this challenge.\n";
                    GoalToFinishDescription =
                        "Earn at least " + tGrowth.GuiText +
                        " (10000 + 3000 * challenges completed) growth for your pets combined.";
                    RewardDescription =
                        "Increases the normal (non-dungeon) stats of your pets by 2.5% per challenges completed. Your lowest growth pet will also receive 10% of the required base growth as a bonus to their base growth";
                    UnlockInfo =
                        "This will be unlocked if you have at least 50 pets.";
                    // Unlock needs at least 50 unlocked pets.
                    IsUnlocked = state.Statistic.UnlockedPets >= 50;
                    StatisticMulti = 12000000;
                    break;
                case ChallengeType.MAC:
                    Name = "Might Accumulation Challenge";
                    RebirthType = ChallengeRebirthType.Normal;
                    CompletedCount = state.Statistic.MightAccumulationChallengesFinished;
                    MaxCount = 20;
                    ChallengePoints = 12;
                    // The combined might goal is 2000 plus 2000 per completion, with the added
                    // part within Check.MinMax(…, 0, 40,000). 5 finished give 12,000, and 20 or
                    // more reach 42,000. A UCC uses 30,000.
                    var mightTotal = 2000 + Check.MinMax(state.Statistic.MightAccumulationChallengesFinished.ToInt() * 2000, 0, 40000);
                    if (state != null && state.Statistic.HasStartedUCC) //caps the requirement in a UCC or adding OCs to UCCs.
                    {
                        mightTotal = 30000;
                    }
                    Description = "";
                    GoalToFinishDescription =
                        "Have a combined might level of " + mightTotal +
                        " within one rebirth.";
                    RewardDescription =
                        "Increases the power of total might by 5% * challenges completed. Finishing all of them will increase your might level speed by 10%.";
                    UnlockInfo =
                        "This will be unlocked if you have finished at least five Total Might Challenges.";
                    // More than 4 means five finished Total Might Challenges.
                    IsUnlocked = state.Statistic.TotalMightChallengesFinished > 4;
                    GodPowerReward = 30;
                    StatisticMulti = 6000000;
                    break;
                case ChallengeType.PUC:
                    Name = "Powerful Unleash Challenge";
                    RebirthType = ChallengeRebirthType.Normal;
                    CompletedCount = state.Statistic.PUCsFinished;
                    MaxCount = 10;
                    ChallengePoints = 10;
                    // The unleash duration goal in minutes is 6 per step: 0 finished give 6, 3
                    // finished give 24 and 9 finished give 60. A UCC uses 60.
                    var unleashTime = state.Statistic.PUCsFinished.ToInt() * 6 + 6;
                    if (state != null && state.Statistic.HasStartedUCC) //caps the requirement in a UCC or adding OCs to UCCs.
                    {
                        unleashTime = 60;
                    }
                    Description = "";
                    GoalToFinishDescription =
                        "Have your lowest Might unleash duration at " + unleashTime +
                        " minutes.";
                    RewardDescription =
                        "Reduces the cooldown of all your unleash mights by 3 minutes each, doubling if all 10 are done.";
                    UnlockInfo =
                        "This will be unlocked after your highest might in the Day Might Challenges is over 40,000.";
                    // Unlock needs a day might record above 40,000.
                    IsUnlocked = state.Statistic.HighestMightOneDay > 40000;
                    StatisticMulti = 5000000;
                    break;
                case ChallengeType.GGC:
                    Name = "Greedy God Challenge";
                    RebirthType = ChallengeRebirthType.Normal;
                    CompletedCount = state.Statistic.GreedyGodChallengesFinished;
                    MaxCount = 26;
                    ChallengePoints = 20;
                    // One integer picks both the god and the creation. It starts at 3, rises by
                    // one per completion and is capped at 28, and a UCC fixes 28. 5 finished give
                    // 8.
                    var cGod = state.Statistic.GreedyGodChallengesFinished.ToInt() + 3;
                    if(cGod > 28)
                    {
                        cGod = 28;
                    }
                    if (state.Statistic.HasStartedUCC) //caps the requirement
                    {
                        cGod = 28;
                    }
                    var godType = (God.GodType)cGod;
                    // The same integer is cast to Creation.CreationType, so the goal pairs the god
                    // and the creation that share that enum index. Underscores become spaces in
                    // the creation name and are removed from the god name.
                    var cName = ((Creation.CreationType)cGod).ToString().Replace("_", " ");
                    var cGodName = godType.ToString().Replace("_", "");
                    // The steal amount per tick grows by 20% per completion from 1000. 0 finished
                    // give 1000, 2 finished give 1440 and 10 finished give about 6192.
                    CDouble amount = 1000 * System.Math.Pow(1.2, state.Statistic.GreedyGodChallengesFinished.ToInt());
                    Description =
                        "All gods up to " + cGodName + " will steal " + amount.GuiText + " x of their creation per tick and you can't buy creations in this challenge. However, you can overcap creations.\n";
                    GoalToFinishDescription =
                        "Defeat " + cGodName + " and have 1 million x " + cName + " for at least 0.5 seconds.";
                    RewardDescription =
                        "Increases your CC per challenge completed by 0.5% multiplicative. Finishing all 26 will double that for a total of 25%.";
                    UnlockInfo =
                        "Have over 9000% creation speed from god power and 125 creating count.";
                    // Both are required: a creation count bonus above 124 and creation speed from
                    // GP above 9000.
                    IsUnlocked = state.PremiumBoni.CreationCountBoni(false) > 124 && state.PremiumBoni.CSFromGP > 9000;
                    StatisticMulti = 3000000;
                    break;
                case ChallengeType.NDMC:
                    RebirthType = ChallengeRebirthType.Normal;
                    Name = "No Div Monument Challenge";
                    CompletedCount = state.Statistic.NoDivMonumentChallengesFinished;
                    MaxCount = 21;
                    ChallengePoints = 20;
                    Description =
                        "You can't buy anything with divinity, meaning divinity is useless in this challenge. The creations can be overcapped depending on your creation speed.\n";
                    GoalToFinishDescription =
                        "Build a specific amount of monuments with upgrades in one rebirth without any divinity. The amount and type of monument goes up with each challenge completed.\nFor the first one you need 100/10 Mighty Statues, for the second one 250/25, for the third one 500/50, then the same for the next monument until you need 500/50 Temple of God for the 21st challenge.";
                    // Three branches append to the fixed goal text. A UCC gets a fixed Temple of
                    // Gods requirement, and 21 or more finished get the black hole requirement.
                    // Otherwise the requirement is derived from the finished count below. The UCC
                    // test comes first, so it wins even above 21.
                    if (state.Statistic.HasStartedUCC)
                    {
                        GoalToFinishDescription +=
                            "For this challenge you need to build 250 Temple of Gods with 25 upgrades.";
                    }
                    else if (state.Statistic.NoDivMonumentChallengesFinished >= 21)
                    {
                        GoalToFinishDescription +=
                            "For this challenge you need to build 1 Black Hole with 1 upgrade.";
                    }
                    else
                    {
                        // The monument type moves up one tier every three completions: 0–2 Mighty
                        // Statue (the default), 3–5 Mystic Garden, 6–8 Tomb of God, 9–11
                        // Everlasting Lighthouse, 12–14 Godly Statue, 15–17 Pyramids of Power,
                        // 18–20 Temple of God. The chain tests the highest threshold first, so the
                        // first match is the right tier.
                        var levelReq = 100;
                        var monumentType =
                            state.AllMonuments.FirstOrDefault(x => x.TypeEnum == Monument.MonumentType.mighty_statue);
                        if (state.Statistic.NoDivMonumentChallengesFinished > 17)
                        {
                            monumentType =
                                state.AllMonuments.FirstOrDefault(
                                    x => x.TypeEnum == Monument.MonumentType.temple_of_god);
                        }
                        else if (state.Statistic.NoDivMonumentChallengesFinished > 14)
                        {
                            monumentType =
                                state.AllMonuments.FirstOrDefault(
                                    x => x.TypeEnum == Monument.MonumentType.pyramids_of_power);
                        }
                        else if (state.Statistic.NoDivMonumentChallengesFinished > 11)
                        {
                            monumentType =
                                state.AllMonuments.FirstOrDefault(
                                    x => x.TypeEnum == Monument.MonumentType.godly_statue);
                        }
                        else if (state.Statistic.NoDivMonumentChallengesFinished > 8)
                        {
                            monumentType =
                                state.AllMonuments.FirstOrDefault(
                                    x => x.TypeEnum == Monument.MonumentType.everlasting_lighthouse);
                        }
                        else if (state.Statistic.NoDivMonumentChallengesFinished > 5)
                        {
                            monumentType =
                                state.AllMonuments.FirstOrDefault(x => x.TypeEnum == Monument.MonumentType.tomb_of_god);
                        }
                        else if (state.Statistic.NoDivMonumentChallengesFinished > 2)
                        {
                            monumentType =
                                state.AllMonuments.FirstOrDefault(x => x.TypeEnum == Monument.MonumentType.mystic_garden);
                        }

                        // Within a tier the level follows the count modulo 3: remainder 0 keeps
                        // 100, 1 gives 250 and 2 gives 500. For example, 7 finished mean Tomb of
                        // God at 250 levels.
                        if (state.Statistic.NoDivMonumentChallengesFinished.ToInt() % 3 == 1)
                        {
                            levelReq = 250;
                        }
                        if (state.Statistic.NoDivMonumentChallengesFinished.ToInt() % 3 == 2)
                        {
                            levelReq = 500;
                        }
                        // Upgrade levels are a tenth of the level requirement, and levelReq is an
                        // int that divides evenly, giving 10, 25 or 50. The monument found by
                        // FirstOrDefault is read directly, so AllMonuments is expected to hold one
                        // of the chosen type.
                        GoalToFinishDescription = GoalToFinishDescription + "\nFor this challenge you need to build " + (monumentType.TypeEnum).Name() + " with " + levelReq + " levels and " + (levelReq / 10) + " upgrade levels.";
                    }
                    RewardDescription =
                        "It will reduce the divinity cost of creations by 1% x challenge finished. Maxed at 20%. Challenge 21 will reduce the time needed to build monuments by 10%. Secret reward for overachievers who can do challenge 22 with 1/1 Black Holes.";
                    UnlockInfo =
                        "This will be unlocked if you have a creation count of at least 100.";
                    IsUnlocked =state.PremiumBoni.CreationCountBoni(false) >= 99;
                    GodPowerReward = 0;
                    StatisticMulti = 2500000;
                    break;
                case ChallengeType.DGC:
                    Name = "Div Gen Challenge";
                    RebirthType = ChallengeRebirthType.Normal;
                    CompletedCount = state.Statistic.DivGenChallengesFinished;
                    MaxCount = 25;
                    ChallengePoints = 25;
                    // The divinity per second goal starts at 10^18.
                    CDouble divReq = 1000000000000000000L;
                    if (state.Statistic.HasStartedUCC) //caps the requirement in a UCC or adding OCs to UCCs.
                    {
                        // A UCC multiplies the base by 5,000,000, giving 5 * 10^24.
                        divReq = 5000000 * divReq;
                    }
                    else if (CompletedCount > 0)
                    {
                        // Otherwise the goal scales with 2^(n+1): 1 finished gives 4 * 10^18 and 3
                        // finished give 16 * 10^18. With 0 finished this branch is skipped and the
                        // base 10^18 stays, so the step from 0 to 1 is a factor of 4.
                        divReq = (CDouble) System.Math.Pow(2, CompletedCount.ToInt() + 1) * divReq;
                    }
                    Description =
                        "In this challenge you need to build a divinity generator as high as possible.\n";
                    GoalToFinishDescription =
                        "Have a divinity / sec from your generator of " + divReq.GuiText + ".";
                    RewardDescription =
                        "Increases the fill speed of worker clones by 12% (multiplicative) and divinity gain from over capping by 5% (additive) per challenge finished.\nMaxing all 25 of them will increase the divinity you get from the Ultimate Being depending on the divinity/s from the divinity generator, including the temp bonuses like overcapping or crystals.";
                    UnlockInfo =
                        "This will be unlocked if you have the Holy ITRTG Book unlocked.";
                    // The lookup finds the pet of type Book. A missing entry gives null, which the
                    // test below treats as locked.
                    var pet = state.Ext.AllPets.FirstOrDefault(x => x.TypeEnum == PetType.Book);
                    IsUnlocked = pet != null && pet.IsUnlocked;
                    StatisticMulti = 3000000;
                    break;
                case ChallengeType.MCC:
                    Name = "Max Crystal Challenge";
                    RebirthType = ChallengeRebirthType.Normal;
                    CompletedCount = state.Statistic.MaxCrystalChallengesFinished;
                    MaxCount = 30;
                    ChallengePoints = 30;
                    // MCC starts from 1 crystal of grade 30, the Mystic type, and adjusts count,
                    // type and grade from the finished count below.
                    CDouble crystalCount = 1;
                    var crystalMax = 30;
                    var crystalType = "Mystic Crystal";
                    // The crystal count doubles every six completions: 0–5 need 1, 6–11 need 2,
                    // 12–17 need 4, 18–23 need 8, and 24 and up need 16. For counts 0 to 29 the
                    // type cycles every six through Physical, Mystic, Battle, Creation, Ultimate
                    // and God. From 30 on no type test matches, so the initial Mystic type at
                    // grade 30 stays.
                    var compCount = state.Statistic.MaxCrystalChallengesFinished.ToInt();

                    //count
                    if (compCount > 5)
                    {
                        crystalCount = 2;
                    }
                    if (compCount > 11)
                    {
                        crystalCount = 4;
                    }
                    if (compCount > 17)
                    {
                        crystalCount = 8;
                    }
                    if(compCount > 23)
                    {
                        crystalCount = 16;
                    }
                    //type
                    if (compCount == 0 || compCount == 6 || compCount == 12 || compCount == 18 || compCount == 24)
                    {
                        crystalType = "Physical Crystal";
                    }
                    if (compCount == 1 || compCount == 7 || compCount == 13 || compCount == 19 || compCount == 25)
                    {
                        crystalType = "Mystic Crystal";
                    }
                    if (compCount == 2 || compCount == 8 || compCount == 14 || compCount == 20 || compCount == 26)
                    {
                        crystalType = "Battle Crystal";
                    }
                    if (compCount == 3 || compCount == 9 || compCount == 15 || compCount == 21 || compCount == 27)
                    {
                        crystalType = "Creation Crystal";
                    }
                    if (compCount == 4 || compCount == 10 || compCount == 16 || compCount == 22 || compCount == 28)
                    {
                        crystalType = "Ultimate Crystal";
                        // Ultimate crystals ask grade 20 and God crystals grade 15, while the
                        // other four types keep grade 30. For example, 9 finished give 2 Creation
                        // Crystals at grade 30.
                        crystalMax = 20;
                    }
                    if (compCount == 5 || compCount == 11 || compCount == 17 || compCount == 23 || compCount == 29)
                    {
                        crystalType = "God Crystal";
                        crystalMax = 15;
                    }
                    if (state.Statistic.HasStartedUCC)
                    {
                        // A UCC overrides all three values with 10 God Crystals at grade 15.
                        crystalCount = 10;
                        crystalType = "God Crystal";
                        crystalMax = 15;
                    }
                    // The plural "s" is appended after the UCC override, so any count above 1
                    // reads as plural, including the UCC's 10.
                    if (crystalCount > 1)
                    {
                        crystalType = crystalType + "s";
                    }
                    Description =
                        "In this challenge you need to create maxed crystals, starting with the physical crystal, ending with the god crystal. After completing all types, the amount of crystals you need is doubled until it is maxed at 30.\nWhile in this challenge, there is no cap in bonus % you get from the module level.\n";
                    GoalToFinishDescription =
                        "Have " + crystalCount.GuiText + " grade " + crystalMax + " " + crystalType + " (has to be unequipped).";
                    RewardDescription =
                        "The first 20 completions give 2.5% extra crystal power per crystal after rebirthing and crystal sacrifice, the last 10 completions give 5% more each. Maxed at 30 completions with twice as much Crystal Power gain from crystals.";
                    UnlockInfo =
                        "This will be unlocked after you have the crystal factory, improved crystal upgrade and finished 50 Planet Multi Challenges.";
                    // All three must hold: the crystal improvement purchase, an available crystal
                    // factory and at least 50 finished Planet Multi Challenges.
                    IsUnlocked = state.PremiumBoni.HasCrystalImprovement && state.IsCrystalFactoryAvailable && state.Statistic.PlanetMultiChallengesFinished >= 50;
                    StatisticMulti = 30000000;
                    break;
                case ChallengeType.NDC:
                    Name = "No Divinity Challenge";
                    // As with DRC, half of the GetUCCReward value for NDC is added to both count
                    // and cap.
                    CompletedCount = state.Statistic.NoDivChallengesFinished + GetUCCReward(ChallengeType.NDC) / 2;
                    MaxCount = 25 + GetUCCReward(ChallengeType.NDC) / 2;
                    ChallengePoints = 20;
                    Description =
                        "You can't buy anything with divinity, meaning divinity is useless in this challenge.\n";
                    GoalToFinishDescription =
                        "Defeat Tyrant Overlord Baal.";
                    RewardDescription =
                        "It will increase your base converting speed and capacity by the same amount as two gods do for each challenge completed.\nIt also decreases the cost of buying creations with divinity by 0.6% * challenge finished.\nFinishing all 25 of them will also increase the stones your worker clones can carry by 50%.";
                    UnlockInfo =
                        "This will be unlocked if you have a creation count of at least 50.";
                    // Unlock compares the creation count bonus with 49.
                    IsUnlocked = state.PremiumBoni.CreationCountBoni(false) >= 49;
                    GodPowerReward = 0;
                    StatisticMulti = 1500000;
                    break;
                case ChallengeType.PMC:
                    Name = "Planet Multi Challenge";
                    CompletedCount = state.Statistic.PlanetMultiChallengesFinished + GetUCCReward(ChallengeType.PMC);
                    MaxCount = 50 + GetUCCReward(ChallengeType.PMC);
                    ChallengePoints = 10;
                    // The planet multiplier goal is 20 billion times one more than the finished
                    // count, with the count passed through Check.MinMax(…, 0, 49). 0 finished ask
                    // 20 billion, and 49 or more ask 1 trillion. It uses the raw statistic, not
                    // the CompletedCount that includes the UCC reward.
                    var multiReq = 20000000000L * (1 + Check.MinMax(state.Statistic.PlanetMultiChallengesFinished, 0, 49));
                    Description =
                        "";
                    GoalToFinishDescription =
                        "Reach a planet multiplier of 20 billion + 20 billion for each challenge finished.\nYou need a multiplier of " +
                        multiReq.GuiText + "% to finish this challenge.";
                    RewardDescription =
                        "Ultimate Beings will drop 2% more energy. Also, you get 5 God Power * Challenges finished for each time this challenge has been completed. You can keep repeating this challenge after the max count, but you will only receive 150 God Power.";
                    UnlockInfo =
                        "This will be unlocked if you have finished at least one Ultimate Universe Challenge and you have at least 500,000 shadow clones.";
                    // Both are needed: at least one finished UUC and an absolute clone maximum of
                    // at least 500,000.
                    IsUnlocked = state.Statistic.UniverseChallengesFinished > 0 && state.Clones.AbsoluteMaximum >= 500000;
                    RebirthType = ChallengeRebirthType.Normal;
                    StatisticMulti = 1000000;
                    // The GP reward is 5 per finished PMC, replaced by 150 only above 50. 30
                    // finished give 150, 50 give 250, and 51 give 150.
                    GodPowerReward = 5 * state.Statistic.PlanetMultiChallengesFinished;
                    if (state.Statistic.PlanetMultiChallengesFinished > 50)
                    {
                        GodPowerReward = 150;
                    }
                    break;
                case ChallengeType.AAC:
                    Name = "All Achievements Challenge";
                    CompletedCount = state.Statistic.AchievementChallengesFinished + GetUCCReward(ChallengeType.AAC);
                    MaxCount = 50 + GetUCCReward(ChallengeType.AAC);
                    ChallengePoints = 15;
                    GoalToFinishDescription =
                        "Clear all achievements for Fight, Training and Creations.";
                    RewardDescription =
                        "Your achievements will provide 1% more multiplier permanently and it will lower the requirements for training and fight achievements by 1%.";
                    UnlockInfo =
                        "This will be unlocked if you have finished at least one Ultimate Universe Challenge.";
                    IsUnlocked = state.Statistic.UniverseChallengesFinished > 0;
                    RebirthType = ChallengeRebirthType.Normal;
                    GodPowerReward = 0;
                    StatisticMulti = 25000000;
                    break;
                case ChallengeType.UBC:
                    Name = "Ultimate Baal Challenge";
                    CompletedCount = state.Statistic.UltimateBaalChallengesFinished;
                    MaxCount = 50;
                    ChallengePoints = 25;
                    Description =
                        "Pet Multipliers are also locked. \n";
                    GoalToFinishDescription =
                        "Defeat Tyrant Overlord Baal.";
                    RewardDescription =
                        "The first challenge will unlock the Crystal Factory. It decreases the power increase of P. Baals by 1% * challenges finished (capped at 50% and works up to P.Baal V150).";
                    IsUnlocked = true;
                    RebirthType = ChallengeRebirthType.GPReset;
                    GodPowerReward = 100;
                    StatisticMulti = 5000000;
                    break;
                case ChallengeType.NRCPC:
                    Name = "No Rebirth CP Challenge";
                    CompletedCount = state.Statistic.NRCPCChallengesFinished;
                    MaxCount = 25;
                    ChallengePoints = 60;
                    Description =
                        "Rebirthing in this challenge will automatically cancel it. This means you need to finish it in one rebirth.\nWhile in this challenge, the module upgrade cost won't increase.\nAfter 3 days into this challenge you won't receive any energy from UBs anymore.";

                    // The crystal power goal is 30 per step starting at 30, and the P.Baal version
                    // is one above the finished count. 2 finished ask 90 crystal power and V3. A
                    // UCC sets 300 and V20.
                    var req = 30 + 30 * state.Statistic.NRCPCChallengesFinished;
                    var baalReq = 1 + CompletedCount;
                    if (state.Statistic.HasStartedUCC)
                    {
                        baalReq = 20;
                        req = 300;
                    }
                    GoalToFinishDescription =
                        "Gain at least " + req +
                        " Crystal Power from sacrificing. \nYou also need to defeat P.Baal V" + baalReq.GuiText;
                    RewardDescription =
                        "Increases the upgrade chance of crystals by 0.2% per challenge completion, doubled if all 25 are done.";
                    UnlockInfo =
                        "This will be unlocked if you have crystal sacrifice and at least 100k crystal power.";
                    // Both are needed: the crystal sacrifice flag on state.Ext and at least
                    // 100,000 total crystal power.
                    IsUnlocked = state.Ext.ChpCrystalSacrifice && state.PremiumBoni.TotalCrystalPower >= 100000;
                    StatisticMulti = 5000000;
                    break;
                case ChallengeType.NRC:
                    Name = "No Rebirth Challenge";
                    CompletedCount = state.Statistic.NoRbChallengesFinished;
                    MaxCount = 20;
                    ChallengePoints = 40;
                    Description =
                        "Rebirthing in this challenge will automatically cancel it. This means you need to finish it in one rebirth.\n";
                    GoalToFinishDescription =
                        "Defeat Tyrant Overlord Baal.";
                    // From 20 finished, the goal text is swapped for the one that describes the
                    // P.Baal continuation.
                    if (state.Statistic.NoRbChallengesFinished >= 20)
                    {
                        GoalToFinishDescription =
                            "Defeat Tyrant Overlord Baal. After 20 finished challenges, you need to defeat P.Baal V1 + challenges finished - 20.\nAfter you finished 25, there will be no extra reward, but it goes back to Baal so you can improve your fastest time.";
                    }
                    // MaxCount grows from 20 to 25 once 20 UCCs are finished. The same NRC count
                    // can therefore be at the cap or not depending on UCC progress, which decides
                    // whether the 1.5 point bonus applies.
                    if (state.Statistic.UltimateChallengeChallengesFinished >= 20)
                    {
                        MaxCount = 25;
                    }
                    RewardDescription =
                        "Ultimate Beings will appear 1% faster.";
                    UnlockInfo =
                        "This will be unlocked if you have finished at least one 1k Challenge.";
                    IsUnlocked = state.Statistic.OnekChallengesFinished > 0;
                    GodPowerReward = 250;
                    StatisticMulti = 5000000;
                    break;
                case ChallengeType.UAC:
                    Name = "Ultimate Arty Challenge";
                    CompletedCount = state.Statistic.ArtyChallengesFinished;
                    MaxCount = 2;
                    ChallengePoints = 50;
                    Description =
                        "In this challenge almost all of the other challenge rewards and unlocks are locked. The rewards from AAC and 1KC are still available. TBS, Pet Multipliers and Pet Campaigns which give God Power or Divinity are also locked. Your divinity generator goes back to the base earnings and you lose your training one caps.\n";
                    GoalToFinishDescription =
                        "Defeat Tyrant Overlord Baal within 5 rebirths (The rebirth used for starting this challenge counts as one!).";
                    RewardDescription =
                        "Completing this challenge reduces the difference in power between P. Baals by 2% (capped at 50%).\nThe first finished challenge will also unlock the turtle sign and the turtle pet. The second finished challenge will give you 300,000 pet stones. From the third challenge onwards you will receive GP and a Class Change Token, but no other rewards.\nThe minimum time to complete it to get the turtle or 300k pet stones is 9 days.";
                    // At least two finished Ultimate Baal Challenges are needed.
                    IsUnlocked = state.Statistic.UltimateBaalChallengesFinished >= 2;
                    UnlockInfo =
                        "This will be unlocked if you have finished at least 2 Ultimate Baal Challenges.";
                    RebirthType = ChallengeRebirthType.GPReset;
                    GodPowerReward = 200;
                    StatisticMulti = 35000000;
                    break;
                case ChallengeType.CPC:
                    Name = "Crystal Power Challenge";
                    CompletedCount = state.Statistic.CrystalPowerChallengesFinished + GetUCCReward(ChallengeType.CPC);
                    MaxCount = 25 + GetUCCReward(ChallengeType.CPC);
                    ChallengePoints = 10;

                    // The crystal power goal is 100 plus 20 per completion, with the added part
                    // within Check.MinMax(…, 0, 500). 10 finished ask 300, and 25 or more ask 600.
                    // There is no UCC override for CPC, and the number is formatted with ToString
                    // rather than GuiText.
                    var cpReq = 100 + Check.MinMax(state.Statistic.CrystalPowerChallengesFinished.ToInt() * 20, 0, 500);

                    GoalToFinishDescription =
                        "Gain " + cpReq.ToString() +
                        " Crystal Power after the challenge was started.\nYou can rebirth as often as you want.";
                    RewardDescription =
                        "Each challenge finished will reduce the clones needed to level up crystal modules by 2%. It will also reduce the time needed by 1%.";
                    UnlockInfo =
                        "This will be unlocked if you have at least 1000 Crystal Power.";
                    // Unlock needs at least 1000 crystal power.
                    IsUnlocked = state.PremiumBoni.CrystalPower >= 1000;
                    RebirthType = ChallengeRebirthType.Normal;
                    GodPowerReward = 0;
                    StatisticMulti = 1000000;
                    break;
                case ChallengeType.UCC:
                    Name = "Ultimate Challenge Challenge";

                    CompletedCount = state.Statistic.UltimateChallengeChallengesFinished;
                    // The UCC cap follows the highest god defeated: HighestGodDefeated minus 28,
                    // held at 0 when that goes negative. A value of 40 allows 12.
                    MaxCount = state.Statistic.HighestGodDefeated - 28;
                    if(MaxCount < 0)
                    {
                        MaxCount = 0;
                    }
                    ChallengePoints = 45;

                    // Unlock needs all nine base challenge counters at their thresholds. The same
                    // nine thresholds are tested one by one below to list what is missing, so a
                    // change to one must be matched in the other. AchievementChallengesFinished is
                    // compared through Rounded in both places.
                    IsUnlocked = state.Statistic.UniverseChallengesFinished >= 45 && state.Statistic.PlanetMultiChallengesFinished >= 50 && state.Statistic.NoDivChallengesFinished >= 25 && state.Statistic.OnekChallengesFinished >= 40 && state.Statistic.GodSkipChallengesFinished >= 26 && state.Statistic.AchievementChallengesFinished.Rounded >= 50 && state.Statistic.CrystalPowerChallengesFinished >= 25 && state.Statistic.DoubleRebirthChallengesFinished >= 25 && state.Statistic.CloneBuildupChallengesFinished >= 25;

                    // The statistic multi goal is 2,000,000 per step starting at 2,000,000, passed
                    // through Check.MinMax with bounds 2,000,000 and 100,000,000. 4 finished ask
                    // 10,000,000, and 49 or more reach 100,000,000.
                    var ucReq = Check.MinMax(2000000 * (1 + state.Statistic.UltimateChallengeChallengesFinished), 2000000, 100000000);

                    Description =
                        "Starting this won't reset any stats and will just change the reward of other challenges until this UCC is finished.\nDuring this challenge you can freely start other challenges but you won't get the normal rewards for completing them.\nInstead you get points depending on their statistics multi.\nDay challenges are excluded.\nThe amount of challenges you can do at most depends on your highest P.Baal defeated.\n";
                    GoalToFinishDescription =
                        "Reach a total of " + ucReq.GuiText +
                        " Statistic Multiplier from finishing other challenges.\nDay and overflow challenges won't count for this. You can do the same challenges more than once, but each time you do, the statistics multiplier you get from it will decrease by 20% from the base value. Doing more than 5 challenges of the same type will decrease the points, so it is best to never do more than 5 of the same type.";
                    // The reward text changes at 20 finished, and from 50 finished an extra
                    // sentence is appended.
                    if (state.Statistic.UltimateChallengeChallengesFinished >= 20)
                    {
                        RewardDescription = "From completion 21 and onwards, you get a multiplier for overflow points (also applies retroactively). It starts at 1% per UCC from 21 to 30, increases by 1% per UCC for every 10 more, up to 8%. For example having done 51 UCCs would mean 64% bonus. This bonus is capped at 150 UCCs.\nThey also increase the cap of the points you can get per OC (500) by 10 per OC percent increase. With 51 UCCs the new cap would be 1140.\nThe statistics multi needed still increases by 2 million per challenge completed, but caps out at 100 million.";
                        if (state.Statistic.UltimateChallengeChallengesFinished >= 50)
                        {
                            RewardDescription +=
                                "\nYou will additionally receive 10,000 god power, 500 rebirth bacon and 201 base growth for each unlocked pet upon completion.";
                        }
                    }
                    else
                    {
                        RewardDescription =
                            "This challenge will add finished challenges to other challenges above the cap for more reward. Each UCC finished will increase the cap by 3 of the challenges in the following order: UUC, PMC, NDC (1.5), 1KC, DRC (1.5), CBC (1.5). Each one is maxed at 10 (5 for NDC, DRC and CBC). This means if you finish 5 of them, it would give you 10 additional rewards from UUC and 5 of PMC.\nIf you finish 20 UCCs, it will give you 5 completion rewards of your GSCs, AACs and CPCs on top of that. It will also increase the cap of NRCs by 5 and the cap of PBCs by 25. This means the first 6 mentioned challenges will have each 10 additional reward tiers and the last three 5 additional rewards (this might reduce your total challenge points until you cap them again).";
                    }

                    // additions collects one label for each base challenge below its threshold,
                    // each label followed by ", ".
                    var additions = "";
                    if (state.Statistic.UniverseChallengesFinished < 45)
                    {
                        additions += "UUCs, ";
                    }
                    if (state.Statistic.PlanetMultiChallengesFinished < 50)
                    {
                        additions += "PMCs, ";
                    }
                    if (state.Statistic.NoDivChallengesFinished < 25)
                    {
                        additions += "NDCs, ";
                    }
                    if (state.Statistic.OnekChallengesFinished < 40)
                    {
                        additions += "1KCs, ";
                    }
                    if (state.Statistic.GodSkipChallengesFinished < 26)
                    {
                        additions += "GSCs, ";
                    }
                    if (state.Statistic.AchievementChallengesFinished.Rounded < 50)
                    {
                        additions += "AACs, ";
                    }
                    if (state.Statistic.CrystalPowerChallengesFinished < 25)
                    {
                        additions += "CPCs, ";
                    }
                    if (state.Statistic.DoubleRebirthChallengesFinished < 25)
                    {
                        additions += "DRCs, ";
                    }
                    if (state.Statistic.CloneBuildupChallengesFinished < 25)
                    {
                        additions += "CBCs, ";
                    }

                    // The Substring drops the trailing ", " after the last label. If every
                    // challenge is capped, additions stays empty, nothing is trimmed, and the
                    // UnlockInfo ends right after the colon and space.
                    if (!string.IsNullOrEmpty(additions))
                    {
                        additions = additions.Substring(0, additions.Length - 2);
                    }
                    UnlockInfo = "You still need to cap these challenges to unlock UCCs: " + additions;
                    GodPowerReward = 0;
                    StatisticMulti = 1000000;
                    break;
                case ChallengeType.OKBHC:
                    Name = "1K Clones Black Hole Ch.";
                    CompletedCount = state.Statistic.OneKBlackHoleChallengesFinished;
                    MaxCount = 20;
                    ChallengePoints = 35;
                    Description =
                        "You will only have 1000 Clones which can't be increased until you finish this challenge. After you finish it, you will receive your old clones back.\n";
                    GoalToFinishDescription =
                        "Defeat Tyrant Overlord Baal and build one Black Hole with one Upgrade.";
                    RewardDescription =
                        "Unlocks a new Might: Black Hole+ which increases multipliers of Black Holes by 0.01% * Level * Challenges finished. Each finished challenge also adds a 5% chance to double the passive Black Hole gain.";
                    UnlockInfo =
                        "This will be unlocked if you have finished at least one 1000 clones challenge and your base building speed multiplier is >= 100,000%.";
                    // The base building speed here is 100 plus BSFromGP plus half of
                    // TotalCrystalPower, compared with 100,000. With BSFromGP at 90,000 and
                    // TotalCrystalPower at 20,000 the sum is 100,100, which passes if at least one
                    // 1KC is finished.
                    IsUnlocked = (100 + state.PremiumBoni.BSFromGP + state.PremiumBoni.TotalCrystalPower * 0.5) >= 100000 && state.Statistic.OnekChallengesFinished > 0;
                    RebirthType = ChallengeRebirthType.Normal;
                    GodPowerReward = 0;
                    StatisticMulti = 5000000;
                    break;
                case ChallengeType.PBC:
                    Name = "P. Baal Challenge";
                    CompletedCount = state.Statistic.PBaalChallengesFinished;
                    MaxCount = 25;
                    // As with NRC, the cap rises from 25 to 50 once 20 UCCs are finished.
                    if (state.Statistic.UltimateChallengeChallengesFinished >= 20)
                    {
                        MaxCount = 50;
                    }
                    ChallengePoints = 20;
                    // The P.Baal to defeat is one above the finished count, so 3 finished ask 4. A
                    // UCC asks 25.
                    var petGodType = (state.Statistic.PBaalChallengesFinished + 1).ToInt();
                    if (state.Statistic.HasStartedUCC) //caps the requirement
                    {
                        petGodType = 25;
                    }
                    Description =
                        "";
                    GoalToFinishDescription =
                        "Defeat P.Baal (Patreon god) " + petGodType.ToString() + " within 5 rebirths (The rebirth used for starting this challenge counts as one!).";
                    RewardDescription =
                        "Your monument upgrades will have 4% * challenges finished higher rebirth caps and P.Baals have a 4% * challenges finished chance to drop a second God Power.\nIf you have finished 25 of them, Black Hole upgrades will increase their rebirth multi by 50%.";
                    UnlockInfo =
                        "This will be unlocked if you have defeated P.Baal V5";
                    // Unlock compares HighestGodDefeated with 33.
                    IsUnlocked = state.Statistic.HighestGodDefeated >= 33;
                    GodPowerReward = 30;
                    StatisticMulti = 2000000;
                    break;
                case ChallengeType.DBC:
                    Name = "Day Baal Challenge";
                    CompletedCount = state.Statistic.DayBaalChallengesFinished;
                    // DBC sets its points directly at 3 per highest day P.Baal, within
                    // Check.MinMax(…, 0, 333). A highest of 50 gives 150, and 111 or more reach
                    // 333.
                    ChallengePointsDesc = "3 * strongest P.Baal defeated (highest value only, maxed at 333)";
                    ChallengePointsTotal = Check.MinMax(3 * state.Statistic.HighestBaalOneDay, 0, 333);
                    Description =
                        "Defeat a P.Baal as high as possible within 24 hours. Only the P.Baal on your current rebirth counts.\n";
                    GoalToFinishDescription =
                        "It will automatically finish after 24 hours of ingame time.";
                    RewardDescription =
                        "Each P.Baal increases your planet level by 1 on top on what you can get from UUCs.\nExample: If you finished 45 UUCs and a highest P.Baal of 20 in this challenge, your planet level would be level 70.";
                    UnlockInfo =
                        "This will be unlocked if you have finished a Double Rebirth Challenge in less than 24 hours and have a planet level of 5 or higher.";
                    // The fastest DRC must be recorded (above 0) and below 86,400,000, and the
                    // planet level must be at least 5.
                    IsUnlocked = state.Statistic.FastestDRCallenge > 0 && state.Statistic.FastestDRCallenge < 86400000 &&
                                 state.HomePlanet.UpgradeLevel >= 5;
                    // Writing GPDescription here keeps the shared step after the switch from
                    // building the GP line from GodPowerReward, which this case does not assign.
                    GPDescription =
                        "\nGod Power Reward: 2 * strongest P.Baal defeated";
                    StatisticMulti = 250000;
                    // The total is written here, so the zero check at the end keeps it unless
                    // HighestBaalOneDay is 0. In that case it falls back to 250000 *
                    // CompletedCount. The StatisticMultiDescription written here likewise
                    // suppresses the generic one.
                    StatisticMultiTotal = StatisticMulti * state.Statistic.HighestBaalOneDay;
                    StatisticMultiDescription = "\nStatistics Multi: 250000 * strongest P.Baal defeated\nHighest P.Baal in DBC: " +
                                state.Statistic.HighestBaalOneDay.GuiText;

                    break;
                case ChallengeType.DUC:
                    Name = "Day Universe Challenge";
                    CompletedCount = state.Statistic.DayUniverseChallengesFinished;
                    // Points are log2 of the day universe record times 8, within Check.MinMax(…,
                    // 0, 333). 1024 universes give 80, and about 2^41.6 universes reach 333.
                    ChallengePointsTotal = Check.MinMax(System.Math.Log(state.Statistic.HighestUniversesOneDay.Double, 2) * 8, 0, 333);
                    ChallengePointsDesc = "Log2(Universes) * 8 (highest value only, maxed at 333)";
                    Description =
                        "Have as many universes as possible at the end of 24 hours.\n";
                    GoalToFinishDescription =
                        "It will automatically finish after 24 hours of ingame time.";
                    RewardDescription =
                        "You will receive log2(universes) after every rebirth in all TBS levels.\nExample: If you have all TBS-upgrades, 1024 universes in this challenge, all your TBS levels won't go lower than 50 anymore.";
                    UnlockInfo =
                        "This will be unlocked if you have finished an Ultimate Universe Challenge in less than 24 hours.";
                    // The fastest UUC must be recorded (above 0) and below 86,400,000.
                    IsUnlocked = state.Statistic.FastestUUCallenge > 0 &&
                                 state.Statistic.FastestUUCallenge < 86400000;
                    RebirthType = ChallengeRebirthType.Normal;
                    GPDescription =
                        "\nGod Power Reward: 2 * Log2(universes)";
                    StatisticMulti = 10;
                    // The statistic multi is 10 per universe up to 1,000,000. Once 10 * universes
                    // exceeds that, it becomes 1,000,000 plus 100 * sqrt(universes). 100,000
                    // universes give exactly 1,000,000 and stay on the linear rule. 1,000,000
                    // universes first give 10,000,000, which is then replaced by 1,100,000.
                    StatisticMultiTotal = StatisticMulti * state.Statistic.HighestUniversesOneDay;
                    if (StatisticMultiTotal > 1000000)
                    {
                        StatisticMultiTotal =
                            (CDouble) (1000000 + System.Math.Sqrt(state.Statistic.HighestUniversesOneDay.Double) * 100);
                    }
                    StatisticMultiDescription = "\nStatistics Multi: Sqrt(Universes) * 100\nMost Universes in DUC: " +
                                                state.Statistic.HighestUniversesOneDay.GuiText;

                    break;
                case ChallengeType.DPC:
                    Name = "Day Pet Challenge";
                    CompletedCount = state.Statistic.DayPetChallengesFinished;
                    ChallengePointsDesc = "Log2(Pet multiplier) * 6.67 (highest value only, maxed at 333)";
                    // Points are log2 of the day pet multiplier record times 6.67, within
                    // Check.MinMax(…, 0, 333). A record of 1024 gives 66.7.
                    ChallengePointsTotal =
                        Check.MinMax(
                            System.Math.Log(state.Statistic.HighestPetMultiOneDay.Double, 2) *
                            6.67, 0, 333);

                    Description =
                        "The higher the multiplier of all your pets, the better.\n";
                    GoalToFinishDescription =
                        "It will automatically finish after 24 hours of ingame time.";
                    RewardDescription =
                        "Increases the growth your pets will receive from food by log2(combined pet multiplier).\nExample: If your highest pet multiplier is 1.1 million %, all your pet food would give an additional growth of 20%.\nYou will also receive Log2(combined pet multiplier) * 2 God Power for the combined pet multiplier you have at the end of this challenge.";
                    UnlockInfo =
                        "This will be unlocked if you have at least one pet.";
                    // At least one unlocked pet opens DPC.
                    IsUnlocked = state.Ext.UnlockedPetCount() > 0;
                    RebirthType = ChallengeRebirthType.Normal;
                    GodPowerReward = 0;
                    StatisticMulti = 0.02;
                    // The statistic multi is 0.02 per pet multiplier point up to 1,000,000. Above
                    // that it becomes 1,000,000 + 10 * sqrt(multiplier), so a record of
                    // 100,000,000 first gives 2,000,000 and is then replaced by 1,100,000.
                    StatisticMultiTotal = StatisticMulti * (CDouble) state.Statistic.HighestPetMultiOneDay.Double;
                    if (StatisticMultiTotal > 1000000)
                    {
                        StatisticMultiTotal =
                            (CDouble) (1000000 + System.Math.Sqrt(state.Statistic.HighestPetMultiOneDay.Double) * 10);
                    }
                    StatisticMultiDescription = "\nStatistics Multi: 0.02 * Pet multiplier\nHighest Multiplier in DPC: " +
                                                state.Statistic.HighestPetMultiOneDay.GuiText;

                    break;
                case ChallengeType.DMC:
                    Name = "Day Might Challenge";
                    CompletedCount = state.Statistic.DayMightChallengesFinished;
                    ChallengePointsDesc = "Square Root (Might) / 1.6 (highest value only, maxed at 333)";
                    // Points are the square root of the day might record divided by 1.6, truncated
                    // by the int cast and then passed through Check.MinMax(…, 0, 333). 10,000
                    // might give 62.5, stored as 62.
                    ChallengePointsTotal = (int) (System.Math.Sqrt(state.Statistic.HighestMightOneDay.Double) / 1.6);
                    ChallengePointsTotal = Check.MinMax(ChallengePointsTotal, 0, 333);
                    Description =
                        "Get as many might levels combined as possible. You can rebirth multiple times to achieve this. The might you get from DRC and CBC rewards will also count.\n";
                    GoalToFinishDescription =
                        "Get as many might levels combined as possible. You can rebirth multiple times to achieve this and your final score will be the sum of might levels from all your rebirths done during this challenge. The might you get from DRC and CBC rewards will also count.";
                    RewardDescription =
                        "Your active mights will gain extra power on unleash if you level them up by Square Root(Might) / 500 * level. Example: You gained 10,000 might in this challenge. From then on, if you level up your unleash mights to level 500, they will increase their bonus by 100%. Because they multiply with each other, this would increase the total attack boost from 3,000% to 18,000%. Maxed at 443556 might.";
                    IsUnlocked = true;
                    RebirthType = ChallengeRebirthType.Normal;
                    GodPowerReward = 0;
                    StatisticMulti = 150;
                    // No cap is applied to this total: 150 per might level, so 10,000 might give
                    // 1,500,000.
                    StatisticMultiTotal = StatisticMulti * state.Statistic.HighestMightOneDay;
                    StatisticMultiDescription = "\nStatistics Multi: 150 * Might\nHighest Might in DMC: " +
                                                state.Statistic.HighestMightOneDay.GuiText;
                    break;
                case ChallengeType.DEBC:
                    Name = "Day Extreme Building Challenge";
                    CompletedCount = state.Statistic.DayEBCsFinished;
                    ChallengePointsDesc = "Highest points in this challenge^ 0.15 * 35, maxed at 333)";
                    // Points are the record score raised to 0.15, times 35, truncated and bounded
                    // at 0 and 333. A score of 1,000,000 gives 10^0.9 * 35, about 278.
                    ChallengePointsTotal = (int)(System.Math.Pow(state.Statistic.DayEBCMaxPoints.Double, 0.15) * 35);
                    ChallengePointsTotal = Check.MinMax(ChallengePointsTotal, 0, 333);
                    Description =
                        "Have built as many monuments as possible at the end of 24 hours, only the building speed from god power increases your building speed while in this challenge. Pills have no effect. Each of the monuments built will give points based on weights. Rebirthing resets the points. The weights are the square root of level * the following numbers (in order of the monuments in the game) 1, 6, 30, 150, 250, 625, 1250, 3325000.\nExample: 500 MS will give you (500 * 1)^0.5 points and 2 Pyramids of Power would give you (2 * 625)^0.5 points.\n";
                    GoalToFinishDescription =
                        "It will automatically finish after 24 hours of ingame time.";
                    RewardDescription =
                        "Your monuments will have (score^0.15 * 15)% higher rebirth caps. This multiplies with the PBC reward.";
                    // Unlock needs building speed from GP of at least 1,000,000.
                    IsUnlocked = state.PremiumBoni.BSFromGP >= 1000000;
                    RebirthType = ChallengeRebirthType.Normal;
                    GodPowerReward = 0;
                    StatisticMulti = 500;
                    // The total is 500 per record point, so 10,000 points give 5,000,000.
                    StatisticMultiTotal = StatisticMulti * state.Statistic.DayEBCMaxPoints;
                    StatisticMultiDescription = "\nStatistics Multi: 500 * highest points\nHighest points in DEBC: " +
                                                state.Statistic.DayEBCMaxPoints.GuiText;
                    UnlockInfo = "This will unlock after you have 1 million building speed from GP.";
                    break;
                case ChallengeType.DMVC:
                    Name = "Day Multiverse Challenge";
                    CompletedCount = state.Statistic.DayMultiverseChallengesFinished;
                    ChallengePointsDesc = "Total Multiverse level in this challenge / 5 (highest value only, maxed at 333)";
                    // Points are the highest total multiverse level divided by 5, bounded at 0 and
                    // 333, so 600 levels give 120.
                    ChallengePointsTotal = state.Statistic.HighestDMVCLevels / 5;
                    ChallengePointsTotal = Check.MinMax(ChallengePointsTotal, 0, 333);
                    Description = "Get as many multiverse levels combined as possible. You can rebirth multiple times to achieve this, but only the 5 highest levels will count. The highest level counts twice.";
                    GoalToFinishDescription =
                        "After you start it, you have 24 hours to get as many multiverse levels combined as possible within 5 rebirths.";
                    RewardDescription =
                        "Unlocks a Multiverse Booster to the Multiverse tab where you can boost your Multiverse with Shadow Clones and Divinity.\nMore points in this challenge will boost the level speed of your clones.";
                    // One finished Ultimate Multiverse Challenge is enough.
                    IsUnlocked = state.Statistic.UMCsFinished > 0;
                    RebirthType = ChallengeRebirthType.Normal;
                    GodPowerReward = 0;
                    StatisticMulti = 2000;
                    // The total is 2000 per multiverse level, so 600 levels give 1,200,000.
                    StatisticMultiTotal = StatisticMulti * state.Statistic.HighestDMVCLevels;
                    StatisticMultiDescription = "\nStatistics Multi: 2000 * Total Multiverse Levels in this challenge\nHighest Total Multiverse Levels in DMVC: " +
                                                state.Statistic.HighestDMVCLevels.GuiText;
                    UnlockInfo = "This will be unlocked after have finished at least one Ultimate Multiverse Challenge.";
                    break;
                case ChallengeType.DNRC:
                    Name = "Day No Rebirth Challenge";
                    CompletedCount = state.Statistic.DayNoRebirthChallengesFinished;
                    ChallengePointsDesc = "3 * highest god defeated (Baal = 3 * 28, highest value only, maxed at 333)";
                    // Points are 3 per index of the highest god reached in this challenge, bounded
                    // at 333. The statistic multi below is 100,000 per index.
                    ChallengePointsTotal = Check.MinMax(3 * state.Statistic.HighestGodDayNoRebirthChallenge, 0, 333);
                    GoalToFinishDescription =
                        "You have 24 hours to defeat as many gods as possible without rebirthing. Rebirthing will cancel this challenge.";
                    RewardDescription =
                        "Reduces the time needed for pet campaigns and dungeon towers by 1 second per hour per highest god in this challenge. Your pets will also grow hungry faster at the same rate.E.g. with P.Baal V20 it would make each hour 48 seconds faster and a 12+ hour campaign ~10 minutes faster.\nBeating P.Baal V10 in this challenge unlocks 24 hour campaigns.";
                    UnlockInfo =
                        "This will be unlocked after have beaten at least one No Rebirth Challenge.";
                    // One finished No Rebirth Challenge is enough.
                    IsUnlocked = state.Statistic.NoRbChallengesFinished > 0;
                    RebirthType = ChallengeRebirthType.DRC;
                    GodPowerReward = 0;
                    StatisticMulti = 100000;
                    StatisticMultiTotal = StatisticMulti * state.Statistic.HighestGodDayNoRebirthChallenge;
                    StatisticMultiDescription = "\nStatistics Multi: 100k * highest god defeated in this challenge.\nCurrent highest god in DNRC: " + state.Statistic.HighestGodDayNoRebirthChallenge.GuiText;
                    break;
                case ChallengeType.DGPC:
                    Name = "Day God Power Challenge";
                    CompletedCount = state.Statistic.DayGpChallengesFinished;
                    ChallengePointsDesc = "Highest god power gained in one DGPC / 15, maxed at 333)";
                    ChallengePointsTotal = 0;
                    // Points and statistic multi total count only when the highest GP from
                    // GetHighestGPinDayGPC(true) exceeds 50. At or below 50 both stay 0, so the
                    // zero check at the end gives 2500 * CompletedCount instead.
                    if (state.Statistic.GetHighestGPinDayGPC(true) > 50)
                    {
                        // Above 50, the points are that GP divided by 15, within Check.MinMax(…,
                        // 0, 333), so 600 GP give 40.
                        ChallengePointsTotal = Check.MinMax(state.Statistic.GetHighestGPinDayGPC(true) / 15, 0, 333);
                    }

                    GoalToFinishDescription =
                        "The challenge will end automatically after 24 hours. Get as much God Power as possible in the final rebirth before the challenge finishes, rebirthing resets the count to 0.\nThe God Power you get from dungeons does not count for the challenge reward.\nThe God Power from Black Hole upgrades you get from going into the final rebirth counts.";
                    RewardDescription =
                        "Ultimate Beings give additional 0.03* log_1.04(highscore) - 3\nGP only awarded when UB normally give GP, this scales with space dim.";
                    UnlockInfo =
                        "This will be unlocked after you have finished 25 god power challenges.";
                    // The count of 25 matches the GPC MaxCount, so DGPC opens when GPC is maxed.
                    IsUnlocked = state.Statistic.GodPowerChallengesFinished >= 25;
                    RebirthType = ChallengeRebirthType.DRC;
                    GodPowerReward = 0;
                    StatisticMulti = 2500;
                    // Both branches write StatisticMultiDescription, so DGPC never gets the
                    // generic text. The total is 2500 per GP, so 600 GP give 1,500,000.
                    if (state.Statistic.GetHighestGPinDayGPC(true) > 50 )
                    {
                        StatisticMultiDescription = "\nStatistics Multi: highest gp gained in this challenge * 2500.\nCurrent highest gp gained: " +
                                                    state.Statistic.GetHighestGPinDayGPC(true).GuiText;
                        StatisticMultiTotal = StatisticMulti * state.Statistic.GetHighestGPinDayGPC(true);
                    }
                    else
                    {
                        StatisticMultiDescription = "\nStatistics Multi: highest gp gained in this challenge * 2500.\nCurrent highest gp gained: 0";
                    }
                    break;
                case ChallengeType.DNDC:
                    Name = "Day No Divinity Challenge";
                    CompletedCount = state.Statistic.DayNoDivinityChallengesFinished;
                    ChallengePointsDesc = "Square Root (Points) / 100 (highest value only, maxed at 333)";
                    // The int cast applies to the square root before the division, so this is
                    // integer division. 4,000,000 points give a root of 2000 and 20 points, while
                    // anything below 10,000 points gives 0.
                    ChallengePointsTotal = (int) System.Math.Sqrt(state.Statistic.HighestDayNoDivPoints.Double) / 100;
                    ChallengePointsTotal = Check.MinMax(ChallengePointsTotal, 0, 333);
                    Description =
                        "While in this challenge you can't spend any divinity like in a No Divinity Challenge.\nIn this challenge the creation of light up to plants will give additional creations if it is overcapped depending on your creating speed.\nWhen starting this challenge, your 300% creation speed boost will be removed.\nAt the end of the challenge you will receive points: highest god in current rebirth * unique creations in current rebirth^2 * Total Monument Points. Total Monument Points are calculated by summing Monument Points across all rebirths. For each rebirth the points are: square root(Mighty statues) *1 + ... +square root(Temple of God) * 7. The monument points are multiplied with 1 + (500 * timeMins - timeMins * timeMins) / 10000 if the rebirth takes longer than 30 minutes, the multi is capped at 180 minutes.";
                    GoalToFinishDescription = "It will automatically finish after 24 hours of ingame time.";
                    RewardDescription =
                        "Multiplies your Creation Count if you equip a creation crystal with 1 + Crystal Level * Square Root (Points) / 500,000.\nExample: You created a village, defeated P.Baal V2 and have 5000 points from monuments in this challenge. Your base Creation Count is 200, then this would increase to 243 with a level 20 Creation Crystal equipped.\nIf you have the creation or ultimate crystal equipped and create creations, you will need (Log2(points)/2)% (maxed at 15%) less prerequisites.";
                    IsUnlocked = true;
                    GodPowerReward = 0;
                    StatisticMulti = 1;
                    // The statistic multi total is 1000 times the square root of the record
                    // points, with no cap, so 4,000,000 points give 2,000,000.
                    StatisticMultiTotal = StatisticMulti * (CDouble) System.Math.Sqrt(state.Statistic.HighestDayNoDivPoints.Double) * 1000;
                    StatisticMultiDescription = "\nStatistics Multi: Square Root (Points reached) * 1000\nHighest Points in DNDC: " +
                                                state.Statistic.HighestDayNoDivPoints.GuiText;
                    break;
                case ChallengeType.NRDC:
                    Name = "No Rebirth Dungeon Challenge";
                    CompletedCount = state.Statistic.NoRebirthDungeonChallengesFinished;
                    MaxCount = 20;
                    ChallengePoints = 40;
                    Description =
                        "This is similar to the Ultimate Pet Challenge, but campaigns will do nothing here. Defeating bosses in dungeons will power up your pets instead. Bosses in depth 1 will multiply your pet stats by 2, depth 2 bosses by 12 and depth 3 bosses by 70. Higher difficulties can increase this.\nRebirthing will cancel this challenge. After each challenge finished you need to defeat stronger P.Baals. Up to Baal your god needs to survive attacks. From P.Baal onwards only the pets fight.\n";

                    string nrdcBaal = "Tyrant Overlord Baal";
                    // The target is Tyrant Overlord Baal at 0 finished. After that it is the
                    // P.Baal whose version equals the finished count, so 3 finished ask v3. A UCC
                    // asks v10.
                    if (state.Statistic.NoRebirthDungeonChallengesFinished > 0)
                    {
                        nrdcBaal = "P. Baal v" + state.Statistic.NoRebirthDungeonChallengesFinished.GuiText;
                    }
                    
                    if (state.Statistic.HasStartedUCC) //caps the requirement in a UCC or adding OCs to UCCs.
                    {
                        nrdcBaal = "P. Baal v10";
                    }

                    GoalToFinishDescription =
                        "Defeat " + nrdcBaal + " with your pets.";
                    RewardDescription =
                        "Decreases the time needed to clear one room in dungeons by 1%. The challenge maxed will reduce the time for 1 room from 15 minutes to 12 minutes.\nAfter you have finished 20 of them, the max number of rooms you can do at once is increased to 60.";
                    UnlockInfo =
                        "This will be unlocked if your Top 36 Pet Dungeon Levels are above 450 and you have finished at least one No Rebirth Challenge.";
                    // Both are needed: total pet dungeon levels of at least 450 and at least one
                    // finished No Rebirth Challenge.
                    IsUnlocked = state.Statistic.TotalPetDungeonLevels >= 450 && state.Statistic.NoRbChallengesFinished > 0;
                    RebirthType = ChallengeRebirthType.DRC;
                    GodPowerReward = 0;
                    StatisticMulti = 7500000;
                    break;
                case ChallengeType.RTI:
                    Name = "Road to Infinity";
                    CompletedCount = state.Statistic.RTIChallengesFinished;
                    ChallengePointsDesc = "5 * strongest P.Baal defeated (highest value only, maxed at 1000)";
                    // RTI points are 5 per strongest P.Baal, bounded at 1000 instead of the 333
                    // used by the day challenges. V50 gives 250, and V200 or more gives 1000.
                    ChallengePointsTotal = Check.MinMax(5 * state.Statistic.HighestPBaalInRTI, 0, 1000);
                    Description =
                        "Defeat a P.Baal as high as possible within 7 days. Only the P.Baal on your last rebirth counts. In the first day, your P.Baal will also count for DBC\n";
                    GoalToFinishDescription =
                        "It will automatically finish after 7 days of ingame time (you can manually finish it after 2 days if you are in a hurry).";
                    RewardDescription =
                        "Finishing it once will unlock a new tab RTI (∞). In this tab you can give temporary and permanent boosts to many other game aspects. The higher the P.Baal you get within this challenge, the faster you can increase the boosts. If you manage to beat P.Baal V138 or higher, it will increase the limit of P.Baals to 10 + highest P.Baal reached (requires maxed UBC bonus, by default the highest is V147).";
                    UnlockInfo =
                        "This will be unlocked if you have finished a Day Baal Challenge with P.Baal V10 or higher.";
                    RebirthType = ChallengeRebirthType.DRC;
                    // Both are needed: a finished DBC and a day P.Baal record of at least 10.
                    IsUnlocked = state.Statistic.DayBaalChallengesFinished > 0 &&
                                 state.Statistic.HighestBaalOneDay >= 10;
                    StatisticMulti = 500000;
                    // The total is 500,000 per P.Baal version, so V50 gives 25,000,000.
                    StatisticMultiTotal = StatisticMulti * state.Statistic.HighestPBaalInRTI;
                    StatisticMultiDescription = "\nStatistics Multi: 500000 * strongest P.Baal defeated\nCurrent strongest P.Baal defeated: " +
                                                state.Statistic.HighestPBaalInRTI.GuiText;
                    break;
            }

            // Some overrides lower the case value and others raise it. UUC goes from 500,000 to
            // 200,000 and MMC from 500,000 to 300,000, while UAC goes from 35,000,000 to
            // 75,000,000. Types not listed keep the value their case set.
            if(state.Statistic.UltimateChallengeChallengesFinished >= 50)
            {
                switch (type)
                {
                    case ChallengeType.UUC:
                        StatisticMulti = 200000;
                        break;
                    case ChallengeType.BHC:
                        StatisticMulti = 500000;
                        break;
                    case ChallengeType.DRC:
                        StatisticMulti = 500000;
                        break;
                    case ChallengeType.UPC:
                        StatisticMulti = 5000000;
                        break;
                    case ChallengeType.GSC:
                        StatisticMulti = 2500000;
                        break;
                    case ChallengeType.CBC:
                        StatisticMulti = 7000000;
                        break;
                    case ChallengeType.OKC:
                        StatisticMulti = 1000000;
                        break;
                    case ChallengeType.NDC:
                        StatisticMulti = 1000000;
                        break;
                    case ChallengeType.PMC:
                        StatisticMulti = 7000000;
                        break;
                    case ChallengeType.UBC:
                        StatisticMulti = 10000000;
                        break;
                    case ChallengeType.NRC:
                        StatisticMulti = 3000000;
                        break;
                    case ChallengeType.UAC:
                        StatisticMulti = 75000000;
                        break;
                    case ChallengeType.CPC:
                        StatisticMulti = 8000000;
                        break;
                    case ChallengeType.PBC:
                        StatisticMulti = 4000000;
                        break;
                    case ChallengeType.OKBHC:
                        StatisticMulti = 2500000;
                        break;
                    case ChallengeType.TMC:
                        StatisticMulti = 5000000;
                        break;
                    case ChallengeType.NRDC:
                        StatisticMulti = 4000000;
                        break;
                    case ChallengeType.MMC:
                        StatisticMulti = 300000;
                        break;
                    case ChallengeType.SDC:
                        StatisticMulti = 3000000;
                        break;
                    case ChallengeType.UBV2C:
                        StatisticMulti = 1500000;
                        break;
                    case ChallengeType.NDMC:
                        StatisticMulti = 1000000;
                        break;
                    case ChallengeType.PGC:
                        StatisticMulti = 12000000;
                        break;
                    case ChallengeType.GPC:
                        StatisticMulti = 500000;
                        break;
                    case ChallengeType.UGC:
                        StatisticMulti = 7500000;
                        break;
                    case ChallengeType.OCCC:
                        StatisticMulti = 15000000;
                        break;
                    case ChallengeType.UBV4C:
                        StatisticMulti = 5000000;
                        break;
                    case ChallengeType.MQC:
                        StatisticMulti = 1000000;
                        break;
                    case ChallengeType.TLC:
                        StatisticMulti = 3000000;
                        break;
                    case ChallengeType.LCC:
                        StatisticMulti = 15000000;
                        break;
                    case ChallengeType.PLC:
                        StatisticMulti = 2500000;
                        break;
                }
            }

            // Only cases with a positive ChallengePoints get a computed point total and a
            // ChallengePointsDesc showing the per-completion value. Day challenges, RTI and None
            // skip this unless ChallengePoints is already positive.
            if (ChallengePoints > 0)
            {
                ChallengePointsDesc = ChallengePoints.GuiText;
                CompletedCount.Round();
                // The total is completions times points per completion, bounded by Check.MinMax at
                // 0 and MaxCount * ChallengePoints, so counts above the cap earn nothing extra.
                // For example, 27 EMCs against a cap of 25 at 30 points give 750, not 810.
                ChallengePointsTotal = Check.MinMax(CompletedCount * ChallengePoints, 0, MaxCount * ChallengePoints);

                // Reaching the cap multiplies the total by 1.5 and floors it. 25 of 25 EMCs give
                // 750 * 1.5 = 1125, and 21 of 21 UMCs give 525 * 1.5 = 787.5, floored to 787. UCC
                // never gets this bonus; its MaxCount follows HighestGodDefeated and can be 0.
                if (MaxCount <= CompletedCount && Type != ChallengeType.UCC)
                {
                    ChallengePointsTotal *= 1.5;
                    ChallengePointsTotal.Floor();
                }
            }

            // The generic GP line is built only when no case wrote one and the reward is positive.
            // A GodPowerReward of 0 leaves GPDescription as it was.
            if (string.IsNullOrEmpty(GPDescription) && GodPowerReward > 0)
            {
                GPDescription = "\nGod Power Reward: " + GodPowerReward.GuiText;
            }

            // Day challenges and RTI write their own statistic multi text. All others fall through
            // to this line, which uses the final StatisticMulti after the UCC 50+ overrides.
            if (string.IsNullOrEmpty(StatisticMultiDescription))
            {
                StatisticMultiDescription = "\nStatistics Multi: " + StatisticMulti.GuiText;
            }

            if (RebirthType == ChallengeRebirthType.Normal)
            {
                RebirthTypeDescription = "This is like a normal rebirth.\n";
            }
            if (RebirthType == ChallengeRebirthType.DRC)
            {
                RebirthTypeDescription =
                    "This is a challenge that works like doing two rebirths in a row, resetting your multipliers to their starting values.\n";
            }
            if (RebirthType == ChallengeRebirthType.GPReset)
            {
                RebirthTypeDescription =
                    "This is a challenge that works like doing two rebirths in a row, resetting your multipliers to their starting values. It will also revert your maximum clones to the 1000 starting value and your Total Might to 0.\nAdditionally you will lose all your Crystal Power, God Power, God Power purchases and some challenge bonuses. After the challenge is finished you will get everything but your multipliers back. The God Power you spend in this challenge will also be given back.\nYou can't use lucky draws in this challenge.\n";
            }
            if (type == ChallengeType.PGC)
            {
                RebirthTypeDescription = RebirthTypeDescription.Replace(
                    "The God Power you spend in this challenge will also be given back.",
                    "The God Power you spend in this challenge will also be given back in most PGCs, but in PGCs where you get GPs easier than in UBCs, you won't get them back, only a bonus of 200 for a total of 350 after finishing it."
                );
            }
            // UCC gets an empty rebirth text. The UCC case assigns no RebirthType, so whatever the
            // tests above wrote is discarded here.
            if (type == ChallengeType.UCC)
            {
                RebirthTypeDescription = "";
            }

            // For counted challenges the total statistic multi is the per-completion value times
            // CompletedCount, using the count that includes any UCC reward: 30 UUCs at 500,000
            // give 15,000,000. Day challenges and RTI reach this line only when their own total
            // came out as 0.
            if (StatisticMultiTotal == 0)
            {
                StatisticMultiTotal = StatisticMulti * CompletedCount;
            }

            InitHardMode(type, state);
        }
    }
}
