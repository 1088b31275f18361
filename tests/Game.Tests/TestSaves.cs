using System;
using System.Linq;
using Assets.Scripts.Data;
using Assets.Scripts.Gui;

namespace Game.Tests
{
    /// <summary>Writes a save with progress, made with the game's own classes, for a test to load through the Player.</summary>
    public static class TestSaves
    {
        /// <summary>A new game with the first pets unlocked and grown, then whatever the test sets up, saved to GAME_DATA.</summary>
        public static GameState Make(int unlockedPets = 0, Action<GameState> setup = null)
        {
            // Screens keep their state in statics; a test starts from the menu with no page or dialog open.
            MainUi.CurrentPage = MainUi.Pages.None;
            PetUi.Instance = new PetUi();
            GuiBase.CloseDialog();
            App.Init(false);
            GameState state = App.State;
            foreach (Pet pet in state.Ext.AllPets.Take(unlockedPets))
            {
                pet.Unlock();
                pet.AddBaseGrowth(5000, false, true);
            }

            setup?.Invoke(state);
            state.Init();
            App.SaveGameState();
            return state;
        }
    }
}
