/*
 * Models a collectible pet card with four side values and an element, and builds the card lists
 * used for decks and battles. InitAllCards loads the base stats table into the shared AllCards
 * list. Init then copies stats from the matching entry onto a card, so the table has to be loaded
 * before cards are created or deserialized; otherwise the error is logged and a new card keeps
 * zero stats. Only Type and IsInDeck are serialized, and Init rebuilds the stats and image on
 * load. GetOpponentCards picks an opponent deck whose strength scales with the god type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace Assets.Scripts.Data
{
    public class PetCard:Serializer
    {
        /// <summary>
        /// Base stats table with one entry per pet type. InitAllCards replaces it wholesale, and
        /// Init reads from it.
        /// </summary>
        public static List<PetCard> AllCards = new List<PetCard>();
        
        public PetType Type = PetType.None;

        /// <summary>
        /// Owner during a battle. A capture flips it, and PetCardBattle.Start resets it to true for
        /// the player's deck cards.
        /// </summary>
        public bool IsPlayerCard = true;
        public bool IsInDeck;
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;
        public Texture2D Image;
        public Dungeons.Elements Element;
        public bool IsSelected;
        /// <summary>
        /// Board cell 0–8 the card was placed on. PetCardBattle.SetCard sets it, and CheckCombo
        /// uses it to re-run captures.
        /// </summary>
        public int FieldNumber;

        public PetCard()
        {
            
        }

        public PetCard(PetType type)
        {
            Type = type;
            Init();
        }

        public PetCard(string base64String)
        {
            Deserialize(base64String);
        }

        public string Serialize()
        {
            // Stores only the type and the deck flag, under keys a and b. The side values, element
            // and image are derived again by Init after loading.
            StringBuilder valueString = new StringBuilder();;
            Helper.Conv.AppendValue(valueString, "a", (int)Type);
            Helper.Conv.AppendValue(valueString, "b", IsInDeck);

            return Helper.Conv.ToBase64(valueString.ToString(), "PetCard");
        }
        
        public void Deserialize(string base64String)
        {
            // An empty value is logged, but parsing still goes ahead.
            if (string.IsNullOrEmpty(base64String))
            {
                Log.Error("PetCard.Deserialize with empty value!");
            }
        
            var parts = Helper.Conv.StringPartsFromBase64(base64String, "PetCard");

            Type = (PetType)Helper.Conv.getIntFromParts(parts, "a");
            IsInDeck = Helper.Conv.getBoolFromParts(parts, "b");
            Init();
        }

        /// <summary>
        /// Returns the element this card gains the +2 side boost against in battle: Fire beats
        /// Wind, Wind beats Earth, Water beats Fire, Earth beats Water. Any other element gives
        /// Neutral.
        /// </summary>
        public Dungeons.Elements BonusElement()
        {
            if (Element == Dungeons.Elements.Fire)
                return Dungeons.Elements.Wind;
            if (Element == Dungeons.Elements.Wind)
                return Dungeons.Elements.Earth;
            if (Element == Dungeons.Elements.Water)
                return Dungeons.Elements.Fire;
            if (Element == Dungeons.Elements.Earth)
                return Dungeons.Elements.Water;

            return Dungeons.Elements.Neutral;
        }

        /// <summary>
        /// Fills AllCards from the cards table, one row per pet type: the pet, Left, Top, Right,
        /// Bottom and the element.
        /// </summary>
        public static void InitAllCards()
        {
            AllCards = new List<PetCard>();
            TextAsset data = Resources.Load("pet_cards") as TextAsset;
            // Strips carriage returns so the text splits cleanly on newlines whatever the line
            // endings.
            string[] lines = data.text.Replace("\r", "").Split('\n');
            // The first line is the header.
            foreach (string line in lines.Skip(1))
            {
                string[] values = line.Split('\t');
                // Rows with an empty first column are skipped, such as the empty string left after
                // a trailing newline.
                if (string.IsNullOrEmpty(values[0]))
                {
                    continue;
                }

                AllCards.Add(new PetCard
                {
                    Type = (PetType)Enum.Parse(typeof(PetType), values[0]),
                    Left = int.Parse(values[1]),
                    Top = int.Parse(values[2]),
                    Right = int.Parse(values[3]),
                    Bottom = int.Parse(values[4]),
                    Element = (Dungeons.Elements)Enum.Parse(typeof(Dungeons.Elements), values[5])
                });
            }
        }

        /// <summary>
        /// Starter deck of five cards, all marked in the deck, with stats filled in by Init.
        /// </summary>
        public static List<PetCard> Initial()
        {
            List<PetCard> initial = new List<PetCard>();
            initial.Add(new PetCard{IsInDeck = true, Type = PetType.Mouse});
            initial.Add(new PetCard{IsInDeck = true, Type = PetType.Frog});
            initial.Add(new PetCard{IsInDeck = true, Type = PetType.Bee});
            initial.Add(new PetCard{IsInDeck = true, Type = PetType.Cupid});
            initial.Add(new PetCard{IsInDeck = true, Type = PetType.Egg});
            
            foreach (PetCard card in initial)
            {
                card.Init();
            }

            return initial;
        }

        public void Init()
        {
            // The image loads before the stats lookup, so a type missing from the table still gets
            // its image from the resource named after the lowercase type.
            Image = (Texture2D)Resources.Load("Gui/pets/"+Type.ToString().ToLower(), typeof(Texture2D));
            
            // Relies on InitAllCards having run. With no match, the card keeps its current stats.
            PetCard baseCard = AllCards.FirstOrDefault(x => x.Type == Type);
            if (baseCard == null)
            {
                Log.Error("base card is null! " + Type.ToString());
                return;
            }

            Left = baseCard.Left;
            Right = baseCard.Right;
            Top = baseCard.Top;
            Bottom = baseCard.Bottom;
            Element = baseCard.Element;
        }

        public static List<PetCard> GetOpponentCards(God.GodType Type)
        {
            List<PetCard> cards = new List<PetCard>();

            foreach (Pet pet in App.State.Ext.AllPets)
            {
                PetCard card = new PetCard { IsInDeck = true, Type = pet.TypeEnum };
                card.Init();
                card.IsPlayerCard = false;

                // Cards whose four sides sum to zero are left out, including types missing from
                // the table.
                if (card.Bottom + card.Top + card.Left + card.Right > 0)
                {
                    cards.Add(card);
                }
            }

            cards = cards
                .OrderBy(x => x.Bottom + x.Top + x.Left + x.Right)
                .ToList();
            
            // Picks the start of a 12-card window in the list sorted weakest first, scaled by the
            // god type's numeric value and truncated toward zero. Example: 40 usable cards and a
            // type value of 14 give (40-12)/28*14 = 14, so cards 14 through 25 are used.
            int level = (int)((cards.Count - 12) / 28f * (int)Type);

            // hyperion has the lowest cards...
            if (level < 0 || Type == God.GodType.Hyperion)
                level = 0;

            // Clamps the start so the window of 12 stays inside the list.
            if (level > cards.Count - 12)
                level = cards.Count - 12;

            List<PetCard> cardsForGod = new List<PetCard>();
            for (int i = level; i < level + 12; i++)
            {
                // Builds new instances from the chosen types. They are initialised and marked
                // opponent-owned below.
                cardsForGod.Add(new PetCard()
                {
                    IsInDeck = true, Type = cards[i].Type
                });
            }

            foreach (PetCard card in cardsForGod)
            {
                card.Init();
                card.IsPlayerCard = false;
            }

            return cardsForGod;
        }

    }
}
