/*
 * Builds a heads-up display as a tree of overlays registered with the graphics engine, then
 * updates parts of it when character events arrive. Initialize loads four textures and builds a
 * background overlay whose children are an elements panel, a life bar and a heat bar. It adds two
 * text overlays, a bomb count and a life count, to the panel, and registers the background under a
 * newly generated ID. The index fields record where each piece sits in its parent's list, and the
 * Get...Overlay helpers use them with that ID to find the pieces again, so Initialize must run
 * before any of them. Each public Change... handler returns at once unless the sender is a
 * Character and the args are a CharacterEventArgs; otherwise it forwards to an abstract ...Impl
 * that subclasses fill in.
 */
#region Using Statements
#region System
using System;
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
using SteelEngine.Core;
#endregion

using SteelLife.Event;
#endregion

namespace SteelLife.HUD
{
    public abstract class AbstractHUD : EventCapable
    {
        #region Fields

        /// <summary>
        /// Upper limits given at construction, kept for subclasses that scale incoming values
        /// against them; HUD divides by maxHeat.
        /// </summary>
        protected int maxLife;
        protected int maxHeat;

        /// <summary>
        /// Width sets the width of the background overlay built in Initialize; height is only
        /// stored.
        /// </summary>
        protected int width;
        protected int height;

        /// <summary>
        /// Key under which Initialize registers the background, as its decimal string; every lookup
        /// helper goes through it.
        /// </summary>
        protected uint backgrdID;

        /// <summary>
        /// Initialize sets each index next to the call that adds its piece, in call order;
        /// reordering those calls means updating these values too.
        /// </summary>
        protected int bombInd; // index in elements background's texts array
        protected int lifeInd; // index in elements background's texts array
        protected int scoreInd; // index in background's texts array
        protected int moneyInd; // index in background's texts array

        /// <summary>
        /// Positions in the background's children, matching the order of the addChild calls in
        /// Initialize: panel 0, life bar 1, heat bar 2.
        /// </summary>
        protected int elmtsBackgrdInd; // index in root's children array
        protected int healthInd; // index in root's children array
        protected int heatInd; // index in root's children array
		
		#endregion


        #region Initialization

        /// <summary>
        /// Only stores sizes and limits; no overlay exists until Initialize is called.
        /// </summary>
        public AbstractHUD(int width, int height, int maxLife, int maxHeat)
		{
            this.width = width;
            this.height = height;

            this.maxLife = maxLife;
            this.maxHeat = maxHeat;
		}


        public void Terminate()
        {
            GraphicsEngine gfxEngine = GraphicsEngine.GetInstance();
            
        }
        
        public void Initialize(GraphicsEngine gfxEngine)
		{
            Texture2D backTex;

            backTex = AssetManager.Load<Texture2D>(@"Interface//HUD//backgrd");
            // The background spans the full HUD width with a fixed height of 81.
            OverlayContainer background = new OverlayContainer(Vector2.Zero, width, 81, backTex);

            backTex = AssetManager.Load<Texture2D>(@"Interface//HUD//elementsBackgrd");
            OverlayContainer elmtBackground = new OverlayContainer(Vector2.Zero, 211, 108, backTex);

            backTex = AssetManager.Load<Texture2D>(@"Interface//HUD//lifebarUnit");
            // HUD sets RepeatX on this life bar from the health value.
            OverlayContainer lifeUnit = new OverlayContainer(new Vector2(220, 8), 20, 30, backTex);

            backTex = AssetManager.Load<Texture2D>(@"Interface//HUD//heatBar");
            OverlayContainer heatUnit = new OverlayContainer(new Vector2(220, 46), 136, 14, backTex);

            bombInd = 0;
            // Offsets work out to (55, 42) for the bomb text and (55, 16) for the life text, both
            // inside the panel.
            elmtBackground.AddText(AssetManager.ContentManager, "Demo//Font//Arial", "0", new Vector2(180 - 125, 288 - 246), Color.White);

            lifeInd = 1;
            elmtBackground.AddText(AssetManager.ContentManager, "Demo//Font//Arial", "5", new Vector2(180 - 125, 262 - 246), Color.White);            

            elmtsBackgrdInd = 0;
            background.addChild(elmtBackground);

            healthInd = 1;
            background.addChild(lifeUnit);

            heatInd = 2;
            background.addChild(heatUnit);

            // A fresh ID on each call, so calling Initialize twice registers a second background
            // and the helpers then find only the newest.
            backgrdID = IDGenerator.GenerateID();            
            gfxEngine.AddInterface(backgrdID.ToString(), background);
		}

        #endregion


        #region Struct

        /// <summary>
        /// Groups a texture filename with a position and a size.
        /// </summary>
        protected struct SpriteInfo
        {
            public Vector2 position;
            public int width;
            public int height;

            public string texFilename;

            public SpriteInfo(string texFilename, Vector2 pos, int width, int height)
            {
                this.texFilename = texFilename;
                this.position = pos;

                this.width = width;
                this.height = height;
            }
        }

        #endregion


        #region Utility

        /// <summary>
        /// Looks the background up by ID on every call instead of keeping a reference.
        /// </summary>
        protected OverlayContainer GetBackgroundOverlay()
        {
            return GraphicsEngine.GetInstance().Manager.Interfaces[backgrdID.ToString()];
        }

        protected OverlayContainer GetElementsBackgroundOverlay()
        {
            return GetBackgroundOverlay().Childs[elmtsBackgrdInd];
        }

        /// <summary>
        /// Bomb and life texts belong to the elements panel, while money and score are read from
        /// the background's own texts.
        /// </summary>
        protected OverlayContainer.TextOverlay GetBombOverlay()
        {
            return GetElementsBackgroundOverlay().Texts[bombInd];
        }

        protected OverlayContainer.TextOverlay GetLifeOverlay()
        {
            return GetElementsBackgroundOverlay().Texts[lifeInd];
        }

        protected OverlayContainer.TextOverlay GetMoneyOverlay()
        {
            return GetBackgroundOverlay().Texts[moneyInd];
        }

        protected OverlayContainer.TextOverlay GetScoreOverlay()
        {
            return GetBackgroundOverlay().Texts[scoreInd];
        }

        protected OverlayContainer GetHealthOverlay()
        {
            return GetBackgroundOverlay().Childs[healthInd];
        }

        protected OverlayContainer GetHeatOverlay()
        {
            return GetBackgroundOverlay().Childs[heatInd];
        }

        #endregion


        #region 
        /// <summary>
        /// Matches the (object, EventArgs) handler shape, so it can be attached to a plain event;
        /// mismatched sender or args are ignored silently.
        /// </summary>
        public void ChangeHeat(object sender, EventArgs e)
        {
            Character sndr = sender as Character;
            CharacterEventArgs args = e as CharacterEventArgs;

            if (sndr == null || args == null)
                return;

            ChangeHeatImpl(sndr, args);
        }

        public void ChangeHealth(object sender, EventArgs e)
        {
            Character sndr = sender as Character;
            CharacterEventArgs args = e as CharacterEventArgs;

            if (sndr == null || args == null)
                return;

            ChangeHealthImpl(sndr, args);
        }

        public void ChangeLife(object sender, EventArgs e)
        {
            Character sndr = sender as Character;
            CharacterEventArgs args = e as CharacterEventArgs;

            if (sndr == null || args == null)
                return;

            ChangeLifeImpl(sndr, args);
        }

        public void ChangeScore(object sender, EventArgs e)
        {
            Character sndr = sender as Character;
            CharacterEventArgs args = e as CharacterEventArgs;

            if (sndr == null || args == null)
                return;

            ChangeScoreImpl(sndr, args);
        }

        public void ChangeMoney(object sender, EventArgs e)
        {
            Character sndr = sender as Character;
            CharacterEventArgs args = e as CharacterEventArgs;

            if (sndr == null || args == null)
                return;

            ChangeMoneyImpl(sndr, args);
        }

        public void ChangeBomb(object sender, EventArgs e)
        {
            Character sndr = sender as Character;
            CharacterEventArgs args = e as CharacterEventArgs;

            if (sndr == null || args == null)
                return;

            ChangeBombImpl(sndr, args);
        }

        public void ChangeWeapon(object sender, EventArgs e)
        {
            Character sndr = sender as Character;
            CharacterEventArgs args = e as CharacterEventArgs;

            if (sndr == null || args == null)
                return;

            ChangeWeaponImpl(sndr, args);
        }

        public void ChangeModule(object sender, EventArgs e)
        {
            Character sndr = sender as Character;
            CharacterEventArgs args = e as CharacterEventArgs;

            if (sndr == null || args == null)
                return;

            ChangeModuleImpl(sndr, args);
        }

        /// <summary>
        /// Called only after both casts succeed, so sender and e are never null here.
        /// </summary>
        protected abstract void ChangeHeatImpl(Character sender, CharacterEventArgs e);
        protected abstract void ChangeHealthImpl(Character sender, CharacterEventArgs e);
        protected abstract void ChangeLifeImpl(Character sender, CharacterEventArgs e);
        protected abstract void ChangeMoneyImpl(Character sender, CharacterEventArgs e);
        protected abstract void ChangeScoreImpl(Character sender, CharacterEventArgs e);
        protected abstract void ChangeBombImpl(Character sender, CharacterEventArgs e);
        protected abstract void ChangeWeaponImpl(Character sender, CharacterEventArgs e);
        protected abstract void ChangeModuleImpl(Character sender, CharacterEventArgs e);
        #endregion

    }
}
