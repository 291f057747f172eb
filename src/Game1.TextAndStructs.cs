/*
 * Draws on-screen text by mapping coordinates from a design space 480 units high onto the real
 * screen resolution, then drawing each string as a shifted shadow copy and a main copy, optionally
 * over a black box. The print helpers share the fields centerX, centerY, strlen and stringPos as
 * scratch state. They pass their coordinates through transform, apply centering and offsets, and
 * finish in DrawString. In several helpers, -1 for x or y asks for centering on that screen axis
 * instead of a position. The same partial class also declares the plain data structs for bonus
 * tags, bullets, clouds, enemies, ferrets, pickups and target effects.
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
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
        private void printtradstring(int x, int y, string str, Color col, bool solid = false)
        {
            // A null string is drawn as the literal text NULL, so the measuring and drawing below
            // always receive a string.
            if (str == null)
                str = "NULL";

            // The centering request is recorded in the shared centerX field before transform
            // overwrites x.
            if (x == -1)
                centerX = true;
            else
                centerX = false;

            // Maps the design coordinates to screen pixels before any centering is applied.
            transform(ref x, ref y);

            if (centerX)
            {
                // strlen is half the drawn width: the measured width scaled by fontSize and
                // displayZoom, then halved. For example, a 200-unit-wide string with fontSize 1
                // and displayZoom 1 gives strlen 100, and on an 800-pixel-wide screen x becomes
                // 300.
                strlen = (int)(tradFont.MeasureString(str).X * (fontSize * displayZoom * 0.5f));
                // The transformed x is discarded, so the text is centered on the whole screen
                // regardless of the mapping.
                x = (int)(resX / 2.0) - strlen;
            }

            x += positionOffsetX;
            y += positionOffsetY;

            // stringPos is a shared Vector2 field that is reused on every call instead of
            // allocating a new one.
            stringPos.X = x;
            stringPos.Y = y;

            DrawString(str, stringPos, 1 * displayZoom, col, solid);
        }

        /// <summary>
        /// When centered is true, this overload centers the text around the given x rather than on
        /// the screen, after that x has been mapped by transform.
        /// </summary>
        private void printtradstring(int x, int y, string str, Color col, bool solid, bool centered)
        {
            transform(ref x, ref y);

            if (centered)
            {
                // Using 0.49 rather than 0.5 of the scaled width subtracts slightly less than
                // half, which leaves the text a little right of an exact center.
                strlen = (int)(tradFont.MeasureString(str).X * ((fontSize * 0.49f) * 1 * displayZoom));
                x -= strlen;
            }

            x += positionOffsetX;
            y += positionOffsetY;

            stringPos.X = x;
            stringPos.Y = y;

            DrawString(str, stringPos, 1 * displayZoom, col, solid);
        }

        /// <summary>
        /// Right-justifies the text: the transformed x becomes its right edge, and the text extends
        /// leftward by its measured width.
        /// </summary>
        private void printtradstringRJ(int x, int y, string str, Color col, bool solid = false)
        {
            transform(ref x, ref y);

            // The width is scaled by fontSize only, without displayZoom, matching the unzoomed
            // size of 1 that is passed to DrawString below.
            strlen = (int)(tradFont.MeasureString(str).X * (fontSize));
            x -= strlen;

            x += positionOffsetX;
            y += positionOffsetY;

            stringPos.X = x;
            stringPos.Y = y;

            DrawString(str, stringPos, 1, col, solid);
        }

        /// <summary>
        /// Prints the integer as decimal text through the left-aligned overload, so -1 for x
        /// centers it on the screen.
        /// </summary>
        private void printtradint(int x, int y, int s, Color col, bool solid)
        {
            printtradstring(x, y, s.ToString(), col, solid);
        }

        /// <summary>
        /// Draws text scaled by size; -1 for either coordinate centers the text on that screen
        /// axis.
        /// </summary>
        private void printlargestring(int x, int y, string str, Color col, bool solid, float size = 1)
        {
            if (x == -1)
                centerX = true;
            else
                centerX = false;

            if (y == -1)
                centerY = true;
            else
                centerY = false;

            transform(ref x, ref y);

            if (centerX)
            {
                strlen = (int)(tradFont.MeasureString(str).X * (fontSize * 0.5f * size * 1 * displayZoom));
                x = (int)(resX / 2.0) - strlen;
            }

            if (centerY)
            {
                // Vertical centering halves the scaled measured height. For example, a
                // 20-unit-high string at size 2, with fontSize 1 and displayZoom 1, gives strlen
                // 20, so on a 480-pixel-high screen y becomes 220.
                strlen = (int)(tradFont.MeasureString(str).Y * (fontSize * 0.5f * size * 1 * displayZoom));
                y = (int)(resY / 2.0) - strlen;
            }

            x += positionOffsetX;
            y += positionOffsetY;

            stringPos.X = x;
            stringPos.Y = y;

            DrawString(str, stringPos, size * displayZoom, col, solid);
        }

        /// <summary>
        /// Centers horizontally around the given x, as the centered printtradstring overload does,
        /// while still accepting -1 for y to center vertically on the screen.
        /// </summary>
        private void printlargestring(int x, int y, string str, Color col, bool solid, float size, bool centered, bool ignored)
        {
            if (y == -1)
                centerY = true;
            else
                centerY = false;

            transform(ref x, ref y);

            if (centered)
            {
                strlen = (int)(tradFont.MeasureString(str).X * ((fontSize * 0.49f) * size * 1 * displayZoom));
                x -= strlen;
            }

            if (centerY)
            {
                strlen = (int)(tradFont.MeasureString(str).Y * (fontSize * 0.5f * size * 1 * displayZoom));
                y = (int)(resY / 2.0) - strlen;
            }

            x += positionOffsetX;
            y += positionOffsetY;

            stringPos.X = x;
            stringPos.Y = y;

            DrawString(str, stringPos, size * displayZoom, col, solid);
        }

        /// <summary>
        /// With noTransform set, x and y are treated as screen pixels already, so only centering
        /// and the offsets are applied.
        /// </summary>
        private void printlargestring(int x, int y, string str, Color col, bool solid, float size, bool noTransform)
        {
            if (x == -1)
                centerX = true;
            else
                centerX = false;

            if (y == -1)
                centerY = true;
            else
                centerY = false;

            if (!noTransform)
            {
                transform(ref x, ref y);
            }

            if (centerX)
            {
                strlen = (int)(tradFont.MeasureString(str).X * (fontSize * 0.5f * size * 1 * displayZoom));
                x = (int)(resX / 2.0) - strlen;
            }

            if (centerY)
            {
                strlen = (int)(tradFont.MeasureString(str).Y * (fontSize * 0.5f * size * 1 * displayZoom));
                y = (int)(resY / 2.0) - strlen;
            }

            x += positionOffsetX;
            y += positionOffsetY;

            stringPos.X = x;
            stringPos.Y = y;

            DrawString(str, stringPos, size*displayZoom, col, solid);
        }

        /// <summary>
        /// Maps a point from the design space, horizontalPixels wide and 480 high, into screen
        /// pixels for the current resolution and displayZoom, and adds the position offsets.
        /// </summary>
        private void transform(ref int x, ref int y)
        {
            // zoomCorrector measures how far displayZoom falls below 1, and newZoom equals 2 minus
            // displayZoom. Zooming out therefore enlarges the divisor and shrinks the scale, while
            // 0.42 of the freed space shifts the picture inward. For example, with displayZoom 0.9
            // and resY 480, y = 240 maps to 240 × 480/528 + 20.16, which truncates to 238.
            float zoomCorrector = 1.0f - displayZoom;
            float newZoom = 1.0f + (zoomCorrector);
            float xScaler, yScaler, xCmod, yCmod;

            // On a non-widescreen display, each axis is scaled independently to fill the screen.
            if (!isWideScreen)
            {
                xScaler = resX / (horizontalPixels * newZoom);
                yScaler = resY / (480 * newZoom);
                xCmod = (resX * zoomCorrector * 0.42f);
                yCmod = (resY * zoomCorrector * 0.42f);

                x = (int)(xScaler * x + xCmod + positionOffsetX);
                y = (int)(yScaler * y + yCmod + positionOffsetY);
            }
            else
            {
                yScaler = resY / (480 * newZoom);
                yCmod = (resY * zoomCorrector * 0.42f);

                y = (int)(yScaler * y + yCmod + positionOffsetY);


                // On a widescreen display, the horizontal mapping uses a 4:3 width derived from
                // resY, so the design area keeps its shape instead of stretching.
                float widthToUse = (4.0f / 3.0f) * resY;

                xScaler = widthToUse / (horizontalPixels * newZoom);
                xCmod = (widthToUse * zoomCorrector * 0.42f);

                x = (int)(xScaler * x + xCmod + positionOffsetX);

                // Half the leftover width is added to center the 4:3 area. For example, at
                // 1280×720 widthToUse is about 960, so x moves right by about 160.
                if ((int)widthToUse != resX) 
                    x += (int)Math.Abs((resX - widthToUse) / (2.0f));

            }
        }

        /// <summary>
        /// This float overload performs the same mapping without truncating. It must stay in step
        /// with the int version, or points placed through the two overloads would drift apart.
        /// </summary>
        private void transform(ref float x, ref float y)
        {
            
            float zoomCorrector = 1.0f - displayZoom;
            float newZoom = 1.0f + (zoomCorrector);
            float xScaler, yScaler, xCmod, yCmod;

            if (!isWideScreen)
            {
                xScaler = resX / (horizontalPixels * newZoom);
                yScaler = resY / (480 * newZoom);
                xCmod = (resX * zoomCorrector * 0.42f);
                yCmod = (resY * zoomCorrector * 0.42f);

                x = xScaler * x + xCmod + positionOffsetX;
                y = yScaler * y + yCmod + positionOffsetY;
            }
            else
            {
                yScaler = resY / (480 * newZoom);
                yCmod = (resY * zoomCorrector * 0.42f);

                y = yScaler * y + yCmod + positionOffsetY;


                float widthToUse = (4.0f / 3.0f) * resY;

                xScaler = widthToUse / (horizontalPixels * newZoom);
                xCmod = (widthToUse * zoomCorrector * 0.42f);

                x = xScaler * x + xCmod + positionOffsetX;

                if ((int)widthToUse != resX)
                    x += Math.Abs((resX - widthToUse) / (2.0f));
            }
        }

        /// <summary>
        /// Draws the string twice with activeFont: a copy one pixel down and right in altColor at
        /// layer depth 0.1, then the main copy at depth 0. The different depths let a depth-sorted
        /// batch place the copy behind the main text as a shadow.
        /// </summary>
        private void DrawString(string gameString, Vector2 position, float size, Color color)
        {
            altPosition.X = position.X + 1;
            altPosition.Y = position.Y + 1;

            // Only alpha is copied, so the shadow keeps altColor's RGB values but fades along with
            // the main color.
            altColor.A = color.A;

            spriteBatch.DrawString(activeFont, gameString, altPosition, altColor, 0f, Vector2.Zero, size * fontSize, SpriteEffects.None, 0.1f);
            spriteBatch.DrawString(activeFont, gameString, position, color, 0f, Vector2.Zero, size * fontSize, SpriteEffects.None, 0f);
        }

        private void DrawString(string gameString, Vector2 position, float size, Color color, bool solid)
        {
            altPosition.X = position.X + 1;
            altPosition.Y = position.Y + 1;

            altColor.A = color.A;

            if (solid)
            {
                // When solid is set, a black box is filled under the text first. The box is the
                // measured size plus one pixel in width, and two-thirds of the measured height
                // plus one pixel.
                Vector2 boxSize = tradFont.MeasureString(gameString) * size * fontSize;
                boxSize.X = boxSize.X + 1;
                boxSize.Y = boxSize.Y * 0.66f;
                boxSize.Y = boxSize.Y + 1;
                FillSolidRect((int)position.X, (int)position.Y, (int)boxSize.X, (int)boxSize.Y, Color.Black);
            }

            spriteBatch.DrawString(activeFont, gameString, altPosition, altColor, 0f, Vector2.Zero, size * fontSize, SpriteEffects.None, 0.1f);
            spriteBatch.DrawString(activeFont, gameString, position, color, 0f, Vector2.Zero, size * fontSize, SpriteEffects.None, 0f);
        }
        public struct BonusTag
        {
            public Vector2 position;
            public int age;
            public int score;
            public string label;
        } // end BonusTag struct

        /// <summary>
        /// These records are value types, so changing a copy taken out of an array or list does not
        /// change the stored element until the copy is written back.
        /// </summary>
        public struct Bullet
        {
            public Vector2 position;
            public Vector2 velocity;
            public float accel;
            public int age;
            public double size;
            public Color color;
            public int HP;
            public bool isMissile;
            public bool isFerret;
            public bool isBird;
            public bool isHelicopter;
            public int birdType;
            public int whichTexture;
            public float blastRadius;
        } // end Bullet struct

        public struct Cloud
        {
            public Vector2 position;
            public Vector2 velocity;
            public Color color;
            public float size;
            public int whichTexture;
        }

        private struct Enemy
        {
            public Vector2 position;
            public Vector2 velocity;
            public double age;
            public double size;
            public Color color;
            public int HP;
            public int HPmax;
            public int type;
            public int destination;
            public int lastAction;
            public int shotsToFire;
            public double timeActionStarted;
            public float rotation;
            public Rectangle hitbox;
            public bool swordOut;
            public Rectangle swordBox;
            public int animationFrame;
            public int attackedFramesAgo;
            public int airtime;
        } // end Enemy struct

        /// <summary>
        /// Holds per-type settings, kept separate from Enemy, which holds per-instance state such
        /// as position, HP and action timers.
        /// </summary>
        private struct EnemyProperties
        {
            public int type;
            public int HP;
            public float weight;
            public float size;
            public bool noMovement;
            public float speedBase;
            public float speedIncrement;
            public bool firesMissiles;
            public int bulletDamage;
            public float bulletSpeed;
            public float bulletAccel;
            public float bulletSize;
            public double waitTimeBeforeAttack;
            public double waitTimeAfterAttack;
            public double waitTimeIncrement;
            public bool shootsAccurately;
            public int numberOfShotsAtOnceMin, numberOfShotsAtOnceMax;
            public double waitTimeBetweenShots;
            public bool usesMelee;
            public bool canJump;
            public bool canDig;
        } // end EnemyProperties struct

        private struct Ferret
        {
            public Vector2 position;
            public Vector2 velocity;
            public bool isStopped;
            public double timeCreated;
            public double size;
            public Color color;
            public int type;
            public int fuseTime;
            public float rotation;
            public int HP;
            public int attachedToEnemy;
            public int whichTexture;
            public int target;
            public float blastRadius;
        } // end Ferret struct

        public struct Pickup
        {
            public Vector2 position;
            public Vector2 velocity;
            public float accel;
            public double age;
            public double size;
            public Color color;
            public int whichPickup;
            public Rectangle hitbox;
            public bool isChip;
            public int chipValue;
            public bool hitGround;
        }

        private struct TargetBurst
        {
            public Vector2 position;
            public int age;
            public double size;
            public Color color;
        }

        private struct TargetParticle
        {
            public Vector2 position;
            public Vector2 velocity;
            public double timeCreated;
            public double size;
            public Color color;
            public bool fadeOut;
        } // end TargetParticle struct
        
    }
}
