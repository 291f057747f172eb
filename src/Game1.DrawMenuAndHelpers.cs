/*
 * Draws the in-game menu panel, fills the tutorial and story text tables, handles kill and score
 * bookkeeping with bonus lives, and provides low-level rectangle and line primitives built on
 * stretched copies of one small white texture. DrawMenu sizes a dark blue panel from the current
 * menu's rows, then draws that menu's text through printtradstring and printlargestring. The
 * drawing helpers draw through spriteBatch, so they only work between the batch's Begin and End
 * calls. incKills feeds scorePoints, which in hardcore mode calls CheckForBonusLives. Many helpers
 * write to shared fields of the game class (startY, drawString, i, tempFloat, the line
 * temporaries), so those fields hold only the last caller's values.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.Media;

namespace BFT
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {   
        //END Timer Functions
        //BEGIN Drawing Functions
        //BEGIN MENU

        public void DrawMenu()
        {
            // The rows start higher as the option count grows; several menus then replace this
            // start with a fixed value. startY is a shared field, and DrawGround also overwrites
            // it.
            startY = 290 - numMenuOptions * FERRET_NORMAL;
            if (whichMenu == MENU_NAMEENTRY) startY = 230;
            if (whichMenu == MENU_SCREENADJUST) startY = ATTRACT_STORY;
            if (whichMenu == MENU_IR) startY = ATTRACT_STORY;
            if (whichMenu == MENU_HELP || whichMenu == MENU_HELPTWO) startY = 80;
            if (whichMenu == MENU_VIEWRANKING) startY = 85;
            drawString = "";
            // The trial notice shows on every menu except help, buzzkill, options, ranking view
            // and screen adjustment. Later steps can overwrite these two lines: the purchase menu
            // just below, and the game-select rows inside the drawing loop.
            if (trialMode && whichMenu != MENU_HELP && whichMenu != MENU_HELPTWO && whichMenu != MENU_BUZZKILL && whichMenu != MENU_OPTIONS && whichMenu != MENU_VIEWRANKING && whichMenu != MENU_SCREENADJUST)
            {
                informationString[0] = "Trial Mode active.";
                informationString[1] = "Buy now to enable all features including co-op!";
            }
            else
            {
                informationString[0] = informationString[1] = "";
            }
            if (whichMenu == MENU_PLEAFORMONEY)
            {
                informationString[0] = "WAIT!  YOU DIDN'T BUY THE GAME YET!";
                informationString[1] = "IT'S ONLY 80 MICROSOFT POINTS. HOW ABOUT IT?";
            }
            // Moves the selection past every row of the help pages, so no row with an index below
            // 16 is drawn highlighted.
            if (whichMenu == MENU_HELP || whichMenu == MENU_HELPTWO) curMenuSel = 16;
            // Panel width is one eighth of the screen plus a fixed amount per character of the
            // longest row. For example, at 800 pixels wide with a 10-character longest row: 100 +
            // 10 × (int)(800 × 0.01875 = 15) = 250.
            width = horizontalPixels / 8;
            longeststring = 0;
            for (i = 0; i < numMenuOptions; i++)
            {
                if (menuOptions[i].Length > longeststring) longeststring = menuOptions[i].Length;
            }
            // These menus replace the measured length with fixed values. The options menu adds 3
            // characters to leave room for the ": value" text appended below.
            if (whichMenu == MENU_NAMEENTRY) longeststring = 19;
            if (whichMenu == MENU_GAMESELECT) longeststring = 11;
            if (whichMenu == MENU_OPTIONS) longeststring += 3;
            if (whichMenu == MENU_VIEWRANKING || whichMenu == MENU_IR) longeststring = 11;
            if (whichMenu == MENU_SCREENADJUST) longeststring = 22;
            width += longeststring * (int)(horizontalPixels * 0.01875f);
            if (inOptions && whichMenu != MENU_SCREENADJUST) width += horizontalPixels / 8;
            // Each row is 32 pixels plus 40 of padding; for example, 5 rows give 200. Menus with
            // custom layouts use fixed heights instead.
            height = 40 + 32 * numMenuOptions;
            if (whichMenu == MENU_NAMEENTRY) height = 160;
            if (whichMenu == MENU_SCREENADJUST) height = 220;
            if (whichMenu == MENU_VIEWRANKING) height = 380;
            if (whichMenu == MENU_IR) height = 220;
            
            halfWidth = width / 2;
            int halfHeight = height / 2;
            // The panel's top edge is 290 minus halfHeight. Adding 45 here moves the help and
            // ranking panels up by 45 without changing their height.
            if (whichMenu == MENU_HELP || whichMenu == MENU_HELPTWO) halfHeight += 45;
            if (whichMenu == MENU_VIEWRANKING) halfHeight += 45;
            if (whichMenu == MENU_SCREENADJUST)
            {
                drawColor = Color.Black;
                drawColor.A = 180;
                spriteBatch.Draw(whiteSmall, fullScreen, drawColor);  // make sure the screen is black regardless
                // Draws 12 outlines, each inset by one more pixel from the current HUD offset,
                // giving a thick pulsing band. Its edges show the player where the adjusted screen
                // area lies.
                for (i = 0; i < 12; i++)
                {
                    DrawRect(hudPositionOffsetX + i, hudPositionOffsetY + i, 799 - (hudPositionOffsetX + i), 480 - (hudPositionOffsetY + i), new Color(255, 255, 255, (int)menuSelectorBrightness));
                }
            }
            // This overload passes both corners through transform, so the panel is scaled with the
            // rest of the game view.
            FillSolidRect(horizontalPixels / 2 - halfWidth, 290 - halfHeight, width, height, new Color(0, 0, 96, 230), true);
            if (whichMenu != MENU_NAMEENTRY && whichMenu != MENU_IR && whichMenu != MENU_VIEWRANKING && whichMenu != MENU_SCREENADJUST)
            {
                for (i = 0; i < numMenuOptions; i++)
                {
                    drawString = menuOptions[i];
                    // Appends ": value" only in option menus. The last row and the rows labelled
                    // START, HOW TO PLAY and SCREEN ADJUSTMENT are matched by their exact text and
                    // keep their bare label.
                    if (inOptions && i != numMenuOptions - 1 && menuOptions[i] != "START" && menuOptions[i] != "HOW TO PLAY" && menuOptions[i] != "SCREEN ADJUSTMENT")
                    {
                        drawString += ": ";
                        switch (whichMenu)
                        {// begin determining OPTION presence
                            case MENU_OPTIONS:
                                switch (i)
                                {
                                    case 0:
                                        if (vibration) drawString += "ON";
                                        else drawString += "OFF";
                                        break;
                                    case 1:
                                        // Volumes are stored as fractions, so 0.5 shows as "50%".
                                        // The float is formatted with its default text, so values
                                        // that are not exact may show extra digits.
                                        drawString = drawString + (musicVolume * 100f) + "%";
                                        break;
                                    case 2:
                                        drawString = drawString + (soundVolume * 100f) + "%";
                                        break;
                                    case 4:
                                        // Maps a frequency divisor to a label. Values 3, 5 and 7,
                                        // and any value not listed, leave only the label and the
                                        // colon.
                                        switch (ferretSoundFreqOutOf)
                                        {
                                            case 1:
                                                drawString += "LUDICROUS";
                                                break;
                                            case 2:
                                                drawString += "RIDICULOUS";
                                                break;
                                            case 3:
                                            case 5:
                                            case 7:
                                                break;
                                            case 4:
                                                drawString += "SOMETIMES";
                                                break;
                                            case 6:
                                                drawString += "OCCASIONAL";
                                                break;
                                            case 8:
                                                drawString += "SELDOM";
                                                break;
                                            case 99999:
                                                drawString += "NEVER";
                                                break;
                                        }
                                        break;
                                    case 5:
                                        if (drawRank) drawString += "ON";
                                        else drawString += "OFF";
                                        break;
                                    case 6:
                                        if (gravityAdjustmentUnlocked)
                                        {
                                            // Matches exact float values. Any gravity that is not
                                            // one of these seven values leaves the row with only
                                            // the label and the colon.
                                            if (gravity == 0.0f) drawString += "ZERO";
                                            else if (gravity == 0.012f) drawString += "0.1X";
                                            else if (gravity == 0.06f) drawString += "0.5X";
                                            else if (gravity == 0.12f) drawString += "NORMAL";
                                            else if (gravity == 0.24f) drawString += "2X";
                                            else if (gravity == 1.2f) drawString += "10X";
                                            else if (gravity == 12f) drawString += "100X";
                                        }
                                        else
                                        {   // shouldn't ever get here
                                            drawString = "?????";
                                        }
                                        break;
                                }
                                break;
                            case MENU_GAMESELECT:
                                // Runs once per row that reaches this branch. In the full version
                                // it replaces the trial text with the co-op tip.
                                if (!trialMode) { informationString[0] = "After starting a game, press START on"; informationString[1] = "a second controller for co-op play!"; }
                                switch (i)
                                {
                                    case 1:
                                        if (hardMode) drawString += "HARD";
                                        else if (easyMode) drawString += "EASY";
                                        else drawString += "NORMAL";
                                        break;
                                    case 2:
                                        if (hardcoreMode) drawString += "HARDCORE"; else drawString += "NORMAL";
                                        break;
                                    case 3:
                                        if (extendType == 0)
                                            drawString += "1ST 1000000/2ND 3000000";
                                        if (extendType == 1)
                                            drawString += "1ST 1000000/2ND 2000000/EVERY 2000000";
                                        if (extendType == 2)
                                            drawString += "2000000 ONLY";
                                        if (extendType == 3)
                                            drawString += "NO EXTEND";
                                        // Outside hardcore mode the extend row's text is cleared.
                                        // The row still takes its slot and, when selected, shows
                                        // only the "> <" markers.
                                        if (!hardcoreMode) drawString = "";
                                        break;
                                }//end option presence
                                break;
                        }// end which Options to draw
                    }
                    // The selected row is wrapped in arrow markers and drawn with
                    // menuSelectorBrightness as its alpha. The other rows are drawn in opaque
                    // white.
                    if (curMenuSel == i)
                    {
                        drawString = "> " + drawString + " <";
                        printtradstring(-1, startY + i * 32, drawString, new Color(255, 255, 255, (int)menuSelectorBrightness));
                    }
                    else
                    {
                        printtradstring(-1, startY + i * 32, drawString, Color.White);
                    }
                }// end drawing menu options loop
                if (whichMenu == MENU_OPTIONS)
                {
                    drawString = "";
                    if (!IRenabled) drawString = "Internet Ranking disabled.";
                    // 0.12 is the gravity labelled NORMAL above. Any other gravity warns that
                    // ranking will be disabled, and the third check below clears the message on
                    // the title screen in one case.
                    if (IRenabled && gravity != 0.12f) drawString = "Internet Ranking will be disabled.";
                    if (!IRenabled && gravity == 0.12f && attractUpto == ATTRACT_TITLE) drawString = "";
                    if (drawString != "")
                    {
                        printtradstring(-1, startY + 180, drawString, Color.Red);
                    }
                }
                if (whichMenu == MENU_GAMESELECT)
                {
                    drawString = "";
                    if (!IRenabled) drawString = "Internet Ranking disabled.";
                    // Only extend type 1 in hardcore mode triggers this warning on the game-select
                    // screen.
                    if (IRenabled && (extendType == 1 && hardcoreMode)) drawString = "Internet Ranking will be disabled.";
                    if (drawString != "")
                    {
                        printtradstring(-1, startY + 100, drawString, Color.Red);
                    }
                }
            }// end fancy if/else: option is/isn't name entry...
            else if (whichMenu == MENU_NAMEENTRY)
            {
                // playerRank is zero-based, so rank 0 is shown as "1st". Only ranks 0 to 2 get a
                // suffix other than "th".
                drawString = "SCORE RANKING " + (playerRank + 1);
                if (playerRank == 0) drawString += "st";
                else if (playerRank == 1) drawString += "nd";
                else if (playerRank == 2) drawString += "rd";
                else drawString += "th";
                printtradstring(-1, startY + 32, drawString, Color.White);
                printtradstring(-1, startY + 40, "ENTER YOUR INITIALS", Color.White);
                // Draws the three initial slots 50 pixels apart. When curMenuSel is 0 to 2, the
                // matching letter pulses; a value of 3 selects the OK label instead.
                for (i = 0; i < 3; i++)
                {
                    drawColor = Color.White;
                    if (i == curMenuSel) drawColor.A = menuSelectorBrightness;
                    printlargestring(350 + i * 50, startY + 80, "" + init[i], drawColor, false, 1.5f, true, false);
                }
                if (curMenuSel == 3)
                {
                    drawColor = Color.White;
                    drawColor.A = menuSelectorBrightness;
                    printtradstring(500, startY + 84, "OK", drawColor);
                }
            }
            else if (whichMenu == MENU_SCREENADJUST)
            {
                printtradstring(-1, startY, "Screen Adjustment", Color.White);
                printtradstring(-1, startY + 40, "Adjust with D-Pad or Left Stick", Color.White);
                printtradstring(-1, startY + 60, "until the box is both", Color.White);
                printtradstring(-1, startY + 80, "fully visible", Color.Red);
                printtradstring(-1, startY + 100, "and", Color.White);
                printtradstring(-1, startY + 120, "as large as possible.", Color.Red);
                drawString = "> " + menuOptions[0] + " <";
                printtradstring(-1, startY + 160, drawString, new Color(255, 255, 255, (int)menuSelectorBrightness));
            }
            else if (whichMenu == MENU_IR)
            {
                printtradstring(-1, startY, "Internet Ranking", Color.White);
                printtradstring(-1, startY + 32, "Initials: " + initials, Color.White);
                // The code is drawn in tradFont, then the font is set back to mrgFont, so the text
                // after it uses mrgFont again.
                SetFont(tradFont);
                printlargestring(-1, startY + 55, IRcode.ToUpper(), Color.White, false, 1.25f);
                SetFont(mrgFont);
                printlargestring(-1, startY + 100, "Save your scores and compete with others!", Color.White, false, 0.9f);
                printlargestring(-1, startY + 120, "www.yyrgames.com/ranking", Color.White, false, 0.9f);
                drawString = "> " + menuOptions[0] + " <";
                printtradstring(-1, startY + 160, drawString, new Color(255, 255, 255, (int)menuSelectorBrightness));
            }
            else if (whichMenu == MENU_VIEWRANKING)
            {
                // Copies the seven entries of the table chosen by rankingToView into local arrays,
                // so the drawing loop below is the same for all four modes. The title is set at
                // the same time. If rankingToView matches no case, the arrays keep zeros and nulls
                // and the title stays empty.
                int[] tempScoreArr = new int[7];
                string[] tempInitArr = new string[7];
                string[] tempIRArr = new string[7];
                drawString = "";
                for (i = 0; i < 7; i++)
                {
                    switch (rankingToView)
                    {
                        case NORMAL_RANKING:
                            tempScoreArr[i] = highScores[i];
                            tempInitArr[i] = highScoresInit[i];
                            tempIRArr[i] = highScoresIR[i].ToUpper();
                            drawString = "NORMAL MODE RANKING";
                            break;
                        case HARDCORE_RANKING:
                            tempScoreArr[i] = HhighScores[i];
                            tempInitArr[i] = HhighScoresInit[i];
                            tempIRArr[i] = HhighScoresIR[i].ToUpper();
                            drawString = "HARDCORE MODE RANKING";
                            break;
                        case SURVIVAL_RANKING:
                            tempScoreArr[i] = ShighScores[i];
                            tempInitArr[i] = ShighScoresInit[i];
                            tempIRArr[i] = ShighScoresIR[i].ToUpper();
                            drawString = "SURVIVAL RANKING";
                            break;
                        case CARAVAN_RANKING:
                            tempScoreArr[i] = ChighScores[i];
                            tempInitArr[i] = ChighScoresInit[i];
                            tempIRArr[i] = ChighScoresIR[i].ToUpper();
                            drawString = "TIME ATTACK RANKING";
                            break;
                    }
                }
                printtradstring(-1, startY, drawString, Color.White);
                printlargestring(135, startY + 40, "rank", Color.Red, false);
                printlargestring(250, startY + 40, "score", Color.Red, false);
                printlargestring(365, startY + 40, "init", Color.Red, false);
                printlargestring(555, startY + 40, "internet ranking", Color.Red, false);
                for (i = 0; i < 7; i++)
                {
                    switch (i)
                    {
                        case 0: drawString = "1st"; break;
                        case 1: drawString = "2nd"; break;
                        case 2: drawString = "3rd"; break;
                        case 3: drawString = "4th"; break;
                        case 4: drawString = "5th"; break;
                        case 5: drawString = "6th"; break;
                        case 6: drawString = "7th"; break;
                    }
                    printlargestring(135, startY + 80 + i * 32, drawString, Color.White, false);
                    // Scores are drawn right-justified so their digits line up in the column. The
                    // rank and initials columns are left-aligned.
                    printtradstringRJ(315, startY + 80 + i * 32, "" + tempScoreArr[i], Color.White);
                    printlargestring(365, startY + 80 + i * 32, tempInitArr[i], Color.White, false);
                    // An empty code is shown as "---". The font switches to tradFont only for this
                    // column and then back to mrgFont.
                    if (tempIRArr[i] == "") drawString = "---";
                    else drawString = tempIRArr[i];
                    SetFont(tradFont);
                    printlargestring(555, startY + 80 + i * 32, drawString, Color.White, false);
                    SetFont(mrgFont);
                }
                printlargestring(-1, startY + 240, "Save your scores and compete with others!", Color.White, false, 0.9f);
                printlargestring(-1, startY + 260, "www.yyrgames.com/ranking", Color.White, false, 0.9f);
                drawString = "> " + menuOptions[0] + " <";
                printtradstring(-1, startY + 300, drawString, new Color(255, 255, 255, (int)menuSelectorBrightness));
            }

        } //END MENU
        //End Drawing Functions

        //BEGIN generic Functions
        public void initScript()
        {
            // Fills a 5 × 80 table of timed lines: the first index selects a group and the second
            // the line within it. Times are in milliseconds, which is why every value is
            // multiplied by 1000.
            int i, j;
            for (i = 0; i < 5; i++)
            {
                for (j = 0; j < 80; j++)
                {
                    // Unused entries get a time far beyond any scripted one and empty text, so
                    // they sit past every real entry in their row.
                    scriptTextTime[i, j] = 9.9999999999e10;
                    scriptText[i, j] = "";
                }
            }
            scriptTextTime[0, 0] = 2.0 * 1000;
            scriptText[0, 0] = "Hey... can you hear me?";
            scriptTextTime[0, 1] = 4.0 * 1000;
            scriptText[0, 1] = "To attack enemies, you'll need to use ferrets.";
            scriptTextTime[0, 2] = 8.0 * 1000;
            scriptText[0, 2] = "Use LT and RT to throw a ferret in each direction.";
            scriptTextTime[0, 3] = 13.0 * 1000;
            scriptText[0, 3] = "The harder the trigger press, the harder the throw.";
            scriptTextTime[0, 4] = 18.0 * 1000;
            scriptText[0, 4] = "Use the Left Stick to control the helicopter.";
            scriptTextTime[0, 5] = 22.0 * 1000;
            scriptText[0, 5] = "Use the Right Stick to swing, or control...";
            scriptTextTime[0, 6] = 24.0 * 1000;
            scriptText[0, 6] = "...the length of the bungee cord.";
            scriptTextTime[0, 7] = 33.0 * 1000;
            scriptText[0, 7] = "You can heal automatically if you avoid damage.";
            scriptTextTime[0, 8] = 37.0 * 1000;
            scriptText[0, 8] = "But we can't fix the chopper in battle, so be careful.";
            scriptTextTime[0, 9] = 47.0 * 1000;
            scriptText[0, 9] = "When your Fever gauge is full, press LB or RB.";
            scriptTextTime[0, 10] = 52.0 * 1000;
            scriptText[0, 10] = "Use Fever to slow the enemy down, and for big bonuses!";
            // Entries at 10000 seconds and above form a separate, later group in each row, apart
            // from the early timed lines.
            scriptTextTime[0, 11] = 10000.0 * 1000;
            scriptText[0, 11] = "This one's different.  What's he holding?";
            scriptTextTime[0, 12] = 10003.0 * 1000;
            scriptText[0, 12] = "Hey, watch out!";
            scriptTextTime[1, 0] = 1.5 * 1000;
            scriptText[1, 0] = "Our Ferret Engineers have created Timed Ferrets...";
            scriptTextTime[1, 1] = 3.25 * 1000;
            scriptText[1, 1] = "...with a two-second fuse.";
            scriptTextTime[1, 2] = 7.0 * 1000;
            scriptText[1, 2] = "The type of the next ferret will be shown...";
            scriptTextTime[1, 3] = 8.75 * 1000;
            scriptText[1, 3] = "...when it's ready to throw.";
            scriptTextTime[1, 4] = 10000.0 * 1000;
            scriptText[1, 4] = "To strike swiftly...without mercy, and without fear...";
            scriptTextTime[1, 5] = 10005.0 * 1000;
            scriptText[1, 5] = "...that is the way of the Ninja.";
            scriptTextTime[2, 0] = 1.5 * 1000;
            scriptText[2, 0] = "Our Engineers have delivered Proximity Ferrets...";
            scriptTextTime[2, 1] = 4.0 * 1000;
            scriptText[2, 1] = "...that detonate when an enemy is close.";
            scriptTextTime[2, 2] = 10000.0 * 1000;
            scriptText[2, 2] = "Oh, this looks bad... here they come!";
            scriptTextTime[2, 3] = 10007.0 * 1000;
            scriptText[2, 3] = "Use the Right Stick to adjust your cord...";
            scriptTextTime[2, 4] = 10008.5 * 1000;
            scriptText[2, 4] = "so you can hit that thing!";
            scriptTextTime[3, 0] = 1 * 1000;
            scriptText[3, 0] = "We can now use the ultimate in Ferret Technology...";
            scriptTextTime[3, 1] = 3.5 * 1000;
            scriptText[3, 1] = "...Cluster Ferrets!  They split into 5 normal...";
            scriptTextTime[3, 2] = 5.5 * 1000;
            scriptText[3, 2] = "...ferrets mid-flight!";
            scriptTextTime[3, 3] = 10000.0 * 1000;
            scriptText[3, 3] = "It looks like... an entire ninja clan!  Be careful!";
            scriptTextTime[4, 0] = 2.5 * 1000;
            scriptText[4, 0] = "We're closing in on enemy HQ!  Don't let up!";
            scriptTextTime[4, 1] = 100.0 * 1000;
            scriptText[4, 1] = "Almost there...";
            scriptTextTime[4, 2] = 10000.0 * 1000;
            scriptText[4, 2] = "No!  They've reverse-engineered our Ferret Weapons...";
            scriptTextTime[4, 3] = 10002.5 * 1000;
            scriptText[4, 3] = "...Technology!  Look out!";
            // Only the last two lines of row 4 depend on difficulty; hard mode replaces them with
            // different text.
            if (!hardMode)
            {
                scriptTextTime[4, 4] = 20000.0 * 1000;
                scriptText[4, 4] = "There's the enemy leader!";
                scriptTextTime[4, 5] = 20004.0 * 1000;
                scriptText[4, 5] = "...wait, he's offering to surrender?  What will you do?";
            }
            else
            {
                scriptTextTime[4, 4] = 20000.0 * 1000;
                scriptText[4, 4] = "It's...a ferret?";
                scriptTextTime[4, 5] = 20004.0 * 1000;
                scriptText[4, 5] = "Wait...what's happening?!";
            }
        }
        /// <summary>
        /// Records a kill and restarts the combo timer. Outside fever each kill adds 1 to the combo
        /// over 180 frames; during fever it adds 2 and the timer is doubled to 360.
        /// </summary>
        public void incKills()
        {
            kills++;
            framesSinceKill = 0;
            if (!feverActive)
            {
                // In caravan mode the combo is not raised here, and each kill is scored directly
                // as 100 times the current combo, counted as a bonus.
                if (!caravanMode) combo++;
                // lastCombo is updated only outside fever.
                lastCombo = combo;
                comboFrames = 180;
            }
            else
            {
                if (!caravanMode) combo += 2;
                comboFrames = 180 * 2;
            }
            if (caravanMode) scorePoints(100 * combo, true);
        }
        /// <summary>
        /// Outside caravan mode, howMany is reduced to hundreds, scaled by combo when not a bonus,
        /// then multiplied back. For example, 1234 with combo 3 gives round(12.34) = 12, then
        /// (int)(12 × 1.2) = 14, which is 1400. As a bonus the same input gives 1200. In caravan
        /// mode the value is used unchanged.
        /// </summary>
        public void scorePoints(int howMany, bool isBonus)
        {
            int numToScore;
            if (!caravanMode)
            {
                numToScore = (int)Math.Round(howMany * 0.01f);
                if (!isBonus) numToScore = (int)(numToScore * (1 + 0.1f * (combo - 1))) * 100;
                else numToScore *= 100;
            }
            else
            {
                numToScore = howMany;
                // During fever caravan scores get one extra point here. If isBonus is false, the
                // check below adds another.
                if (feverActive)
                {
                    numToScore++;
                    feverBonus++;
                }
            }
            if (numToScore > 0)
            {
                // A combo timer below -2 means the combo has lapsed, so the running combo total
                // starts over. A timer of -1 or -2 is only clamped back to 0.
                if (comboFrames < -2) comboScore = 0;
                if (comboFrames < 0) comboFrames = 0;
                scoreFrames = 10;
                // During fever, non-bonus scores get one extra point, and feverBonus counts how
                // many were added.
                if (feverActive && !isBonus) { numToScore++; feverBonus++; }
                if (combo > 0) comboScore += numToScore;
                else comboScore = numToScore;
                stageScore += numToScore;
                // The stage score always grows, but the total stops growing once time is up or
                // rank reaches 480.
                if (!timeUp && rank < 480)
                {
                    totalScore += numToScore;
                }
            }
            // The total is capped at this ceiling, whether or not points were added in this call.
            if (totalScore > 380204031)
                totalScore = 380204031;
            if (hardcoreMode) CheckForBonusLives();
        }
        /// <summary>
        /// At most one life is awarded per call, even if the score has passed several thresholds at
        /// once. first, second and every each turn their step off when set to -1. From the third
        /// award on, the threshold is second + every × (awards − 1); for example, with second
        /// 3000000 and every 2000000, the third life comes above 5000000.
        /// </summary>
        private void CheckForBonusLives()
        {
            bool extend = false;
            if (bonusLivesAwarded == 0 && totalScore > first && first != -1) extend = true;
            if (bonusLivesAwarded == 1 && totalScore > second && second != -1) extend = true;
            if (bonusLivesAwarded > 1 && totalScore > second + every * (bonusLivesAwarded - 1) && every != -1) extend = true;
            if (extend)
            {
                // Both HP and heliHP are increased, and the award count moves to the next
                // threshold before the sound plays.
                HP++;
                heliHP++;
                ++bonusLivesAwarded;
                soundBank.PlayCue("extend");
            }
        }
        public void BuildBGTexture(Color bgcolor)
        {
        }
        public void CalcAudioPosition(float soundPosition)
        {
            // Turns a world x position into a stereo position: subtract the screen's left edge,
            // divide by the screen width to get 0 to 1, then center and scale to −3 to 3. For
            // example, with a width of 800, screen x 600 gives (0.75 − 0.5) × 6 = 1.5.
            tempFloat = ((soundPosition - leftEdgeAtWhere) / horizontalPixels - 0.5f) * 6;
            Vector3 pos = Vector3.Zero;
            pos.X = tempFloat;
            emitter.Position = pos;
        }
        //END generic Functions
        //BEGIN ALLEGRO SPLIT
        //BEGIN RESOLUTION UP GAME
        private void SetFont(SpriteFont newFont) { activeFont = newFont; }
        //End Font Functions
        //BEGIN ESSENTIAL OLD ALLEGRO FUNCTIONS
        private void SetPixelV(int x, int y, Color c)
        {
            // The source rectangle is the same as the destination, so only one texel of whiteSmall
            // is sampled at this position.
            Rectangle r = new Rectangle(x, y, 1, 1); //location and color
            spriteBatch.Draw(whiteSmall, r, new Rectangle(r.X, r.Y, r.Width, r.Height), c);
        }
        /// <summary>
        /// Draws in screen coordinates without transform. Vertical lines are 2 pixels wide and
        /// horizontal ones 1 pixel high.
        /// </summary>
        private void DrawLine(int x, int y, int length, bool isVertical, Color c)
        {
            Rectangle r;
            if (isVertical)
                r = new Rectangle(x, y, 2, length);
            else
                r = new Rectangle(x, y, length, 1);
            spriteBatch.Draw(whiteSmall, r, c);
        }//End DRAW LINE

        /// <summary>
        /// Computes the far endpoint first, then transforms both ends, so the line's length is
        /// scaled along with its position. Transformed lines are 2 pixels thick in both directions.
        /// </summary>
        private void DrawLine(int x, int y, int length, bool isVertical, Color c, bool doTransform)
        {
            //render a perpendicular line, either vertical or horizontal - what we test against:
            int x2 = x;
            int y2 = y;
            if (isVertical)
            {
                y2 = y + length; x2 = x;
            }
            else
            {
                x2 = x + length; y2 = y;
            }
            transform(ref x, ref y);
            transform(ref x2, ref y2);
            Rectangle r;
            if (isVertical)
                r = new Rectangle(x, y, 2, y2 - y);
            else
                r = new Rectangle(x, y, x2 - x, 2);
            spriteBatch.Draw(whiteSmall, r, c);
        }//End DRAW LINE

        /// <summary>
        /// Draws a ground strip using the stage's ground colour. Stages 6 and above read one index
        /// lower than their number would suggest, so stages 5 and 6 both use index 4.
        /// </summary>
        private void DrawLine(int x, int y, int length, bool isVertical, bool isGround)
        {
            Rectangle r;
            if (isVertical)
                r = new Rectangle(x, y, 2, length);
            else
                r = new Rectangle(x, y, length, 1);
            if (stage < 6)
                spriteBatch.Draw(ground, r, groundColorToUse[stage - 1]);
            else
                spriteBatch.Draw(ground, r, groundColorToUse[stage - 2]);
        }//End DRAW LINE

        /// <summary>
        /// Draws a one-pixel-high strip rotated by rad radians about its start point, with no
        /// transform.
        /// </summary>
        private void DrawLine(int x, int y, int length, float rad, Color c) //allegro function without transforms/conversion of the number of pixels
        {
            Rectangle r = new Rectangle(x, y, length, 1);
            spriteBatch.Draw(whiteSmall, r, null, c, rad, new Vector2(0, 0), SpriteEffects.None, 0.5f);
        }//End DRAW LINE

        /// <summary>
        /// Orders the endpoints so y1 ≤ y2, which keeps the angle from Acos between 0 and π,
        /// pointing down the screen as the rotation expects. The 0.2 added to the length keeps the
        /// divisor nonzero. With both points equal, adj is 0 and the angle becomes π/2.
        /// </summary>
        private void DrawLine(Vector2 point1, Vector2 point2, Color c, int thickness)
        {
            Rectangle r;
            float x1, y1, x2, y2;
            if (point2.Y > point1.Y)
            {
                y1 = point1.Y; y2 = point2.Y;
                x1 = point1.X; x2 = point2.X;
            }
            else
            {
                y1 = point2.Y; y2 = point1.Y;
                x1 = point2.X; x2 = point1.X;
            }
            transform(ref x1, ref y1);
            transform(ref x2, ref y2);


            double a, b;
            a = (x2 - x1); b = (y2 - y1);
            double length = Math.Abs(Math.Sqrt(a * a + b * b)) + 0.2f;

            r = new Rectangle((int)x1, (int)y1, (int)length, thickness);
            double hyp = length;
            double adj = (x2 - x1);
            double theta = Math.Acos(adj / hyp);
            // For example, a transformed line from (0,0) to (3,4) has length 5.2, and the angle is
            // Acos(3/5.2), about 0.96 radians.
            spriteBatch.Draw(whiteSmall, r, null, c, (float)theta, new Vector2(0, 0), SpriteEffects.None, 0.5f);
        }//End DRAW LINE

        /// <summary>
        /// Fills the area under a ground segment. It interpolates the surface y along the segment,
        /// then draws a vertical strip from that y down to resY. This method writes shared class
        /// fields (x1, y1, a, length, startX, startY and others), not locals.
        /// </summary>
        private void DrawGround(Vector2 point1, Vector2 point2, Color c, int thickness)
        {
            if (point2.Y > point1.Y)
            {
                y1 = point1.Y; y2 = point2.Y;
                x1 = point1.X; x2 = point2.X;
            }
            else
            {
                y1 = point2.Y; y2 = point1.Y;
                x1 = point2.X; x2 = point1.X;
            }
            transform(ref x1, ref y1);
            transform(ref x2, ref y2);


            a = (x2 - x1); b = (y2 - y1);
            length = Math.Abs(Math.Sqrt(a * a + b * b)) + 0.2f;

            startX = (int)x1;
            endX = (int)x2;
            startY = 0;
            pct = 0;
            flip = false;

            // After the endpoints are ordered by y, their x values may run right to left. The x
            // bounds are then swapped, and flip records the swap so the interpolation below runs
            // the other way.
            if (startX > endX)
            {
                int temp = endX;
                endX = startX;
                startX = temp;
                flip = true;
            }

            if (y2 > y1)
            {
                lowY = y2; highY = y1;
            }
            else
            {
                lowY = y1; highY = y2;
            }

            diffX = endX - startX;
            diffY = highY - lowY;

            // Only even columns inside 0 to resX are drawn. Each strip is 2 pixels wide, so the
            // area is covered with half the draw calls.
            for (int i = startX; i < endX + 1; i++)
            {
                if (i >= 0 && i <= resX && i % 2 == 0)
                {
                    // pct is chosen so each end of the strip matches its endpoint's y: a pct of 1
                    // gives highY and a pct of 0 gives lowY.
                    if (!flip)
                        pct = 1 - (i - startX) / diffX;
                    else
                        pct = (i - startX) / diffX;
                    startY = (int)(lowY + diffY * pct);
                    DrawLine(i, startY, resY - startY, true, true);
                }
            }
        }//End DRAW GROUND

        /// <summary>
        /// Draws a 2-pixel cord rotated by rad and returns its far end, found with sine and cosine.
        /// For example, rad 0 and length 50 from (x,y) return (x+50, y). It uses shared fields as
        /// temporaries.
        /// </summary>
        private Vector2 DrawCord(int x, int y, int length, float rad, Color c) //allegro function without transforms/conversion of the number of pixels
        {
            r = new Rectangle(x, y, length, 2);
            spriteBatch.Draw(whiteSmall, r, null, c, rad, new Vector2(0, 0), SpriteEffects.None, 0.5f);
            theta = rad;
            hyp = length;
            opp = Math.Sin(theta) * hyp;
            adj = Math.Cos(theta) * hyp;
            result = new Vector2(0, 0);
            result.X = (float)(x + adj);
            result.Y = (float)(y + opp);
            return result;
        }

        /// <summary>
        /// Transforms both corners, then takes the size from their difference, so the rectangle is
        /// scaled as well as moved.
        /// </summary>
        private void FillSolidRect(int x, int y, int width, int height, Color c, bool doTransform)
        {
            int x2 = x + width;
            int y2 = y + height;
            transform(ref x, ref y);
            transform(ref x2, ref y2);
            Rectangle r = new Rectangle(x, y, x2 - x, y2 - y);
            spriteBatch.Draw(whiteSmall, r, c);
        }
        /// <summary>
        /// Draws in raw screen coordinates, with no transform.
        /// </summary>
        private void FillSolidRect(int x, int y, int width, int height, Color c)
        {
            Rectangle r = new Rectangle(x, y, width, height);
            spriteBatch.Draw(whiteSmall, r, c);
        }

        /// <summary>
        /// Both corners are transformed once here, so the lines use the DrawLine overload without
        /// transform to avoid scaling twice. A second set of lines, inset by one pixel, doubles the
        /// border's thickness.
        /// </summary>
        private void DrawRect(int x1, int y1, int x2, int y2, Color col)
        {
            transform(ref x1, ref y1); //start
            transform(ref x2, ref y2); //end
                                       // draw 4 lines (bottom, right, top, left)
            DrawLine(x1 + 1, y1, x2 - x1 - 1, false, col); //bottom
            DrawLine(x2, y1 + 1, y2 - y1 - 1, true, col); //right
            DrawLine(x1 + 1, y2, x2 - x1 - 1, false, col); //top
            DrawLine(x1, y1 + 1, y2 - y1 - 1, true, col); //left
                                                          //draw a second set of lines for thickness
            DrawLine(x1 + 1, y1 + 1, x2 - 1 - (x1 + 1), false, col); //bottom
            DrawLine(x2 - 1, y1 + 1, y2 - 1 - (y1 + 1), true, col); //right
            DrawLine(x1 + 1, y2 - 1, x2 - 1 - x1, false, col); //top
            DrawLine(x1 + 1, y1 + 1, y2 - 1 - (y1 + 1), true, col); //left
        }
        //END ESSENTIAL ALLEGRO FUNCTIONS TO SPRITE FUNCTIONS


    }//end game class
}//end BFT namespace
