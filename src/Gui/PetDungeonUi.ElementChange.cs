/*
 * Lets the player pick a new element for a pet's dungeon and builds the sorted list of free
 * equipment for the weapon, armor or ring view. ChangeElement draws immediate-mode GUI controls,
 * so it runs on every GUI pass; a button click writes the element to the dungeon and goes through
 * InitAfterChangeElement, which re-initialises the dungeon and puts CurrentView back to Normal.
 * SetEquipToShow reads CurrentView, Order and Descending, and replaces EquipToShow with a new list
 * each time it is called.
 */
namespace Assets.Scripts.Gui
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Assets.Scripts.Data;
    using Assets.Scripts.Dungeons;

    using UnityEngine;
    using UnityEngine.UI;

    public partial class PetDungeonUi : GuiBase
    {
        void ChangeElement(Pet visitedPet)
        {
            // A pet that is not a Chameleon has its view reset to Normal here, but the buttons
            // below are still drawn and usable during this call.
            if (visitedPet.TypeEnum != PetType.Chameleon) CurrentView = ShownView.Normal;
            // Rows are 60 units apart, so the Neutral, Fire, Water, Earth and Wind buttons sit at
            // heights 150, 210, 270, 330 and 390 before scaling through Height().
            int height = 150;
            GUI.Label(new Rect(Width(40), Height(height), Width(200), Height(60)), new GUIContent("Select a new element"));
            if (GUI.Button(new Rect(Width(300), Height(height), Width(50), Height(50)), ImgNeutral))
            {
                visitedPet.Dungeon.Element = Elements.Neutral;
                // Each button sets the element first and then re-initialises, so Init sees the
                // newly chosen element.
                this.InitAfterChangeElement(visitedPet);
            }

            height = height + 60;
            if (GUI.Button(new Rect(Width(300), Height(height), Width(50), Height(50)), ImgFire))
            {
                visitedPet.Dungeon.Element = Elements.Fire;
                InitAfterChangeElement(visitedPet);
            }

            height = height + 60;
            if (GUI.Button(new Rect(Width(300), Height(height), Width(50), Height(50)), ImgWater))
            {
                visitedPet.Dungeon.Element = Elements.Water;
                InitAfterChangeElement(visitedPet);
            }

            height = height + 60;
            if (GUI.Button(new Rect(Width(300), Height(height), Width(50), Height(50)), ImgEarth))
            {
                visitedPet.Dungeon.Element = Elements.Earth;
                InitAfterChangeElement(visitedPet);
            }

            height = height + 60;
            if (GUI.Button(new Rect(Width(300), Height(height), Width(50), Height(50)), ImgWind))
            {
                visitedPet.Dungeon.Element = Elements.Wind;
                InitAfterChangeElement(visitedPet);
            }
        }

        private void InitAfterChangeElement(Pet pet)
        {
            // The dungeon is rebuilt from the new element before the evo description is refreshed,
            // and the view is reset last so the picker closes once the change is applied.
            pet.Dungeon.Init(App.State, pet);
            App.State.Ext.SetEvoDescription(pet, App.State);
            CurrentView = ShownView.Normal;
        }

        void SetEquipToShow()
        {
            // A new list is built on every call, so entries from an earlier view or sort never
            // carry over.
            EquipToShow = new List<PetEquip>();
            foreach (var peq in App.State.Ext.PetEquips)
            {
                // An item that has a nonzero EquipId but no equipped pet is reset to 0, so the
                // next check treats it as free.
                if (peq.EquipId != 0 && peq.PetEquipped == null) peq.EquipId = 0;
                if (peq.EquipId == 0)
                {
                    // && binds tighter than ||, so each line pairs one view with one slot. The
                    // ring view maps to the Accessory slot. Any other view adds nothing and leaves
                    // the list empty.
                    if (CurrentView == ShownView.EquipWeapon && peq.Slot == EquipSlot.Weapon
                        || CurrentView == ShownView.EquipArmor && peq.Slot == EquipSlot.Armor
                        || CurrentView == ShownView.EquipRing && peq.Slot == EquipSlot.Accessory)
                    {
                        EquipToShow.Add(peq);
                    }
                }
            }

            // LINQ ordering is stable, so items with equal keys keep their PetEquips order. An
            // Order value with no case here leaves that order unchanged.
            switch (Order)
            {
                case SortOrder.Name:
                    if (Descending) EquipToShow = EquipToShow.OrderByDescending(y => y.Name).ToList();
                    else EquipToShow = EquipToShow.OrderBy(y => y.Name).ToList();
                    break;
                case SortOrder.DefaultOrder:
                    // DefaultOrder sorts by the tier value.
                    if (Descending) EquipToShow = EquipToShow.OrderByDescending(y => y.Tier.Double).ToList();
                    else EquipToShow = EquipToShow.OrderBy(y => y.Tier.Double).ToList();
                    break;
                case SortOrder.HP:
                    if (Descending) EquipToShow = EquipToShow.OrderByDescending(y => y.HP.Double).ToList();
                    else EquipToShow = EquipToShow.OrderBy(y => y.HP.Double).ToList();
                    break;
                case SortOrder.Attack:
                    if (Descending) EquipToShow = EquipToShow.OrderByDescending(y => y.Attack.Double).ToList();
                    else EquipToShow = EquipToShow.OrderBy(y => y.Attack.Double).ToList();
                    break;
                case SortOrder.Defense:
                    if (Descending) EquipToShow = EquipToShow.OrderByDescending(y => y.Defense.Double).ToList();
                    else EquipToShow = EquipToShow.OrderBy(y => y.Defense.Double).ToList();
                    break;
                case SortOrder.Speed:
                    if (Descending) EquipToShow = EquipToShow.OrderByDescending(y => y.Speed.Double).ToList();
                    else EquipToShow = EquipToShow.OrderBy(y => y.Speed.Double).ToList();
                    break;
                case SortOrder.Quality:
                    // Quality is compared directly, while the other keys are compared through
                    // their Double value.
                    if (Descending) EquipToShow = EquipToShow.OrderByDescending(y => y.Quality).ToList();
                    else EquipToShow = EquipToShow.OrderBy(y => y.Quality).ToList();
                    break;
                case SortOrder.Wind:
                    if (Descending) EquipToShow = EquipToShow.OrderByDescending(y => y.Wind.Double).ToList();
                    else EquipToShow = EquipToShow.OrderBy(y => y.Wind.Double).ToList();
                    break;
                case SortOrder.Water:
                    if (Descending) EquipToShow = EquipToShow.OrderByDescending(y => y.Water.Double).ToList();
                    else EquipToShow = EquipToShow.OrderBy(y => y.Water.Double).ToList();
                    break;
                case SortOrder.Earth:
                    if (Descending) EquipToShow = EquipToShow.OrderByDescending(y => y.Earth.Double).ToList();
                    else EquipToShow = EquipToShow.OrderBy(y => y.Earth.Double).ToList();
                    break;
                case SortOrder.Fire:
                    if (Descending) EquipToShow = EquipToShow.OrderByDescending(y => y.Fire.Double).ToList();
                    else EquipToShow = EquipToShow.OrderBy(y => y.Fire.Double).ToList();
                    break;
            }
        }
    }
}
