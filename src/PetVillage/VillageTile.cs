/*
 * Models one cell of the village grid. A cell has a ground layer, an optional top layer, flip
 * flags for drawing, an optional placed pet, a level and a timed upgrade. Serialize and
 * Deserialize store the layout and level under a VillageBuilding tag, and Init then derives the
 * display name, description and pet image. Textures load on first access and are cached.
 * IsUnlocked decides which top-layer types can be used, and UpdateDuration advances an upgrade by
 * elapsed milliseconds until the level rises.
 */
using Assets.Scripts.Dungeons;
using Assets.Scripts.Gui;
using Assets.Scripts.Helper;
using Assets.Scripts.Data;
using System;
using System.Text;
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

namespace Assets.Scripts.PetVillage
{
    public class VillageTile : Serializer
    {
        public TileType LayerBottom;
        /// <summary>
        /// TileType.None here means nothing stands on the tile, which is what CanPlacePet checks.
        /// </summary>
        public TileType LayerTop;
        public bool BottomFlipped;
        public bool TopFlipped;
        public bool PetFlipped;
        public int Position;
        public bool IsUpgrading;
        /// <summary>
        /// None means no pet is placed; SetPetImage then leaves PetImage untouched.
        /// </summary>
        public PetType PetId = PetType.None;

        /// <summary>
        /// Level also scales the upgrade time computed in UpdateDuration.
        /// </summary>
        public CDouble Level = 0;
        /// <summary>
        /// Milliseconds accumulated for the running upgrade. Serialize does not write it, so it
        /// starts at 0 after loading.
        /// </summary>
        public CDouble CurrentDuration = 0;
        public string Name = "";
        public string Description = "";
        public List<Item> CostToBuild = new List<Item>();
        public List<Data.Pet> Pets = new List<Data.Pet>();
        /// <summary>
        /// Upgrade length in milliseconds; 0 means it has not been computed yet for the current
        /// upgrade.
        /// </summary>
        public CDouble TotalDuration = 0;
        private Texture2D imageBottom;
        private Texture2D imageTop;
        public Texture2D PetImage;
        /// <summary>
        /// Caches the class-level scan in IsUnlocked; once it is true it stays true for this tile.
        /// </summary>
        private bool Hascl51Pets = false;
        public VillageTile() { }

        public VillageTile(String base64String)
        {
            this.Deserialize(base64String);
        }

        public string Serialize()
        {
            StringBuilder sb = new StringBuilder();

            // Each value is written under a one-letter key that Deserialize reads back. Durations,
            // name, description and textures are not written.
            Conv.AppendValue(sb, "a", (int)this.LayerBottom);
            Conv.AppendValue(sb, "c", this.Level.Serialize());
            Conv.AppendValue(sb, "d", this.Position);
            Conv.AppendValue(sb, "e", this.IsUpgrading);
            Conv.AppendValue(sb, "f", (int)this.PetId);
            Conv.AppendValue(sb, "g", (int)this.LayerTop);
            Conv.AppendValue(sb, "h", this.BottomFlipped);
            Conv.AppendValue(sb, "i", this.TopFlipped);
            Conv.AppendValue(sb, "j", this.PetFlipped);


            var result = sb.ToString();
            // The tag is the fixed text VillageBuilding, not the class name, and it must match the
            // one in Deserialize.
            var base64 = Conv.ToBase64(result, "VillageBuilding");
            return base64;
        }

        public void Deserialize(string base64String)
        {
            if (string.IsNullOrEmpty(base64String))
            {
                Log.Error("VillageBuilding.Deserialize with empty value!");
            }
            String[] parts = Conv.StringPartsFromBase64(base64String, "VillageBuilding");
            this.LayerBottom = (TileType)Conv.getIntFromParts(parts, "a");
            this.Level = Conv.getCDoubleFromParts(parts, "c");
            this.Position = Conv.getIntFromParts(parts, "d");
            this.IsUpgrading = Conv.getBoolFromParts(parts, "e");
            // Deserialize does not call Init, so Name, Description and PetImage stay as they were
            // until Init runs.
            this.PetId = (PetType)Conv.getIntFromParts(parts, "f");
            this.LayerTop = (TileType)Conv.getIntFromParts(parts, "g");
            this.BottomFlipped = Conv.getBoolFromParts(parts, "h");
            this.TopFlipped = Conv.getBoolFromParts(parts, "i");
            this.PetFlipped = Conv.getBoolFromParts(parts, "j");
        }

        public bool CanPlacePet
        {
            get
            {
                return this.LayerTop == TileType.None;
            }
        }

        public bool IsBuilding
        {
            get
            {
                // Top-layer values 1 to 99 count as buildings. 0 is None, and values of 100 and
                // above are not buildings here; for example, value 5 returns true.
                return (int)this.LayerTop < 100 && (int)this.LayerTop != 0;
            }
        }

        public override string ToString()
        {
            return this.LayerBottom.ToString() + ", pos: " + this.Position.ToString();
        }

        public Texture2D ImageBottom
        {
            get
            {
                // The texture is loaded once and cached, so changing LayerBottom later keeps the
                // old texture until the setter assigns null or a new one.
                if (this.imageBottom == null)
                {
                    this.imageBottom = (Texture2D)Resources.Load("Gui/village/" + this.LayerBottom.ToString(), typeof(Texture2D));
                }

                return this.imageBottom;
            }
            set
            {
                this.imageBottom = value;
            }
        }

        public Texture2D ImageTop
        {
            get
            {
                // The same caching applies: after a change to LayerTop, the old texture stays
                // until ImageTop is set.
                if (this.imageTop == null)
                {
                    this.imageTop = (Texture2D)Resources.Load("Gui/village/" + this.LayerTop.ToString(), typeof(Texture2D));
                }

                return this.imageTop;
            }
            set
            {
                this.imageTop = value;
            }
        }

        public void Init(GameState state)
        {
            // The name comes from the top layer when there is one, else from the bottom layer;
            // with both None it keeps its previous value.
            if (this.LayerTop != TileType.None)
            {
                this.Name = this.LayerTop.ToString().SpaceBeforeUppercase();
            }
            else if (this.LayerBottom != TileType.None)
            {
                this.Name = this.LayerBottom.ToString().SpaceBeforeUppercase();
            }
            // Only the types listed here set a description; any other top layer, including None,
            // leaves Description as it was.
            switch (this.LayerTop)
            {
                case TileType.Fishing:
                    this.Description = "You can fish here to improve the growth your pets gain from pet food.";
                    break;
                case TileType.Tavern:
                    this.Description = "You can send pets to do quests for many different rewards here";
                    break;
                case TileType.VillageCenter:
                    this.Description = "Function not implemented yet, but you can place it already";
                    break;
                case TileType.Dojo:
                    this.Description = "Requires pets with class level above 50. There you can improve dungeon stats of your pets.";
                    break;
                case TileType.MaterialFactory:
                    this.Description = "Function not implemented yet, but you can place it already";
                    break;
                case TileType.SnackBar:
                    this.Description = "Function not implemented yet, but you can place it already";
                    break;
                case TileType.Forge:
                    this.Description = "Function not implemented yet, but you can place it already";
                    break;
                case TileType.AlchemyHut:
                    this.Description = "Function not implemented yet, but you can place it already";
                    break;
                case TileType.Tailor:
                    this.Description = "Function not implemented yet, but you can place it already";
                    break;
                case TileType.HuntersGuild:
                    this.Description = "Function not implemented yet, but you can place it already";
                    break;
                case TileType.CrystalTower:
                    this.Description = "Function not implemented yet, but you can place it already";
                    break;
                case TileType.StrategyRoom:
                    this.Description = "You can set your pet stats here and improve dungeon stats of pets.";
                    break;
                case TileType.BattleTent:
                    this.Description = "Function not implemented yet, but you can place it already";
                    break;
                case TileType.Museum:
                    this.Description = "Shows statues you received from events and maybe future other stuff which can give boosts to different game content.";
                    break;
            }
            // SetPetImage runs last and relies on PetId being set, for example by Deserialize.
            this.SetPetImage(state);
        }

        public bool IsUnlocked()
        {
            // While no pet above class level 50 has been found, every call scans all pets; once
            // one is found, later calls skip the scan.
            if (!this.Hascl51Pets)
            {
                foreach (var pet in App.State.Ext.AllPets)
                {
                    if (pet.Dungeon.Class.Level > 50)
                    {
                        this.Hascl51Pets = true;
                    }
                }
            }
            var res = false;
            // Fishing, Tavern, StrategyRoom and Museum are always unlocked, and Dojo needs a pet
            // above class level 50. Every other type, including None, returns false.
            switch (this.LayerTop)
            {
                case TileType.Fishing:
                    res = true;
                    break;
                case TileType.Tavern:
                    res = true;
                    break;
                case TileType.Dojo:
                    res = this.Hascl51Pets;
                    break;
                case TileType.StrategyRoom:
                    res = true;
                    break;
                case TileType.Museum:
                    res = true;
                    break;
            }
            return res;
        }

        public void SetPetImage(GameState state)
        {
            if (this.PetId == PetType.None)
            {
                return;
            }

            // Takes the first pet whose type matches PetId.
            var pet = state.Ext.AllPets.FirstOrDefault(x => x.TypeEnum == this.PetId);
            this.PetImage = pet.Image;
        }

        public void UpdateDuration(CDouble ms)
        {
            // Time is counted only while an upgrade is running.
            if (!this.IsUpgrading)
            {
                return;
            }
            if (TotalDuration == 0)
            {
                // Two hours in milliseconds times (1 + Level): level 0 takes 7,200,000 ms and
                // level 2 takes 21,600,000 ms. It is computed once per upgrade, so a Level change
                // in the middle of an upgrade does not alter it.
                TotalDuration = 2 * 60 * 60 * 1000 * (1 + this.Level);
            }
            this.CurrentDuration += ms;
            // When the upgrade completes, the level rises, TotalDuration and CurrentDuration are
            // cleared and the upgrade ends.
            if (this.CurrentDuration > this.TotalDuration)
            {
                // Completion needs strictly more than the total, and any time beyond it is
                // dropped, not carried over to a later upgrade.
                TotalDuration = 0;
                this.CurrentDuration = 0;
                this.IsUpgrading = false;
                this.Level++;
            }
        }
    }
}
