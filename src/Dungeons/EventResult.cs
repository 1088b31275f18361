/*
 * Holds one dungeon event's outcome: its kinds, texts, gained items, growth, GP, pet stones and
 * whether a lucky draw was gained.
 */
using System.Collections.Generic;
using Assets.Scripts.Data;
using Assets.Scripts.Helper;

namespace Assets.Scripts.Dungeons
{
    public class EventResult
    {
        public EventResults Type;
        public string InfoText = "";

        public List<Item> GainedItems = new List<Item>();

        public CDouble GrowthGained = 0;

        public bool LuckyDrawGained;

        public CDouble GPgained = 0;
        public Events EventType;
        public CDouble PetStonesGained = 0;

        public string DescResult = "";
    }
}
