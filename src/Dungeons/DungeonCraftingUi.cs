/*
 * Holds the state of the dungeon crafting screen and prepares it from the game state. Init must
 * run before use: it opens the main view, clears any selection or finished result and sorts the
 * pets into blacksmith and alchemist lists by their dungeon class type. Reset clears only the
 * current craft, its result and the detail view.
 */
using Assets.Scripts.Data;
using Assets.Scripts.Gui;

using System;
using System.Collections.Generic;

using UnityEngine;

namespace Assets.Scripts.Dungeons
{
   public partial class DungeonCraftingUi : GuiBase
   {
      // Main
      private GameState State;
      private int MarginTop;

      private int SvHeight;
      private Vector2 ScrollPositionMain;

      private Vector2 ScrollPosition;

      private Pet Blacksmith;
      private Pet Alchemist;

      private Crafting CurrentCrafting;

      private Item FinishedItem;
      private PetEquip EquipToModify;

      private PetEquip EquipAfterImprove;

      // Player
      private bool DetailsView;
      private CraftingView CurrentView;

      // 2016-10-31: Additional variables for BlackSmith
      private bool ShowForgeableEquip = false;
      public int EquipsInCrafting = 0;
      public int CurrentEquipType = 0;
      public int EquipViewsType = 0;

      // 2017-12-19: Added variables for the new sorting
      private bool Descending;
      private SortOrder Order;
      public bool ShowHiddenEquip;

      public bool ShouldShowAutoEquip;

      // 2017-02-21: Additional variables for EquipTier/Quality
      private PetEquip EquipToCreate = null;

      private int QualityInt = 0;
      private int LastQuality = 0;
      private Qualities SelectedQuality;
      private int SelectedQualityInt = 0;

      private Qualities LastSelectedQuality;

      // new for refactor
      private bool ShouldShowRequiredEquip;
      private Vector2 ScrollPosSelectEquip;
      private int ScrollHeight;
      private Texture2D BodyImage;

      private Item ItemToCreate;
      private Gem SelectedGem;

      public void Init(GameState state)
      {
         CurrentView = CraftingView.Main;

         State = state;
         FinishedItem = null;
         // New lists are made on each call, so calling Init again rebuilds them instead of adding
         // the same pets twice.
         Blacksmiths = new List<Pet>();
         Alchemists = new List<Pet>();
         PossibleItems = new List<Item>();
         Blacksmith = null;
         Alchemist = null;

         CurrentCrafting = null;
         FinishedEquip = null;
         InitShownEquip();
         ShouldShowRequiredEquip = false;
         // A pet lands in at most one list, and pets of any other class are skipped; the continue
         // avoids the second check once a blacksmith matched.
         foreach (Pet pet in state.Ext.AllPets)
         {
            if (pet.Dungeon.Class.Type == PetClasses.Blacksmith)
            {
               Blacksmiths.Add(pet);
               continue;
            }
            if (pet.Dungeon.Class.Type == PetClasses.Alchemist)
            {
               Alchemists.Add(pet);
            }
         }
      }

      /// <summary>
      /// Unlike Init, this leaves CurrentView, the chosen pets and the pet lists as they are, so
      /// the screen stays where it was once a craft is cleared.
      /// </summary>
      private void Reset()
      {
         DetailsView = false;
         CurrentCrafting = null;
         EquipToModify = null;
         EquipAfterImprove = null;
         FinishedItem = null;
         FinishedEquip = null;
         CraftingExpText = "";
      }
   }
}
