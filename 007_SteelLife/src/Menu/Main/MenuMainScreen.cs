/*
 * Main menu with four image entries (new, continue, options, quit) drawn as a rolling list around
 * the selected one. The constructor adds the entries and wires handlers to three of them.
 * LoadContent stops the "usine1" sound, adds a highlight background and loads each entry onto
 * backgrd. Update keeps "undeground1" playing and tells each entry whether it is selected. Draw
 * puts the previous entry at the top, the selected one in a fixed slot and the next two below,
 * wrapping around. New hides every registered interface and opens the gameplay screen, options
 * opens the options screen, and quit or cancel exits the game.
 */
#region System
using System;
using System.Linq;
#endregion

#region XNA Framework
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
#endregion

#region SteelEngine
using SteelEngine;
using SteelEngine.Graphics;
#endregion

#region SteelLife
using SteelLife.Screens;
#endregion

namespace SteelLife.Menu.Main
{
    public class MenuMainScreen : MenuScreen
    {
        #region Initialization

        
        public MenuMainScreen()
            : base("", @"Interface//Menu//backgrd")
        {
            //entries
            MenuEntries.Add(new MenuMainSelectableEntry(@"Interface//Menu//Main//new", @"Interface//Menu//Main//newActive"));

            MenuEntries.Add(new MenuMainSelectableEntry(@"Interface//Menu//Main//continue", @"Interface//Menu//Main//continueActive"));

            MenuEntries.Add(new MenuMainSelectableEntry(@"Interface//Menu//Main//options", @"Interface//Menu//Main//optionsActive"));

            MenuEntries.Add(new MenuMainSelectableEntry(@"Interface//Menu//Main//quit", @"Interface//Menu//Main//quitActive"));


            // Indices follow the order of the Add calls above.
            MenuEntries[0].Selected += NewEntrySelected;
            MenuEntries[2].Selected += OptionsEntrySelected;
            MenuEntries[3].Selected += QuitEntrySelected;

            selectedEntry = 0;

        }        

        #endregion

        public override void Terminate()
        {
            base.Terminate();

            // Stops the menu music that Update starts.
            SteelEngine.Audio.AudioEngine.GetSoundInstance("undeground1").Stop(true);
        }

        private void NewEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ExitScreen();

            // Hides every registered interface, HUD backgrounds included, before the gameplay
            // screen is added.
            foreach(OverlayContainer o in GraphicsEngine.GetInstance().Manager.Interfaces.Values)
            {
                o.IsVisible = false;
            }

            ScreenManager.AddScreen(new GameplayScreen(), e.PlayerIndex);
        }        

        private void OptionsEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ExitScreen();
            ScreenManager.AddScreen(new Options.MenuOptionsScreen(), e.PlayerIndex);
        }

        private void QuitEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.Game.Exit();
        }

        protected override void OnCancel(PlayerIndex playerIndex)
        {
            base.OnCancel(playerIndex);
            ScreenManager.Game.Exit();
        }

        public override void LoadContent()
        {
            base.LoadContent();

            #region Music
            Microsoft.Xna.Framework.Audio.SoundEffectInstance usine1Instance = SteelEngine.Audio.AudioEngine.GetSoundInstance("usine1");
            // Stopped only if the instance exists and is not yet disposed.
            if (usine1Instance != null && !usine1Instance.IsDisposed)
                usine1Instance.Stop(true);
            #endregion

            #region WindowComponents
            AddElement(new WindowComponent(false, "Interface//Menu//Main//selectedItemBackgrd"), new Vector2(43, 412), WindowComponent.EAlignment.NONE);
            
            foreach (WindowComponent entry in MenuEntries)
                entry.LoadContent(backgrd, Vector2.Zero, WindowComponent.EAlignment.NONE);
            #endregion

            // Positions the entries once at load; the null GameTime is passed on to each entry's
            // Draw.
            Draw(null);
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Called every frame while the menu updates.
            SteelEngine.Audio.AudioEngine.GetSoundInstance("undeground1").Play();

            for (int i = 0; i < MenuEntries.Count; i++)
            {
                // No entry shows as selected while another screen has focus.
                bool isSelected = IsActive && (i == selectedEntry);

                MenuEntries[i].Update(this, isSelected, gameTime);
            }
        }

        public override void Draw(GameTime gameTime)
        {
            OverlayContainer background = backgrd.Children[0];

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            spriteBatch.Begin();

            // With four entries and selectedEntry 0, index becomes -1 + 4 = 3, so quit is drawn at
            // the top, new in the selected slot, then continue at y 841 and options at y 1087.
            int index = selectedEntry - 1;
            if (index < 0)
                index += MenuEntries.Count;           
                        
            MenuEntries[index].Draw(this, new Vector2(43, 179), false, gameTime); 
            MenuEntries[selectedEntry].Draw(this, new Vector2(880, 585), true, gameTime); 

            int cpt = selectedEntry + 1;
            if (cpt >= MenuEntries.Count)
                cpt = 0;
            
            Vector2 roller = new Vector2(43, 841);
            for (int i = 0; i < 2; ++i)
            {
                MenuEntries[cpt].Draw(this, roller, false, gameTime);
                roller.Y = 1087;

                cpt += 1;
                if (cpt >= MenuEntries.Count)
                    cpt = 0;
            }

            spriteBatch.End();
        }
    }
}
