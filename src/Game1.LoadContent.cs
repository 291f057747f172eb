/*
 * Loads the game's fonts and textures in two passes that share the firstContentLoad flag. On the
 * first call it creates the sprite batch, loads three fonts, derives the fontSize text scale from
 * resY, loads one small white texture, then clears the flag and returns. A later call takes the
 * other path: it loads every remaining texture into fields and arrays, picks three different
 * random pet images out of nine, and finally sets allContentLoaded. UnloadContent does nothing.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;


namespace BFT
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {

        protected override void LoadContent()
        {
            // fontsize (local, lower case) and fontSize (field, capital S) are separate values
            // that differ only by case.
            float fontheight, desiredLineSpacing, fontsize;

            // Only the first call takes this branch; it loads just what is needed to draw text.
            if (firstContentLoad)
            {
                spriteBatch = new SpriteBatch(GraphicsDevice);
                tradFont = Content.Load<SpriteFont>("tradfontsmall");
                mrgFont = Content.Load<SpriteFont>("mrg");
                duelFont = Content.Load<SpriteFont>("duel");
                // Text draws with the mrg font until activeFont is changed.
                activeFont = mrgFont;

                fontheight = tradFont.MeasureString("A\nA\nA\nA\nA\nA\nA\nA\nA\nA").Y * 0.06f;
                desiredLineSpacing = 8.0f / fontheight;
                desiredLineSpacing *= 0.875f; //add 12.5% spacing since this font is squished
                fontsize = resY / 480f;
                // The text scale grows in step with screen height, e.g. resY 720 gives 720 / 1200
                // × 1.48 = 0.888.
                fontSize = resY / 1200f;
                fontSize *= 1.48f;

                // For tall non-widescreen modes, the part of the height above 960 is taken off
                // sizeReduction as a fraction of 960, e.g. resY 1200 gives (1200 − 960) / 960 =
                // 0.25 subtracted, and fontSize is then scaled by the result; sizeReduction is
                // decremented rather than reset, but this runs only once because the flag is
                // cleared below.
                if (resY > 960 && !isWideScreen)
                {
                    fontsize = (resY - 960f) / 960f;
                    sizeReduction -= fontsize;
                    fontSize *= sizeReduction;
                }

                whiteSmall = Content.Load<Texture2D>("graphics\\white-small");

                // Clearing the flag routes the next call to the full asset load below.
                firstContentLoad = false;
                // Returning here keeps the first pass from loading the rest of the content.
                return;
            }

            olr = Content.Load<Texture2D>("graphics\\olr");
            rand = new Random();

            // All three pet slots start at -1 before the draw below fills them.
            for (i = 0; i < 3; i++)
                whichPets[i] = -1;

            // Each slot redraws rand.Next(9), a value from 0 to 8, until it matches none of the
            // earlier slots, e.g. picks 4, then 4 again is rejected, then 7 is kept; with nine
            // values and three slots the loop always ends.
            for (i = 0; i < 3; i++)
            {
                bool repeated = false;

                while (!repeated)
                {
                    tempx = rand.Next(9);
                    repeated = true;

                    for (int j = 0; j < i; j++)
                    {
                        if (whichPets[j] == tempx)
                        {
                            repeated = false;
                        }
                    }
                }

                whichPets[i] = (short)tempx;
                // The chosen index picks one of the assets pets0 to pets8, and whichPets keeps
                // which one was used.
                pets[i] = Content.Load<Texture2D>("graphics\\pets" + tempx.ToString());
            }

            for (i = 0; i < 4; i++)
            {
                // Slots 0 to 3 take the one-based assets heli1 to heli4.
                heli[i] = Content.Load<Texture2D>("graphics\\heli" + ((i + 1).ToString()));
            }

            dude = Content.Load<Texture2D>("graphics\\dude");
            dudeDead = Content.Load<Texture2D>("graphics\\dude-dead");

            //bullet loads
            for (i = 0; i < 5; i++)
            {
                // Slots 0 to 4 take ferret1s to ferret5s, with an s suffix on each name.
                ferret[i] = Content.Load<Texture2D>("graphics\\ferret" + ((i + 1).ToString()) + "s");
            }
            ferretTLB = Content.Load<Texture2D>("graphics\\ferret-tlb");
            ferretTLBwhite = Content.Load<Texture2D>("graphics\\ferret-tlb-white");
            ferretTLBattack = Content.Load<Texture2D>("graphics\\ferret-tlb-attack");
            dynamiteOutline = Content.Load<Texture2D>("graphics\\dynamite-outline");
            ferretOutline = Content.Load<Texture2D>("graphics\\ferret-outline");

            //meta stuff
            earthFromSpace = Content.Load<Texture2D>("graphics\\earthfromspace");

            //newsbreak stuff
            brickBuilding = Content.Load<Texture2D>("graphics\\brick-building");
            dish = Content.Load<Texture2D>("graphics\\dish");
            wolfNewsGrad = Content.Load<Texture2D>("graphics\\wolfnews-grad");
            wolfNewsIntro = Content.Load<Texture2D>("graphics\\wolfnews-intro");
            wolfNewsLogo = Content.Load<Texture2D>("graphics\\wolfnews-logo");
            wolfNewsInset = Content.Load<Texture2D>("graphics\\wolfnews-inset");
            flagGreyscale = Content.Load<Texture2D>("graphics\\flag-greyscale");

            //may
            may = Content.Load<Texture2D>("graphics\\may");

            // Slot 0 takes a different mouth-open blink image, so the loop below starts at 1 and
            // slots 1 to 3 take mayblink1 to mayblink3.
            mayBlink[0] = Content.Load<Texture2D>("graphics\\mayblink1mouthopen1");
            for (i = 1; i < 4; i++)
            {
                mayBlink[i] = Content.Load<Texture2D>("graphics\\mayblink" + (i).ToString());
            }

            for (i = 0; i < 2; i++)
            {
                // Slots 0 and 1 take maymouthopen1 and maymouthopen2.
                mayMouthOpen[i] = Content.Load<Texture2D>("graphics\\maymouthopen" + (i + 1).ToString());
            }

            wolfNewsBG = Content.Load<Texture2D>("graphics\\wolfnews-bg");

            //bird loads
            for (i = 0; i < FERRET_NORMAL; i++)
            {
                bird[i] = Content.Load<Texture2D>("graphics\\bird-" + (i + 1).ToString());
            }

            explode = Content.Load<Texture2D>("graphics\\explode");

            bullet = Content.Load<Texture2D>("graphics\\white-round");
            missile = Content.Load<Texture2D>("graphics\\missile");
            sword = Content.Load<Texture2D>("graphics\\slash");

            blimp = Content.Load<Texture2D>("graphics\\blimp");
            blank = Content.Load<Texture2D>("graphics\\blank");
            bgMountains = Content.Load<Texture2D>("graphics\\bg-mountains");
            bgGradient = Content.Load<Texture2D>("graphics\\gradient1");

            // Pickup textures are indexed by position: 0 quad damage, 1 invincible, 2 explode, 3
            // homing, 4 slow, 5 extra life.
            pickup[0] = Content.Load<Texture2D>("graphics\\quaddamage");
            pickup[1] = Content.Load<Texture2D>("graphics\\invincible");
            pickup[2] = Content.Load<Texture2D>("graphics\\pickupexplode");
            pickup[3] = Content.Load<Texture2D>("graphics\\homing");
            pickup[4] = Content.Load<Texture2D>("graphics\\slow");
            pickup[5] = Content.Load<Texture2D>("graphics\\1up");

            chip[0] = Content.Load<Texture2D>("graphics\\chip-1");
            chip[1] = Content.Load<Texture2D>("graphics\\chip-2");
            chip[2] = Content.Load<Texture2D>("graphics\\chip-3");
            chip[3] = Content.Load<Texture2D>("graphics\\chip-4");
            chip[4] = Content.Load<Texture2D>("graphics\\chip-5");
            chip[5] = Content.Load<Texture2D>("graphics\\chip-6");
            // Slots 6 and 8 both use chip-blank; ContentManager hands back its cached instance for
            // a repeated asset name.
            chip[6] = Content.Load<Texture2D>("graphics\\chip-blank");
            chip[7] = Content.Load<Texture2D>("graphics\\chip-8");
            chip[8] = Content.Load<Texture2D>("graphics\\chip-blank");
            chip[9] = Content.Load<Texture2D>("graphics\\chip-10");

            // Cloud asset names are zero-based, cloud0 to cloud8, unlike the one-based walk and
            // heli frames.
            for (int j = 0; j < 9; j++)
            {
                cloud[j] = Content.Load<Texture2D>("graphics\\cloud" + j.ToString());
            }

            //normal enemy
            enemyNormal = Content.Load<Texture2D>("graphics\\enemy-normal");
            enemyAiming = Content.Load<Texture2D>("graphics\\enemy-aiming");
            enemyFlinching = Content.Load<Texture2D>("graphics\\enemy-flinching");
            enemyDead = Content.Load<Texture2D>("graphics\\enemy-down");

            // Eight walk frames, enemy-walk1 to enemy-walk8, fill slots 0 to 7; the R, H, RI and
            // leader sets below follow the same naming and frame count.
            for (i = 0; i < 8; i++)
            {
                enemyWalking[i] = Content.Load<Texture2D>("graphics\\enemy-walk" + (i + 1).ToString());
            }

            //religious enemy
            // these people have upside down crosses on their shirts
            RenemyNormal = Content.Load<Texture2D>("graphics\\Renemy-normal");
            RenemyAiming = Content.Load<Texture2D>("graphics\\Renemy-aiming");
            RenemyFlinching = Content.Load<Texture2D>("graphics\\Renemy-flinching");
            RenemyDead = Content.Load<Texture2D>("graphics\\Renemy-down");

            for (i = 0; i < 8; i++)
            {
                RenemyWalking[i] = Content.Load<Texture2D>("graphics\\Renemy-walk" + (i + 1).ToString());
            }

            //hipster enemy
            HenemyNormal = Content.Load<Texture2D>("graphics\\Henemy-normal");
            HenemyAiming = Content.Load<Texture2D>("graphics\\Henemy-aiming");
            HenemyFlinching = Content.Load<Texture2D>("graphics\\Henemy-flinching");
            HenemyDead = Content.Load<Texture2D>("graphics\\Henemy-down");

            for (i = 0; i < 8; i++)
            {
                HenemyWalking[i] = Content.Load<Texture2D>("graphics\\Henemy-walk" + (i + 1).ToString());
            }

            RIenemyNormal = Content.Load<Texture2D>("graphics\\RIenemy-normal");
            RIenemyAiming = Content.Load<Texture2D>("graphics\\RIenemy-aiming");
            RIenemyFlinching = Content.Load<Texture2D>("graphics\\RIenemy-flinching");
            RIenemyDead = Content.Load<Texture2D>("graphics\\RIenemy-down");

            for (i = 0; i < 8; i++)
            {
                RIenemyWalking[i] = Content.Load<Texture2D>("graphics\\RIenemy-walk" + (i + 1).ToString());
            }

            leaderNormal = Content.Load<Texture2D>("graphics\\leader-normal");
            leaderAiming = Content.Load<Texture2D>("graphics\\leader-aiming");
            leaderFlinching = Content.Load<Texture2D>("graphics\\leader-flinching");
            leaderDead = Content.Load<Texture2D>("graphics\\leader-down");
            for (i = 0; i < 8; i++)
            {
                leaderWalking[i] = Content.Load<Texture2D>("graphics\\leader-walk" + (i + 1).ToString());
            }
            // Only the leader set has these two extra images beyond the usual normal, aiming,
            // flinching, down and walk frames.
            leaderCrown = Content.Load<Texture2D>("graphics\\leader-crown");
            leaderWhiteFlag = Content.Load<Texture2D>("graphics\\leader-whiteflag");

            //ninja
            ninjaNormal = Content.Load<Texture2D>("graphics\\ninja");
            ninjaFlinching = Content.Load<Texture2D>("graphics\\ninja-flinching");
            ninjaDead = Content.Load<Texture2D>("graphics\\ninja-down");
            // The ninja has single images for walking, jumping and slashing rather than frame
            // arrays.
            ninjaWalking = Content.Load<Texture2D>("graphics\\ninja-walking");
            ninjaJumping = Content.Load<Texture2D>("graphics\\ninja-jumping");
            ninjaSlashing = Content.Load<Texture2D>("graphics\\ninja-slashing");

            // The landing state reuses the ninja-falling asset.
            ninjaLanding = Content.Load<Texture2D>("graphics\\ninja-falling");

            //skies and backgrounds
            skyDay = Content.Load<Texture2D>("graphics\\sky-day");
            skyDusk = Content.Load<Texture2D>("graphics\\sky-dusk");
            ground = Content.Load<Texture2D>("graphics\\ground");

            titleB = Content.Load<Texture2D>("graphics\\title-b");
            titleF = Content.Load<Texture2D>("graphics\\title-f");
            titleT = Content.Load<Texture2D>("graphics\\title-t");
            titleBG = Content.Load<Texture2D>("graphics\\bg-back-wide");

            // Set only after every load above succeeds, so a failed load leaves it false.
            allContentLoaded = true;

        }

        /// <summary>
        /// Does nothing; content from Content.Load is not released here.
        /// </summary>
        protected override void UnloadContent()
        {
            // Unload any non ContentManager content here
        }

    }
}
