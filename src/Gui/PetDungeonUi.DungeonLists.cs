using System;
using System.Linq;
using UnityEngine;
using Assets.Scripts.Data;
using Assets.Scripts.Dungeons;
using Assets.Scripts.Helper;
#if UNITY_SERVER
using System.Collections.Concurrent;
#endif

namespace Assets.Scripts.Gui
{
    public partial class PetDungeonUi : GuiBase
    // Used to show GUI for the PetDungeon: Dungeons, selecting Party and show Result
    {
        private void ShowDungeonList(int marginLeft, GUIStyle labelStyle)
        {
            for (int i = 0; i < Dungeons.Count; i++)
            {
                Dungeon dungeon = Dungeons[i];
                string description = Helper.Conv.SpaceBeforeUppercase(dungeon.Type.ToString());
                Texture2D progressFg = progressFgBlue;
                if (dungeon.CurrentDuration >= dungeon.TotalDuration)
                {
                    progressFg = progressFgGreen;
                    if (GUI.Button(new Rect(Width(marginLeft + 300), Height(MarginTop), Width(80), Height(30)), "Finish"))
                    {
                        if (dungeon.Rooms == 0) dungeon.Rooms = 1;
                        FinishDungeon(dungeon, App.State, false);
                        Ubv4Ui.Instance.Init(App.State);
                        CDouble timeLeftForTimedPack = (2592000000 - App.State.Statistic.TimePlayed - (App.State.Statistic.TimeOffline * 1000L));
                        if (!App.State.Statistic.HasStarterDungeonPackShown && !App.State.Statistic.PurchasedStarterDungeonPack && App.State.Statistic.TotalPetDungeonLevels > 20 && (timeLeftForTimedPack > 0L || UpdateStats.TimeLeftForEvent > 0))
                        {
                            ShowStarterDungeonPack();
                        }
                    }
                }
                else if (dungeon.CurrentDuration > 0)
                {
                    if (GUI.Button(new Rect(Width(marginLeft + 300), Height(MarginTop), Width(80), Height(30)), "Cancel"))
                    {
                        CDouble duration = dungeon.CurrentDuration / 3600000 - 1;
                        if (App.State.PremiumBoni.HasImprovedCampaigns && duration >= 1)
                        {
                            ShowDialog("Cancel Dungeon", 
                                "Do you want to cancel the dungeon? Your pets will be back instantly but you will only receive reward for " + duration.ToGuiText(false, 2, false) + " hours.", 
                                new Action(() => { dungeon.TotalDuration= dungeon.CurrentDuration - 3600000; FinishDungeon(dungeon, App.State, false);
                                    #region "Owl Puzzle"
                                    if (App.State.Statistic.OwlPuzzleStep == 2 && dungeon.DifficultyD1 == 5 && dungeon.DifficultyD2 == 7 &&
                                        dungeon.DifficultyD3 == 5 && dungeon.DifficultyD4 == 4)
                                    {
                                        App.State.Statistic.OwlPuzzleStep = 3;
                                        ShowBigMessage(App.State.Statistic.GetOwlMessage());
                                    }
                                    #endregion
                                }),
                                new Action(() => { }), "Yes", "No");
                        }
                        else
                        {
                           App.State.Ext.CancelDungeon(dungeon);
                        }
                        Init(App.State);
                    }
                }
                if (GUI.Button(new Rect(Width(marginLeft + 210), Height(MarginTop), Width(80), Height(30)), "Info"))
                {
                    CurrentDungeon = dungeon;
                    bool nonDungeonParty = false;
                    bool alreadyRunningDungeon = App.State.Ext.StartedDungeons.FirstOrDefault(x => x.Type == CurrentDungeon.Type) != null;

                    foreach (DungeonParty it in App.State.Ext.DungeonParties) if (it.CurrentDungeon == DungeonTypes.None) nonDungeonParty = true;
                    if (nonDungeonParty && !alreadyRunningDungeon)
                    {
                        for (int k = 0; k < App.State.Ext.DungeonParties.Count; k++)
                        {
                            if (CurrentParty.CurrentDungeon != DungeonTypes.None) ChangeParty(0);
                        }
                    }

                    shownDungeons = null;
                    CurrentDepth = CurrentParty.TargetDepth;
                    if (CurrentParty.CurrentDungeon == DungeonTypes.None && !alreadyRunningDungeon) CurrentDungeon.TargetDepth = CurrentParty.TargetDepth;
                    if (alreadyRunningDungeon)
                    {
                        foreach (DungeonParty it in App.State.Ext.DungeonParties)
                        {
                            if (it.CurrentDungeon == CurrentDungeon.Type)
                            {
                                TeamWhichDoesDungeon = it.Name;
                                if (String.IsNullOrEmpty(it.Name)) TeamWhichDoesDungeon = it.PartyId.ToString() ?? "";
                                ChangeParty(it.PartyId);
                            }
                        }
                    }
                    else
                    {
                        CurrentDungeon.DifficultyD1 = CurrentParty.DifficultyD1;
                        CurrentDungeon.DifficultyD2 = CurrentParty.DifficultyD2;
                        CurrentDungeon.DifficultyD3 = CurrentParty.DifficultyD3;
                        CurrentDungeon.DifficultyD4 = CurrentParty.DifficultyD4;
                        TeamWhichDoesDungeon = "";
                    }
                    if (CurrentDungeon.Depth == 1) SelectedDifficulty = CurrentParty.DifficultyD1;
                    if (CurrentDungeon.Depth == 2) SelectedDifficulty = CurrentParty.DifficultyD2;
                    if (CurrentDungeon.Depth == 3) SelectedDifficulty = CurrentParty.DifficultyD3;
                    if (CurrentDungeon.Depth == 4) SelectedDifficulty = CurrentParty.DifficultyD4;
                    ShowDungeonInfo(marginLeft, labelStyle);
                }
                Texture2D elementImage = GetElementImage(dungeon.Element, dungeon.Type == DungeonTypes.NewbieGround);
                string tooltip = "Most enemies here are " + dungeon.Element + ". In lower depths there can also be other elemental enemies.\n" + GetElementDescription(dungeon.Element);
                if (dungeon.Type == DungeonTypes.NewbieGround) tooltip = "Here are low level enemies of all elements. You should be able to defeat them with any pet after it has a few levels.";
                if (dungeon.CurrentDuration > 0)
                {
                    labelStyle.fontSize = FontSize(14);
                    int nbr = 0;
                    for (int k = 0; k < App.State.Ext.DungeonParties.Count; k++)
                    {
                        if (App.State.Ext.DungeonParties[k].CurrentDungeon == dungeon.Type)
                        {
                            nbr = k + 1;
                        }
                    }
                    description = "T" + nbr + ": D" + dungeon.TargetDepth + " R" + dungeon.TargetRooms(App.State) + " (" + dungeon.DifficultyD1 + "/" + dungeon.DifficultyD2 + "/" + dungeon.DifficultyD3 + "/" + dungeon.DifficultyD4 + ")";
                }
                GUI.Label(new Rect(Width(marginLeft), Height(MarginTop), Width(30), Height(30)), new GUIContent(elementImage, tooltip));
                CreateProgressBar(marginLeft + 35, MarginTop, 160, 31, dungeon.CurrentDuration.Double/ dungeon.TotalDuration.Double, description, dungeon.DescriptionWithTime, progressBg, progressFg);
                labelStyle.fontSize = FontSize(16);
                MarginTop += 45;
            }
        }

        private void ShowInfinityTowerList(int marginLeft, GUIStyle labelStyle)
        {
            if (App.State.Statistic.TotalPetDungeonLevels < 3000 && !TeamInInfinityTower)
            {
                GUI.Label(new Rect(Width(marginLeft), Height(MarginTop), Width(400), Height(60)),
                    new GUIContent("This will be unlocked once your top 50 pets have a combined dungeon level of 3000 or more."));
                return;
            }
            for (int i = 0; i < InfinityTowers.Count; i++)
            {
                Dungeon dungeon = InfinityTowers[i];
                string description = Helper.Conv.SpaceBeforeUppercase(dungeon.Type.ToString());
                Texture2D progressFg = progressFgBlue;
                if (dungeon.CurrentDuration >= dungeon.TotalDuration)
                {
                    progressFg = progressFgGreen;
                    if (GUI.Button(new Rect(Width(marginLeft + 300), Height(MarginTop), Width(80), Height(30)), "Finish"))
                    {
                        FinishDungeon(dungeon, App.State, false);
                        Ubv4Ui.Instance.Init(App.State);
                    }
                }
                else if (dungeon.CurrentDuration > 0)
                {
                    if (GUI.Button(new Rect(Width(marginLeft + 300), Height(MarginTop), Width(80), Height(30)), "Cancel"))
                    {
                        int duration = (dungeon.CurrentDuration / 3600000).ToIntFloor() - 1;
                        if (App.State.PremiumBoni.HasImprovedCampaigns && duration >= 1)
                        {
                            ShowDialog("Cancel Dungeon", 
                                "Do you want to cancel the dungeon? Your pets will be back instantly but you will only receive reward for " + duration + " hours.", 
                                new Action(() => { dungeon.TotalDuration = dungeon.CurrentDuration - 3600000; FinishDungeon(dungeon, App.State, false); }),
                                new Action(() => { }), "Yes", "No");
                        }
                        else
                        {
                            App.State.Ext.CancelDungeon(dungeon);
                        }
                        Init(App.State);
                    }
                }
                if (GUI.Button(new Rect(Width(marginLeft + 210), Height(MarginTop), Width(80), Height(30)), "Info"))
                {
                    bool nonDungeonParty = false;
                    foreach (DungeonParty it in App.State.Ext.DungeonParties) if (it.CurrentDungeon == DungeonTypes.None) nonDungeonParty = true;
                    if (nonDungeonParty)
                    {
                        for (int k = 0; k < App.State.Ext.DungeonParties.Count; k++)
                        {
                            if (CurrentParty.CurrentDungeon != DungeonTypes.None) ChangeParty(0);
                        }
                    }
                    CurrentDungeon = dungeon;
                    shownDungeons = null;
                    SetInfinityStartingFloors(CurrentDungeon);
                    if (CurrentParty.CurrentDungeon == DungeonTypes.None) CurrentDungeon.Floor = MaxStartingFloor;
                    TowerMonsters = Dungeon.GetTowerMonsters(CurrentDungeon.Floor, CurrentDungeon.Type, Dungeon.GetInfinityMonsters(CurrentDungeon.Type));
                    bool alreadyRunningDungeon = App.State.Ext.StartedDungeons.FirstOrDefault(x => x.Type == CurrentDungeon.Type) != null;
                    if (alreadyRunningDungeon)
                    {
                        foreach (DungeonParty it in App.State.Ext.DungeonParties)
                        {
                            if (it.CurrentDungeon == CurrentDungeon.Type)
                            {
                                TeamWhichDoesDungeon = it.Name;
                                if (String.IsNullOrEmpty(it.Name)) TeamWhichDoesDungeon = it.PartyId.ToString() ?? "";
                            }
                        }
                    }
                    else TeamWhichDoesDungeon = "";
                    ShowInfinityInfo(marginLeft, labelStyle);
                }
                Texture2D elementImage = GetElementImage(dungeon.Element, dungeon.Type == DungeonTypes.ElementalTower);
                string tooltip = "All enemies here are " + dungeon.Element + ".";
                if (dungeon.Type == DungeonTypes.ElementalTower) tooltip = "Enemies here are from all different elements.";
                if (dungeon.CurrentDuration > 0)
                {
                    labelStyle.fontSize = FontSize(14);
                    int nbr = 0;
                    for (int k = 0; k < App.State.Ext.DungeonParties.Count; k++)
                    {
                        if (App.State.Ext.DungeonParties[k].CurrentDungeon == dungeon.Type)
                        {
                            nbr = k + 1;
                        }
                    }
                    description = "T" + nbr + ": F" + dungeon.Floor;
                }
                string tooltip2 = dungeon.DescriptionWithTime;
                if (String.IsNullOrEmpty(tooltip2)) tooltip2 = dungeon.Description;
                tooltip2 = tooltip2 + "\nCurrently you have ";
                if (dungeon.Type == DungeonTypes.EarthTower) tooltip2 = tooltip2 + App.State.Statistic.InfinityTower.PointsEarth.GuiText + " Earth Points.";
                if (dungeon.Type == DungeonTypes.ElementalTower) tooltip2 = tooltip2 + App.State.Statistic.InfinityTower.PointsElemental.GuiText + " Elemental Points.";
                if (dungeon.Type == DungeonTypes.WindTower) tooltip2 = tooltip2 + App.State.Statistic.InfinityTower.PointsWind.GuiText + " Wind Points.";
                if (dungeon.Type == DungeonTypes.WaterTower) tooltip2 = tooltip2 + App.State.Statistic.InfinityTower.PointsWater.GuiText + " Water Points.";
                if (dungeon.Type == DungeonTypes.FireTower) tooltip2 = tooltip2 + App.State.Statistic.InfinityTower.PointsFire.GuiText + " Fire Points.";
                if (dungeon.Type == DungeonTypes.NeutralTower) tooltip2 = tooltip2 + App.State.Statistic.InfinityTower.PointsNeutral.GuiText + " Neutral Points.";
                GUI.Label(new Rect(Width(marginLeft), Height(MarginTop), Width(30), Height(30)), new GUIContent(elementImage, tooltip));
                CreateProgressBar(marginLeft + 40, MarginTop, 145, 31, dungeon.CurrentDuration.Double / dungeon.TotalDuration.Double, description, tooltip2, progressBg, progressFg);
                labelStyle.fontSize = FontSize(16);
                MarginTop += 45;
            }
        }

        private void SetInfinityStartingFloors(Dungeon dungeon)
        {
            switch (dungeon.Type)
            {
                case DungeonTypes.ElementalTower:
                    MaxStartingFloor = App.State.Statistic.InfinityTower.MaxFloorElemental.ToInt();
                    StartingFloor = App.State.Statistic.InfinityTower.StartingFloorElemental.ToInt();
                    break;
                case DungeonTypes.NeutralTower:
                    MaxStartingFloor = App.State.Statistic.InfinityTower.MaxFloorNeutral.ToInt();
                    StartingFloor = App.State.Statistic.InfinityTower.StartingFloorNeutral.ToInt();
                    break;
                case DungeonTypes.WaterTower:
                    MaxStartingFloor = App.State.Statistic.InfinityTower.MaxFloorWater.ToInt();
                    StartingFloor = App.State.Statistic.InfinityTower.StartingFloorWater.ToInt();
                    break;
                case DungeonTypes.FireTower:
                    MaxStartingFloor = App.State.Statistic.InfinityTower.MaxFloorFire.ToInt();
                    StartingFloor = App.State.Statistic.InfinityTower.StartingFloorFire.ToInt();
                    break;
                case DungeonTypes.WindTower:
                    MaxStartingFloor = App.State.Statistic.InfinityTower.MaxFloorWind.ToInt();
                    StartingFloor = App.State.Statistic.InfinityTower.StartingFloorWind.ToInt();
                    break;
                case DungeonTypes.EarthTower:
                    MaxStartingFloor = App.State.Statistic.InfinityTower.MaxFloorEarth.ToInt();
                    StartingFloor = App.State.Statistic.InfinityTower.StartingFloorEarth.ToInt();
                    break;
            }
        }

        private void ShowChallengeDungeons(int marginLeft, GUIStyle labelStyle)
        {
            if (CurrentDungeonChallenge != DungeonTypes.None)
            {
                ShowChallengeInfo(labelStyle);
                return;
            }
            labelStyle.alignment = TextAnchor.MiddleCenter;
            labelStyle.fontStyle = FontStyle.Bold;
            int maxChallengeTries = 10 + App.State.Ext.ChpMaxChallengetries.ToInt();
            int challengeTriesLeft = maxChallengeTries - App.State.Ext.ChallengeTriesUsed.ToInt() - (App.State.Ext.ChpMaxChallengetries.ToInt());
            int refillAmount = 3;
            if (maxChallengeTries >= 20) refillAmount = 4;
            if (maxChallengeTries >= 30) refillAmount = 5;
            GUI.Label(new Rect(Width(marginLeft + 40), Height(MarginTop), Width(170), Height(30)),
                new GUIContent("Challenges (" + challengeTriesLeft + "/" + maxChallengeTries + ")",
                    "If you do a challenge dungeon it will instantly finish and you get some rewards depending on how well you do. You will a use a different pet team independent of what you you use for dungeons.\n"
                    + "The amount of challenge dungeons you can do is limited. Getting your daily free draw will give you " + refillAmount + " more tries. You can stack up your tries up to " + (maxChallengeTries) + ".\n" +
                    "Special effects like Undine and Elephant won't work in challenge dungeons.\n" +
                    "Challenge dungeons have no traps or events. Your pets will receive no experience and no normal loot. Instead you will receive points and gems, which will be useful to improve your equip. You can use items but only potions and phoenix feathers have any effect."));
            if (challengeTriesLeft < maxChallengeTries)
            {
                if (GUI.Button(new Rect(Width(marginLeft + 240), Height(MarginTop), Width(80), Height(30)), "More"))
                {
                    ShowDialog("Get more tries", "Do you want to spend 10,000 pet stones for one more try?",
                        new Action(() =>
                        {
                            if (App.State.Ext.PetStones >=10000)
                            {
                                App.State.Ext.PetStones -= 10000;
                                App.State.Ext.ChallengeTriesUsed -= 1;
                            }
                            else
                            {
                                ShowToast("You don't have enough pet stones!");
                            }
                        }),
                        new Action(() => { }), "Yes", "No");
                }
            }
            MarginTop += 50;
            labelStyle.fontStyle = FontStyle.Normal;
            if (Dungeon.ChallengeDungeons.Count == 0) Dungeon.InitChallengeDungeons();
            for (int i = 0; i < Dungeon.ChallengeDungeons.Count; i++)
            {
                Dungeon dungeon = Dungeon.ChallengeDungeons[i];
                string text = Helper.Conv.SpaceBeforeUppercase(dungeon.Type.ToString());
                if (GUI.Button(new Rect(Width(marginLeft + 240), Height(MarginTop), Width(80), Height(30)), "Info"))
                {
                    CurrentDungeonChallenge = dungeon.Type;
                    CurrentChallengeDungeon = dungeon;
                }
                Texture2D elementImage = GetElementImage(dungeon.Element, dungeon.Type == DungeonTypes.ElementalChallenge);
                string tooltip = "Most enemies here are " + dungeon.Element + ". In lower depths there can also be other elemental enemies.\n" + GetElementDescription(dungeon.Element);
                if (dungeon.Type == DungeonTypes.ElementalChallenge) tooltip = "Here are low level enemies of all elements. You should be able to defeat them with any pet after it has a few levels.";
                GUI.Label(new Rect(Width(marginLeft), Height(MarginTop), Width(30), Height(30)), new GUIContent(elementImage, tooltip));
                labelStyle.fontStyle = FontStyle.Normal;
                GUI.Label(new Rect(Width(marginLeft + 40), Height(MarginTop), Width(170), Height(30)), new GUIContent(text, dungeon.Description));
                MarginTop += 45;
            }
            labelStyle.alignment = TextAnchor.UpperLeft;
        }

        private void ShowChallengeInfo(GUIStyle labelStyle)
        {
            int challengeTriesLeft = 10 - App.State.Ext.ChallengeTriesUsed.ToInt();
            int left = 30;
            if (GUI.Button(new Rect(Width(left + 340), Height(MarginTop), Width(60), Height(30)), "Back"))
            {
                CurrentDungeonChallenge = DungeonTypes.None;
            }
            labelStyle.fontStyle = FontStyle.Bold;
            GUI.Label(new Rect(Width(left), Height(MarginTop), Width(300), Height(30)), new GUIContent(Helper.Conv.SpaceBeforeUppercase(CurrentChallengeDungeon.Type.ToString()), ""));
            labelStyle.fontStyle = FontStyle.Normal;
            MarginTop += 30;
            string description = "Highscore: ";
            int totalTries = 0;
            switch (CurrentChallengeDungeon.Type)
            {
                case DungeonTypes.ElementalChallenge:
                    description += App.State.Statistic.DungeonChallenges.MaxPointsElemental.GuiText;
                    totalTries = App.State.Statistic.DungeonChallenges.ElementalChallenges.ToInt();
                    break;
                case DungeonTypes.NeutralChallenge:
                    description += App.State.Statistic.DungeonChallenges.MaxPointsNeutral.GuiText;
                    totalTries = App.State.Statistic.DungeonChallenges.ChallengesNeutral.ToInt();
                    break;
                case DungeonTypes.WaterChallenge:
                    description += App.State.Statistic.DungeonChallenges.MaxPointsWater.GuiText;
                    totalTries = App.State.Statistic.DungeonChallenges.ChallengesWater.ToInt();
                    break;
                case DungeonTypes.FireChallenge:
                    description += App.State.Statistic.DungeonChallenges.MaxPointsFire.GuiText;
                    totalTries = App.State.Statistic.DungeonChallenges.ChallengesFire.ToInt();
                    break;
                case DungeonTypes.WindChallenge:
                    description += App.State.Statistic.DungeonChallenges.MaxPointsWind.GuiText;
                    totalTries = App.State.Statistic.DungeonChallenges.ChallengesWind.ToInt();
                    break;
                case DungeonTypes.EarthChallenge:
                    description += App.State.Statistic.DungeonChallenges.MaxPointsEarth.GuiText;
                    totalTries = App.State.Statistic.DungeonChallenges.ChallengesEarth.ToInt();
                    break;
                case DungeonTypes.TestDummy:
                    description += App.State.Statistic.DungeonChallenges.MaxPointsDummy.GuiText;
                    totalTries = App.State.Statistic.DungeonChallenges.ChallengesDummy.ToInt();
                    break;
            }
            GUI.Label(new Rect(Width(left), Height(MarginTop), Width(350), Height(30)), new GUIContent(description + " points, total tries: " + totalTries));
            MarginTop += 30;
            GUI.Label(new Rect(Width(left), Height(MarginTop+10), Width(350), Height(250)), new GUIContent(CurrentChallengeDungeon.Description, ""));
            MarginTop += 260;
            if (GUI.Button(new Rect(Width(left + 50), Height(MarginTop), Width(100), Height(30)), "Start"))
            {
                if (challengeTriesLeft <= 0 && CurrentChallengeDungeon.Type != DungeonTypes.TestDummy)
                {
                    ShowToast("You don't have any tries left today. Please try again tomorrow.");
                }
                else if (App.State.Ext.ChallengeParty.Pets.Count == 0)
                {
                    ShowToast("You need to have at least one pet in the party!");
                }
                else
                {
                    App.State.Ext.FinishChallengeDungeon(App.State, CurrentChallengeDungeon, 1);
                    CurrentView = ShownView.DungeonResult;
                    ShownRoomIndex = 0;
                    RoomScroll = new Vector2();
                    DungeonResultScoll = new Vector2();
                    CurrentChallengeDungeon.Result.Summary = CurrentChallengeDungeon.TotalSummary;
                    FinishedDungeonResult = CurrentChallengeDungeon.Result;
                    FinishedDungeonResult.VisitedDungeon = CurrentChallengeDungeon;
                    Rooms = null;
                }
            }
            if (CurrentChallengeDungeon.Type != DungeonTypes.TestDummy)
            {
                if (GUI.Button(new Rect(Width(left + 170), Height(MarginTop), Width(150), Height(30)), new GUIContent("Start All", "Uses all your tries at once.")))
                {
                    if (challengeTriesLeft <= 0 && CurrentChallengeDungeon.Type != DungeonTypes.TestDummy)
                    {
                        ShowToast("You don't have any tries left today. Please try again tomorrow.");
                    }
                    else if (App.State.Ext.ChallengeParty.Pets.Count == 0)
                    {
                        ShowToast("You need to have at least one pet in the party!");
                    }
                    else
                    {
                        App.State.Ext.FinishChallengeDungeon(App.State, CurrentChallengeDungeon, challengeTriesLeft);
                        CurrentView = ShownView.DungeonResult;
                        ShownRoomIndex = 0;
                        RoomScroll = new Vector2();
                        DungeonResultScoll = new Vector2();
                        CurrentChallengeDungeon.Result.Summary = CurrentChallengeDungeon.TotalSummary;
                        FinishedDungeonResult = CurrentChallengeDungeon.Result;
                        FinishedDungeonResult.VisitedDungeon = CurrentChallengeDungeon;
                        Rooms = null;
                    }
                }
            }
        }
    }
}
