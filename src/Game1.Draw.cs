using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace BFT
{
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
        //--------------------------------------------------
        //Attract loop timing: frames (60 a second) where IsFixedTimeStep is on,
        //milliseconds for the ending and the teaser (StartAttract turns it off there)
        //--------------------------------------------------
        const int copyrightFrames = 180;
        const int olrPromoFrames = 300;
        const int storyNewsFrames = 480;
        const int storyFrames = 840;
        const int titleFrames = 600;
        const int demoFrames = 1800;
        const int scoresFrames = 300;
        const double endingTime = 10000.0;
        const double teaserTime = 3000.0;
        const double creditsSpeed = 0.09; // playfield units a millisecond
        const int creditsLineSpacing = 24;

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);
            spriteBatch.Begin();

            //once a frame
            attractFrame++;
            oddFrame = !oddFrame;
            // The menu selector brightness bounces between 64 and 255 in steps of 8. Rising from
            // 64 it goes 72 … 248, and since 248 > 247 it then clamps to 255 and turns. Falling,
            // it goes 247 … 71, and since 71 < 72 it clamps to 64 and turns again.
            if (menuSelectorBrightnessIncreasing)
            {
                if (menuSelectorBrightness > 255 - 8)
                {
                    menuSelectorBrightness = 255;
                    menuSelectorBrightnessIncreasing = false;
                }
                else
                    menuSelectorBrightness += 8;
            }
            else
            {
                if (menuSelectorBrightness < 64 + 8)
                {
                    menuSelectorBrightness = 64;
                    menuSelectorBrightnessIncreasing = true;
                }
                else
                    menuSelectorBrightness -= 8;
            }

            // DrawAttract still runs while a menu is open, but StartAttract waits for !inMenu. An
            // attract screen whose time is up therefore stays on screen under the menu.
            if (inGame)
            {
                DrawWorld(gameTime);
                DrawHUD(gameTime);
            }
            else if (DrawAttract(gameTime) && !inMenu)
            {
                StartAttract(gameTime);
            }

            //over every screen
            if (inMenu)
            {
                //DrawMenu pulses the selected line through its colour's alpha, which only shows blended as non-premultiplied
                spriteBatch.End();
                spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
                DrawMenu();
                for (int j = 0; j < 2; j++)
                {
                    if (!string.IsNullOrEmpty(informationString[j]))
                        printtradstring(-1, Math.Min(290 + height / 2 + 16, 436) + j * 18, informationString[j], Color.White);
                }
                spriteBatch.End();
                spriteBatch.Begin();
            }

            double now = gameTime.TotalGameTime.TotalMilliseconds;
            // The notification shows for 4000 ms after notificationTime. Concatenating with ""
            // turns a null entry into an empty line.
            if (now < notificationTime + 4000)
            {
                FillSolidRect(100, hudPositionOffsetY + 8, 600, 44, new Color(0, 0, 0, 200), true);
                printtradstring(-1, hudPositionOffsetY + 10, "" + notificationString[0], Color.White);
                printtradstring(-1, hudPositionOffsetY + 30, "" + notificationString[1], Color.White);
            }

            // The subtitle shows when both ends of the window are inclusive and the text is not
            // empty.
            if (now >= subtitleDisplayTimeStart && now <= subtitleDisplayTimeEnd && !string.IsNullOrEmpty(subtitleTextOne))
                printtradstring(-1, 440 - hudPositionOffsetY, subtitleTextOne, Color.White, true);

            spriteBatch.End();

            //the copyright screen is the loading screen: the rest loads once it has been shown
            if (!allContentLoaded && attractFrame > 1)
                LoadContent();

            base.Draw(gameTime);
        }

        //draws the attract screen; true when its time is up
        private bool DrawAttract(GameTime gameTime)
        {
            // The ending, credits and teaser are timed in milliseconds from timeRoundStarted.
            // Every other screen counts attractFrame.
            double sinceStart = gameTime.TotalGameTime.TotalMilliseconds - timeRoundStarted;

            switch (attractUpto)
            {
                case ATTRACT_COPYRIGHT:
                    printtradstring(-1, 210, version, Color.White);
                    printtradstring(-1, 240, version2, Color.White);
                    return allContentLoaded && attractFrame > copyrightFrames;

                case ATTRACT_OLRPROMO:
                    // Play is called only while the cue reports prepared, so calling this every
                    // frame starts it once rather than restarting it.
                    if (introSpeechCue.IsPrepared)
                        introSpeechCue.Play();
                    DrawPicture(olr, 250, 90, 300, 300, Color.White);
                    return attractFrame > olrPromoFrames;

                case ATTRACT_WARNING:
                    // The warning screen draws nothing and ends at once.
                    return true;

                case ATTRACT_STORY:
                    if (musicCue.IsPrepared)
                        musicCue.Play();
                    // The newsbreak runs for frames 0–479 and the game world for frames 480–840.
                    // The showGame flag makes terrain generation and the groundLocation reset
                    // happen once, on the first world frame.
                    if (attractFrame < storyNewsFrames)
                        DrawNewsbreak(attractFrame);
                    else
                    {
                        if (!showGame)
                        {
                            showGame = true;
                            generateTerrain(stageLength);
                            for (int j = 0; j < groundLocation.Length; j++)
                                groundLocation[j] = -1.0f;
                        }
                        DrawWorld(gameTime);
                    }
                    return attractFrame > storyFrames;

                case ATTRACT_TITLE:
                    DrawPicture(titleBG, 0, 0, 800, 480, new Color(40, 60, 120));
                    // The letters drop in from above. At frame 0, tempy = 30 - 240 = -210. At
                    // frame 60 it is -90. From frame 120 on it stays at 30.
                    tempy = 30 - Math.Max(0, 120 - attractFrame) * 2;
                    DrawPicture(titleB, 130, tempy, 160, 120, new Color(220, 60, 40));
                    DrawPicture(titleF, 320, tempy, 160, 120, new Color(240, 200, 60));
                    DrawPicture(titleT, 510, tempy, 160, 120, new Color(60, 180, 80));
                    return attractFrame > titleFrames;

                case ATTRACT_DEMO:
                    DrawWorld(gameTime);
                    DrawHUD(gameTime);
                    return attractFrame > demoFrames;

                case ATTRACT_SCORES:
                    DrawRankingTable("NORMAL MODE RANKING", highScores, highScoresInit, highScoresIR);
                    return attractFrame > scoresFrames;

                case ATTRACT_SCORESTWO:
                    DrawRankingTable("HARDCORE MODE RANKING", HhighScores, HhighScoresInit, HhighScoresIR);
                    return attractFrame > scoresFrames;

                case ATTRACT_SCORESTHREE:
                    // One attract step shows two tables: survival for the first 300 frames, then
                    // time attack until frame 600.
                    if (attractFrame <= scoresFrames)
                        DrawRankingTable("SURVIVAL RANKING", ShighScores, ShighScoresInit, ShighScoresIR);
                    else
                        DrawRankingTable("TIME ATTACK RANKING", ChighScores, ChighScoresInit, ChighScoresIR);
                    return attractFrame > scoresFrames * 2;

                case ATTRACT_ENDING:
                case ATTRACT_CREDITS:
                    if (musicCue.IsPrepared)
                        musicCue.Play();
                    // Buttons are ignored for the first 500 ms. Returning false after StartAttract
                    // stops Draw from calling it a second time in the same frame.
                    if (sinceStart > 500 && (GamePad.GetState(activePlayer).Buttons.A == ButtonState.Pressed ||
                        GamePad.GetState(activePlayer).Buttons.B == ButtonState.Pressed ||
                        GamePad.GetState(activePlayer).Buttons.Start == ButtonState.Pressed))
                    {
                        skipEnding = true;
                        StartAttract(gameTime);
                        return false;
                    }
                    if (attractUpto == ATTRACT_ENDING)
                    {
                        // Multiplying by 0.06 turns milliseconds into 60-a-second frames, so 1000
                        // ms becomes frame 60.
                        DrawNewsbreak((int)(sinceStart * 0.06));
                        return sinceStart > endingTime;
                    }
                    return DrawCredits(sinceStart);

                case ATTRACT_TEASER:
                    return sinceStart > teaserTime;
            }
            return false;
        }

        //the WOLF News newsbreak with May (story and ending); frame counts 60 a second
        private void DrawNewsbreak(int frame)
        {
            // The first 120 frames (two seconds) show only the intro card and logo.
            if (frame < 120)
            {
                DrawPicture(wolfNewsIntro, 0, 0, 800, 480, new Color(120, 0, 0));
                DrawPicture(wolfNewsLogo, 250, 140, 300, 200, Color.White);
                return;
            }

            DrawPicture(wolfNewsBG, 0, 0, 800, 480, new Color(0, 0, 80));
            DrawPicture(wolfNewsInset, 440, 60, 320, 220, new Color(150, 150, 150));
            // The inset picture changes every 120 frames through four pictures. For example, frame
            // 400 gives (280 / 120) % 4 = 2, which is brickBuilding.
            switch ((frame - 120) / 120 % 4)
            {
                case 0: drawTex = earthFromSpace; break;
                case 1: drawTex = flagGreyscale; break;
                case 2: drawTex = brickBuilding; break;
                default: drawTex = dish; break;
            }
            DrawPicture(drawTex, 450, 70, 300, 200, new Color(90, 110, 140));

            //May talks (mouth closed, open 1, open 2, open 1) and blinks every three seconds
            tempx = frame / 6 % 4;
            tempy = frame % 180;
            if (tempx == 0 || tempx == 2)
                drawTex = (tempx == 0) ? may : mayMouthOpen[1];
            else
                drawTex = mayMouthOpen[0];
            if (tempy < 9)
            {
                if (tempx == 0)
                    drawTex = mayBlink[1 + tempy / 3];
                else if (tempx != 2)
                    drawTex = mayBlink[0];
            }
            DrawPicture(drawTex, 100, 120, 220, 280, new Color(230, 200, 170));

            DrawPicture(wolfNewsGrad, 0, 400, 800, 80, new Color(160, 0, 0));
            DrawPicture(wolfNewsLogo, 20, 410, 120, 60, Color.White);
        }

        //creditsString rolls up; true when the last line has gone
        private bool DrawCredits(double sinceStart)
        {
            // lastLine is the last non-empty index, or 0 if every line is empty. Empty lines after
            // it are neither drawn nor counted toward the end.
            int lastLine = 0;
            for (int j = 0; j < creditsString.Length; j++)
            {
                if (!string.IsNullOrEmpty(creditsString[j]))
                    lastLine = j;
            }

            // The helicopter frame changes every 3 frames through four pictures.
            DrawPicture(heli[attractFrame / 3 % 4], (int)heliPos.X - 40, (int)heliPos.Y - 20, 80, 40, new Color(90, 90, 90));

            tempFloat = (float)(sinceStart * creditsSpeed);
            for (int j = 0; j <= lastLine; j++)
            {
                tempy = 480 + j * creditsLineSpacing - (int)tempFloat;
                if (tempy > -30 && tempy < 480 && !string.IsNullOrEmpty(creditsString[j]))
                    printtradstring(-1, tempy, creditsString[j], creditsHeading[j] ? Color.Gold : Color.White);
            }
            // The credits end once the last line passes y = -30. With lastLine 10 that needs
            // tempFloat > 750, which is about 8334 ms.
            return 480 + lastLine * creditsLineSpacing - tempFloat < -30;
        }

        //one ranking table, laid out like DrawMenu's MENU_VIEWRANKING
        private void DrawRankingTable(string title, int[] scores, string[] inits, string[] irs)
        {
            // startY is a shared field that this method overwrites.
            startY = 85;
            FillSolidRect(70, 55, 660, 390, new Color(0, 0, 96, 230), true);
            printtradstring(-1, startY, title, Color.White);
            printlargestring(135, startY + 40, "rank", Color.Red, false);
            printlargestring(250, startY + 40, "score", Color.Red, false);
            printlargestring(365, startY + 40, "init", Color.Red, false);
            printlargestring(555, startY + 40, "internet ranking", Color.Red, false);
            // Seven rows are drawn, so each array passed in needs at least seven entries. Rows
            // after the third get "th": 4th to 7th.
            for (int j = 0; j < 7; j++)
            {
                switch (j)
                {
                    case 0: drawString = "1st"; break;
                    case 1: drawString = "2nd"; break;
                    case 2: drawString = "3rd"; break;
                    default: drawString = (j + 1) + "th"; break;
                }
                printlargestring(135, startY + 80 + j * 32, drawString, Color.White, false);
                printtradstringRJ(315, startY + 80 + j * 32, "" + scores[j], Color.White);
                printlargestring(365, startY + 80 + j * 32, "" + inits[j], Color.White, false);
                if (string.IsNullOrEmpty(irs[j])) drawString = "---";
                else drawString = irs[j].ToUpper();
                // The internet-ranking column is drawn in tradFont, then mrgFont is set again for
                // the next row's columns.
                SetFont(tradFont);
                printlargestring(555, startY + 80 + j * 32, drawString, Color.White, false);
                SetFont(mrgFont);
            }
            printlargestring(-1, startY + 310, "Save your scores and compete with others!", Color.White, false, 0.9f);
            printlargestring(-1, startY + 330, "www.yyrgames.com/ranking", Color.White, false, 0.9f);
        }

        //a picture in a playfield rectangle (800x480, through transform)
        private void DrawPicture(Texture2D tex, int x, int y, int w, int h, Color c)
        {
            // Both corners are transformed and the size is taken from the difference between them.
            // This makes any scaling in transform apply to the width and height as well as to the
            // position.
            int x2 = x + w;
            int y2 = y + h;
            transform(ref x, ref y);
            transform(ref x2, ref y2);
            spriteBatch.Draw(tex, new Rectangle(x, y, x2 - x, y2 - y), c);
        }
    }
}
