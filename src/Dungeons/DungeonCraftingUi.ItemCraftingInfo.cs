/*
 * Draws three screens of the dungeon crafting dialog with Unity's immediate-mode GUI, so each
 * method runs every frame and re-reads shared fields such as CurrentCrafting, CountToCraft,
 * HoursToCraft, HasAllItems, MarginTop and CurrentView. ShowItemCraftingInfo lets the player pick
 * an amount, checks materials and starts a crafting, either running or queued. AddTextField is its
 * amount and hours editor, which uses a number dialog on Android and a text field elsewhere.
 * ShowFinishedItem and ShowUndine show results; their Ok buttons return to the main view.
 */
#region Namespaces
using System;
using System.Linq;
using Assets.Scripts.Data;
using Assets.Scripts.Gui;
using Assets.Scripts.Helper;
using UnityEngine;
#endregion


namespace Assets.Scripts.Dungeons
{
  public partial class DungeonCraftingUi : GuiBase
  {
    #region Methods

    /// <summary>
    /// Needs a non-null CurrentCrafting unless Cancel is pressed. MarginTop is a running vertical
    /// cursor that each block advances before drawing the next one.
    /// </summary>
    void ShowItemCraftingInfo(int marginLeft, GUIStyle labelStyle)
    {
      MarginTop = 25;

      // Cancel returns at once so nothing below touches the cleared CurrentCrafting. The view only
      // changes when a Blacksmith is set.
      if (GUI.Button(new Rect(Width(marginLeft + 520), Height(MarginTop), Width(80), Height(30)), "Cancel"))
      {
        DetailsView = false;
        CurrentCrafting = null;
        if (Blacksmith != null)
        {
          if (Blacksmith.IsCrafting)
          {
            CurrentView = CraftingView.EquipInfo;
          }
          else
          {
            CurrentView = CraftingView.Forge; 
          }
        }
        return;
      }

      // AddTextField can store 0, so the count is lifted back to at least 1 here before it reaches
      // the crafting.
      if (CountToCraft < 1)
      {
        CountToCraft = 1;
      }
      // Init runs only when the count changed, which keeps totals such as TotalCraftingTime in
      // step with the slider without recomputing every frame.
      if (CurrentCrafting.Count != CountToCraft)
      {
        CurrentCrafting.Count = CountToCraft;
        CurrentCrafting.Init(App.State);
      }
      CDouble availableCount = 0;
      // The owned amount in the title comes from PetItems; Chocolate is kept in its own counter,
      // so it is read from there when no item entry exists.
      var havingItem = App.State.Ext.PetItems.FirstOrDefault(x => x.Type == CurrentCrafting.CurrentItemCrafting);
      if (havingItem != null)
      {
        availableCount = havingItem.Count;
      }
      else if (CurrentCrafting.CurrentItemCrafting == Items.Chocolate)
      {
        availableCount = App.State.Ext.Chocolate;
      }

      var title = CurrentCrafting.Name + " (" + availableCount.GuiText + ")";
      // These three special items show no owned count in their title.
      if (CurrentCrafting.CurrentItemCrafting == Items.Undine || CurrentCrafting.CurrentItemCrafting == Items.MechaArm || CurrentCrafting.CurrentItemCrafting == Items.Body)
      {
        title = CurrentCrafting.Name;
      }
      
      GUI.Label(new Rect(Width(marginLeft), Height(MarginTop), Width(300), Height(30)), new GUIContent(title));

      MarginTop += 28;
      GUI.Label(new Rect(Width(marginLeft), Height(MarginTop), Width(60), Height(60)), new GUIContent(ItemToCreate.Image));
      labelStyle.fontSize = FontSize(14);

      GUI.Label(new Rect(Width(marginLeft + 100), Height(MarginTop + 10), Width(400), Height(100)), new GUIContent(ItemToCreate.Description));
      labelStyle.fontSize = FontSize(16);

      MarginTop += 110;

      // Special items are always crafted one at a time, so no amount controls are drawn for them.
      if (CurrentCrafting.CurrentItemCrafting == Items.Undine || CurrentCrafting.CurrentItemCrafting == Items.Body || CurrentCrafting.CurrentItemCrafting == Items.MechaArm)
      {
        CountToCraft = 1;
      }
      else
      {
        GUI.Label(new Rect(Width(marginLeft), Height(MarginTop), Width(300), Height(80)), new GUIContent("Number to create:\n1 = continuous crafting\n(not special items)"));
        // The slider spans 1 to MaxCreate and is cast to int. The text field drawn right after it
        // can overwrite the value in the same frame.
        CountToCraft = (int)GUI.HorizontalSlider(new Rect(Width(400), Height(MarginTop + 10), Width(220), Height(30)), CountToCraft.ToInt(), 1, MaxCreate);
        AddTextField(CountToCraft, 250, MarginTop);

        GUI.Label(new Rect(Width(490), Height(MarginTop + 50), Width(60), Height(30)), new GUIContent("Hours:", "Set how many hours you want to create and it calculates the number rounded down."));
        // Hours are capped at 500 instead of MaxCreate.
        AddTextField(HoursToCraft, marginLeft + 520, MarginTop + 50, true, 500);

        if (GUI.Button(new Rect(Width(marginLeft + 520), Height(MarginTop + 100), Width(80), Height(30)), "Set"))
        {
          if (CurrentCrafting.CraftingTimeOne > 0)
          {
            // Hours are turned into milliseconds and divided by the time for one item, rounded
            // down. For example, 2 hours with a 600000 ms item gives 7200000 / 600000 = 12. The
            // check above avoids dividing by zero.
            CountToCraft = ((HoursToCraft * 3600000) / CurrentCrafting.CraftingTimeOne).Floored;
            if (CountToCraft > MaxCreate)
            {
              CountToCraft = MaxCreate;
            }
          }
        }
      }

      MarginTop += 50;
      GUI.Label(new Rect(Width(marginLeft + 170), Height(MarginTop), Width(300), Height(30)), new GUIContent("Time needed: " + CurrentCrafting.TotalCraftingTime.MsToGuiText()));

      // Starting at once is blocked on the plain item info view, and on the Alchemy view when a
      // Blacksmith is set but not available.
      bool canCreateImmediately = true;
      if (CurrentView == CraftingView.ItemInfo || (CurrentView == CraftingView.Alchemy && Blacksmith != null && !Blacksmith.IsAvailable))
      {
        canCreateImmediately = false;
      }

      // Queueing is only offered in that blocked Alchemy case, and only while the Blacksmith's
      // queue is shorter than the number of queue slots.
      bool canCreateInQueue = false;
      if (!canCreateImmediately && CurrentView == CraftingView.Alchemy && Blacksmith != null)
      {
        var queue = Blacksmith.GetEquipQueue(App.State);
        if (queue.Count < App.State.Ext.CraftingQueueSlots)
        {
          canCreateInQueue = true;
        }
      }
      
      if (ItemToCreate != null && (Alchemist != null || Blacksmith != null))
      {
        // When both pets are set, the Blacksmith's speed is shown.
        var pet = Alchemist;
        if (Blacksmith != null)
        {
          pet = Blacksmith;
        }

        var speed = pet.Dungeon.CraftingSpeed(App.State, pet);
        // A matching element adds 10 percent, so a speed of 200 is shown as 220.
        if (ItemToCreate.Element == pet.Dungeon.Element)
        {
          speed *= 1.1;
        }

        GUI.Label(new Rect(Width(marginLeft + 480), Height(MarginTop - 100), Width(40), Height(40)),
          new GUIContent(pet.Image, "Current crafting speed: " + speed.GuiText + "%"));
      }
      // The short-circuit means the Create button is not drawn at all unless one of the two modes
      // is allowed.
      if ((canCreateImmediately || canCreateInQueue) && GUI.Button(new Rect(Width(marginLeft + 520), Height(MarginTop - 100), Width(80), Height(30)), "Create"))
      {
        Pet alchemistHelper = null; 
        // Undine needs a second available alchemist other than the current one. If several
        // qualify, the loop keeps the last.
        if (CurrentCrafting.CurrentItemCrafting == Items.Undine)
        {
          foreach (var pet in Alchemists)
          {
            if (pet.IsAvailable && pet.TypeEnum != Alchemist.TypeEnum)
            {
              alchemistHelper = pet;
            }
          }
        }

        // HasAllItems still holds the result from the materials loop of the previous frame,
        // because that loop runs further down.
        if (!HasAllItems)
        {
          ShowToast("You don't have all required items!");
        }
        else if (alchemistHelper == null && CurrentCrafting.CurrentItemCrafting == Items.Undine)
        {
          ShowToast("You need 2 free alchemists to create Undine!");
        }
        else
        {
          // The crafter's shadow clones are removed before the crafting starts.
          Alchemist.RemoveCloneCount(Alchemist.ShadowCloneCount);
          CurrentCrafting.StartCrafting(App.State);

          if (canCreateInQueue)
          {
            App.State.Ext.CraftingsInQueue.Add(CurrentCrafting);
          }
          else
          {
            App.State.Ext.CraftingsInWork.Add(CurrentCrafting);
          }
          
          Alchemist.IsCrafting = true;

          if (CurrentCrafting.CurrentItemCrafting == Items.Undine)
          {
            alchemistHelper.IsCrafting = true;
            // The helper's crafting is a copy made by a serialize round trip, reassigned to the
            // helper pet. It always goes to the in-work list, even when the main crafting was
            // queued.
            var helper = new Crafting(CurrentCrafting.Serialize());
            alchemistHelper.RemoveCloneCount(alchemistHelper.ShadowCloneCount);
            helper.Crafter = alchemistHelper.TypeEnum;
            helper.StartCrafting(App.State);
            App.State.Ext.CraftingsInWork.Add(helper);
          }
          
          PetUi.Instance.CancelCampaign();

          // State is reset and the method returns so the materials list below is not drawn with a
          // null CurrentCrafting.
          CurrentCrafting = null;
          Alchemist = null;
          DetailsView = false;
          CurrentView = CraftingView.Main;
          Init(App.State);
          return;
        }
      }


      MarginTop += 40;
      GUI.Label(new Rect(Width(marginLeft + 190), Height(MarginTop), Width(300), Height(30)), new GUIContent("Count needed"));
      GUI.Label(new Rect(Width(marginLeft + 320), Height(MarginTop), Width(300), Height(30)), new GUIContent("You have"));

      // The scroll content height is the SvHeight measured on the previous frame, because the
      // list's height is only known after drawing it.
      ScrollPosition = TouchScrollView(new Rect(Width(0), Height(290), Width(550), Height(180)), ScrollPosition, new Rect(0, Height(0), Width(530), Height(SvHeight)));
      // Starts as true and is cleared by any material that is missing or short. An empty
      // ItemsNeeded list leaves it true.
      HasAllItems = true;
      MarginTop = 5;
      foreach(var cost in CurrentCrafting.ItemsNeeded)
      {
        GUI.Label(new Rect(Width(marginLeft), Height(MarginTop - 5), Width(40), Height(40)), new GUIContent(cost.Image));
        GUI.Label(new Rect(Width(marginLeft + 40), Height(MarginTop), Width(300), Height(30)), new GUIContent(cost.Name, cost.Description));
        // The needed amount scales with the craft count. For 5 items at 3 each, 15 is shown.
        GUI.Label(new Rect(Width(marginLeft + 240), Height(MarginTop), Width(300), Height(30)), new GUIContent((CurrentCrafting.Count * cost.Count).GuiText));

        // A material the player has no entry for shows 0 and fails the check.
        availableCount = 0;
        var ownedItem = App.State.Ext.PetItems.FirstOrDefault(x => x.Type == cost.Type);
        if (ownedItem != null)
        {
          ownedItem.Count.Round();
          availableCount = ownedItem.Count;
          // The same product is compared as an int against the owned amount.
          int count = (CurrentCrafting.Count * cost.Count).ToInt();
          if (availableCount < count)
          {
            HasAllItems = false;
          }
        }
        else
        {
          HasAllItems = false;
        }

        GUI.Label(new Rect(Width(marginLeft + 340), Height(MarginTop), Width(300), Height(30)), new GUIContent(availableCount.GuiText));

        MarginTop += 35;
      }
      // Saved for the next frame's scroll view content rect.
      SvHeight = MarginTop;
      GUI.EndScrollView();
    }

    /// <summary>
    /// A max of 0 means MaxCreate. isHours chooses whether HoursToCraft or CountToCraft receives
    /// the parsed value.
    /// </summary>
    void AddTextField(CDouble value, int marginLeft, int marginTop, bool isHours = false, int max = 0)
    {
      if (max == 0)
      {
        max = MaxCreate;
      }
      if (App.CurrentPlatform == Platform.Android)
      {
        var style = Gui.Gui.ChosenSkin.textField;
        // On Android the value is drawn as a button styled like a text field. Tapping it opens a
        // number dialog, and the callback writes the field later.
        if (GUI.Button(new Rect(Width(marginLeft), Height(marginTop), Width(70), Height(25)), value.ToString(), style))
        {
          string questionText = "Input Number to create";
          if (isHours)
          {
            questionText = "Input how many hours it should take";
          }

          ShowNumberInput(questionText, value, max, (BigDouble x) =>
          {
            int countPurchase = 0;
            int.TryParse(x.ToString(), out countPurchase);

            if (isHours)
            {
              HoursToCraft = countPurchase;
            }
            else
            {
              CountToCraft = countPurchase;
            }
          }, false);
        }
      }
      else
      {
        // On other platforms the text is re-parsed every frame. Unparseable text becomes 0, values
        // above max are clamped, and negatives are ignored.
        string text = GUI.TextField(new Rect(Width(marginLeft), Height(marginTop), Width(60), Height(25)),
          value.ToString());

        int count = 0;
        int.TryParse(text, out count);
        if (count > max)
        {
          count = max;
        }
        if (count >= 0)
        {
          if (isHours)
          {
            HoursToCraft = count;
          }
          else
          {
            CountToCraft = count;
          }
        }
      }
    }

    /// <summary>
    /// Shows the finished item, its amount and CraftingExpText. Ok clears FinishedItem and
    /// re-initializes the dialog.
    /// </summary>
    void ShowFinishedItem(int marginLeft, GUIStyle labelStyle)
    {
      MarginTop = 80;

      GUI.Label(new Rect(Width(marginLeft + 100), Height(MarginTop + 10), Width(400), Height(70)), new GUIContent("You received:"));
      MarginTop += 40;
      GUI.Label(new Rect(Width(marginLeft + 100), Height(MarginTop + 10), Width(400), Height(40)), new GUIContent(FinishedItem.Name + " x " + FinishedItem.Count));
      MarginTop += 40;

      GUI.Label(new Rect(Width(marginLeft), Height(MarginTop), Width(60), Height(60)), new GUIContent(FinishedItem.Image));
      labelStyle.fontSize = FontSize(14);
      GUI.Label(new Rect(Width(marginLeft + 100), Height(MarginTop + 10), Width(400), Height(110)), new GUIContent(FinishedItem.Description));
      labelStyle.fontSize = FontSize(16);

      MarginTop += 100;

      GUI.Label(new Rect(Width(marginLeft + 100), Height(MarginTop + 10), Width(400), Height(70)), new GUIContent(CraftingExpText));

      if (GUI.Button(new Rect(Width(marginLeft + 520), Height(MarginTop), Width(80), Height(30)), "Ok"))
      {
        FinishedItem = null;
        Init(App.State);
      }
    }

    /// <summary>
    /// First throws when nothing matches, so this needs one alchemist with LostArm, one with
    /// LostBody, and an Undine pet in AllPets.
    /// </summary>
    void ShowUndine(int marginLeft, GUIStyle labelStyle)
    {
      MarginTop = 80;

      GUI.Label(new Rect(Width(marginLeft + 100), Height(MarginTop + 10), Width(400), Height(120)),
        new GUIContent("Your alchemists tried to create Undine, but they failed miserably...\nThey created Undine, but currently it is just lifeless water and will likely make everything harder for all other pets."));

      var armLoser = Alchemists.First(x => x.Status == SpecialStatus.LostArm);
      var bodyLoser = Alchemists.First(x => x.Status == SpecialStatus.LostBody);
      var undine = App.State.Ext.AllPets.First(x => x.TypeEnum == PetType.Undine);
      // The Undine pet's image is replaced with the failure texture, loaded again on every frame
      // this screen is drawn.
      undine.Image = (Texture2D)Resources.Load("Gui/pets/undine_fail", typeof(Texture2D));

      MarginTop += 40;
      GUI.Label(new Rect(Width(marginLeft), Height(MarginTop), Width(60), Height(60)), new GUIContent(undine.Image));
      MarginTop += 80;

      GUI.Label(new Rect(Width(marginLeft), Height(MarginTop), Width(60), Height(60)), new GUIContent(armLoser.Image));
      GUI.Label(new Rect(Width(marginLeft + 100), Height(MarginTop + 10), Width(400), Height(70)),
        new GUIContent(armLoser.Name + " lost his arm and his crafting speed is reduced by half."));

      MarginTop += 45;
      GUI.Label(new Rect(Width(marginLeft), Height(MarginTop), Width(60), Height(60)), new GUIContent(bodyLoser.Image));
      GUI.Label(new Rect(Width(marginLeft + 100), Height(MarginTop + 10), Width(400), Height(70)),
        new GUIContent(bodyLoser.Name + " lost his body and can't do anything at all until he has a new body."));

      MarginTop += 60;
      // The body loser's name is joined in front of CraftingExpText to form one sentence.
      GUI.Label(new Rect(Width(marginLeft + 100), Height(MarginTop + 10), Width(400), Height(70)),
        new GUIContent(bodyLoser.Name + " and " + CraftingExpText));

      // Ok only switches back to the main view; unlike ShowFinishedItem, it does not call Init.
      if (GUI.Button(new Rect(Width(marginLeft + 520), Height(MarginTop), Width(80), Height(30)), "Ok"))
      {
        CurrentView = CraftingView.Main;
      }
    }

    #endregion
  }
}
