/*
 * Builds the fixed list of challenge dungeons: InitChallengeDungeons creates seven Dungeon
 * entries, each setting only a type, an element and a player-facing description, and then stores
 * the list in ChallengeDungeons. The list is filled locally and assigned only after all entries
 * are added. Each call replaces any earlier list with new instances.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Dungeons
{
    public partial class Dungeon: Serializer
    {
        /// <summary>
        /// Sets ChallengeDungeons to a new list each time it runs, so entries from an earlier call
        /// are not kept or merged.
        /// </summary>
        public static void InitChallengeDungeons()
        {
            // Entries keep the order they are added: elemental, neutral, water, fire, wind, earth,
            // then test dummy.
            var dungeons = new List<Dungeon>();
            // The multi-room challenge is tagged Neutral, since its description covers rooms of
            // the other elements rather than one element.
            dungeons.Add(new Dungeon() { Type = DungeonTypes.ElementalChallenge, Element = Elements.Neutral, Description = "In this challenge you will fight for 5 rooms, in each room the challenge of one other element.\nYour pets will start with full health at the beginning of each room and you will receive rewards depending on how well you do on all rooms combined." });
            // Only Type tells the two Neutral-element challenges apart, so Type rather than
            // Element should be used to pick one.
            dungeons.Add(new Dungeon() { Type = DungeonTypes.NeutralChallenge, Element = Elements.Neutral, Description = "In this challenge you will fight Seiryuu with 1 billion health.\nHe has 50 defense, 100 of every element. The boss will reflect 5% of any damage you do and attack you normally. The reflect damage increases by 5% every turn.\nThe goal is to do as much damage as possible before either your pets die or you reach turn 100." });
            // The element of each single-boss challenge matches the boss element its description
            // names.
            dungeons.Add(new Dungeon() { Type = DungeonTypes.WaterChallenge, Element = Elements.Water, Description = "In this challenge you will fight Queen Slime with 1 billion health.\nShe will summon 5 new monsters every turn. The summoned monsters will become stronger every turn.\nYour pets are also constantly in quagmire and have halved speed.The goal is to do as much damage as possible before either your pets die or you reach turn 100." });
            dungeons.Add(new Dungeon() { Type = DungeonTypes.FireChallenge, Element = Elements.Fire, Description = "In this challenge you will fight Suzaku with 1 billion health.\nHe has 50 defense, 500 fire, 0 of every other element. The boss will hit two pets per action and his attack and fire increases every turn. Your pets will also constantly burn and lose 10% health every turn. Burn changes attacks to fire element.\nThe goal is to receive, and do as much damage as possible before either your pets die or you reach turn 100." });
            dungeons.Add(new Dungeon() { Type = DungeonTypes.WindChallenge, Element = Elements.Wind, Description = "In this challenge you will fight Byakko with 1 billion health.\nHe has 50 defense, 500 wind, 0 of every other element and hits all your pets with every action. His defense and speed increases every turn.\nYou can't def break this boss.\nThe goal is to do as much damage as possible before either your pets die or you reach turn 100." });

            dungeons.Add(new Dungeon() { Type = DungeonTypes.EarthChallenge, Element = Elements.Earth, Description = "In this challenge you will fight Genbu with 1 billion health.\nHe has 99999 defense, 500 earth, 0 of every other element. The boss will attack with an earthquake which hits all your pets every turn. His attack and earth increases every turn. If any of your pets falls below 50% of max health, their speed is reduced by half.\nThe goal is to do as much damage as possible before either your pets die or you reach turn 100." });
            // Apart from its description, this entry is set up like the others; only its Type
            // separates it from the real challenges.
            dungeons.Add(new Dungeon() { Type = DungeonTypes.TestDummy, Element = Elements.Neutral, Description = "This is not a challenge boss like the others, it needs no tries. here you fight a test dummy so you can test your team.\nThe base stats of the enemy are 0 attack, 500 defense, 1500 speed and 5000 of each element.\nYou can take party items with you to change its stats: Iron Ore = attack, Iron Bar = defense, Whet Stone = Speed, Ice Block = Water, Hot Stone = Fire, Feather = Wind, Wood = Earth.\nThe highscore for highest damage is only taken if you take no items with you." });

            // The list is assigned only after all seven entries are added.
            ChallengeDungeons = dungeons;
        }
    }
}
