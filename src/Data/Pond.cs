/*
 * Groups the fish that can be caught in each kind of pond. Init rebuilds Fishes from a switch on
 * the pond's Type and then runs Init on every fish. That fills the shared Fish catalog on first
 * use and copies each fish's stats from it. The constructor calls Init, so a new pond is ready to
 * use at once.
 */
using Assets.Scripts.Data;
using Assets.Scripts.Dungeons;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Data
{
    public class Pond
    {
        public PondType Type;
        /// <summary>
        /// Replaced by a new list on every Init, so a caller still holding the old list or its Fish
        /// objects will not see the rebuilt ones.
        /// </summary>
        public List<Fish> Fishes = new List<Fish>();

        public Pond(PondType type)
        {
            Type = type;
            Init();
        }

        public void Init()
        {
            // Each call starts from an empty list, so running Init again never duplicates fish;
            // the new Fish objects also start with TotalCaught at 0.
            Fishes = new List<Fish>();
            switch (Type)
            {
                case PondType.NewPond:
                    Fishes.Add(new Fish(Items.Boots));
                    Fishes.Add(new Fish(Items.Shrimp));
                    Fishes.Add(new Fish(Items.Clam));
                    Fishes.Add(new Fish(Items.Snout));
                    Fishes.Add(new Fish(Items.Crab));
                    break;
                case PondType.LazyPond:
                    Fishes.Add(new Fish(Items.LazyRinny));
                    Fishes.Add(new Fish(Items.Squeeny));
                    Fishes.Add(new Fish(Items.Seastar));
                    Fishes.Add(new Fish(Items.GreenJelly));
                    break;
                case PondType.KindPond:
                    Fishes.Add(new Fish(Items.Perch));
                    Fishes.Add(new Fish(Items.Mackerel));
                    Fishes.Add(new Fish(Items.Trout));
                    Fishes.Add(new Fish(Items.RedCarp));
                    break;
                case PondType.StupidPond:
                    Fishes.Add(new Fish(Items.Fishbone));
                    Fishes.Add(new Fish(Items.Bottlefish));
                    Fishes.Add(new Fish(Items.Eyefish));
                    Fishes.Add(new Fish(Items.PondEye));
                    Fishes.Add(new Fish(Items.Gremifi));
                    break;
                case PondType.SadPond:
                    Fishes.Add(new Fish(Items.Crappy));
                    Fishes.Add(new Fish(Items.Bigmofi));
                    Fishes.Add(new Fish(Items.Sadfish));
                    Fishes.Add(new Fish(Items.SadShark));
                    Fishes.Add(new Fish(Items.EyeOfJelly));
                    break;
                case PondType.MidlifePond:
                    Fishes.Add(new Fish(Items.Poisonperch));
                    Fishes.Add(new Fish(Items.Squid));
                    Fishes.Add(new Fish(Items.MidlifeFish));
                    Fishes.Add(new Fish(Items.Moonfish));
                    break;
                case PondType.KinkyPond:
                    Fishes.Add(new Fish(Items.PoisonGill));
                    Fishes.Add(new Fish(Items.GreenCarp));
                    Fishes.Add(new Fish(Items.KinkyFish));
                    Fishes.Add(new Fish(Items.QueenSatchy));
                    break;
                case PondType.GreatPond:
                    Fishes.Add(new Fish(Items.RedBetta));
                    Fishes.Add(new Fish(Items.SpeedySpearFish));
                    Fishes.Add(new Fish(Items.MightyCarp));
                    Fishes.Add(new Fish(Items.Fugu));
                    break;
                case PondType.SacredPond:
                    Fishes.Add(new Fish(Items.Goldfish));
                    Fishes.Add(new Fish(Items.GoldenRinny));
                    Fishes.Add(new Fish(Items.Smilefish));
                    Fishes.Add(new Fish(Items.Bluecarp));
                    break;
                case PondType.FinalPond:
                    Fishes.Add(new Fish(Items.Spiketuna));
                    Fishes.Add(new Fish(Items.RainbowFish));
                    Fishes.Add(new Fish(Items.Anglerfish));
                    Fishes.Add(new Fish(Items.Kraken));
                    break;
                // A pond type not listed here ends with an empty Fishes list.
                default:
                    break;
            }

            // This loop is needed because the Fish(Items) constructor does not call Init. Without
            // it, each fish would keep its field defaults, such as Rarity 0 and BaseCatchTime
            // 5000, and would have no name. Since TotalCaught is 0 at this point, every name comes
            // out as ???.
            foreach (var fish in Fishes)
            {
                fish.Init();
            }
        }
    }
}
