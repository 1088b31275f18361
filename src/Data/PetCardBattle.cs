/*
 * Runs one round of a card duel on a 3x3 board between the player and a god opponent. The board is
 * indexed row by row: 0 1 2 on top, 3 4 5 in the middle, 6 7 8 at the bottom. Start draws five
 * random cards for each side and sets the prize and starting score. Each placement then goes
 * through SetCard, which captures weaker adjacent enemy cards, and CheckCombo, which re-runs
 * captures from the captured cards and checks for a full board. OpponentTurn chooses the
 * opponent's card and cell with a scoring heuristic, and CheckIfFinished writes rewards and
 * statistics into App.State once all nine cells are filled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Dungeons;
using Assets.Scripts.Gui;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Assets.Scripts.Data
{
    public class PetCardBattle
    {
        public string OpponentName = "";
        /// <summary>
        /// Remaining opponent pool once the five-card hand is drawn. PlayerCardsTotal plays the
        /// same role for the player.
        /// </summary>
        public List<PetCard> OpponentCardsTotal = new List<PetCard>();
        public List<PetCard> PlayerCardsTotal = new List<PetCard>();
        /// <summary>
        /// Hands still to be played. SetCard removes each card from its owner's hand once it is
        /// placed.
        /// </summary>
        public List<PetCard> OpponentCards = new List<PetCard>();
        public List<PetCard> PlayerCards = new List<PetCard>();
        public God.GodType OpponentType;
        /// <summary>
        /// Prize value: the sum of the four sides of CardToWin. It is paid as trading points if the
        /// player already owns that type.
        /// </summary>
        public CDouble PointsWon = 0;
        /// <summary>
        /// Starts as the opponent's hand strength minus the player's hand strength. At the end it
        /// gains 2 for each player-owned cell, and it loses 10 on a loss.
        /// </summary>
        public CDouble Score = 0;
        public PetCard CardToWin;
        public PetCard CardToLose;
        public bool PlayerHasWonCardAlready;
        /// <summary>
        /// Board cells 0–8 in row order; null means empty.
        /// </summary>
        public PetCard[] CardsInField = new PetCard[9];
        /// <summary>
        /// Cards captured by the most recent SetCard, consumed by CheckCombo.
        /// </summary>
        private List<PetCard> WonCardsForCombo = new List<PetCard>();
        public bool IsStarted;
        
        public bool IsFinished;
        public bool PlayerWon;
        public bool ShouldSelectOpponent = false;
        
        public void Start(GameState state, God.GodType type)
        {
            ShouldSelectOpponent = false;
            OpponentType = type;
            PlayerWon = false;
            IsFinished = false;
            
            OpponentCards = new List<PetCard>();
            PlayerCards = new List<PetCard>();
            // Clears the board left over from a previous round, since the array is reused.
            for (int i = 0; i < CardsInField.Length; i++)
            {
                CardsInField[i] = null;
            }

            OpponentCardsTotal = PetCard.GetOpponentCards(type);

            PlayerCardsTotal = new List<PetCard>();
            // Uses the player's own collection instances, so ownership flips during the battle
            // change these objects. They are reset to player-owned here at each start.
            foreach (PetCard playerCard in state.Ext.PetCards)
            {
                playerCard.IsPlayerCard = true;
                if (playerCard.IsInDeck)
                {
                    playerCard.IsSelected = false;
                    PlayerCardsTotal.Add(playerCard);
                }
            }

            // With too few cards, setup stops here: the hands stay empty and IsStarted is not set
            // by this call.
            if (OpponentCardsTotal.Count < 5 || PlayerCardsTotal.Count < 5)
            {
                GuiBase.ShowToast("Player and opponent each need to have at least 5 cards!");
                return;
            }

            // Draws without replacement. Random.Range with int arguments excludes the upper bound,
            // so r is always a valid index, and removing the card from its pool stops it being
            // drawn twice.
            for (int i = 0; i < 5; i++)
            {
                int r = Random.Range(0, PlayerCardsTotal.Count);
                PlayerCards.Add(PlayerCardsTotal[r]);
                PlayerCardsTotal.Remove(PlayerCardsTotal[r]);

                r = Random.Range(0, OpponentCardsTotal.Count);
                OpponentCards.Add(OpponentCardsTotal[r]);
                OpponentCardsTotal.Remove(OpponentCardsTotal[r]);
            }

            // The prize is one of the opponent's five drawn cards.
            CardToWin = OpponentCards[Random.Range(0, OpponentCards.Count)];
            CardToLose = PlayerCards[Random.Range(0, PlayerCards.Count)];
            PointsWon = CardToWin.Left + CardToWin.Top + CardToWin.Right + CardToWin.Bottom;

            OpponentName = type.ToString().Replace("_", " ");
            IsStarted = true;
            Score = 0;

            // Example: an opponent hand whose sides total 100 against a player hand of 90 gives a
            // starting Score of 10.
            foreach (PetCard card in OpponentCards)
            {
                Score += card.Left + card.Right + card.Top + card.Bottom;
            }

            foreach (PetCard card in PlayerCards)
            {
                Score -= card.Left + card.Right + card.Top + card.Bottom;
            }
        }

        public bool SetCard(int field, PetCard card)
        {
            // Indices above 8 are logged and rejected without changing the board.
            if (field > CardsInField.Length - 1)
            {
                Log.Error("field not available! " + field.ToString());
                return false;
            }

            if (CardsInField[field] != null)
            {
                GuiBase.ShowToast("There is already a card in this field!");
                Log.Error("There is already a card in this field! " + field.ToString());
                return false;
            }

            // FieldNumber is set before captures run, so CheckCombo can later locate each captured
            // card.
            card.FieldNumber = field;
            CardsInField[field] = card;
            // Captures apply immediately. The captured cards are kept for the next CheckCombo
            // call.
            WonCardsForCombo = CheckFieldsAfterPlacement(field);

            // Captures never change the placed card's own owner, so the card leaves the hand it
            // was played from.
            if (card.IsPlayerCard)
            {
                PlayerCards.Remove(card);
            }
            else
            {
                OpponentCards.Remove(card);
            }

            return true;
        }

        /// <summary>
        /// Runs one extra capture pass from each card taken by the last placement, using that
        /// card's new owner. Cards taken in this pass are not chained further, because the returned
        /// list is discarded. Afterwards the list is cleared and the end of the game is checked.
        /// </summary>
        public void CheckCombo()
        {
            if (WonCardsForCombo.Count > 0)
            {
                foreach (PetCard wonCard in WonCardsForCombo)
                {
                    CheckFieldsAfterPlacement(wonCard.FieldNumber);
                }
            }

            WonCardsForCombo = new List<PetCard>();
            CheckIfFinished();
        }

        /// <summary>
        /// Returns true only when the battle was already finished. Otherwise it plays one card and
        /// returns false, even if that move fills the board. Any captures it makes wait in
        /// WonCardsForCombo for CheckCombo.
        /// </summary>
        public bool OpponentTurn()
        {
            if (CheckIfFinished())
                return true;
            
            PetCard card = OpponentCards[Random.Range(0, OpponentCards.Count)];
            // The strict comparison keeps the lowest-index cell among equal scores. If no cell
            // scores above -10, field stays 0.
            int points = -10;
            int field = 0;
            
            for (int i = 0; i < 9; i++)
            {
                int p = CalculatePointsForPosition(i, card);
                if (points < p)
                {
                    points = p;
                    field = i;
                }
            }

            // Occupied cells score 0, so one can be picked when every empty cell scores below
            // that; for example, the 5 - side edge terms go negative for sides above 5. This falls
            // back to the first empty cell.
            if (CardsInField[field] != null)
            {
                for (int i = 0; i < 9; i++)
                {
                    if (CardsInField[i] == null)
                    {
                        field = i;
                        break;
                    }
                }
            }

            SetCard(field, card);
            return false;
        }

        public bool CheckIfFinished()
        {
            // Once true, the result is returned early, so rewards and statistics are applied a
            // single time per battle.
            if (IsFinished)
                return true;
            
            int playerCards = 0;
            int opponentCards = 0;
            // Assumed finished until an empty cell is found.
            IsFinished = true;
            
            foreach (PetCard card in CardsInField)
            {
                if (card == null)
                {
                    IsFinished = false;
                    continue;
                }

                if (card.IsPlayerCard)
                    playerCards++;
                else
                {
                    opponentCards++;
                }
            }

            if (IsFinished)
            {
                Log.Info("finished");
                // Nine filled cells split between two owners cannot tie, so one side always has
                // more.
                PlayerWon = playerCards > opponentCards;

                // Example: a starting Score of 10 with the player owning 6 cells gives 22.
                foreach (PetCard card in CardsInField)
                {
                    if (card.IsPlayerCard)
                    {
                        Score += 2; 
                    }
                }

                if (PlayerWon)
                {
                    // A win never records a negative score.
                    if (Score < 0)
                        Score = 0;

                    // Ownership is checked by type against the player's whole collection.
                    PlayerHasWonCardAlready =
                        App.State.Ext.PetCards.FirstOrDefault(x => x.Type == CardToWin.Type) != null;

                    if (PlayerHasWonCardAlready)
                    {
                        // replace with points
                        App.State.Statistic.CardTradingPoints += PointsWon;
                    }
                    else
                    {
                        int cardsInDeck = 0;
                        foreach (PetCard playerCard in App.State.Ext.PetCards)
                        {
                            if (playerCard.IsInDeck)
                            {
                                cardsInDeck++;    
                            }
                        }
                        
                        // If the deck already holds ten or more cards, the new card goes to the
                        // collection only.
                        if (cardsInDeck >= 10)
                        {
                            CardToWin.IsInDeck = false;
                        }

                        // The opponent's card instance itself joins the player's collection.
                        App.State.Ext.PetCards.Add(CardToWin);
                    }
                    App.State.Statistic.TotalCardBattlesWon++;
                    App.State.Statistic.TotalCardBattleScore += Score;
                }
                else
                {
                    // bonus minus 10pts for losing
                    Score -= 10;
                    
                    App.State.Statistic.TotalCardBattlesLost++;
                    // Example: a Score of 10 with 4 player cells gives 18, and minus 10 leaves 8.
                    // That is not added, because a loss records only a negative score.
                    if (Score < 0)
                    { 
                        App.State.Statistic.TotalCardBattleScore += Score;
                    }
                }
            }

            return IsFinished;
        }

        /// <summary>
        /// Heuristic used by OpponentTurn. For each side it adds 5 when the card would beat the
        /// neighbour there. With no neighbour, an outer edge adds 5 minus that side, rewarding weak
        /// sides that face the wall, and an open inner side adds the side value itself. Occupied
        /// cells return 0.
        /// </summary>
        public int CalculatePointsForPosition(int field, PetCard card)
        {
            if (CardsInField[field] != null)
                return 0;
            
            int points = 0;
            PetCard left = GetLeftCard(field);
            PetCard top = GetTopCard(field);
            PetCard right = GetRightCard(field);
            PetCard bottom = GetBottomCard(field);

            if (left != null)
            {
                int havePoints = card.Left + GetElementBoost(card.Element, left.Element);
                int enemyPoints = left.Right + GetElementBoost(left.Element, card.Element);

                // Only this left-side check also requires the neighbour to belong to the other
                // owner. The other three sides add 5 for beating any neighbour.
                if (havePoints > enemyPoints && left.IsPlayerCard != card.IsPlayerCard)
                {
                    points += 5;
                }
            }
            else if (field == 0 || field == 3 || field == 6)
            {
                // Example: a card with Left 2 adds 3 at cell 0. At cell 4 with an empty left
                // neighbour, it adds 2.
                points += 5 - card.Left;
            }
            else
            {
                points += card.Left;
            }

            if (top != null)
            {
                int havePoints = card.Top + GetElementBoost(card.Element, top.Element);
                int enemyPoints = top.Bottom + GetElementBoost(top.Element, card.Element);

                if (havePoints > enemyPoints)
                {
                    points += 5;
                }
            }
            else if (field == 0 || field == 1 || field == 2)
            {
                points += 5 - card.Top;
            }
            else
            {
                points += card.Top;
            }

            if (right != null)
            {
                int havePoints = card.Right + GetElementBoost(card.Element, right.Element);
                int enemyPoints = right.Left + GetElementBoost(right.Element, card.Element);

                if (havePoints > enemyPoints)
                {
                    points += 5;
                }
            }
            else if (field == 2 || field == 5 || field == 8)
            {
                points += 5 - card.Right;
            }
            else
            {
                points += card.Right;
            }

            if (bottom != null)
            {
                int havePoints = card.Bottom + GetElementBoost(card.Element, bottom.Element);
                int enemyPoints = bottom.Top + GetElementBoost(bottom.Element, card.Element);

                if (havePoints > enemyPoints)
                {
                    points += 5;
                }
            }
            else if (field == 6 || field == 7 || field == 8)
            {
                points += 5 - card.Bottom;
            }
            else
            {
                points += card.Bottom;
            }


            return points;
        }

        /// <summary>
        /// Gives +2 when the first element beats the second in the cycle Fire &gt; Wind &gt; Earth
        /// &gt; Water &gt; Fire, the same pairs as PetCard.BonusElement. Every other pair gives 0,
        /// including equal or Neutral elements.
        /// </summary>
        int GetElementBoost(Dungeons.Elements player, Dungeons.Elements opponent)
        {
            int boost = 0;

            if (player == Dungeons.Elements.Fire && opponent == Dungeons.Elements.Wind ||
                player == Dungeons.Elements.Wind && opponent == Dungeons.Elements.Earth ||
                player == Dungeons.Elements.Water && opponent == Dungeons.Elements.Fire ||
                player == Dungeons.Elements.Earth && opponent == Dungeons.Elements.Water)
            {
                boost = 2;
            }
            
            return boost;
        }

        /// <summary>
        /// Card to the left in row order. Returns null for the left column (0, 3, 6), for any index
        /// outside 0–8, or when that cell is empty.
        /// </summary>
        PetCard GetLeftCard(int field)
        {
            PetCard card = null;
            
            if (field == 1)
            {
                card = CardsInField[0];
            } 
            else if (field == 2)
            {
                card = CardsInField[1];
            }
            else if (field == 4)
            {
                card = CardsInField[3];
            }
            else if (field == 5)
            {
                card = CardsInField[4];
            }
            else if (field == 7)
            {
                card = CardsInField[6];
            }
            else if (field == 8)
            {
                card = CardsInField[7];
            }

            return card;
        }
        
        /// <summary>
        /// Card above. Returns null for the top row (0, 1, 2).
        /// </summary>
        PetCard GetTopCard(int field)
        {
            PetCard card = null;
            
            if (field == 3)
            {
                card = CardsInField[0];
            } 
            else if (field == 4)
            {
                card = CardsInField[1];
            }
            else if (field == 5)
            {
                card = CardsInField[2];
            }
            else if (field == 6)
            {
                card = CardsInField[3];
            }
            else if (field == 7)
            {
                card = CardsInField[4];
            }
            else if (field == 8)
            {
                card = CardsInField[5];
            }

            return card;
        }
        
        /// <summary>
        /// Card to the right. Returns null for the right column (2, 5, 8).
        /// </summary>
        PetCard GetRightCard(int field)
        {
            PetCard card = null;
            
            if (field == 0)
            {
                card = CardsInField[1];
            } 
            else if (field == 1)
            {
                card = CardsInField[2];
            }
            else if (field == 3)
            {
                card = CardsInField[4];
            }
            else if (field == 4)
            {
                card = CardsInField[5];
            }
            else if (field == 6)
            {
                card = CardsInField[7];
            }
            else if (field == 7)
            {
                card = CardsInField[8];
            }

            return card;
        }
        
        /// <summary>
        /// Card below. Returns null for the bottom row (6, 7, 8).
        /// </summary>
        PetCard GetBottomCard(int field)
        {
            PetCard card = null;
            
            if (field == 0)
            {
                card = CardsInField[3];
            } 
            else if (field == 1)
            {
                card = CardsInField[4];
            }
            else if (field == 2)
            {
                card = CardsInField[5];
            }
            else if (field == 3)
            {
                card = CardsInField[6];
            }
            else if (field == 4)
            {
                card = CardsInField[7];
            }
            else if (field == 5)
            {
                card = CardsInField[8];
            }

            return card;
        }

        /// <summary>
        /// Flips each adjacent card that the card at field beats, and returns the flipped cards.
        /// Its side plus element boost must be strictly greater than the neighbour's facing side
        /// plus its boost, and the neighbour must have the other owner. Ties do not capture.
        /// </summary>
        List<PetCard> CheckFieldsAfterPlacement(int field)
        {
            List<PetCard> wonCards = new List<PetCard>();
            PetCard card = CardsInField[field];
            PetCard left = GetLeftCard(field);
            PetCard top = GetTopCard(field);
            PetCard right = GetRightCard(field);
            PetCard bottom = GetBottomCard(field);

            if (left != null)
            {
                // Example: a Fire card with Left 5 against a Wind neighbour with Right 6 compares
                // 5+2=7 with 6+0=6 and captures it.
                int playerBoost = card.Left + GetElementBoost(card.Element, left.Element);
                int enemyBoost = left.Right + GetElementBoost(left.Element, card.Element);

                if (playerBoost > enemyBoost && left.IsPlayerCard != card.IsPlayerCard)
                {
                    wonCards.Add(left);
                    left.IsPlayerCard = card.IsPlayerCard;
                }
            }
            
            if (top != null)
            {
                int playerBoost = card.Top + GetElementBoost(card.Element, top.Element);
                int enemyBoost = top.Bottom + GetElementBoost(top.Element, card.Element);

                if (playerBoost > enemyBoost && top.IsPlayerCard != card.IsPlayerCard)
                {
                    wonCards.Add(top);
                    top.IsPlayerCard = card.IsPlayerCard;
                }
            }
            
            if (right != null)
            {
                int playerBoost = card.Right + GetElementBoost(card.Element, right.Element);
                int enemyBoost = right.Left + GetElementBoost(right.Element, card.Element);

                if (playerBoost > enemyBoost && right.IsPlayerCard != card.IsPlayerCard)
                {
                    wonCards.Add(right);
                    right.IsPlayerCard = card.IsPlayerCard;
                }
            }
            
            if (bottom != null)
            {
                int playerBoost = card.Bottom + GetElementBoost(card.Element, bottom.Element);
                int enemyBoost = bottom.Top + GetElementBoost(bottom.Element, card.Element);

                if (playerBoost > enemyBoost && bottom.IsPlayerCard != card.IsPlayerCard)
                {
                    wonCards.Add(bottom);
                    bottom.IsPlayerCard = card.IsPlayerCard;
                }
            }

            return wonCards;
        }
    }
}
