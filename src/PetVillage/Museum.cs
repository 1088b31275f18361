/*
 * Holds the player's event statues, saves them as a tagged base64 string and turns their levels
 * into speed bonuses. Deserialize reads each '&'-separated statue entry and then calls Init, which
 * recomputes the bonuses from scratch. Init must run again whenever a statue's level changes, as
 * Statue.Upgrade does after a successful upgrade.
 */
using Assets.Scripts.Dungeons;
using Assets.Scripts.Gui;
using Assets.Scripts.Helper;
using Assets.Scripts.Data;
using System;
using System.Text;
using UnityEngine;
using System.Collections.Generic;

namespace Assets.Scripts.PetVillage
{
    public class Museum : Serializer
    {
        public List<Statue> Statues = new List<Statue>();
        /// <summary>
        /// Starts at 1 and grows by 0.005 per Easter2024 statue level. Init recomputes it, and
        /// Serialize does not write it.
        /// </summary>
        public CDouble MightSpeedMulti = 1;
        public CDouble RTISpeedMulti = 1;
        /// <summary>
        /// A percentage, not a multiplier: each Summer2024 statue level adds 5.
        /// </summary>
        public CDouble BuildingSpeedPercent = 0;
        public Museum() { }

        public Museum(String base64String)
        {
            this.Deserialize(base64String);
        }

        public string Serialize()
        {
            StringBuilder sb = new StringBuilder();

            // Only the statue list is saved, under key a; the three bonus fields are rebuilt by
            // Init after loading.
            Conv.AppendList<Statue>(sb, this.Statues, "a");
            var result = sb.ToString();
            var base64 = Conv.ToBase64(result, typeof(Museum).Name);
            return base64;
        }

        public void Deserialize(string base64String)
        {
            if (string.IsNullOrEmpty(base64String))
            {
                Log.Error("Museum.Deserialize with empty value!");
            }

            String[] parts = Conv.StringPartsFromBase64(base64String, typeof(Museum).Name);
            var statuesString = Conv.getStringFromParts(parts, "a");
            // Entries are split on '&' and empty pieces are skipped, so a trailing separator adds
            // no statue. Parsed statues are appended to the current list.
            foreach (var statueString in statuesString.Split('&'))
            {
                if (!string.IsNullOrEmpty(statueString))
                {
                    Statues.Add(new Statue(statueString));
                }
            }
            this.Init();
        }

        public void Init()
        {
            // The reset before summing keeps repeated calls from stacking. Example: one Easter2024
            // statue at level 20 gives 1 + 0.005 × 20 = 1.1, and one Summer2024 statue at level 4
            // gives an RTI multiplier of 1.02 and a building bonus of 20.
            this.MightSpeedMulti = 1;
            this.RTISpeedMulti = 1;
            this.BuildingSpeedPercent = 0;
            foreach (var statue in this.Statues)
            {
                if (statue.Type == StatueType.Easter2024)
                {
                    this.MightSpeedMulti += 0.005 * statue.Level;
                }
                else if (statue.Type == StatueType.Summer2024)
                {
                    this.RTISpeedMulti += 0.005 * statue.Level;
                    this.BuildingSpeedPercent += 5 * statue.Level;
                }
            }
        }

        public int StatueCount(StatueType type)
        {
            int count = 0;
            foreach (var statue in this.Statues)
            {
                if (statue.Type == type)
                {
                    count++;
                }
            }
            return count;
        }

        public List<Statue> GetStatues(StatueType type)
        {
            // Returns a new list, so adding to it leaves Statues unchanged, but the Statue objects
            // inside are shared with the museum.
            List<Statue> statues = new List<Statue>();
            foreach (var statue in this.Statues)
            {
                if (statue.Type == type)
                {
                    statues.Add(statue);
                }
            }
            return statues;
        }
    }
}
