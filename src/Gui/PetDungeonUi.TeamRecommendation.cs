/*
 * Draws a recommendation panel with Unity's immediate-mode GUI for the dungeon in CurrentDungeon
 * at the depth in CurrentDepth. The panel has a row of expected drops, two rows of three party
 * slots, a text summary of levels and duration, and a row of suggested party items. ShowTeamRec
 * first fills the shared RecommendEquips list once, then picks one branch by dungeon type and one
 * block by depth. Each block builds its own short-lived Item lists and draws them left to right.
 * One running y coordinate carries the layout downward, and each block adds fixed offsets between
 * its sections. GUI calls are valid only inside an OnGUI pass, so this method has to be reached
 * from one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Assets.Scripts.Data;
using Assets.Scripts.Dungeons;
using Assets.Scripts.Gui;

namespace Assets.Scripts.Gui
{
    public partial class PetDungeonUi : GuiBase
    {
        /// <summary>
        /// Draws the whole recommendation area in a single call and returns nothing. Immediate-mode
        /// GUI redraws on every event pass, so every Item list below is rebuilt on each call; only
        /// RecommendEquips survives between calls. RecommendEquips must already be a non-null list,
        /// because its Count is read before anything is assigned to it. CurrentDungeon must also be
        /// set, because its Type is read twice.
        /// </summary>
        public void ShowTeamRec()
        {
            // Lazy one-time fill: the equip list is built only when it is empty. Later calls find
            // 45 entries and skip straight to drawing, so the Init loop below runs once per filled
            // list rather than once per frame. If other code clears the list, the next call
            // rebuilds it from scratch.
            if (RecommendEquips.Count == 0)
            {
                // Replaces the empty list with a fresh instance rather than adding to the existing
                // one, so any other holder of the old empty list keeps an empty list.
                RecommendEquips = new List<Assets.Scripts.Dungeons.PetEquip>();
                // Entries are added in a fixed order, and 41 of the 45 use quality S at upgrade
                // level 10. The four exceptions are the cape two lines down and the last three
                // higher-grade lines near the end.
                RecommendEquips.Add(new PetEquip() { Type = Equips.InfernoSword, Quality = Qualities.S, UpgradeLevel = 10 });
                RecommendEquips.Add(new PetEquip() { Type = Equips.InfernoArmor, Quality = Qualities.S, UpgradeLevel = 10 });
                RecommendEquips.Add(new PetEquip() { Type = Equips.InfernoGloves, Quality = Qualities.S, UpgradeLevel = 10 });
                RecommendEquips.Add(new PetEquip() { Type = Equips.TitaniumArmor, Quality = Qualities.S, UpgradeLevel = 10 });
                RecommendEquips.Add(new PetEquip() { Type = Equips.TitaniumRing, Quality = Qualities.S, UpgradeLevel = 10 });
                RecommendEquips.Add(new PetEquip() { Type = Equips.TitaniumSword, Quality = Qualities.S, UpgradeLevel = 10 });
                RecommendEquips.Add(new PetEquip() { Type = Equips.TsunamiArmor, Quality = Qualities.S, UpgradeLevel = 10 });
                RecommendEquips.Add(new PetEquip() { Type = Equips.TsunamiNecklace, Quality = Qualities.S, UpgradeLevel = 10 });
                RecommendEquips.Add(new PetEquip() { Type = Equips.TsunamiSpear, Quality = Qualities.S, UpgradeLevel = 10 });
                RecommendEquips.Add(new PetEquip() { Type = Equips.ForestArmor, Quality = Qualities.S, UpgradeLevel = 10 });
                RecommendEquips.Add(new PetEquip() { Type = Equips.ForestAxe, Quality = Qualities.S, UpgradeLevel = 10 });
                RecommendEquips.Add(new PetEquip() { Type = Equips.ForestBracelet, Quality = Qualities.S, UpgradeLevel = 10 });
                RecommendEquips.Add(new PetEquip() { Type = Equips.HurricaneArmor, Quality = Qualities.S, UpgradeLevel = 10 });
                RecommendEquips.Add(new PetEquip() { Type = Equips.HurricaneRing, Quality = Qualities.S, UpgradeLevel = 10 });
                RecommendEquips.Add(new PetEquip() { Type = Equips.BurstingKnives, Quality = Qualities.S, UpgradeLevel = 10 });
                RecommendEquips.Add(new PetEquip() { Type = Equips.ThunderingKnives, Quality = Qualities.S, UpgradeLevel = 10 });
                RecommendEquips.Add(new PetEquip() { Type = Equips.FlameGloves, Quality = Qualities.S, UpgradeLevel = 10 });
                RecommendEquips.Add(new PetEquip() { Type = Equips.FlameArmor, Quality = Qualities.S, UpgradeLevel = 10 });
                RecommendEquips.Add(new PetEquip() { Type = Equips.FlameSword, Quality = Qualities.S, UpgradeLevel = 10 });
                RecommendEquips.Add(new PetEquip() { Type = Equips.FloodArmor, Quality = Qualities.S, UpgradeLevel = 10 });
                RecommendEquips.Add(new PetEquip() { Type = Equips.FloodNecklace, Quality = Qualities.S, UpgradeLevel = 10 });
                RecommendEquips.Add(new PetEquip() { Type = Equips.FloodSpear, Quality = Qualities.S, UpgradeLevel = 10 });
                RecommendEquips.Add(new PetEquip() { Type = Equips.TreeAxe, Quality = Qualities.S, UpgradeLevel = 10 });
                RecommendEquips.Add(new PetEquip() { Type = Equips.TreeArmor, Quality = Qualities.S, UpgradeLevel = 10 });
                RecommendEquips.Add(new PetEquip() { Type = Equips.TreeBracelet, Quality = Qualities.S, UpgradeLevel = 10 });
                RecommendEquips.Add(new PetEquip() { Type = Equips.StormArmor, Quality = Qualities.S, UpgradeLevel = 10 });
                RecommendEquips.Add(new PetEquip() { Type = Equips.StormRing, Quality = Qualities.S, UpgradeLevel = 10 });
                RecommendEquips.Add(new PetEquip() { Type = Equips.SteelRing, Quality = Qualities.S, UpgradeLevel = 10 });
                RecommendEquips.Add(new PetEquip() { Type = Equips.SteelSword, Quality = Qualities.S, UpgradeLevel = 10 });
                RecommendEquips.Add(new PetEquip() { Type = Equips.SteelArmor, Quality = Qualities.S, UpgradeLevel = 10 });
                // This entry uses SSS quality at level 10, unlike the S quality used by its
                // neighbours.
                RecommendEquips.Add(new PetEquip() { Type = Equips.AlchemistCape, Quality = Qualities.SSS, UpgradeLevel = 10 });
                RecommendEquips.Add(new PetEquip() { Type = Equips.SkyArmor, Quality = Qualities.S, UpgradeLevel = 10 });
                RecommendEquips.Add(new PetEquip() { Type = Equips.SkyBow, Quality = Qualities.S, UpgradeLevel = 10 });
                RecommendEquips.Add(new PetEquip() { Type = Equips.SkyRing, Quality = Qualities.S, UpgradeLevel = 10 });
                RecommendEquips.Add(new PetEquip() { Type = Equips.OceanArmor, Quality = Qualities.S, UpgradeLevel = 10 });
                RecommendEquips.Add(new PetEquip() { Type = Equips.OceanNecklace, Quality = Qualities.S, UpgradeLevel = 10 });
                RecommendEquips.Add(new PetEquip() { Type = Equips.OceanSpear, Quality = Qualities.S, UpgradeLevel = 10 });
                RecommendEquips.Add(new PetEquip() { Type = Equips.SunArmor, Quality = Qualities.S, UpgradeLevel = 10 });
                RecommendEquips.Add(new PetEquip() { Type = Equips.MythrilArmor, Quality = Qualities.S, UpgradeLevel = 10 });
                RecommendEquips.Add(new PetEquip() { Type = Equips.MythrilRing, Quality = Qualities.S, UpgradeLevel = 10 });
                RecommendEquips.Add(new PetEquip() { Type = Equips.MythrilShield, Quality = Qualities.S, UpgradeLevel = 10 });
                // From here on, two entries use SSS at upgrade level 20 and the last uses SSS at
                // level 25, so the list does not share one grade.
                RecommendEquips.Add(new PetEquip() { Type = Equips.SunSword, Quality = Qualities.SSS, UpgradeLevel = 20 });
                RecommendEquips.Add(new PetEquip() { Type = Equips.ExplodingKnives, Quality = Qualities.SSS, UpgradeLevel = 20 });
                RecommendEquips.Add(new PetEquip() { Type = Equips.ManaCape, Quality = Qualities.S, UpgradeLevel = 10 });
                // Last entry, the only one at upgrade level 25.
                RecommendEquips.Add(new PetEquip() { Type = Equips.RunePatch, Quality = Qualities.SSS, UpgradeLevel = 25 });

                // Init is called only after every entry has been added, so each PetEquip in the
                // list has been initialised before drawing starts. Entries added elsewhere later
                // would not pass through this loop unless the list were empty again.
                foreach (var item in RecommendEquips)
                {
                    item.Init();
                }
            }
            // Layout origin in the unscaled units that Width and Height take. x stays fixed for
            // the left column, and y moves down as sections are drawn. Worked start: the header at
            // y 120, then 145 for the drop row.
            int x = 25;
            int y = 120;
            // The NewbieGround dungeon gets no header labels and keeps y at 120, so its single
            // text block starts where the header would be. Every other type, including any the
            // switch below does not handle, draws both header labels.
            if (CurrentDungeon.Type != DungeonTypes.NewbieGround)
            {
                // The second GUIContent argument is the tooltip string, not visible text. The
                // tooltip is explanatory hover text, and the visible label stays short.
                GUI.Label(new Rect(Width(x), Height(y), Width(250), Height(30)), new GUIContent("Main drops:", "There might be other drops, too, but the main drops are the drops you find most of in this dungeon.\nYou can see the exact drops on the monster tooltips.\nRogues increase the droprate"));
                // Moves y from 120 to 145. That is where every depth block draws its drop icons,
                // with their hint labels 20 lower at 165.
                y += 25;
                // Drawn at y + 65, which is 210 with y at 145. That places it below the drop hint
                // row (165 to 190) and above the first party row, which starts at 245 once a depth
                // block adds 100 to y.
                GUI.Label(new Rect(Width(x), Height(y + 65), Width(250), Height(30)), new GUIContent("Recommendation as party setup:", "The recommendations are made to fit all event and trap conditions. It is possible to use different setups and still succeed.\nThe suggestions here are meant to be a good baseline.\nThe growth of pets also influences their power, so depending on the growth you might need more or less levels."));
            }
            // The switch has no default branch. A dungeon type not listed here draws only the two
            // header labels above and nothing else.
            switch (CurrentDungeon.Type)
            {
                // The newbie case ignores CurrentDepth completely and draws one fixed text block.
                case DungeonTypes.NewbieGround:
                    // Uses y 120 because the header was skipped for this type. The label is 300
                    // units tall so the multi-line text has room to wrap.
                    GUI.Label(new Rect(Width(x), Height(y), Width(250), Height(300)), new GUIContent("This dungeon is for new pets when you start out with dungeons.\nRecommended pets: any 6 pets\nRecommended pet dungeon level: 1-10\n\nThis dungeon also has a few secrets later on."));
                    break;
                case DungeonTypes.Scrapyard:
                    // Each depth is a separate if, not an else-if chain. CurrentDepth matches at
                    // most one block, so one section is drawn. A depth outside 1 to 4 leaves the
                    // panel with only the header labels.
                    if (CurrentDepth == 1)
                    {
                        // Count on these drop entries is not a quantity the player receives. It is
                        // passed to GetCountInfo to choose the hint shown under each icon. A count
                        // of 0 still draws the item, so rare drops remain listed.
                        List<Item> items = new List<Item>();
                        items.Add(new Item(Items.IronOre) { Count = 4 });
                        items.Add(new Item(Items.Herb) { Count = 3 });
                        items.Add(new Item(Items.Whetstone) { Count = 2 });
                        items.Add(new Item(Items.IronBar) { Count = 1 });
                        items.Add(new Item(Items.SacredStone) { Count = 0 });
                        items.Add(new Item(Items.MagicHerb) { Count = 0 });
                        // currentItem is the column index. Icon n is drawn at x + 30n, so the six
                        // drops here land at x 25, 55, 85, 115, 145 and 175, with 5 units between
                        // 25-wide icons.
                        int currentItem = 0;
                        foreach(var item in items)
                        {
                            // The icon's tooltip is the item name and description joined by a
                            // newline. Hovering over the picture shows both lines.
                            GUI.Label(new Rect(Width(x + currentItem * 30), Height(y), Width(25), Height(25)), new GUIContent(item.Image, item.Name + "\n" + item.Description));
                            // The hint label sits 20 below its icon, at y 165. Its tooltip
                            // explains the visual scale that GetCountInfo's output is read
                            // against.
                            GUI.Label(new Rect(Width(x + currentItem * 30), Height(y + 20), Width(25), Height(25)), new GUIContent(GetCountInfo(item.Count), "Yellow full means many drops, white full means average drops, white almost empty means very rare droprate."));
                            currentItem++;
                        }
                        // Jumps from the drop row at 145 to 245, the first party row. This leaves
                        // room for the header label drawn at 210.
                        y += 100;
                        // Only the first slot of this depth names a class. The remaining five
                        // slots are plain "Any" text labels, which carry no element, equip or gem.
                        AddPetRecommendation(x, y, "Rogue", Elements.All);
                        GUI.Label(new Rect(Width(x + 80), Height(y), Width(250), Height(500)), new GUIContent("Any"));
                        GUI.Label(new Rect(Width(x + 160), Height(y), Width(250), Height(500)), new GUIContent("Any"));
                        // Second party row: 245 + 75 = 320, the same three columns at x 25, 105
                        // and 185.
                        y += 75;
                        GUI.Label(new Rect(Width(x), Height(y), Width(250), Height(500)), new GUIContent("Any"));
                        GUI.Label(new Rect(Width(x + 80), Height(y), Width(250), Height(500)), new GUIContent("Any"));
                        GUI.Label(new Rect(Width(x + 160), Height(y), Width(250), Height(500)), new GUIContent("Any"));
                        y += 75;
                        // The summary text starts at 395. Its box is 500 tall so the wrapped lines
                        // are not cut off.
                        GUI.Label(new Rect(Width(x), Height(y), Width(250), Height(500)), new GUIContent("Dungeon level (avg): 10+; +3-4 levels per difficulty, class level: 0+\nDuration: 6+ rooms\n"));
                        // 70 below the summary brings the "Party items" heading to 465. Depth 1
                        // and 2 blocks use 70 here, and the longer summaries of deeper levels use
                        // larger steps.
                        y += 70;
                        GUI.Label(new Rect(Width(x), Height(y), Width(150), Height(25)), "Party items");
                        y += 25;
                        // A separate list for consumables to bring. Here Count is the minimum
                        // amount to pack and is shown as a number.
                        List<Item> partyItems = new List<Item>();
                        partyItems.Add(new Item(Items.Torch) { Count = 10 });
                        partyItems.Add(new Item(Items.HolyWater) { Count = 5 });
                        // The column index is reused from the drop loop and must be reset to 0.
                        // Otherwise party icons would start where the drops ended, 180 units to
                        // the right.
                        currentItem = 0;
                        foreach (var item in partyItems)
                        {
                            GUI.Label(new Rect(Width(x + currentItem * 30), Height(y), Width(25), Height(25)), new GUIContent(item.Image, item.Name + "\n" + item.Description));
                            // Adding an int to a string concatenates them, so Count 10 is
                            // displayed as "10+". This label is 30 wide instead of 25 to fit
                            // three-character values such as "10+" or "150+".
                            GUI.Label(new Rect(Width(x + currentItem * 30), Height(y + 20), Width(30), Height(25)), item.Count + "+");
                            currentItem++;
                        }
                    }
                    // Depth 2 moves from text placeholders to filled slots. Five of the six slots
                    // name a class, element, three equips and a single gem value.
                    if (CurrentDepth == 2)
                    {
                        // Drop hints grow with depth. IronOre goes from 4 here to 6, and a
                        // MagicOre entry at 0 replaces the MagicHerb of depth 1.
                        List<Item> items = new List<Item>();
                        items.Add(new Item(Items.IronOre) { Count = 6 });
                        items.Add(new Item(Items.Whetstone) { Count = 4 });
                        items.Add(new Item(Items.IronBar) { Count = 1 });
                        items.Add(new Item(Items.SacredStone) { Count = 1 });
                        items.Add(new Item(Items.MagicOre) { Count = 0 });
                        int currentItem = 0;
                        foreach (var item in items)
                        {
                            GUI.Label(new Rect(Width(x + currentItem * 30), Height(y), Width(25), Height(25)), new GUIContent(item.Image, item.Name + "\n" + item.Description));
                            GUI.Label(new Rect(Width(x + currentItem * 30), Height(y + 20), Width(25), Height(25)), new GUIContent(GetCountInfo(item.Count), "Yellow full means many drops, white full means average drops, white almost empty means very rare droprate."));
                            currentItem++;
                        }
                        y += 100;
                        // AddPetRecommendation is called with four leading values (x, y, class
                        // label, element), then three equip types, then gem values. This depth
                        // passes one gem per slot, while depths 3 and 4 pass three.
                        AddPetRecommendation(x, y, "Assassin", Elements.All, Equips.FlameSword, Equips.SteelArmor, Equips.FlameGloves, FireGem);
                        AddPetRecommendation(x + 80, y, "Rogue", Elements.All, Equips.ThunderingKnives, Equips.SteelArmor, Equips.StormRing, WaterGem);
                        // The third slot in the top row, at x 185 and y 245.
                        AddPetRecommendation(x + 160, y, "Defender", Elements.All, Equips.SteelSword, Equips.SteelArmor, Equips.SteelRing, WaterGem);
                        y += 75;
                        AddPetRecommendation(x, y, "Supporter", Elements.All, Equips.FlameSword, Equips.SteelArmor, Equips.FlameGloves, WindGem);
                        // Two slots in the second row stay free text. A second label is stacked 22
                        // below each "Any" (y 342) to give the equipment tier requirement instead
                        // of a named class.
                        GUI.Label(new Rect(Width(x + 80), Height(y), Width(250), Height(500)), new GUIContent("Any"));
                        GUI.Label(new Rect(Width(x + 80), Height(y + 22), Width(250), Height(500)), new GUIContent("T2 S+10\nequip"));
                        GUI.Label(new Rect(Width(x + 160), Height(y), Width(250), Height(500)), new GUIContent("Any"));
                        GUI.Label(new Rect(Width(x + 160), Height(y + 22), Width(250), Height(500)), new GUIContent("T2 S+10\nequip"));
                        y += 75;
                        // Summary for depth 2, again at y 395, since every block up to here has
                        // used the same offsets.
                        GUI.Label(new Rect(Width(x), Height(y), Width(250), Height(500)), new GUIContent("Dungeon level (avg): 35+; +4-5 levels per difficulty, class level: 8+\nDuration: 16+ rooms\n"));
                        y += 70;
                        GUI.Label(new Rect(Width(x), Height(y), Width(150), Height(25)), "Party items");
                        y += 25;
                        // Five party items, drawn at x 25 through 145 in steps of 30, with "+"
                        // counts beneath at y 510.
                        List<Item> partyItems = new List<Item>();
                        partyItems.Add(new Item(Items.Torch) { Count = 20 });
                        partyItems.Add(new Item(Items.FlyingBoots) { Count = 15 });
                        partyItems.Add(new Item(Items.HolyWater) { Count = 5 });
                        partyItems.Add(new Item(Items.HealthPotionX) { Count = 20 });
                        partyItems.Add(new Item(Items.PhoenixFeather) { Count = 10 });
                        currentItem = 0;
                        foreach (var item in partyItems)
                        {
                            GUI.Label(new Rect(Width(x + currentItem * 30), Height(y), Width(25), Height(25)), new GUIContent(item.Image, item.Name + "\n" + item.Description));
                            GUI.Label(new Rect(Width(x + currentItem * 30), Height(y + 20), Width(30), Height(25)), item.Count + "+");
                            currentItem++;
                        }
                    }
                    // Depth 3 blocks pass three gem values to each slot and use a larger gap after
                    // the summary, because its text runs to more lines.
                    if (CurrentDepth == 3)
                    {
                        List<Item> items = new List<Item>();
                        items.Add(new Item(Items.IronOre) { Count = 7 });
                        items.Add(new Item(Items.Whetstone) { Count = 6 });
                        items.Add(new Item(Items.IronBar) { Count = 4 });
                        items.Add(new Item(Items.SacredStone) { Count = 3 });
                        // MagicOre now has a count of 1 instead of 0, so GetCountInfo receives a
                        // nonzero value for it at this depth.
                        items.Add(new Item(Items.MagicOre) { Count = 1 });
                        int currentItem = 0;
                        foreach (var item in items)
                        {
                            GUI.Label(new Rect(Width(x + currentItem * 30), Height(y), Width(25), Height(25)), new GUIContent(item.Image, item.Name + "\n" + item.Description));
                            GUI.Label(new Rect(Width(x + currentItem * 30), Height(y + 20), Width(25), Height(25)), new GUIContent(GetCountInfo(item.Count), "Yellow full means many drops, white full means average drops, white almost empty means very rare droprate."));
                            currentItem++;
                        }
                        y += 100;
                        // Two Assassin slots side by side differ in the element argument (All and
                        // Wind) and in the weapon. The gem triple is the same for both.
                        AddPetRecommendation(x, y, "Assassin", Elements.All, Equips.InfernoSword, Equips.TitaniumArmor, Equips.InfernoGloves, FireGem, WaterGem, NeutralGem);
                        AddPetRecommendation(x + 80, y, "Assassin", Elements.Wind, Equips.BurstingKnives, Equips.TitaniumArmor, Equips.InfernoGloves, FireGem, WaterGem, NeutralGem);
                        AddPetRecommendation(x + 160, y, "Defender", Elements.All, Equips.TitaniumSword, Equips.TitaniumArmor, Equips.TitaniumRing, WaterGem, EarthGem, NeutralGem);
                        y += 75;
                        // The second row starts with a Supporter at x 25, y 320. Two gem arguments
                        // here differ from the Assassin rows above.
                        AddPetRecommendation(x, y, "Supporter", Elements.All, Equips.InfernoSword, Equips.TitaniumArmor, Equips.AlchemistCape, FireGem, WaterGem, WindGem);
                        AddPetRecommendation(x + 80, y, "Rogue", Elements.Wind, Equips.BurstingKnives, Equips.HurricaneArmor, Equips.AlchemistCape, WindGem, WaterGem, NeutralGem);
                        // The right-hand slot of the second row is free text, with the tier hint
                        // stacked 22 below at y 342.
                        GUI.Label(new Rect(Width(x + 160), Height(y), Width(250), Height(500)), new GUIContent("Any"));
                        GUI.Label(new Rect(Width(x + 160), Height(y + 22), Width(250), Height(500)), new GUIContent("T3 S+10 equip"));
                        y += 75;
                        // This summary has an extra growth requirement on its first line, so it
                        // wraps further than the depth 1 and 2 texts.
                        GUI.Label(new Rect(Width(x), Height(y), Width(250), Height(500)), new GUIContent("Dungeon level (avg): 100+; +6-8 levels per difficulty, class level: 25+, total growth 20k+\nDuration: 30+ rooms\n"));
                        // Steps 80 instead of 70 to clear the longer summary. The heading lands at
                        // 475 and the item icons at 500.
                        y += 80;
                        GUI.Label(new Rect(Width(x), Height(y), Width(150), Height(25)), "Party items");
                        y += 25;
                        // Six party items reach x 175, and their count labels end at 205.
                        List<Item> partyItems = new List<Item>();
                        partyItems.Add(new Item(Items.Torch) { Count = 40 });
                        partyItems.Add(new Item(Items.FlyingBoots) { Count = 20 });
                        partyItems.Add(new Item(Items.HolyWater) { Count = 5 });
                        partyItems.Add(new Item(Items.NevermeltingIce) { Count = 15 });
                        partyItems.Add(new Item(Items.HealthPotionS) { Count = 20 });
                        partyItems.Add(new Item(Items.PhoenixFeather) { Count = 10 });
                        currentItem = 0;
                        foreach (var item in partyItems)
                        {
                            GUI.Label(new Rect(Width(x + currentItem * 30), Height(y), Width(25), Height(25)), new GUIContent(item.Image, item.Name + "\n" + item.Description));
                            GUI.Label(new Rect(Width(x + currentItem * 30), Height(y + 20), Width(30), Height(25)), item.Count + "+");
                            currentItem++;
                        }
                    }
                    // Depth 4 has the longest drop list and summary. Its offsets are sized for
                    // both.
                    if (CurrentDepth == 4)
                    {
                        // Seven drop entries put the last icon at x 25 + 6 × 30 = 205, with its
                        // right edge at 230.
                        List<Item> items = new List<Item>();
                        items.Add(new Item(Items.IronOre) { Count = 7 });
                        items.Add(new Item(Items.Whetstone) { Count = 7 });
                        items.Add(new Item(Items.IronBar) { Count = 7 });
                        items.Add(new Item(Items.SacredStone) { Count = 4 });
                        items.Add(new Item(Items.MagicOre) { Count = 4 });
                        items.Add(new Item(Items.TitaniumBar) { Count = 1 });
                        items.Add(new Item(Items.Mythril) { Count = 1 });
                        int currentItem = 0;
                        foreach (var item in items)
                        {
                            GUI.Label(new Rect(Width(x + currentItem * 30), Height(y), Width(25), Height(25)), new GUIContent(item.Image, item.Name + "\n" + item.Description));
                            GUI.Label(new Rect(Width(x + currentItem * 30), Height(y + 20), Width(25), Height(25)), new GUIContent(GetCountInfo(item.Count), "Yellow full means many drops, white full means average drops, white almost empty means very rare droprate."));
                            currentItem++;
                        }
                        y += 100;
                        // The first two slots receive identical arguments, so the same
                        // recommendation is drawn twice at x 25 and x 105.
                        AddPetRecommendation(x, y, "Assassin", Elements.All, Equips.SunSword, Equips.MythrilArmor, Equips.ManaCape, FireGem, WaterGem, WaterGem);
                        AddPetRecommendation(x + 80, y, "Assassin", Elements.All, Equips.SunSword, Equips.MythrilArmor, Equips.ManaCape, FireGem, WaterGem, WaterGem);
                        // Three identical WaterGem arguments are passed. Repeated gem values are
                        // allowed and are passed through as given.
                        AddPetRecommendation(x + 160, y, "Defender", Elements.All, Equips.ExplodingKnives, Equips.TitaniumArmor, Equips.AlchemistCape, WaterGem, WaterGem, WaterGem);
                        y += 75;
                        AddPetRecommendation(x, y, "Supporter", Elements.All, Equips.ExplodingKnives, Equips.TitaniumArmor, Equips.AlchemistCape, WaterGem, WaterGem, WaterGem);
                        AddPetRecommendation(x + 80, y, "Rogue", Elements.All, Equips.ExplodingKnives, Equips.TitaniumArmor, Equips.AlchemistCape, WaterGem, WaterGem, WaterGem);
                        // The second row's last slot repeats the third-slot Defender of row one
                        // except for the weapon.
                        AddPetRecommendation(x + 160, y, "Defender", Elements.All, Equips.ExplodingKnives, Equips.TitaniumArmor, Equips.AlchemistCape, WaterGem, WaterGem, WaterGem);
                        y += 75;
                        // A four-line summary, the longest form. That is why the next step is the
                        // largest used anywhere in this method.
                        GUI.Label(new Rect(Width(x), Height(y), Width(250), Height(500)), new GUIContent("Dungeon level (avg): 220+, class level: 60+, total growth 150k+\nDuration: 31+ rooms\nDojo stats help, especially for Dif1+\nBoss room needs ~40 levels more."));
                        // 105 below the summary at 395 puts the heading at 500 and the party icons
                        // at 525, with counts at 545.
                        y += 105;
                        GUI.Label(new Rect(Width(x), Height(y), Width(150), Height(25)), "Party items");
                        y += 25;
                        // Eight party items, the most in any block. The last icon is at x 235, and
                        // its count label spans to 265.
                        List<Item> partyItems = new List<Item>();
                        partyItems.Add(new Item(Items.Torch) { Count = 60 });
                        partyItems.Add(new Item(Items.FlyingBoots) { Count = 20 });
                        partyItems.Add(new Item(Items.HolyWater) { Count = 5 });
                        partyItems.Add(new Item(Items.NevermeltingIce) { Count = 20 });
                        partyItems.Add(new Item(Items.Elixir) { Count = 10 });
                        partyItems.Add(new Item(Items.PhoenixFeather) { Count = 20 });
                        // Large counts such as 60 render as "60+", which fits the 30-wide count
                        // label.
                        partyItems.Add(new Item(Items.Nanotrap) { Count = 60 });
                        partyItems.Add(new Item(Items.WiseTalisman) { Count = 60 });
                        currentItem = 0;
                        foreach (var item in partyItems)
                        {
                            GUI.Label(new Rect(Width(x + currentItem * 30), Height(y), Width(25), Height(25)), new GUIContent(item.Image, item.Name + "\n" + item.Description));
                            GUI.Label(new Rect(Width(x + currentItem * 30), Height(y + 20), Width(30), Height(25)), item.Count + "+");
                            currentItem++;
                        }
                        
                    }
                    break;
                // Water Temple follows the same four-depth structure and offsets as the Scrapyard.
                // Only the item lists, slot arguments and summary text differ.
                case DungeonTypes.WaterTemple:
                    // Depth 1 here uses the element argument on "Any" slots instead of naming a
                    // class.
                    if (CurrentDepth == 1)
                    {
                        List<Item> items = new List<Item>();
                        items.Add(new Item(Items.IceBlock) { Count = 4 });
                        items.Add(new Item(Items.Herb) { Count = 4 });
                        // Three of the five drops have count 0. They are still drawn, so they
                        // appear with the lowest hint.
                        items.Add(new Item(Items.NevermeltingIce) { Count = 0 });
                        items.Add(new Item(Items.SacredStone) { Count = 0 });
                        items.Add(new Item(Items.MagicHerb) { Count = 0 });
                        int currentItem = 0;
                        foreach (var item in items)
                        {
                            GUI.Label(new Rect(Width(x + currentItem * 30), Height(y), Width(25), Height(25)), new GUIContent(item.Image, item.Name + "\n" + item.Description));
                            GUI.Label(new Rect(Width(x + currentItem * 30), Height(y + 20), Width(25), Height(25)), new GUIContent(GetCountInfo(item.Count), "Yellow full means many drops, white full means average drops, white almost empty means very rare droprate."));
                            currentItem++;
                        }
                        y += 100;
                        // The first slot names a class with no element limit. The next three take
                        // any class but pass Elements.Water.
                        AddPetRecommendation(x, y, "Blacksmith", Elements.All);
                        AddPetRecommendation(x + 80, y, "Any", Elements.Water);
                        AddPetRecommendation(x + 160, y, "Any", Elements.Water);
                        y += 75;
                        AddPetRecommendation(x, y, "Any", Elements.Water);
                        // Only the last two slots of row two are plain text. Unlike the three
                        // slots before them, they carry no element.
                        GUI.Label(new Rect(Width(x + 80), Height(y), Width(250), Height(500)), new GUIContent("Any"));
                        GUI.Label(new Rect(Width(x + 160), Height(y), Width(250), Height(500)), new GUIContent("Any"));
                        y += 75;
                        GUI.Label(new Rect(Width(x), Height(y), Width(250), Height(500)), new GUIContent("Dungeon level (avg): 10+; +3-4 levels per difficulty, class level: 0+\nDuration: 6+ rooms\n"));
                        y += 70;
                        GUI.Label(new Rect(Width(x), Height(y), Width(150), Height(25)), "Party items");
                        y += 25;
                        // A single party item, so only column 0 at x 25 is used.
                        List<Item> partyItems = new List<Item>();
                        partyItems.Add(new Item(Items.FlyingBoots) { Count = 10 });
                        currentItem = 0;
                        foreach (var item in partyItems)
                        {
                            GUI.Label(new Rect(Width(x + currentItem * 30), Height(y), Width(25), Height(25)), new GUIContent(item.Image, item.Name + "\n" + item.Description));
                            GUI.Label(new Rect(Width(x + currentItem * 30), Height(y + 20), Width(30), Height(25)), item.Count + "+");
                            currentItem++;
                        }
                    }
                    // Depth 2 of the Water Temple fills all six slots through
                    // AddPetRecommendation, with no free-text placeholders.
                    if (CurrentDepth == 2)
                    {
                        List<Item> items = new List<Item>();
                        items.Add(new Item(Items.IceBlock) { Count = 6 });
                        items.Add(new Item(Items.Herb) { Count = 4 });
                        items.Add(new Item(Items.NevermeltingIce) { Count = 1 });
                        items.Add(new Item(Items.SacredStone) { Count = 1 });
                        // MagicIce at count 0 marks the rarest tier in this list.
                        items.Add(new Item(Items.MagicIce) { Count = 0 });
                        int currentItem = 0;
                        foreach (var item in items)
                        {
                            GUI.Label(new Rect(Width(x + currentItem * 30), Height(y), Width(25), Height(25)), new GUIContent(item.Image, item.Name + "\n" + item.Description));
                            GUI.Label(new Rect(Width(x + currentItem * 30), Height(y + 20), Width(25), Height(25)), new GUIContent(GetCountInfo(item.Count), "Yellow full means many drops, white full means average drops, white almost empty means very rare droprate."));
                            currentItem++;
                        }
                        y += 100;
                        AddPetRecommendation(x, y, "Assassin", Elements.All, Equips.FlameSword, Equips.SteelArmor, Equips.FlameGloves, FireGem);
                        // Unlike the Scrapyard at this depth, several slots pass Elements.Water
                        // and use a different armour. The slot layout stays the same.
                        AddPetRecommendation(x + 80, y, "Rogue", Elements.Water, Equips.ThunderingKnives, Equips.TreeArmor, Equips.StormRing, WindGem);
                        AddPetRecommendation(x + 160, y, "Defender", Elements.Water, Equips.SteelSword, Equips.SteelArmor, Equips.SteelRing, WaterGem);
                        y += 75;
                        AddPetRecommendation(x, y, "Supporter", Elements.Water, Equips.FlameSword, Equips.TreeArmor, Equips.StormRing, FireGem);
                        AddPetRecommendation(x + 80, y, "Supporter", Elements.All, Equips.FlameSword, Equips.SteelArmor, Equips.StormRing, FireGem);
                        // A Mage with Elements.Earth fills the last slot of row two, at x 185 and
                        // y 320.
                        AddPetRecommendation(x + 160, y, "Mage", Elements.Earth, Equips.FlameSword, Equips.TreeArmor, Equips.FlameGloves, FireGem);
                        y += 75;
                        GUI.Label(new Rect(Width(x), Height(y), Width(250), Height(500)), new GUIContent("Dungeon level (avg): 40+; +4-5 levels per difficulty, class level: 8+\nDuration: 16+ rooms\n"));
                        y += 70;
                        GUI.Label(new Rect(Width(x), Height(y), Width(150), Height(25)), "Party items");
                        y += 25;
                        // Four party items, ending at x 115.
                        List<Item> partyItems = new List<Item>();
                        partyItems.Add(new Item(Items.FlyingBoots) { Count = 15 });
                        partyItems.Add(new Item(Items.Antidote) { Count = 10 });
                        partyItems.Add(new Item(Items.HealthPotionX) { Count = 20 });
                        partyItems.Add(new Item(Items.PhoenixFeather) { Count = 10 });
                        currentItem = 0;
                        foreach (var item in partyItems)
                        {
                            GUI.Label(new Rect(Width(x + currentItem * 30), Height(y), Width(25), Height(25)), new GUIContent(item.Image, item.Name + "\n" + item.Description));
                            GUI.Label(new Rect(Width(x + currentItem * 30), Height(y + 20), Width(30), Height(25)), item.Count + "+");
                            currentItem++;
                        }
                    }
                    // Depth 3 adds a sixth drop and three-gem slots. Its summary step is the
                    // 80-unit variant.
                    if (CurrentDepth == 3)
                    {
                        List<Item> items = new List<Item>();
                        items.Add(new Item(Items.IceBlock) { Count = 7 });
                        items.Add(new Item(Items.Herb) { Count = 6 });
                        items.Add(new Item(Items.NevermeltingIce) { Count = 4 });
                        items.Add(new Item(Items.SacredStone) { Count = 3 });
                        items.Add(new Item(Items.MagicIce) { Count = 1 });
                        // Whetstone is the sixth drop, so it is drawn at x 25 + 5 × 30 = 175.
                        items.Add(new Item(Items.Whetstone) { Count = 1});
                        int currentItem = 0;
                        foreach (var item in items)
                        {
                            GUI.Label(new Rect(Width(x + currentItem * 30), Height(y), Width(25), Height(25)), new GUIContent(item.Image, item.Name + "\n" + item.Description));
                            GUI.Label(new Rect(Width(x + currentItem * 30), Height(y + 20), Width(25), Height(25)), new GUIContent(GetCountInfo(item.Count), "Yellow full means many drops, white full means average drops, white almost empty means very rare droprate."));
                            currentItem++;
                        }
                        y += 100;
                        // The top row pairs an element-free Assassin with Water-limited Rogue and
                        // Defender slots. Each gets three gem values.
                        AddPetRecommendation(x, y, "Assassin", Elements.All, Equips.InfernoSword, Equips.TitaniumArmor, Equips.InfernoGloves, FireGem, WaterGem, NeutralGem);
                        AddPetRecommendation(x + 80, y, "Rogue", Elements.Water, Equips.BurstingKnives, Equips.ForestArmor, Equips.InfernoGloves, WindGem, WaterGem, NeutralGem);
                        AddPetRecommendation(x + 160, y, "Defender", Elements.Water, Equips.TitaniumSword, Equips.TitaniumArmor, Equips.TitaniumRing, WaterGem, EarthGem, NeutralGem);
                        y += 75;
                        AddPetRecommendation(x, y, "Supporter", Elements.Water, Equips.InfernoSword, Equips.ForestArmor, Equips.AlchemistCape, FireGem, WaterGem, WindGem);
                        // Two Supporter slots sit side by side, one limited to Water and one to
                        // All. They differ in element and armour.
                        AddPetRecommendation(x + 80, y, "Supporter", Elements.All, Equips.InfernoSword, Equips.TitaniumArmor, Equips.AlchemistCape, FireGem, WaterGem, WindGem);
                        AddPetRecommendation(x + 160, y, "Mage", Elements.Earth, Equips.InfernoSword, Equips.ForestArmor, Equips.InfernoGloves, FireGem, WaterGem, NeutralGem);
                        y += 75;
                        // The longer summary here pairs with the 80 step below, which puts the
                        // heading at 475.
                        GUI.Label(new Rect(Width(x), Height(y), Width(250), Height(500)), new GUIContent("Dungeon level (avg): 95+; +5-8 levels per difficulty, class level: 25+, total growth 20k+\nDuration: 30+ rooms\n"));
                        y += 80;
                        GUI.Label(new Rect(Width(x), Height(y), Width(150), Height(25)), "Party items");
                        y += 25;
                        // Five party items at x 25 to 145, with counts at y 520.
                        List<Item> partyItems = new List<Item>();
                        partyItems.Add(new Item(Items.FlyingBoots) { Count = 25 });
                        partyItems.Add(new Item(Items.Antidote) { Count = 15 });
                        partyItems.Add(new Item(Items.Ginger) { Count = 10 });
                        partyItems.Add(new Item(Items.HealthPotionS) { Count = 20 });
                        partyItems.Add(new Item(Items.PhoenixFeather) { Count = 10 });
                        currentItem = 0;
                        foreach (var item in partyItems)
                        {
                            GUI.Label(new Rect(Width(x + currentItem * 30), Height(y), Width(25), Height(25)), new GUIContent(item.Image, item.Name + "\n" + item.Description));
                            GUI.Label(new Rect(Width(x + currentItem * 30), Height(y + 20), Width(30), Height(25)), item.Count + "+");
                            currentItem++;
                        }
                    }
                    // Depth 4 of the Water Temple uses Equips.None for two Mage slots and adds its
                    // own text under them.
                    if (CurrentDepth == 4)
                    {
                        List<Item> items = new List<Item>();
                        items.Add(new Item(Items.IceBlock) { Count = 7 });
                        items.Add(new Item(Items.Herb) { Count = 7 });
                        items.Add(new Item(Items.NevermeltingIce) { Count = 7 });
                        items.Add(new Item(Items.SacredStone) { Count = 4 });
                        items.Add(new Item(Items.MagicIce) { Count = 4 });
                        // The sixth and seventh drops use count 1. The five before them range from
                        // 7 down to 4.
                        items.Add(new Item(Items.TsunamiBar) { Count = 1 });
                        items.Add(new Item(Items.OceanStone) { Count = 1 });
                        int currentItem = 0;
                        foreach (var item in items)
                        {
                            GUI.Label(new Rect(Width(x + currentItem * 30), Height(y), Width(25), Height(25)), new GUIContent(item.Image, item.Name + "\n" + item.Description));
                            GUI.Label(new Rect(Width(x + currentItem * 30), Height(y + 20), Width(25), Height(25)), new GUIContent(GetCountInfo(item.Count), "Yellow full means many drops, white full means average drops, white almost empty means very rare droprate."));
                            currentItem++;
                        }
                        y += 100;
                        // The top row has a single element limit for all three slots, with two
                        // different gem patterns.
                        AddPetRecommendation(x, y, "Rogue", Elements.Water, Equips.ExplodingKnives, Equips.MythrilArmor, Equips.AlchemistCape, WindGem, EarthGem, WaterGem);
                        AddPetRecommendation(x + 80, y, "Defender", Elements.Water, Equips.MythrilShield, Equips.MythrilArmor, Equips.MythrilRing, WaterGem, EarthGem, WaterGem);
                        AddPetRecommendation(x + 160, y, "Supporter", Elements.Water, Equips.ExplodingKnives, Equips.OceanArmor, Equips.AlchemistCape, WindGem, EarthGem, WaterGem);
                        y += 75;
                        AddPetRecommendation(x, y, "Supporter", Elements.All, Equips.ExplodingKnives, Equips.OceanArmor, Equips.AlchemistCape, WindGem, EarthGem, WaterGem);
                        // Equips.None is passed for all three equips, and the tier requirement is
                        // written as a separate label 22 below the slot at y 342.
                        AddPetRecommendation(x + 80, y, "Mage", Elements.All, Equips.None, Equips.None, Equips.None, FireGem, FireGem, FireGem);
                        GUI.Label(new Rect(Width(x + 80), Height(y + 22), Width(250), Height(500)), new GUIContent("T4 S+20"));
                        // The same None-equipped Mage is repeated in the right column, again with
                        // its own tier label beneath.
                        AddPetRecommendation(x + 160, y, "Mage", Elements.All, Equips.None, Equips.None, Equips.None, FireGem, FireGem, FireGem);
                        GUI.Label(new Rect(Width(x + 160), Height(y + 22), Width(250), Height(500)), new GUIContent("T4 S+20"));
                        y += 75;
                        // The same four-line summary as the Scrapyard's depth 4. It is followed by
                        // the same 105 step.
                        GUI.Label(new Rect(Width(x), Height(y), Width(250), Height(500)), new GUIContent("Dungeon level (avg): 220+, class level: 60+, total growth 150k+\nDuration: 31+ rooms\nDojo stats help, especially for Dif1+\nBoss room needs ~40 levels more."));
                        y += 105;
                        GUI.Label(new Rect(Width(x), Height(y), Width(150), Height(25)), "Party items");
                        y += 25;
                        // Six party items, the heading at 500 and icons at 525.
                        List<Item> partyItems = new List<Item>();
                        partyItems.Add(new Item(Items.Torch) { Count = 60 });
                        partyItems.Add(new Item(Items.FlyingBoots) { Count = 50 });
                        partyItems.Add(new Item(Items.HealthPotionS) { Count = 30 });
                        partyItems.Add(new Item(Items.PhoenixFeather) { Count = 20 });
                        partyItems.Add(new Item(Items.Ginger) { Count = 60 });
                        partyItems.Add(new Item(Items.WiseTalisman) { Count = 60 });
                        currentItem = 0;
                        foreach (var item in partyItems)
                        {
                            GUI.Label(new Rect(Width(x + currentItem * 30), Height(y), Width(25), Height(25)), new GUIContent(item.Image, item.Name + "\n" + item.Description));
                            GUI.Label(new Rect(Width(x + currentItem * 30), Height(y + 20), Width(30), Height(25)), item.Count + "+");
                            currentItem++;
                        }
                    }
                    break;
                    // Volcano uses the same per-depth offsets. Its item lists draw on fire-related
                    // materials.
                    case DungeonTypes.Volcano:
                    // Depth 1 of the Volcano has only four drops, so the drop row ends at x 115.
                    if (CurrentDepth == 1)
                    {
                        List<Item> items = new List<Item>();
                        items.Add(new Item(Items.HotStone) { Count = 4 });
                        items.Add(new Item(Items.Whetstone) { Count = 2 });
                        items.Add(new Item(Items.FireStone) { Count = 0 });
                        items.Add(new Item(Items.PhoenixFeather) { Count = 0 });
                        int currentItem = 0;
                        foreach (var item in items)
                        {
                            GUI.Label(new Rect(Width(x + currentItem * 30), Height(y), Width(25), Height(25)), new GUIContent(item.Image, item.Name + "\n" + item.Description));
                            GUI.Label(new Rect(Width(x + currentItem * 30), Height(y + 20), Width(25), Height(25)), new GUIContent(GetCountInfo(item.Count), "Yellow full means many drops, white full means average drops, white almost empty means very rare droprate."));
                            currentItem++;
                        }
                        y += 100;
                        // One class-named slot and three Fire-limited "Any" slots, followed by two
                        // free-text slots.
                        AddPetRecommendation(x, y, "Blacksmith", Elements.All);
                        AddPetRecommendation(x + 80, y, "Any", Elements.Fire);
                        AddPetRecommendation(x + 160, y, "Any", Elements.Fire);
                        y += 75;
                        AddPetRecommendation(x, y, "Any", Elements.Fire);
                        GUI.Label(new Rect(Width(x + 80), Height(y), Width(250), Height(500)), new GUIContent("Any"));
                        GUI.Label(new Rect(Width(x + 160), Height(y), Width(250), Height(500)), new GUIContent("Any"));
                        y += 75;
                        GUI.Label(new Rect(Width(x), Height(y), Width(250), Height(500)), new GUIContent("Dungeon level (avg): 10+; +3-4 levels per difficulty, class level: 0+\nDuration: 6+ rooms\n"));
                        y += 70;
                        GUI.Label(new Rect(Width(x), Height(y), Width(150), Height(25)), "Party items");
                        y += 25;
                        // A single Antidote entry, shown as "10+".
                        List<Item> partyItems = new List<Item>();
                        partyItems.Add(new Item(Items.Antidote) { Count = 10 });
                        currentItem = 0;
                        foreach (var item in partyItems)
                        {
                            GUI.Label(new Rect(Width(x + currentItem * 30), Height(y), Width(25), Height(25)), new GUIContent(item.Image, item.Name + "\n" + item.Description));
                            GUI.Label(new Rect(Width(x + currentItem * 30), Height(y + 20), Width(30), Height(25)), item.Count + "+");
                            currentItem++;
                        }
                    }
                    // Depth 2 lists PhoenixFeather as a drop here, and also lists it as a party
                    // item further down. The two are separate Item objects with unrelated Count
                    // meanings.
                    if (CurrentDepth == 2)
                    {
                        List<Item> items = new List<Item>();
                        items.Add(new Item(Items.HotStone) { Count = 6 });
                        items.Add(new Item(Items.Whetstone) { Count = 4 });
                        // As a drop, this count of 2 only feeds GetCountInfo. The party entry
                        // further down uses 10 as a minimum amount.
                        items.Add(new Item(Items.PhoenixFeather) { Count = 2 });
                        items.Add(new Item(Items.FireStone) { Count = 1 });
                        items.Add(new Item(Items.SacredStone) { Count = 1 });
                        items.Add(new Item(Items.MagicFireStone) { Count = 0 });
                        int currentItem = 0;
                        foreach (var item in items)
                        {
                            GUI.Label(new Rect(Width(x + currentItem * 30), Height(y), Width(25), Height(25)), new GUIContent(item.Image, item.Name + "\n" + item.Description));
                            GUI.Label(new Rect(Width(x + currentItem * 30), Height(y + 20), Width(25), Height(25)), new GUIContent(GetCountInfo(item.Count), "Yellow full means many drops, white full means average drops, white almost empty means very rare droprate."));
                            currentItem++;
                        }
                        y += 100;
                        // Slots here mix Water and Fire element limits, one gem each. The
                        // positions follow the usual three columns.
                        AddPetRecommendation(x, y, "Assassin", Elements.Water, Equips.FlameSword, Equips.FloodArmor, Equips.FlameGloves, FireGem);
                        AddPetRecommendation(x + 80, y, "Rogue", Elements.Fire, Equips.ThunderingKnives, Equips.FlameArmor, Equips.SteelRing, WindGem);
                        AddPetRecommendation(x + 160, y, "Defender", Elements.All, Equips.SteelSword, Equips.SteelArmor, Equips.SteelRing, WaterGem);
                        y += 75;
                        AddPetRecommendation(x, y, "Supporter", Elements.Fire, Equips.FlameSword, Equips.FloodArmor, Equips.StormRing, FireGem);
                        AddPetRecommendation(x + 80, y, "Mage", Elements.Water, Equips.FlameSword, Equips.FloodArmor, Equips.FlameGloves, FireGem);
                        // This "Any" slot goes through AddPetRecommendation because it carries
                        // Elements.Fire. A plain text label cannot express that.
                        AddPetRecommendation(x + 160, y, "Any", Elements.Fire);
                        y += 75;
                        GUI.Label(new Rect(Width(x), Height(y), Width(250), Height(500)), new GUIContent("Dungeon level (avg): 40+; +4-5 levels per difficulty, class level: 8+\nDuration: 16+ rooms\n"));
                        y += 70;
                        GUI.Label(new Rect(Width(x), Height(y), Width(150), Height(25)), "Party items");
                        y += 25;
                        // Five party items, including 20 NevermeltingIce.
                        List<Item> partyItems = new List<Item>();
                        partyItems.Add(new Item(Items.Antidote) { Count = 25 });
                        partyItems.Add(new Item(Items.NevermeltingIce) { Count = 20 });
                        partyItems.Add(new Item(Items.HolyWater) { Count = 10 });
                        partyItems.Add(new Item(Items.HealthPotionX) { Count = 20 });
                        partyItems.Add(new Item(Items.PhoenixFeather) { Count = 10 });
                        currentItem = 0;
                        foreach (var item in partyItems)
                        {
                            GUI.Label(new Rect(Width(x + currentItem * 30), Height(y), Width(25), Height(25)), new GUIContent(item.Image, item.Name + "\n" + item.Description));
                            GUI.Label(new Rect(Width(x + currentItem * 30), Height(y + 20), Width(30), Height(25)), item.Count + "+");
                            currentItem++;
                        }
                    }
                    // Depth 3 of the Volcano keeps five drops and six three-gem slots.
                    if (CurrentDepth == 3)
                    {
                        List<Item> items = new List<Item>();
                        items.Add(new Item(Items.HotStone) { Count = 7 });
                        items.Add(new Item(Items.Whetstone) { Count = 6 });
                        items.Add(new Item(Items.FireStone) { Count = 5 });
                        items.Add(new Item(Items.SacredStone) { Count = 3 });
                        items.Add(new Item(Items.MagicFireStone) { Count = 1 });
                        int currentItem = 0;
                        foreach (var item in items)
                        {
                            GUI.Label(new Rect(Width(x + currentItem * 30), Height(y), Width(25), Height(25)), new GUIContent(item.Image, item.Name + "\n" + item.Description));
                            GUI.Label(new Rect(Width(x + currentItem * 30), Height(y + 20), Width(25), Height(25)), new GUIContent(GetCountInfo(item.Count), "Yellow full means many drops, white full means average drops, white almost empty means very rare droprate."));
                            currentItem++;
                        }
                        y += 100;
                        AddPetRecommendation(x, y, "Assassin", Elements.Water, Equips.TsunamiSpear, Equips.TsunamiArmor, Equips.InfernoGloves, FireGem, WaterGem, NeutralGem);
                        // The class label is passed as the literal "B.Smith" rather than
                        // "Blacksmith", and it is shown exactly as given.
                        AddPetRecommendation(x + 80, y, "B.Smith", Elements.Fire, Equips.BurstingKnives, Equips.TitaniumArmor, Equips.AlchemistCape, WaterGem, EarthGem, NeutralGem);
                        AddPetRecommendation(x + 160, y, "Defender", Elements.All, Equips.TitaniumSword, Equips.TitaniumArmor, Equips.TitaniumRing, WaterGem, EarthGem, NeutralGem);
                        y += 75;
                        AddPetRecommendation(x, y, "Supporter", Elements.Fire, Equips.InfernoSword, Equips.TsunamiArmor, Equips.AlchemistCape, FireGem, WaterGem, WindGem);
                        // Rogue with a NeutralGem first. Gem order follows the argument order, so
                        // this triple differs from the Supporter's despite sharing two values.
                        AddPetRecommendation(x + 80, y, "Rogue", Elements.Fire, Equips.BurstingKnives, Equips.InfernoArmor, Equips.AlchemistCape, NeutralGem, WaterGem, WindGem);
                        AddPetRecommendation(x + 160, y, "Mage", Elements.Water, Equips.TsunamiSpear, Equips.TsunamiArmor, Equips.InfernoGloves, FireGem, WaterGem, NeutralGem);
                        y += 75;
                        // This summary text differs from the Water Temple's in its first number
                        // only. It uses the same 80 step after it.
                        GUI.Label(new Rect(Width(x), Height(y), Width(250), Height(500)), new GUIContent("Dungeon level (avg): 90+; +5-8 levels per difficulty, class level: 25+, total growth 20k+\nDuration: 30+ rooms\n"));
                        y += 80;
                        GUI.Label(new Rect(Width(x), Height(y), Width(150), Height(25)), "Party items");
                        y += 25;
                        // Five party items, the same list as depth 2 except the health potion
                        // type.
                        List<Item> partyItems = new List<Item>();
                        partyItems.Add(new Item(Items.Antidote) { Count = 25 });
                        partyItems.Add(new Item(Items.NevermeltingIce) { Count = 20 });
                        partyItems.Add(new Item(Items.HolyWater) { Count = 10 });
                        partyItems.Add(new Item(Items.HealthPotionS) { Count = 20 });
                        partyItems.Add(new Item(Items.PhoenixFeather) { Count = 10 });
                        currentItem = 0;
                        foreach (var item in partyItems)
                        {
                            GUI.Label(new Rect(Width(x + currentItem * 30), Height(y), Width(25), Height(25)), new GUIContent(item.Image, item.Name + "\n" + item.Description));
                            GUI.Label(new Rect(Width(x + currentItem * 30), Height(y + 20), Width(30), Height(25)), item.Count + "+");
                            currentItem++;
                        }
                    }
                    // Depth 4 of the Volcano fills every slot with named equips, so no extra tier
                    // labels are drawn.
                    if (CurrentDepth == 4)
                    {
                        List<Item> items = new List<Item>();
                        items.Add(new Item(Items.HotStone) { Count = 7 });
                        items.Add(new Item(Items.Whetstone) { Count = 7 });
                        items.Add(new Item(Items.FireStone) { Count = 7 });
                        items.Add(new Item(Items.SacredStone) { Count = 4 });
                        items.Add(new Item(Items.MagicFireStone) { Count = 4 });
                        // The two rarest drops, at count 1, sit in columns 5 and 6 (x 175 and
                        // 205).
                        items.Add(new Item(Items.InfernoBar) { Count = 1 });
                        items.Add(new Item(Items.SunStone) { Count = 1 });
                        int currentItem = 0;
                        foreach (var item in items)
                        {
                            GUI.Label(new Rect(Width(x + currentItem * 30), Height(y), Width(25), Height(25)), new GUIContent(item.Image, item.Name + "\n" + item.Description));
                            GUI.Label(new Rect(Width(x + currentItem * 30), Height(y + 20), Width(25), Height(25)), new GUIContent(GetCountInfo(item.Count), "Yellow full means many drops, white full means average drops, white almost empty means very rare droprate."));
                            currentItem++;
                        }
                        y += 100;
                        // Two Defender slots in the top row get identical arguments, at x 25 and x
                        // 185.
                        AddPetRecommendation(x, y, "Defender", Elements.Fire, Equips.TitaniumSword, Equips.SunArmor, Equips.TitaniumRing, WaterGem, WaterGem, NeutralGem);
                        // The middle slot uses "B.Smith" again, with RunePatch passed as its
                        // second equip.
                        AddPetRecommendation(x + 80, y, "B.Smith", Elements.Fire, Equips.BurstingKnives, Equips.RunePatch, Equips.MythrilRing, WaterGem, WaterGem, NeutralGem);
                        AddPetRecommendation(x + 160, y, "Defender", Elements.Fire, Equips.TitaniumSword, Equips.SunArmor, Equips.TitaniumRing, WaterGem, WaterGem, NeutralGem);
                        y += 75;
                        AddPetRecommendation(x, y, "Supporter", Elements.Fire, Equips.InfernoSword, Equips.SunArmor, Equips.AlchemistCape, WaterGem, WaterGem, WindGem);
                        AddPetRecommendation(x + 80, y, "Rogue", Elements.All, Equips.BurstingKnives, Equips.SunArmor, Equips.AlchemistCape, WaterGem, WaterGem, WindGem);
                        // The Mage in the last slot has an Ocean weapon, armour and necklace, with
                        // two FireGem values.
                        AddPetRecommendation(x + 160, y, "Mage", Elements.Water, Equips.OceanSpear, Equips.OceanArmor, Equips.OceanNecklace, FireGem, FireGem, WindGem);
                        y += 75;
                        GUI.Label(new Rect(Width(x), Height(y), Width(250), Height(500)), new GUIContent("Dungeon level (avg): 220+, class level: 60+, total growth 150k+\nDuration: 31+ rooms\nDojo stats help, especially for Dif1+\nBoss room needs ~40 levels more."));
                        y += 105;
                        GUI.Label(new Rect(Width(x), Height(y), Width(150), Height(25)), "Party items");
                        y += 25;
                        // Seven party items, the last at x 205, with counts up to "70+".
                        List<Item> partyItems = new List<Item>();
                        partyItems.Add(new Item(Items.Antidote) { Count = 50 });
                        partyItems.Add(new Item(Items.NevermeltingIce) { Count = 20 });
                        partyItems.Add(new Item(Items.HolyWater) { Count = 10 });
                        partyItems.Add(new Item(Items.HealthPotionS) { Count = 20 });
                        partyItems.Add(new Item(Items.PhoenixFeather) { Count = 30 });
                        partyItems.Add(new Item(Items.FreezingBomb) { Count = 30 });
                        partyItems.Add(new Item(Items.WiseTalisman) { Count = 70 });
                        currentItem = 0;
                        foreach (var item in partyItems)
                        {
                            GUI.Label(new Rect(Width(x + currentItem * 30), Height(y), Width(25), Height(25)), new GUIContent(item.Image, item.Name + "\n" + item.Description));
                            GUI.Label(new Rect(Width(x + currentItem * 30), Height(y + 20), Width(30), Height(25)), item.Count + "+");
                            currentItem++;
                        }
                    }
                    break;
                    // Forest repeats the four-depth layout. Depth 3 alone rewrites one item's
                    // tooltip.
                    case DungeonTypes.Forest:
                    if (CurrentDepth == 1)
                    {
                        List<Item> items = new List<Item>();
                        items.Add(new Item(Items.Wood) { Count = 4 });
                        items.Add(new Item(Items.Herb) { Count = 4 });
                        items.Add(new Item(Items.SpecialWood) { Count = 0 });
                        items.Add(new Item(Items.SacredStone) { Count = 0 });
                        items.Add(new Item(Items.MagicHerb) { Count = 0 });
                        int currentItem = 0;
                        foreach (var item in items)
                        {
                            GUI.Label(new Rect(Width(x + currentItem * 30), Height(y), Width(25), Height(25)), new GUIContent(item.Image, item.Name + "\n" + item.Description));
                            GUI.Label(new Rect(Width(x + currentItem * 30), Height(y + 20), Width(25), Height(25)), new GUIContent(GetCountInfo(item.Count), "Yellow full means many drops, white full means average drops, white almost empty means very rare droprate."));
                            currentItem++;
                        }
                        y += 100;
                        // Unlike the other dungeons' first depths, the Forest passes three
                        // Equips.None values explicitly to its "Any" slots.
                        AddPetRecommendation(x, y, "Any", Elements.All, Equips.None, Equips.None, Equips.None);
                        AddPetRecommendation(x + 80, y, "Any", Elements.All, Equips.None, Equips.None, Equips.None);
                        AddPetRecommendation(x + 160, y, "Any", Elements.All, Equips.None, Equips.None, Equips.None);
                        y += 75;
                        AddPetRecommendation(x, y, "Any", Elements.All, Equips.None, Equips.None, Equips.None);
                        // The last two slots are plain "Any" text, as in the other depth 1 blocks.
                        GUI.Label(new Rect(Width(x + 80), Height(y), Width(250), Height(500)), new GUIContent("Any"));
                        GUI.Label(new Rect(Width(x + 160), Height(y), Width(250), Height(500)), new GUIContent("Any"));
                        y += 75;
                        GUI.Label(new Rect(Width(x), Height(y), Width(250), Height(500)), new GUIContent("Dungeon level (avg): 10+; +3-4 levels per difficulty, class level: 0+\nDuration: 6+ rooms\n"));
                        y += 70;
                        GUI.Label(new Rect(Width(x), Height(y), Width(150), Height(25)), "Party items");
                        y += 25;
                        List<Item> partyItems = new List<Item>();
                        partyItems.Add(new Item(Items.Torch) { Count = 10 });
                        currentItem = 0;
                        foreach (var item in partyItems)
                        {
                            GUI.Label(new Rect(Width(x + currentItem * 30), Height(y), Width(25), Height(25)), new GUIContent(item.Image, item.Name + "\n" + item.Description));
                            GUI.Label(new Rect(Width(x + currentItem * 30), Height(y + 20), Width(30), Height(25)), item.Count + "+");
                            currentItem++;
                        }
                    }
                    // Depth 2 of the Forest lists six drops, two of them at count 0.
                    if (CurrentDepth == 2)
                    {
                        List<Item> items = new List<Item>();
                        items.Add(new Item(Items.Wood) { Count = 6 });
                        items.Add(new Item(Items.Herb) { Count = 5 });
                        items.Add(new Item(Items.SpecialWood) { Count = 1 });
                        items.Add(new Item(Items.SacredStone) { Count = 1 });
                        items.Add(new Item(Items.MagicWood) { Count = 0 });
                        items.Add(new Item(Items.Whetstone) { Count = 0 });
                        int currentItem = 0;
                        foreach (var item in items)
                        {
                            GUI.Label(new Rect(Width(x + currentItem * 30), Height(y), Width(25), Height(25)), new GUIContent(item.Image, item.Name + "\n" + item.Description));
                            GUI.Label(new Rect(Width(x + currentItem * 30), Height(y + 20), Width(25), Height(25)), new GUIContent(GetCountInfo(item.Count), "Yellow full means many drops, white full means average drops, white almost empty means very rare droprate."));
                            currentItem++;
                        }
                        y += 100;
                        // Elements.Neutral is used as the element limit here instead of All, so
                        // the slot is tied to one element.
                        AddPetRecommendation(x, y, "Assassin", Elements.Neutral, Equips.ThunderingKnives, Equips.TreeArmor, Equips.FlameGloves, FireGem);
                        AddPetRecommendation(x + 80, y, "Rogue", Elements.All, Equips.ThunderingKnives, Equips.TreeArmor, Equips.StormRing, WindGem);
                        AddPetRecommendation(x + 160, y, "Defender", Elements.Earth, Equips.SteelSword, Equips.SteelArmor, Equips.SteelRing, WaterGem);
                        y += 75;
                        AddPetRecommendation(x, y, "Supporter", Elements.All, Equips.FlameSword, Equips.TreeArmor, Equips.StormRing, FireGem);
                        AddPetRecommendation(x + 80, y, "Mage", Elements.All, Equips.FlameSword, Equips.TreeArmor, Equips.FlameGloves, FireGem);
                        // The right column of row two is free text with the tier hint at y 342.
                        GUI.Label(new Rect(Width(x + 160), Height(y), Width(250), Height(500)), new GUIContent("Any"));
                        GUI.Label(new Rect(Width(x + 160), Height(y + 22), Width(250), Height(500)), new GUIContent("T2 S+10 equip"));
                        y += 75;
                        GUI.Label(new Rect(Width(x), Height(y), Width(250), Height(500)), new GUIContent("Dungeon level (avg): 40+; +4-5 levels per difficulty, class level: 8+\nDuration: 16+ rooms\n"));
                        y += 70;
                        GUI.Label(new Rect(Width(x), Height(y), Width(150), Height(25)), "Party items");
                        y += 25;
                        // Four party items, the heading at 465 as in other depth 2 blocks.
                        List<Item> partyItems = new List<Item>();
                        partyItems.Add(new Item(Items.Torch) { Count = 15 });
                        partyItems.Add(new Item(Items.FlyingBoots) { Count = 10 });
                        partyItems.Add(new Item(Items.HealthPotionX) { Count = 20 });
                        partyItems.Add(new Item(Items.PhoenixFeather) { Count = 10 });
                        currentItem = 0;
                        foreach (var item in partyItems)
                        {
                            GUI.Label(new Rect(Width(x + currentItem * 30), Height(y), Width(25), Height(25)), new GUIContent(item.Image, item.Name + "\n" + item.Description));
                            GUI.Label(new Rect(Width(x + currentItem * 30), Height(y + 20), Width(30), Height(25)), item.Count + "+");
                            currentItem++;
                        }
                    }
                    // Depth 3 of the Forest has six drops and the only party loop with a per-item
                    // tooltip override.
                    if (CurrentDepth == 3)
                    {
                        List<Item> items = new List<Item>();
                        items.Add(new Item(Items.Wood) { Count = 7 });
                        items.Add(new Item(Items.Herb) { Count = 6 });
                        items.Add(new Item(Items.SpecialWood) { Count = 4 });
                        items.Add(new Item(Items.SacredStone) { Count = 3 });
                        items.Add(new Item(Items.Whetstone) { Count = 1 });
                        items.Add(new Item(Items.MagicWood) { Count = 1 });
                        int currentItem = 0;
                        foreach (var item in items)
                        {
                            GUI.Label(new Rect(Width(x + currentItem * 30), Height(y), Width(25), Height(25)), new GUIContent(item.Image, item.Name + "\n" + item.Description));
                            GUI.Label(new Rect(Width(x + currentItem * 30), Height(y + 20), Width(25), Height(25)), new GUIContent(GetCountInfo(item.Count), "Yellow full means many drops, white full means average drops, white almost empty means very rare droprate."));
                            currentItem++;
                        }
                        y += 100;
                        // Two Assassin slots differ in element (Neutral and All) and in weapon.
                        // Both get the same three gems.
                        AddPetRecommendation(x, y, "Assassin", Elements.Neutral, Equips.BurstingKnives, Equips.ForestArmor, Equips.InfernoGloves, FireGem, WaterGem, NeutralGem);
                        AddPetRecommendation(x + 80, y, "Assassin", Elements.All, Equips.InfernoSword, Equips.ForestArmor, Equips.InfernoGloves, FireGem, WaterGem, NeutralGem);
                        AddPetRecommendation(x + 160, y, "Defender", Elements.Earth, Equips.TitaniumSword, Equips.TitaniumArmor, Equips.TitaniumRing, WaterGem, EarthGem, NeutralGem);
                        y += 75;
                        AddPetRecommendation(x, y, "Supporter", Elements.All, Equips.InfernoSword, Equips.ForestArmor, Equips.AlchemistCape, FireGem, WaterGem, WindGem);
                        // WindGem is passed twice with WaterGem between, so gems do not have to be
                        // distinct or grouped.
                        AddPetRecommendation(x + 80, y, "Rogue", Elements.All, Equips.BurstingKnives, Equips.ForestArmor, Equips.AlchemistCape, WindGem, WaterGem, WindGem);
                        AddPetRecommendation(x + 160, y, "Mage", Elements.All, Equips.InfernoSword, Equips.TitaniumArmor, Equips.InfernoGloves, FireGem, WaterGem, NeutralGem);
                        y += 75;
                        // The summary is followed by the 80 step, which puts the heading at 475.
                        GUI.Label(new Rect(Width(x), Height(y), Width(250), Height(500)), new GUIContent("Dungeon level (avg): 100+; +6-8 levels per difficulty, class level: 25+, total growth 20k+\nDuration: 30+ rooms\n"));
                        y += 80;
                        GUI.Label(new Rect(Width(x), Height(y), Width(150), Height(25)), "Party items");
                        y += 25;
                        List<Item> partyItems = new List<Item>();
                        partyItems.Add(new Item(Items.Torch) { Count = 25 });
                        partyItems.Add(new Item(Items.FlyingBoots) { Count = 15 });
                        partyItems.Add(new Item(Items.Antidote) { Count = 10 });
                        partyItems.Add(new Item(Items.HealthPotionS) { Count = 20 });
                        partyItems.Add(new Item(Items.PhoenixFeather) { Count = 10 });
                        // 150 renders as "150+", four characters in a 30-wide label, the widest
                        // count text drawn here.
                        partyItems.Add(new Item(Items.MightyFood) { Count = 150 });
                        currentItem = 0;
                        foreach (var item in partyItems)
                        {
                            // The default tooltip is built first, as in every other party loop,
                            // and is then replaced for one item type.
                            string description = item.Name + "\n" + item.Description;
                            // Only MightyFood gets custom hover text. Every other item in this
                            // list keeps its name and description.
                            if(item.Type == Items.MightyFood)
                            {
                                description = "Mighty Food\nIt gives normally growth upon feeding, but here you can get growth without waiting for the hunger!\nIt costs more food per growth, though.";
                            }
                            // The tooltip passed here is the possibly replaced string. The icon
                            // still comes from the item itself.
                            GUI.Label(new Rect(Width(x + currentItem * 30), Height(y), Width(25), Height(25)), new GUIContent(item.Image, description));
                            GUI.Label(new Rect(Width(x + currentItem * 30), Height(y + 20), Width(30), Height(25)), item.Count + "+");
                            currentItem++;
                        }
                    }
                    // Depth 4 of the Forest mixes None-equipped slots with tier labels and fully
                    // equipped slots.
                    if (CurrentDepth == 4)
                    {
                        List<Item> items = new List<Item>();
                        items.Add(new Item(Items.Wood) { Count = 7 });
                        items.Add(new Item(Items.Herb) { Count = 7 });
                        items.Add(new Item(Items.SpecialWood) { Count = 7 });
                        items.Add(new Item(Items.SacredStone) { Count = 4 });
                        items.Add(new Item(Items.MagicWood) { Count = 4 });
                        items.Add(new Item(Items.ForestBar) { Count = 1 });
                        items.Add(new Item(Items.JungleStone) { Count = 1 });
                        int currentItem = 0;
                        foreach (var item in items)
                        {
                            GUI.Label(new Rect(Width(x + currentItem * 30), Height(y), Width(25), Height(25)), new GUIContent(item.Image, item.Name + "\n" + item.Description));
                            GUI.Label(new Rect(Width(x + currentItem * 30), Height(y + 20), Width(25), Height(25)), new GUIContent(GetCountInfo(item.Count), "Yellow full means many drops, white full means average drops, white almost empty means very rare droprate."));
                            currentItem++;
                        }
                        y += 100;
                        // Equips.None for all three equips. The tier text is supplied by the label
                        // drawn right after, 22 below at y 267.
                        AddPetRecommendation(x, y, "Assassin", Elements.All, Equips.None, Equips.None, Equips.None, FireGem, FireGem, WaterGem);
                        // This label shares x 25 with the slot above, so it stacks under that slot
                        // rather than in a new column.
                        GUI.Label(new Rect(Width(x), Height(y + 22), Width(250), Height(500)), new GUIContent("T4 S+20 equip"));
                        // Earth-limited Defender in the middle column, with three WaterGem values.
                        AddPetRecommendation(x + 80, y, "Defender", Elements.Earth, Equips.ExplodingKnives, Equips.ForestArmor, Equips.ManaCape, WaterGem, WaterGem, WaterGem);
                        AddPetRecommendation(x + 160, y, "Defender", Elements.All, Equips.MythrilShield, Equips.ForestArmor, Equips.AlchemistCape, WaterGem, WaterGem, WaterGem);
                        y += 75;
                        AddPetRecommendation(x, y, "Rogue", Elements.All, Equips.ExplodingKnives, Equips.ForestArmor, Equips.ManaCape, WaterGem, WaterGem, WaterGem);
                        AddPetRecommendation(x + 80, y, "Supporter", Elements.All, Equips.ExplodingKnives, Equips.ForestArmor, Equips.ManaCape, WaterGem, WaterGem, WaterGem);
                        // Another None-equipped slot in the bottom-right column, with its tier
                        // label at y 342.
                        AddPetRecommendation(x + 160, y, "Mage", Elements.All, Equips.None, Equips.None, Equips.None, FireGem, FireGem, FireGem);
                        GUI.Label(new Rect(Width(x + 160), Height(y + 22), Width(250), Height(500)), new GUIContent("T4 S+20 equip"));
                        y += 75;
                        // The depth 4 summary is followed by the 105 step, which puts the heading
                        // at 500.
                        GUI.Label(new Rect(Width(x), Height(y), Width(250), Height(500)), new GUIContent("Dungeon level (avg): 220+, class level: 60+, total growth 150k+\nDuration: 31+ rooms\nDojo stats help, especially for Dif1+\nBoss room needs ~40 levels more."));
                        y += 105;
                        GUI.Label(new Rect(Width(x), Height(y), Width(150), Height(25)), "Party items");
                        y += 25;
                        // Seven party items, the last at x 205, with both talismans at 60.
                        List<Item> partyItems = new List<Item>();
                        partyItems.Add(new Item(Items.Torch) { Count = 60 });
                        partyItems.Add(new Item(Items.FlyingBoots) { Count = 50 });
                        partyItems.Add(new Item(Items.MightyFood) { Count = 150 });
                        partyItems.Add(new Item(Items.HealthPotionS) { Count = 30 });
                        partyItems.Add(new Item(Items.PhoenixFeather) { Count = 20 });
                        partyItems.Add(new Item(Items.WiseTalisman) { Count = 60 });
                        partyItems.Add(new Item(Items.LuckyTalisman) { Count = 60 });
                        currentItem = 0;
                        foreach (var item in partyItems)
                        {
                            GUI.Label(new Rect(Width(x + currentItem * 30), Height(y), Width(25), Height(25)), new GUIContent(item.Image, item.Name + "\n" + item.Description));
                            GUI.Label(new Rect(Width(x + currentItem * 30), Height(y + 20), Width(30), Height(25)), item.Count + "+");
                            currentItem++;
                        }
                    }
                    break;
                    // Mountain is the last case. It closes the switch with the same four-depth
                    // layout.
                    case DungeonTypes.Mountain:
                    // Depth 1 of the Mountain lists five drops, three of them at count 0.
                    if (CurrentDepth == 1)
                    {
                        List<Item> items = new List<Item>();
                        items.Add(new Item(Items.Feather) { Count = 4 });
                        items.Add(new Item(Items.Whetstone) { Count = 2 });
                        items.Add(new Item(Items.BoundFeathers) { Count = 0 });
                        items.Add(new Item(Items.PhoenixFeather) { Count = 0 });
                        items.Add(new Item(Items.SacredStone) { Count = 0 });
                        int currentItem = 0;
                        foreach (var item in items)
                        {
                            GUI.Label(new Rect(Width(x + currentItem * 30), Height(y), Width(25), Height(25)), new GUIContent(item.Image, item.Name + "\n" + item.Description));
                            GUI.Label(new Rect(Width(x + currentItem * 30), Height(y + 20), Width(25), Height(25)), new GUIContent(GetCountInfo(item.Count), "Yellow full means many drops, white full means average drops, white almost empty means very rare droprate."));
                            currentItem++;
                        }
                        y += 100;
                        // One class slot and two Wind-limited "Any" slots make up the top row.
                        AddPetRecommendation(x, y, "Blacksmith", Elements.All);
                        AddPetRecommendation(x + 80, y, "Any", Elements.Wind);
                        AddPetRecommendation(x + 160, y, "Any", Elements.Wind);
                        y += 75;
                        // In row two, only the first slot carries an element argument (All). The
                        // other two are text.
                        AddPetRecommendation(x, y, "Any", Elements.All);
                        GUI.Label(new Rect(Width(x + 80), Height(y), Width(250), Height(500)), new GUIContent("Any"));
                        GUI.Label(new Rect(Width(x + 160), Height(y), Width(250), Height(500)), new GUIContent("Any"));
                        y += 75;
                        GUI.Label(new Rect(Width(x), Height(y), Width(250), Height(500)), new GUIContent("Dungeon level (avg): 10+; +3-4 levels per difficulty, class level: 0+\nDuration: 6+ rooms\n"));
                        y += 70;
                        GUI.Label(new Rect(Width(x), Height(y), Width(150), Height(25)), "Party items");
                        y += 25;
                        List<Item> partyItems = new List<Item>();
                        partyItems.Add(new Item(Items.FlyingBoots) { Count = 10 });
                        currentItem = 0;
                        foreach (var item in partyItems)
                        {
                            GUI.Label(new Rect(Width(x + currentItem * 30), Height(y), Width(25), Height(25)), new GUIContent(item.Image, item.Name + "\n" + item.Description));
                            GUI.Label(new Rect(Width(x + currentItem * 30), Height(y + 20), Width(30), Height(25)), item.Count + "+");
                            currentItem++;
                        }
                    }
                    // Depth 2 of the Mountain has six drops, ending with MagicFeather at count 0.
                    if (CurrentDepth == 2)
                    {
                        List<Item> items = new List<Item>();
                        items.Add(new Item(Items.Feather) { Count = 6 });
                        items.Add(new Item(Items.Whetstone) { Count = 4 });
                        items.Add(new Item(Items.BoundFeathers) { Count = 1 });
                        items.Add(new Item(Items.SacredStone) { Count = 1 });
                        items.Add(new Item(Items.PhoenixFeather) { Count = 1 });
                        items.Add(new Item(Items.MagicFeather) { Count = 0 });
                        int currentItem = 0;
                        foreach (var item in items)
                        {
                            GUI.Label(new Rect(Width(x + currentItem * 30), Height(y), Width(25), Height(25)), new GUIContent(item.Image, item.Name + "\n" + item.Description));
                            GUI.Label(new Rect(Width(x + currentItem * 30), Height(y + 20), Width(25), Height(25)), new GUIContent(GetCountInfo(item.Count), "Yellow full means many drops, white full means average drops, white almost empty means very rare droprate."));
                            currentItem++;
                        }
                        y += 100;
                        // Two Defender slots with identical equips and gem differ only in element
                        // (All and Wind).
                        AddPetRecommendation(x, y, "Defender", Elements.All, Equips.SteelSword, Equips.SteelArmor, Equips.SteelRing, WaterGem);
                        AddPetRecommendation(x + 80, y, "Rogue", Elements.Wind, Equips.ThunderingKnives, Equips.StormArmor, Equips.SteelRing, WindGem);
                        AddPetRecommendation(x + 160, y, "Defender", Elements.Wind, Equips.SteelSword, Equips.SteelArmor, Equips.SteelRing, WaterGem);
                        y += 75;
                        AddPetRecommendation(x, y, "Supporter", Elements.All, Equips.FlameSword, Equips.StormArmor, Equips.StormRing, FireGem);
                        // The right-column Mage is drawn before the middle slot. Where each one
                        // lands comes from the x argument passed, so the call order does not move
                        // either slot.
                        AddPetRecommendation(x + 160, y, "Mage", Elements.Fire, Equips.FlameSword, Equips.FlameArmor, Equips.FlameGloves, FireGem);
                        // The middle slot of row two, x 105, is an element-free "Any" drawn
                        // through AddPetRecommendation.
                        AddPetRecommendation(x + 80, y, "Any", Elements.All);
                        y += 75;
                        GUI.Label(new Rect(Width(x), Height(y), Width(250), Height(500)), new GUIContent("Dungeon level (avg): 40+; +4-5 levels per difficulty, class level: 8+\nDuration: 16+ rooms\n"));
                        y += 70;
                        GUI.Label(new Rect(Width(x), Height(y), Width(150), Height(25)), "Party items");
                        y += 25;
                        // Four party items, 20 Ginger among them.
                        List<Item> partyItems = new List<Item>();
                        partyItems.Add(new Item(Items.FlyingBoots) { Count = 25 });
                        partyItems.Add(new Item(Items.Ginger) { Count = 20 });
                        partyItems.Add(new Item(Items.HealthPotionX) { Count = 20 });
                        partyItems.Add(new Item(Items.PhoenixFeather) { Count = 10 });
                        currentItem = 0;
                        foreach (var item in partyItems)
                        {
                            GUI.Label(new Rect(Width(x + currentItem * 30), Height(y), Width(25), Height(25)), new GUIContent(item.Image, item.Name + "\n" + item.Description));
                            GUI.Label(new Rect(Width(x + currentItem * 30), Height(y + 20), Width(30), Height(25)), item.Count + "+");
                            currentItem++;
                        }
                    }
                    // Depth 3 of the Mountain keeps five drops and one free-text slot.
                    if (CurrentDepth == 3)
                    {
                        List<Item> items = new List<Item>();
                        items.Add(new Item(Items.Feather) { Count = 7 });
                        items.Add(new Item(Items.Whetstone) { Count = 6 });
                        items.Add(new Item(Items.BoundFeathers) { Count = 5 });
                        items.Add(new Item(Items.SacredStone) { Count = 3 });
                        items.Add(new Item(Items.MagicFeather) { Count = 1 });
                        int currentItem = 0;
                        foreach (var item in items)
                        {
                            GUI.Label(new Rect(Width(x + currentItem * 30), Height(y), Width(25), Height(25)), new GUIContent(item.Image, item.Name + "\n" + item.Description));
                            GUI.Label(new Rect(Width(x + currentItem * 30), Height(y + 20), Width(25), Height(25)), new GUIContent(GetCountInfo(item.Count), "Yellow full means many drops, white full means average drops, white almost empty means very rare droprate."));
                            currentItem++;
                        }
                        y += 100;
                        AddPetRecommendation(x, y, "Rogue", Elements.Wind, Equips.BurstingKnives, Equips.HurricaneArmor, Equips.AlchemistCape, FireGem, WaterGem, NeutralGem);
                        AddPetRecommendation(x + 80, y, "Defender", Elements.Wind, Equips.TitaniumSword, Equips.TitaniumArmor, Equips.TitaniumRing, WaterGem, EarthGem, NeutralGem);
                        // A Defender limited to Neutral, with three gems that repeat WaterGem.
                        AddPetRecommendation(x + 160, y, "Defender", Elements.Neutral, Equips.BurstingKnives, Equips.TitaniumArmor, Equips.AlchemistCape, WaterGem, EarthGem, WaterGem);
                        y += 75;
                        AddPetRecommendation(x, y, "Supporter", Elements.Neutral, Equips.BurstingKnives, Equips.HurricaneArmor, Equips.AlchemistCape, FireGem, WaterGem, WindGem);
                        AddPetRecommendation(x + 80, y, "Mage", Elements.Fire, Equips.InfernoSword, Equips.TitaniumArmor, Equips.InfernoGloves, FireGem, WindGem, WaterGem);
                        // Free-text slot at x 185, y 320, with the tier hint under it at 342.
                        GUI.Label(new Rect(Width(x + 160), Height(y), Width(250), Height(500)), new GUIContent("Any"));
                        GUI.Label(new Rect(Width(x + 160), Height(y + 22), Width(250), Height(500)), new GUIContent("T3 S+10 equip"));
                        y += 75;
                        // This summary uses the smallest figures of the depth 3 texts. It is
                        // followed by the 80 step.
                        GUI.Label(new Rect(Width(x), Height(y), Width(250), Height(500)), new GUIContent("Dungeon level (avg): 85+; +5-7 levels per difficulty, class level: 22+, total growth 20k+\nDuration: 30+ rooms\n"));
                        y += 80;
                        GUI.Label(new Rect(Width(x), Height(y), Width(150), Height(25)), "Party items");
                        y += 25;
                        // Four party items, the heading at 475 and icons at 500.
                        List<Item> partyItems = new List<Item>();
                        partyItems.Add(new Item(Items.FlyingBoots) { Count = 25 });
                        partyItems.Add(new Item(Items.Ginger) { Count = 20 });
                        partyItems.Add(new Item(Items.HealthPotionS) { Count = 20 });
                        partyItems.Add(new Item(Items.PhoenixFeather) { Count = 10 });
                        currentItem = 0;
                        foreach (var item in partyItems)
                        {
                            GUI.Label(new Rect(Width(x + currentItem * 30), Height(y), Width(25), Height(25)), new GUIContent(item.Image, item.Name + "\n" + item.Description));
                            GUI.Label(new Rect(Width(x + currentItem * 30), Height(y + 20), Width(30), Height(25)), item.Count + "+");
                            currentItem++;
                        }
                    }
                    // Depth 4 of the Mountain has two None-equipped Mage slots, each with its own
                    // tier label.
                    if (CurrentDepth == 4)
                    {
                        List<Item> items = new List<Item>();
                        items.Add(new Item(Items.Feather) { Count = 7 });
                        items.Add(new Item(Items.Whetstone) { Count = 7 });
                        items.Add(new Item(Items.BoundFeathers) { Count = 7 });
                        items.Add(new Item(Items.SacredStone) { Count = 4 });
                        items.Add(new Item(Items.MagicFeather) { Count = 4 });
                        // The two count-1 drops take the last two columns.
                        items.Add(new Item(Items.HurricaneBar) { Count = 1 });
                        items.Add(new Item(Items.SkyStone) { Count = 1 });
                        int currentItem = 0;
                        foreach (var item in items)
                        {
                            GUI.Label(new Rect(Width(x + currentItem * 30), Height(y), Width(25), Height(25)), new GUIContent(item.Image, item.Name + "\n" + item.Description));
                            GUI.Label(new Rect(Width(x + currentItem * 30), Height(y + 20), Width(25), Height(25)), new GUIContent(GetCountInfo(item.Count), "Yellow full means many drops, white full means average drops, white almost empty means very rare droprate."));
                            currentItem++;
                        }
                        y += 100;
                        AddPetRecommendation(x, y, "Rogue", Elements.All, Equips.ExplodingKnives, Equips.MythrilArmor, Equips.AlchemistCape, WaterGem, WaterGem, WaterGem);
                        // The middle and right slots receive identical Defender arguments.
                        AddPetRecommendation(x + 80, y, "Defender", Elements.All, Equips.MythrilShield, Equips.TitaniumArmor, Equips.MythrilRing, WaterGem, WaterGem, WaterGem);
                        AddPetRecommendation(x + 160, y, "Defender", Elements.All, Equips.MythrilShield, Equips.TitaniumArmor, Equips.MythrilRing, WaterGem, WaterGem, WaterGem);
                        y += 75;
                        AddPetRecommendation(x, y, "Supporter", Elements.All, Equips.ExplodingKnives, Equips.SkyArmor, Equips.AlchemistCape, WaterGem, WaterGem, WaterGem);
                        // Equips.None with three gems. The label on the next line adds the tier
                        // requirement 22 below the slot.
                        AddPetRecommendation(x + 80, y, "Mage", Elements.All, Equips.None, Equips.None, Equips.None, FireGem, WaterGem, WaterGem);
                        GUI.Label(new Rect(Width(x + 80), Height(y + 22), Width(250), Height(500)), new GUIContent("T4 S+20 equip"));
                        // The same Mage again in the right column, with its tier label at x 185, y
                        // 342.
                        AddPetRecommendation(x + 160, y, "Mage", Elements.All, Equips.None, Equips.None, Equips.None, FireGem, WaterGem, WaterGem);
                        GUI.Label(new Rect(Width(x + 160), Height(y + 22), Width(250), Height(500)), new GUIContent("T4 S+20 equip"));
                        y += 75;
                        // The four-line summary shared by all depth 4 blocks, followed by the 105
                        // step.
                        GUI.Label(new Rect(Width(x), Height(y), Width(250), Height(500)), new GUIContent("Dungeon level (avg): 220+, class level: 60+, total growth 150k+\nDuration: 31+ rooms\nDojo stats help, especially for Dif1+\nBoss room needs ~40 levels more."));
                        y += 105;
                        GUI.Label(new Rect(Width(x), Height(y), Width(150), Height(25)), "Party items");
                        y += 25;
                        // Six party items, the heading at 500 and icons at 525.
                        List<Item> partyItems = new List<Item>();
                        partyItems.Add(new Item(Items.FlyingBoots) { Count = 50 });
                        partyItems.Add(new Item(Items.HealthPotionS) { Count = 30 });
                        partyItems.Add(new Item(Items.PhoenixFeather) { Count = 20 });
                        partyItems.Add(new Item(Items.LuckyTalisman) { Count = 60 });
                        partyItems.Add(new Item(Items.WiseTalisman) { Count = 60 });
                        // FreezingBomb is the sixth and last party item, drawn at x 175.
                        partyItems.Add(new Item(Items.FreezingBomb) { Count = 30 });
                        currentItem = 0;
                        foreach (var item in partyItems)
                        {
                            GUI.Label(new Rect(Width(x + currentItem * 30), Height(y), Width(25), Height(25)), new GUIContent(item.Image, item.Name + "\n" + item.Description));
                            GUI.Label(new Rect(Width(x + currentItem * 30), Height(y + 20), Width(30), Height(25)), item.Count + "+");
                            currentItem++;
                        }
                    }
                    // Leaving the Mountain case ends the switch. Nothing is drawn after the
                    // selected block, and y is local, so the next call starts again at 120.
                    break;
            }
        }
    }
}
