using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Org.BouncyCastle.Crypto.Digests;
using Org.BouncyCastle.Crypto.Prng;




namespace BFT
{
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {




        /// <summary>
        /// XNA calls this once per game tick. The large gameplay block only runs for an unpaused,
        /// menu-free game or for the attract demo. Pause, menu navigation, joining and
        /// button-release tracking run after it on every frame, so a flag such as startPressed set
        /// in gameplay is seen by the pause check in the same frame. base.Update must stay last so
        /// registered game components are updated after this game's own state.
        /// </summary>
        protected override void Update(GameTime gameTime)
        {




            // Runs first on every frame, whether in a menu, in attract mode or in play, before any
            // of this method's own state changes.
            engine.Update();








            // The gamer services dispatcher is only pumped outside kiosk mode. Both trial-mode
            // transitions below also test kioskMode == false, so Guide.IsTrialMode is only acted
            // on when the dispatcher is being updated.
            if (kioskMode == false)
                GamerServicesDispatcher.Update();

            // Counts frames since the last kiosk reset. The four-button reset below requires more
            // than 120 frames (two seconds at the 60 frames a second this code assumes elsewhere),
            // so one long press cannot fire it on consecutive frames.
            framesSinceReset++;


            // Entering trial mode fires only on the frame the Guide state first disagrees with the
            // trialMode flag. Setting the flag at once makes every later frame fail this test
            // until the state flips back.
            if (Guide.IsTrialMode == true && trialMode == false && kioskMode == false)
            {
                // notificationTime stamps when the two-line notice was raised; the drawing code is
                // expected to time the notice from this value.
                trialMode = true;
                notificationTime = gameTime.TotalGameTime.TotalMilliseconds;
                notificationString[0] = "The game owner is no longer connected";
                notificationString[1] = "to Xbox LIVE.  Entering Trial Mode.";

                //stay in menu but change options - play and post don't exist anymore.
                if (inMenu)
                {
                    // Calling SetupMenu with the current whichMenu rebuilds the open menu in
                    // place, so its entries are recomputed under the new trialMode value without
                    // moving the player to another screen.
                    SetupMenu(whichMenu, gameTime);
                }
            }
            else if (Guide.IsTrialMode == false && trialMode == true && kioskMode == false)
            {
                // This is the reverse transition: the Guide no longer reports trial mode while
                // trialMode is still set, so the full version has just become available. It also
                // fires only once, because trialMode is cleared here.
                trialMode = false;

                //just show a thanks message
                if (gameTime.TotalGameTime.TotalMilliseconds > 5000) //don't start game before window opens
                {
                    // The thanks notice is raised only after five seconds of total game time. A
                    // licence that is already present at start-up flips trialMode during those
                    // first seconds, and then no notice is shown.
                    notificationTime = gameTime.TotalGameTime.TotalMilliseconds;
                    notificationString[0] = "Thanks for your purchase!";
                    notificationString[1] = "The full version is now unlocked.";
                }

                //if in menu, update menu text
                if (inMenu && whichMenu != MENU_PLEAFORMONEY && whichMenu != MENU_BUZZKILL)
                {
                    // Menus other than the two trial-only ones are simply rebuilt so their options
                    // reflect the unlocked game. The two trial-only menus are handled by the two
                    // blocks that follow.
                    SetupMenu(whichMenu, gameTime);
                }

                //if in a disabled part of the game, go back to main menu
                if (inMenu && whichMenu == MENU_PLEAFORMONEY)
                {
                    // MENU_PLEAFORMONEY only exists for trial players, so once unlocked the player
                    // is sent to the main menu rather than left on a screen with no purpose.
                    SetupMenu(MENU_MAIN, gameTime);
                }


                // MENU_BUZZKILL is opened mid-round by the screen-stop code when a trial player
                // reaches stage 3 or later. Unlocking here resumes that round directly, with the
                // same timestamp shift that the pause handler further down performs.
                if (inMenu && whichMenu == MENU_BUZZKILL)
                {
                    //return to game
                    paused = false;
                    inMenu = false;
                    informationString[0] = "";
                    informationString[1] = "";
                    // Each absolute timer moves forward by the time spent paused so that durations
                    // measured from it are unchanged. Example: paused at 10,000 ms and resumed at
                    // 13,000 ms; timeRoundStarted of 4,000 becomes 7,000, so the elapsed round
                    // time still reads 6,000 ms, not 9,000.
                    activePickupTimeExpires += gameTime.TotalGameTime.TotalMilliseconds - timePaused;
                    timeRoundStarted += gameTime.TotalGameTime.TotalMilliseconds - timePaused;
                    bossDelay += gameTime.TotalGameTime.TotalMilliseconds - timePaused;
                    timeFerretAvailable += gameTime.TotalGameTime.TotalMilliseconds - timePaused;
                    lastFerretThrown += gameTime.TotalGameTime.TotalMilliseconds - timePaused;
                    lastEnemyGenerated += gameTime.TotalGameTime.TotalMilliseconds - timePaused;
                    playerLastHit += gameTime.TotalGameTime.TotalMilliseconds - timePaused;
                    heliLastHit += gameTime.TotalGameTime.TotalMilliseconds - timePaused;

                    // Per-object timestamps need the same shift. Without it, timed-fuse ferrets
                    // would explode and enemies would skip their waits on the first frame after
                    // resuming.
                    for (int i = 0; i < numberOfFerrets; i++)
                    {
                        ferrets[i].timeCreated += gameTime.TotalGameTime.TotalMilliseconds - timePaused;
                    }
                    for (int i = 0; i < numberOfEnemies; i++)
                    {
                        enemies[i].timeActionStarted += gameTime.TotalGameTime.TotalMilliseconds - timePaused;
                    }
                }
            }







            // Gameplay is simulated only for an unpaused game with no menu open, or for the
            // attract demo with no menu open. Pausing, menus and the title screens leave every
            // object frozen because none of the code in this block runs.
            if ((inGame == true && inMenu == false && paused == false) || (inGame == false && inMenu == false && attractUpto == ATTRACT_DEMO))
            {
                // Kiosk mode button combination to end current game manually
                //*****
                if (kioskMode == true)
                {
                    // In kiosk mode, holding Start, Back and both shoulders drops the game back to
                    // attract. startPressed is set so the held Start is not read as a fresh press
                    // by the attract-mode check at the end of this method; it is cleared only when
                    // Start is released.
                    if (GamePad.GetState(activePlayer).Buttons.Start == ButtonState.Pressed && GamePad.GetState(activePlayer).Buttons.Back == ButtonState.Pressed && GamePad.GetState(activePlayer).Buttons.RightShoulder == ButtonState.Pressed && GamePad.GetState(activePlayer).Buttons.LeftShoulder == ButtonState.Pressed && framesSinceReset > 120)
                    {
                        framesSinceReset = 0;
                        GamePad.SetVibration(activePlayer, 0f, 0f);
                        inGame = false;
                        inMenu = false;
                        startPressed = true;
                        numberOfPlayers = 0;
                    }
                }
                //*******




                //music
                //******
                if (!musicCue.IsPlaying && musicCue.IsPrepared && !paused && inGame)
                {
                    // The music cue is started once it reports prepared and not yet playing. This
                    // same check starts a freshly fetched cue, such as the boss cue assigned
                    // below, on a later frame.
                    musicCue.Play();
                }
                // A cue that was paused, for example by a menu elsewhere, is resumed once play
                // continues.
                if (musicCue.IsPaused && !paused && inGame)
                {
                    musicCue.Resume();
                }
                //******


                if (IRenabled == true)
                {
                    // IRenabled is cleared as soon as play runs with gravity other than 0.12 or
                    // with extendType 1 in hardcore mode. Nothing in this method sets it back to
                    // true, so it stays off for the rest of this run of Update calls.
                    if (gravity != 0.12f || (extendType == 1 && hardcoreMode == true))
                        IRenabled = false;
                }


                //fix for old fever color
                bulletColor.B += 24;
                // Each frame blue and green rise by 24, fading the bullet tint from red toward
                // white. Once blue exceeds 242 the colour snaps back to pure red, so the tint
                // keeps cycling for as long as the game runs.
                bulletColor.G += 24;
                if (bulletColor.B > 242)
                    bulletColor = Color.Red;



                // items
                //******
                //combo
                comboFrames--;
                // comboFrames counts down every frame and is held at -30 at the bottom. A combo
                // ends when it reaches zero, and the floor keeps the counter from drifting far
                // negative during long idle stretches.
                if (comboFrames < -30)
                {
                    comboFrames = -30;
                }
                // Outside caravan mode the combo is lost outright once the timer runs out.
                if (comboFrames <= 0)
                {
                    if (!caravanMode)
                        combo = 0;
                    else
                    {
                        // In caravan mode the combo drains by one on every frame where oddFrame is
                        // set, and never falls below 1. Example: a combo of 5 reaches 1 after four
                        // such frames, and comboScore is cleared each time the floor is hit.
                        if (oddFrame == true)
                        {
                            combo--;
                            if (combo < 1)
                            {
                                combo = 1;
                                comboScore = 0;
                            }
                        }
                    }
                }

                //fever
                feverFrames--;
                // feverFrames is floored at -90 in the same way as comboFrames. This method only
                // counts it down; other code is expected to read and reset it.
                if (feverFrames < -90)
                {
                    feverFrames = -90;
                }
                //******



                //base combat system things
                //******
                cantMoveFrames--;
                // cantMoveFrames is the stun counter set by hits in caravan and hardcore modes. It
                // is clamped at zero because the throw code tests for exactly zero and the
                // movement code tests for greater than zero.
                if (cantMoveFrames < 0)
                {
                    cantMoveFrames = 0;
                }
                // framesSinceKill saturates at 8, so the counter only tells whether a kill
                // happened within the last eight frames.
                framesSinceKill++;
                if (framesSinceKill > 8)
                {
                    framesSinceKill = 8;
                }

                // framesUntilBird works as a small state machine. A value above zero is a
                // countdown to the next bird, reaching zero spawns one, and -1 (or 0) means none
                // is scheduled, which lets the else branch consider scheduling another.
                if (framesUntilBird > 0)
                {
                    framesUntilBird--;
                    if (framesUntilBird == 0)
                    {
                        // The bird is written into the next free bullet slot and flagged isBird so
                        // the bullet loop gives it bird movement and collisions. numberOfBullets
                        // is not compared with the array size here.
                        bullets[numberOfBullets].age = 0;
                        bullets[numberOfBullets].accel = 1f;
                        // birdType is drawn from 0 to stage-1. Stage 1 therefore always makes type
                        // 0, a straight flyer, and the steering variants handled in the bullet
                        // loop appear only on later stages.
                        bullets[numberOfBullets].birdType = rand.Next(stage);
                        bullets[numberOfBullets].blastRadius = 125f;
                        bullets[numberOfBullets].color = Color.White;
                        bullets[numberOfBullets].HP = 40;
                        bullets[numberOfBullets].isBird = true;
                        bullets[numberOfBullets].isFerret = false;
                        bullets[numberOfBullets].isMissile = false;
                        bullets[numberOfBullets].isHelicopter = false;
                        // Birds enter 810 pixels right of the scroll edge at a height between 120
                        // and 319, so they appear just off the right side of the screen.
                        bullets[numberOfBullets].position.X = leftEdgeAtWhere + 810;
                        bullets[numberOfBullets].position.Y = rand.Next(200) + 120;
                        bullets[numberOfBullets].size = 1f;
                        bullets[numberOfBullets].velocity.Y = 0f;
                        // Birds fly left faster as rank rises. Example: at rank 2 the speed is 1.4
                        // + 0.4 = 1.8 pixels per frame.
                        bullets[numberOfBullets].velocity.X = -1f * (1.4f + rank * 0.2f);
                        bullets[numberOfBullets].whichTexture = 0;

                        numberOfBullets++;


                        // -1 marks that no bird is pending, and birdsSoFar counts toward this
                        // stage's quota.
                        framesUntilBird = -1;
                        birdsSoFar++;
                    }
                }
                else
                {
                    // A bird is scheduled only while the quota is unmet and scrolling has begun,
                    // or always in survival mode, where the scroll position does not matter.
                    if (birdsSoFar < birdsThisStage)
                    {
                        if (leftEdgeAtWhere > 0 || survivalMode)
                        {
                            // The chance of scheduling grows as the stage end nears. tempx is 1.25
                            // times the distance left, less 400, and is never below 1. Example:
                            // stageLength 10,000 and leftEdgeAtWhere 2,000 give tempx 9,500, so
                            // with 3 birds still owed the chance is 3 in 9,500 per frame. Near the
                            // end tempx is 1, rand.Next(1) is 0, and any owed bird is scheduled at
                            // once.
                            tempx = (int)((stageLength - leftEdgeAtWhere - 400) * 1.25f);
                            if (tempx < 1)
                                tempx = 1;
                            if (birdsThisStage - birdsSoFar > rand.Next(tempx))
                            {
                                // The delay is 60 to 239 frames, plus 120 on stages 1–2, 60 on
                                // stage 3, 20 on stage 4, and nothing extra from stage 5 on.
                                framesUntilBird = rand.Next(180) + 60;
                                if (stage < 3)
                                    framesUntilBird += 120;
                                else if (stage < 4)
                                    framesUntilBird += 60;
                                else if (stage < 5)
                                    framesUntilBird += 20;
                            }
                        }
                    }
                }


                // In survival the quota grows by one bird for every 30 seconds of round time.
                // Example: at 95 seconds birdsThisStage is 3.
                if (survivalMode)
                    birdsThisStage = (int)((gameTime.TotalGameTime.TotalMilliseconds - timeRoundStarted) / 30000);




                //rank
                minRank = stage * rankMultiplier;
                // rank is the difficulty level that scales enemy speed, spawn rate and aim. Its
                // floor is stage times rankMultiplier, reduced by 0.2 per stage beyond 3. Example
                // with rankMultiplier 1: stage 5 gives 5 − 0.4 = 4.6.
                if (stage > 3)
                {
                    minRank -= (0.2f * rankMultiplier * (stage - 3));
                }

                // Each continue taken lowers the floor by blimpSize × rankMultiplier.
                minRank -= (blimpSize * rankMultiplier) * continuesTaken;

                // The floor never drops below one rankMultiplier, however many continues are
                // taken.
                if (minRank < rankMultiplier)
                    minRank = rankMultiplier;

                if (rank < minRank)
                    rank = minRank;
                // maxRank follows the floor at 1.5 multipliers above it, except when it has been
                // set to exactly 500, which is left as it is. Example: floor 4.6 gives a cap of
                // 6.1.
                if (maxRank != 500)
                    maxRank = minRank + 1.5f * rankMultiplier;
                // The cap only applies during ordinary play. Time up, survival, caravan and a
                // finished round let rank climb past it.
                if (rank > maxRank && timeUp == false && survivalMode == false && caravanMode == false && roundOver == false)
                    rank = maxRank;
                // After the time limit expires rank climbs 0.0006 multipliers per frame, about
                // 0.036 per second at 60 frames a second, so lingering gets steadily harder.
                if (timeUp == true)
                {
                    rank += 0.0006f * rankMultiplier;
                }
                // Survival rank growth is front-loaded. Per frame it adds 0.0009375 in the first
                // 30 s, 0.00075 up to 60 s, 0.0005625 up to 120 s and 0.000375 after that; per 60
                // frames that is 0.056, 0.045, 0.034 and 0.0225.
                if (survivalMode)
                {
                    rank += 0.000375f;
                    if (gameTime.TotalGameTime.TotalMilliseconds - timeRoundStarted < 30000)
                    {
                        rank += 0.0005625f;
                    }
                    else if (gameTime.TotalGameTime.TotalMilliseconds - timeRoundStarted < 60000)
                    {
                        rank += 0.000375f;
                    }
                    else if (gameTime.TotalGameTime.TotalMilliseconds - timeRoundStarted < 120000)
                    {
                        rank += 0.0001875f;
                    }
                }
                // Caravan mode adds a fixed 0.000175 per frame, about 0.0105 per second.
                if (caravanMode)
                    rank += 0.000175f;


                //hp callculation
                if (gameTime.TotalGameTime.TotalMilliseconds > playerLastHit + 3500 && HP < HPmax && playerDead == false && heliDead == false && hardcoreMode == false)
                {
                    // Regeneration needs 3.5 s without a hit, neither the player nor the
                    // helicopter dead, and a mode other than hardcore. It then adds a sixth of a
                    // point per frame, 10 HP a second at 60 frames a second. playerLastHit can lie
                    // in the future after a stun, which delays regeneration further.
                    HP += (1f / 6f);
                }

                // Milliseconds is the 0–999 part of the clock, so the low-health beep sounds on
                // frames that fall in the first 25 ms of each 250 ms window, about four times a
                // second. The heli warning below uses 500 ms windows and only sounds when the
                // player's own warning does not.
                if (HP <= (HPmax * 0.35f) && roundOver == false && hardcoreMode == false && caravanMode == false &&
                    gameTime.TotalGameTime.Milliseconds % 250 < 25)
                {
                    soundBank.PlayCue("warningBeep");
                }
                //heli low hp callculation
                else if (heliHP <= (heliHPmax * 0.175f) && roundOver == false && hardcoreMode == false && caravanMode == false)
                {
                    // The helicopter warning threshold is 17.5% of heliHPmax, half the player's
                    // 35%.
                    if (gameTime.TotalGameTime.Milliseconds % 500 < 25)
                        soundBank.PlayCue("warningBeep");
                }


                // When nothing is ready or queued, the type of the next ferret is rolled in
                // advance. The roll's range grows with the stage, which unlocks the rarer types.
                if (nextFerretType == -1 && nextFerretTypeWaiting == -1)
                {
                    if (survivalMode)
                    {
                        max = 100;
                    }
                    else
                    {
                        // With max 75 on stage 1 every roll is below 75, so only normal ferrets
                        // appear. Stage 2 adds timed fuses (rolls 75–84, 10 in 85), stage 3 adds
                        // proximity (85–94), and stage 4 onward and survival add clusters (95–99).
                        switch (stage)
                        {
                            case 1:
                                max = 75;
                                break;
                            case 2:
                                max = 85;
                                break;
                            case 3:
                                max = 95;
                                break;
                            default:
                                max = 100;
                                break;
                        }
                    }

                    int ferretRoll = rand.Next(max);
                    // The roll bands are fixed: below 75 normal, 75–84 timed fuse, 85–94
                    // proximity, and the rest cluster.
                    if (ferretRoll < 75)
                    {
                        nextFerretTypeWaiting = FERRET_NORMAL;
                    }
                    else if (ferretRoll < 85)
                    {
                        nextFerretTypeWaiting = FERRET_TIMEDFUSE;
                    }
                    else if (ferretRoll < 95 && numberOfFerrets < 150)
                    {
                        // A proximity result is only accepted while fewer than 150 ferrets exist;
                        // otherwise that roll falls through to a cluster ferret.
                        nextFerretTypeWaiting = FERRET_PROXIMITY;
                    }
                    else
                    {
                        nextFerretTypeWaiting = FERRET_CLUSTER;
                    }
                }
                // The queued type becomes the ready ferret only after delayBetweenFerrets has
                // passed since the last throw. timeFerretAvailable records when it became ready.
                if (nextFerretType == -1)
                {
                    if (gameTime.TotalGameTime.TotalMilliseconds > lastFerretThrown + delayBetweenFerrets)
                    {
                        nextFerretType = nextFerretTypeWaiting;
                        timeFerretAvailable = gameTime.TotalGameTime.TotalMilliseconds;
                    }
                }




                // Clouds move in screen coordinates, not world coordinates. They recycle from
                // beyond the left edge at -100 back to X 900 with a fresh texture and a height
                // band for the stage.
                for (int i = 0; i < numberOfClouds; i++)
                {
                    clouds[i].position = clouds[i].position + clouds[i].velocity;
                    if (clouds[i].position.X < -100)
                    {
                        // Stage 2 stops recycling in its second half and stage 3 in its first
                        // half. A cloud that is not recycled stays past the left edge, so the sky
                        // empties.
                        bool spawnCloud = true;
                        if (stage == 2 && leftEdgeAtWhere > (stageLength * 0.5f))
                        {
                            spawnCloud = false;
                        }
                        if (stage == 3 && leftEdgeAtWhere < (stageLength * 0.5f))
                        {
                            spawnCloud = false;
                        }
                        if (spawnCloud)
                        {
                            clouds[i].position.X = 900;
                            clouds[i].whichTexture = rand.Next(9);

                            // The height band depends on the stage. Stage 1 uses 0–299, stage 2
                            // 0–119, stage 3 40–119, stage 4 60–119, and stage 5 a fixed 80. Any
                            // other stage keeps the cloud's old height.
                            if (stage == 1)
                                clouds[i].position.Y = rand.Next(300);
                            if (stage == 2)
                                clouds[i].position.Y = rand.Next(120);
                            if (stage == 3)
                                clouds[i].position.Y = rand.Next(80) + 40;
                            if (stage == 4)
                                clouds[i].position.Y = rand.Next(60) + 60;
                            if (stage == 5)
                                clouds[i].position.Y = 80;
                        }
                    }
                }
                // Stage 3's second half starts with no clouds. This builds a set of three slow,
                // grey, 70%-size clouds 333 pixels apart from X 1000, and setting numberOfClouds
                // to 3 makes it happen only once.
                if (stage == 3 && numberOfClouds == 0 && leftEdgeAtWhere > (stageLength * 0.5f))
                {
                    clouds[0].position.X = 1000;
                    for (int i = 0; i < 3; i++)
                    {
                        if (i != 0)
                        {
                            clouds[i].position.X = clouds[i - 1].position.X + 333;
                        }
                        clouds[i].position.Y = rand.Next(60) + 60;
                        clouds[i].velocity.X = -0.2f;
                        clouds[i].velocity.Y = 0;
                        clouds[i].color = new Color(160, 160, 160, 160);
                        clouds[i].size = 0.7f;
                        clouds[i].whichTexture = rand.Next(9);
                    }
                    numberOfClouds = 3;
                }



                // Particles that are still moving get gravity and motion. Non-fading particles
                // stop dead once they pass ground level, and a zero velocity is then treated as
                // "resting", so such a particle never moves again.
                for (int i = 0; i < particlesNumActive; i++)
                {
                    if (targetparticles[i].velocity != Vector2.Zero)
                    {

                        // The gravity step is 3.6 × gravity. Example: with gravity 0.12 that is
                        // 0.432 pixels per frame added to the vertical speed.
                        targetparticles[i].velocity.Y += 0.12f * 30f * gravity;
                        targetparticles[i].position = targetparticles[i].position + targetparticles[i].velocity;
                        if (targetparticles[i].fadeOut == false && targetparticles[i].position.Y > whereIsTheGround(targetparticles[i].position.X))
                            targetparticles[i].velocity = Vector2.Zero;
                    }
                    // A particle is dropped when it is left of the scroll edge and not moving
                    // right, far right while moving fast, past the stage length, below resY, or
                    // almost fully transparent.
                    if (targetparticles[i].position.X < leftEdgeAtWhere && targetparticles[i].velocity.X <= 0 ||
                        targetparticles[i].position.X > (leftEdgeAtWhere + horizontalPixels) && targetparticles[i].velocity.X > 10 ||
                        targetparticles[i].position.X > (stageLength + leftEdgeAtWhere) ||
                        targetparticles[i].position.Y > resY ||
                        targetparticles[i].color.A <= 5)
                    {
                        // Removal keeps the remaining particles in order by shifting every later
                        // entry down one slot, then shortening the live count. Removing the last
                        // entry needs only the count change.
                        if (i == particlesNumActive - 1)
                        {
                            particlesNumActive--;
                        }
                        else
                        {
                            for (int j = i; j < particlesNumActive - 1; j++)
                            {
                                targetparticles[j] = targetparticles[j + 1];
                            }
                            particlesNumActive--;
                        }
                    }
                }

                // Bursts are short flashes. Each one loses 40 alpha per frame and is removed once
                // its age passes 6, so it lasts seven frames. Removal uses the same
                // order-preserving shift as particles.
                for (int i = 0; i < burstsNumActive; i++)
                {
                    targetbursts[i].age++;
                    targetbursts[i].color.A -= 40;
                    if (targetbursts[i].age > 6)
                    {
                        if (i == burstsNumActive - 1)
                        {
                            burstsNumActive--;
                        }
                        else
                        {
                            for (int j = i; j < burstsNumActive - 1; j++)
                            {
                                targetbursts[j] = targetbursts[j + 1];
                            }
                            burstsNumActive--;
                        }
                    }
                }


                // The pre-move helicopter position and cord length are saved so the swing code
                // below can react to how far each one changed this frame.
                heliPosOld = heliPos;
                cordLengthOld = cordLength;
                // Shorter cords get a larger multiplier, so stick input and helicopter motion
                // swing a short cord harder. Example: a 250 px cord gives 0.5, 125 px gives 1, and
                // 40 px gives 3.125.
                cordLengthMult = 125f / cordLength;

                // The cord end is placed by polar offset from the helicopter: X adds cos(angle) ×
                // length and Y adds sin(angle) × length. Screen Y grows downward, so an angle of
                // about 1.57 radians hangs straight down.
                theta = cordAngle;
                hyp = cordLength;
                opp = Math.Sin(theta) * hyp;
                adj = Math.Cos(theta) * hyp;

                // oldPlayerPos is the cord end before this frame's movement. It later yields
                // playerVelocity and playerMovement, and the ground test below uses it. It is left
                // unchanged once either the player or the helicopter is dead.
                if (playerDead == false && heliDead == false)
                {
                    oldPlayerPos = new Vector2(0, 0);
                    oldPlayerPos.X = (float)(heliPos.X + adj);
                    oldPlayerPos.Y = (float)(heliPos.Y + opp);
                }



                //fix for enemies going beyond boundaries in old versions
                for (int i = 0; i < numberOfEnemies; i++)
                {
                    // Every non-blimp hitbox is rebuilt from the enemy's size each frame, so
                    // growth (such as the TLB enemy's) and movement are always reflected. Blimps
                    // get their own box inside the enemy loop.
                    if (enemies[i].type != ENEMY_BLIMP)
                    {
                        // The hitbox is 5.5% of the enemy texture width and 23% of its height,
                        // scaled by size. Heavy enemies are 1.5 times wider.
                        enemies[i].hitbox.Width = (int)(enemyNormal.Width * enemies[i].size * .055f);
                        if (enemies[i].type == ENEMY_HEAVY)
                            enemies[i].hitbox.Width = (int)(enemies[i].hitbox.Width * 1.5f);
                        enemies[i].hitbox.Height = (int)(enemyNormal.Height * enemies[i].size * .23f);
                        enemies[i].hitbox.X = (int)(enemies[i].position.X - (enemies[i].hitbox.Width*.5f));
                        // The box is centred horizontally on the position and starts 62.5% of its
                        // height above it, so most of the box sits above the position point.
                        enemies[i].hitbox.Y = (int)(enemies[i].position.Y) - (int)(enemies[i].hitbox.Height*.625f);
                    }
                }



                //pickups
                for (int i = 0; i < numberOfPickups; i++)
                {
                    // Pickup boxes are squares 1.425 times the first pickup texture's width,
                    // centred on the pickup, and rebuilt each frame as the pickups fall.
                    pickups[i].hitbox.Width = (int)(pickup[0].Width * 1.425f);
                    pickups[i].hitbox.Height = pickups[i].hitbox.Width;
                    pickups[i].hitbox.X = (int)(pickups[i].position.X - pickups[i].hitbox.Width * .5f);
                    pickups[i].hitbox.Y = (int)(pickups[i].position.Y - pickups[i].hitbox.Height * .5f);
                }




                //auto scrolling
                if (caravanMode)
                {
                    // Caravan mode scrolls on its own and never honours screen stops. The speed
                    // ramps up in three steps after the round starts.
                    dontScroll = false;
                    // After three seconds the screen moves one pixel on each odd frame, about 30
                    // pixels a second, and stops when the round ends.
                    if (gameTime.TotalGameTime.TotalMilliseconds - timeRoundStarted > 3000)
                    {
                        if (oddFrame && !roundOver)
                            leftEdgeAtWhere++;
                    }
                    else if (gameTime.TotalGameTime.TotalMilliseconds - timeRoundStarted > 2000)
                    {
                        // Between two and three seconds, a frame scrolls when the millisecond part
                        // modulo 4 is 0, 1 or 2, which is roughly three frames in four.
                        if (gameTime.TotalGameTime.Milliseconds % 4 < 3)
                            leftEdgeAtWhere++;
                    }
                    else if (gameTime.TotalGameTime.TotalMilliseconds - timeRoundStarted > 1000)
                    {
                        // Between one and two seconds, only frames with an even millisecond value
                        // scroll, which is roughly every other frame.
                        if (gameTime.TotalGameTime.Milliseconds % 2 < 1)
                            leftEdgeAtWhere++;
                    }

                    //if going too far back, move forward
                    if (heliPos.X < 0)
                        heliPos.X = 0;
                }









                // Helicopter steering comes from the left stick. In two-player games the second
                // pad flies the helicopter, while the right stick and triggers read below stay on
                // activePlayer.
                if (inGame)
                {
                    if (numberOfPlayers != 2)
                        heliInput = GamePad.GetState(activePlayer).ThumbSticks.Left;
                    else
                        heliInput = GamePad.GetState(activePlayerTwo).ThumbSticks.Left;
                }
                else if (attractUpto == ATTRACT_DEMO)
                {
                    // The attract demo scripts the stick from attractFrame. It moves right after
                    // 60 frames unless a screen stop is active, and sets Y to 0.7 from 180 to 360
                    // frames, which the inversion below turns into a climb.
                    heliInput = Vector2.Zero;
                    if (attractFrame > 60 && dontScroll == false)
                        heliInput.X = .7f;
                    // From 360 to 480 frames, Y of -0.3 becomes a gentle descent after the
                    // inversion.
                    if (attractFrame > 180 && attractFrame < 360)
                        heliInput.Y = .7f;
                    if (attractFrame > 360 && attractFrame < 480)
                        heliInput.Y = -.3f;
                    // During demo screen stops after frame 480, the helicopter wanders between
                    // random on-screen targets. A zero AItarget means no target is set.
                    if (attractFrame > 480 && dontScroll == true)
                    {
                        if (AItarget == Vector2.Zero)
                        {
                            AItarget.X = rand.Next(700) + 50 + leftEdgeAtWhere;
                            AItarget.Y = rand.Next(200) + 25;
                        }
                        // The demo drives the stick at half the remaining distance, clamped to
                        // ±0.7 per axis. The Y term is written as helicopter minus target because
                        // of the sign flip that follows. Within 5 px the target is cleared, so a
                        // new one is picked next frame.
                        if (Vector2.Distance(heliPos, AItarget) > 5)
                        {
                            heliInput.X = (AItarget.X - heliPos.X) * 0.5f;
                            if (heliInput.X > 0.7f) heliInput.X = 0.7f;
                            if (heliInput.X < -0.7f) heliInput.X = -0.7f;
                            heliInput.Y = (heliPos.Y - AItarget.Y) * 0.5f;
                            if (heliInput.Y > 0.7f) heliInput.Y = 0.7f;
                            if (heliInput.Y < -0.7f) heliInput.Y = -0.7f;
                        }
                        else
                        {
                            AItarget = Vector2.Zero;
                        }
                    }
                }

                // Once a round is over the helicopter no longer responds to the stick.
                if (roundOver)
                {
                    heliInput = Vector2.Zero;
                }




                //inverted joystick option
                heliInput.Y *= -1;
                // XNA reports thumbstick Y as positive when pushed up, while screen Y grows
                // downward, so after the flip pushing up moves the helicopter up. A stunned
                // player, with cantMoveFrames above zero, gets no movement at all.
                if (cantMoveFrames > 0)
                {
                    heliInput = Vector2.Zero;
                }
                // Full stick deflection moves the helicopter 2.5 pixels per frame on that axis.
                heliPos += (heliInput * 2.5f);

                // The facing flag only changes outside a ±0.1 dead zone, so small stick noise
                // keeps the last facing. The helicopter hitbox offset below depends on it.
                if (heliInput.X > 0.1f)
                    heliLastMovedRight = true;
                if (heliInput.X < -0.1f)
                    heliLastMovedRight = false;


                //scrolling
                diff = heliPos.X - (int)(horizontalPixels * playerSize + leftEdgeAtWhere);

                // Scrolling begins once the helicopter passes horizontalPixels × playerSize beyond
                // the scroll edge. diff is how far past that point it is. Scrolling is skipped in
                // caravan and survival, during screen stops, at the stage end, and when less than
                // a whole pixel is overshot.
                if (caravanMode == false &&
                    heliPos.X > (int)(horizontalPixels * playerSize + leftEdgeAtWhere) &&
                    leftEdgeAtWhere < stageLength &&
                    dontScroll == false &&
                    survivalMode == false &&
                    Math.Floor(diff) > 0
                    )
                {

                    // Small overshoots scroll by their whole-pixel part. Example: diff 3.7 scrolls
                    // 3 pixels. Overshoots of 5 or more scroll exactly 5, which caps the scroll
                    // speed at 5 pixels per frame.
                    if (diff < 5)
                    {
                        leftEdgeAtWhere += (int)Math.Floor(diff);
                        // The background moves at one fifth of the scroll speed. A counter
                        // collects scrolled pixels and advances bgLeftEdgeAtWhere by one for every
                        // five, and the value wraps at 1280.
                        bgLeftEdgeAtWhereCounter += (int)Math.Floor(diff);
                        if (bgLeftEdgeAtWhereCounter >= 5)
                        {
                            bgLeftEdgeAtWhereCounter -= 5;
                            bgLeftEdgeAtWhere++;
                            if (bgLeftEdgeAtWhere >= 1280)
                            {
                                bgLeftEdgeAtWhere -= 1280;
                            }
                        }


                        // Progress raises rank in proportion to distance. Example: stageLength
                        // 6,000 and rankMultiplier 1 give 1.6 / 12,250, about 0.00013 per pixel,
                        // so crossing the whole stage adds about 0.78.
                        rank += (diff * 1.6f * rankMultiplier / ((stageLength + 1000) * 1.75f));
                        for (int i = 0; i < numberOfClouds; i++)
                        {
                            // Clouds drift left at one eighth of the scroll distance for parallax.
                            // A full 5-pixel scroll therefore moves them 0.625 pixels, the value
                            // used in the branch below.
                            clouds[i].position.X -= (diff / 8);
                        }
                    }
                    else
                    {
                        // The 5-pixel step advances the background exactly once, matching the
                        // one-per-five-pixels rate of the counter in the smaller branch.
                        leftEdgeAtWhere += 5;
                        bgLeftEdgeAtWhere++;
                        if (bgLeftEdgeAtWhere >= 1280)
                        {
                            bgLeftEdgeAtWhere -= 1280;
                        }

                        // The 8 here equals 5 pixels times 1.6, the same rank-per-pixel rate as
                        // the smaller branch.
                        rank += (8f * rankMultiplier / ((stageLength + 1000) * 1.75f));
                        for (int i = 0; i < numberOfClouds; i++)
                        {
                            clouds[i].position.X -= 0.625f;
                        }
                    }


                    // lastScrolled records the last frame that moved the screen.
                    lastScrolled = gameTime.TotalGameTime.TotalMilliseconds;
                }

                //end of screen
                if (bossTime == false && leftEdgeAtWhere >= stageLength && numberOfEnemies == 0)
                {
                    // The boss phase starts once the screen has reached stageLength and every
                    // regular enemy is gone. bossTime makes this happen once per stage.
                    bossTime = true;
                    if (musicCue.IsPlaying)
                        musicCue.Stop(AudioStopOptions.Immediate);
                    // The boss cue is only fetched here. The music check at the top of a later
                    // frame starts it once it reports prepared and not playing.
                    musicCue = musicSoundBank.GetCue("music-boss");
                    timeBossStarted = gameTime.TotalGameTime.TotalMilliseconds;

                    // The next two script subtitle times (three on stage 3), starting at
                    // subtitleUpto, have a large constant removed and the round time at which the
                    // boss began added. Example: an entry of 10,002,000 becomes 2,000 plus the
                    // milliseconds the round had run when the boss phase began.
                    max = subtitleUpto + 2;
                    if (stage == 3)
                        max = subtitleUpto + 3;
                    for (int i = subtitleUpto; i < max; i++)
                    {
                        scriptTextTime[stage - 1, i] = scriptTextTime[stage - 1, i] - 10000000f;
                        scriptTextTime[stage - 1, i] = scriptTextTime[stage - 1, i] + (timeBossStarted - timeRoundStarted);
                    }
                    // enemiesLeft is the number of boss-phase spawns, and bossDelay holds off the
                    // first one. Stages 1–3 spawn a single boss after 3, 7.5 or 2 seconds.
                    switch (stage)
                    {
                        case 1:
                            enemiesLeft = 1;
                            bossDelay = gameTime.TotalGameTime.TotalMilliseconds + 3000;
                            break;
                        case 2:
                            enemiesLeft = 1;
                            bossDelay = gameTime.TotalGameTime.TotalMilliseconds + 7500;
                            break;
                        case 3:
                            enemiesLeft = 1;
                            bossDelay = gameTime.TotalGameTime.TotalMilliseconds + 2000;
                            break;
                        case 4:
                            // Stage 4's boss phase is a wave that scales with rank. Example: rank
                            // 4.3 gives 15 + 17 = 32 spawns after a one-second delay.
                            enemiesLeft = 15 + (int)(4f * rank);
                            bossDelay = gameTime.TotalGameTime.TotalMilliseconds + 1000;
                            break;
                        case 5:
                            // Stage 5 starts with 50 + 6 × rank spawns after 6.5 seconds. These
                            // are the falling projectiles of the type-7 branch below.
                            enemiesLeft = 50 + (int)(6f * rank);
                            bossDelay = gameTime.TotalGameTime.TotalMilliseconds + 6500;
                            // Freezing the timer on stage 5 stops the time-up check and keeps
                            // timeValue from being recomputed during the end-of-round tally.
                            if (caravanMode == false)
                                timerFrozen = true;
                            break;
                    }
                }


                // The helicopter is clamped after scrolling, so the scroll code sees the raw
                // position. It stays 50 pixels inside both screen edges and at least 20 pixels
                // from the top.
                if (heliPos.X > horizontalPixels - 50 + leftEdgeAtWhere)
                {
                    heliPos.X = horizontalPixels - 50 + leftEdgeAtWhere;
                }
                if (heliPos.X < 50 + leftEdgeAtWhere)
                {
                    heliPos.X = 50 + leftEdgeAtWhere;
                }
                if (heliPos.Y < 20)
                {
                    heliPos.Y = 20;
                }

                if (playerDead == false && heliDead == false)
                {
                    // If the cord end (plus 12 pixels) sinks into the terrain, the cord is
                    // shortened by the overlap so the player rests on the ground.
                    diff = oldPlayerPos.Y + 12f - whereIsTheGround(oldPlayerPos.X);
                    if (diff > 0)
                    {
                        cordLength -= diff;
                        // The cord never goes below 40 pixels. Any overlap left over lifts the
                        // helicopter instead. Example: a 60 px cord with 30 px of overlap would be
                        // 30, so the helicopter rises 10 and the cord stays at 40.
                        if (cordLength < 40)
                        {
                            heliPos.Y -= (40 - cordLength);
                            cordLength = 40;
                        }
                    }
                    // The helicopter itself is never allowed below the ground height at its X.
                    if (heliPos.Y > whereIsTheGround(heliPos.X))
                        heliPos.Y = whereIsTheGround(heliPos.X);
                }


                // The right stick controls the cord. In the demo the cord lengthens between frames
                // 420 and 540 and shortens again until 660.
                if (inGame)
                    bungeeInput = GamePad.GetState(activePlayer).ThumbSticks.Right;
                else if (attractUpto == ATTRACT_DEMO)
                {
                    bungeeInput = Vector2.Zero;
                    if (attractFrame > 420 && attractFrame < 540)
                        bungeeInput.Y = -0.4f;
                    if (attractFrame > 540 && attractFrame < 660)
                        bungeeInput.Y = 0.4f;
                }


                // A finished round or a stun ignores cord input, in the same way as for helicopter
                // movement.
                if (roundOver || cantMoveFrames > 0)
                {
                    bungeeInput = Vector2.Zero;
                }

                // Horizontal right-stick input pushes the swing. Example: full right on a 125 px
                // cord adds 0.00025 radians per frame to the angular velocity each frame. The
                // facing flag again ignores input within ±0.1.
                cordAngleV += bungeeInput.X * (0.00025f * cordLengthMult);
                if (bungeeInput.X > 0.1f)
                    dudeFacingLeft = false;
                else if (bungeeInput.X < -0.1f)
                    dudeFacingLeft = true;

                // Pushing the stick up shortens the cord by up to 1.8 pixels per frame. Length
                // stays between 40 and 250.
                cordLength += bungeeInput.Y * -1.8f;
                if (cordLength < 40)
                    cordLength = 40;
                if (cordLength > 250)
                    cordLength = 250;

                // Moving the helicopter sideways swings the load in the opposite direction, scaled
                // by cordLengthMult so short cords react more.
                if (heliPos.X != heliPosOld.X)
                {
                    cordAngleV -= ((heliPos.X - heliPosOld.X) * (0.0002f * cordLengthMult));
                }
                // Vertical helicopter motion scales the swing. Moving down amplifies it and moving
                // up damps it. Example: a 2.5 px descent multiplies the angular velocity by
                // 1.0125.
                if (heliPos.Y != heliPosOld.Y)
                {
                    cordAngleV *= 1f + (0.005f * (heliPos.Y - heliPosOld.Y));
                }
                // Changing the cord length pumps the swing. Shortening amplifies it and
                // lengthening damps it. Example: reeling in 1.8 px multiplies it by 1.009.
                if (cordLength != cordLengthOld)
                {
                    cordAngleV *= 1f + (0.005f * (cordLengthOld - cordLength));
                }

                // Once the helicopter is destroyed the cord angle is no longer integrated.
                if (heliDead == false)
                    cordAngle -= cordAngleV;

                // correctedCordAngle is the offset from hanging straight down, because about 1.57
                // radians points down in screen coordinates. When the offset goes past ±3.14 the
                // stored angle is moved by 2π, which keeps the offset within about one turn.
                correctedCordAngle = cordAngle - 1.57f;

                if (correctedCordAngle > 3.14f)
                {
                    cordAngle -= 3.14f * 2;
                }
                if (correctedCordAngle < -3.14f)
                {
                    cordAngle += 3.14f * 2;
                }

                // Gravity pulls the swing back toward vertical in proportion to the offset.
                // Example: gravity 0.12 and an offset of 0.5 radians add 0.00125 per frame. The
                // update above subtracts the velocity, so a positive term turns the angle back
                // toward 1.57.
                cordAngleV += 0.02083f * gravity * correctedCordAngle;
                // Per-frame damping leaves about 64% of the swing speed after 60 frames (0.9925 to
                // the power 60), so swings die out over a few seconds.
                cordAngleV *= 0.9925f;

                // Any swing is held at zero for the first 50 ms after timeRoundStarted, so a new
                // round starts with the cord still.
                if (gameTime.TotalGameTime.TotalMilliseconds <= (timeRoundStarted + 50)) //no swinging around in the first half-second
                    cordAngleV = 0f;

                // Swing speed drives one rumble motor: angular speed times 12, capped at 1. Above
                // a raw 1.5, for example a speed of 0.15 giving 1.8, the swing is damped an extra
                // 2% per frame.
                vibeLow = Math.Abs(cordAngleV);
                vibeLow *= 12f;
                if (vibeLow > 1.5f)
                {
                    cordAngleV *= 0.98f; //but only have a vibe magnitude of 1 at max so it doesn't get stuck on one side from too much vibration
                }
                if (vibeLow > 1f)       //vibe magnitude
                    vibeLow = 1f;
                // Hit rumble (curVibeAmount) fades by 0.0075 per frame, so a full-strength hit
                // fades out in about 134 frames, a little over two seconds.
                if (curVibeAmount >= 0.0075f)
                {
                    curVibeAmount -= 0.0075f;
                }
                else
                {
                    curVibeAmount = 0;
                }
                // Rumble is only sent during active play. Paused, finished and demo states are
                // zeroed by the rumble block after this section.
                if (vibration == true && paused == false && roundOver == false && inGame == true)
                    GamePad.SetVibration(activePlayer, curVibeAmount, vibeLow);


                // The player position is recomputed from the updated angle and length.
                // playerVelocity is the distance moved since oldPlayerPos, and ground bounces use
                // it once the player is dead.
                theta = cordAngle;
                hyp = cordLength;
                opp = Math.Sin(theta) * hyp;
                adj = Math.Cos(theta) * hyp;

                if (playerDead == false && heliDead == false)
                {
                    playerPos = Vector2.Zero;
                    playerPos.X = (float)(heliPos.X + adj);
                    playerPos.Y = (float)(heliPos.Y + opp);

                    playerVelocity = Vector2.Subtract(playerPos, oldPlayerPos);
                }
                else
                {
                    // After the player or the helicopter dies, the player falls freely under
                    // gravity with a ground bounce. While already below ground it simply stays
                    // put.
                    if (playerPos.Y <= whereIsTheGround(playerPos.X))
                    {
                        playerPos += playerVelocity;
                        playerVelocity.Y += gravity;

                        // On crossing the ground, the player is snapped to the surface and gets an
                        // upward speed equal to how far it sank, capped at 30. The horizontal
                        // speed comes from the remaining half-speed-squared budget, keeping the
                        // original direction.
                        if (playerPos.Y > whereIsTheGround(playerPos.X))
                        {
                            float oldY = playerPos.Y;
                            float oldTrajectory = ((playerVelocity.LengthSquared()) * 0.5f);
                            float dir = 1;
                            if (playerVelocity.X < 0)
                                dir = -1;

                            playerPos.Y = whereIsTheGround(playerPos.X);
                            playerVelocity.Y = playerPos.Y - oldY;
                            if (playerVelocity.Y < -30)
                            {
                                playerVelocity.Y = -30;
                            }
                            // Worked example: velocity (10, 6) at Y 403 over ground 400 gives
                            // vertical -3. The budget (100 + 36) / 2 = 68 minus 9 leaves 59, and
                            // its square root 7.68 replaces the horizontal 10. The bounce is
                            // (7.68, -3), slower than before.
                            float tempSquared = oldTrajectory - (playerVelocity.Y * playerVelocity.Y);
                            float tempSqrt = (float)Math.Sqrt(tempSquared);
                            tempSqrt = tempSqrt * dir;

                            // The new horizontal speed is taken only if it lowers the overall
                            // speed, and it is limited to ±40. Components under 0.5 are zeroed so
                            // the body settles instead of jittering.
                            if (playerVelocity.Length() > (new Vector2(tempSqrt, playerVelocity.Y)).Length())
                            {
                                if (tempSqrt < 40 && tempSqrt > -40)
                                    playerVelocity.X = tempSqrt;
                                else if (playerVelocity.X < 0)
                                    playerVelocity.X = -40;
                                else if (playerVelocity.X > 0)
                                    playerVelocity.X = 40;
                            }
                            if (playerVelocity.X < 0.5 && playerVelocity.X > -0.5)
                            {
                                playerVelocity.X = 0;
                            }
                            if (playerVelocity.Y < 0.5 && playerVelocity.Y > -0.5)
                            {
                                playerVelocity.Y = 0;
                            }
                        }
                        // A dead player leaves one red particle per frame while still moving
                        // vertically. removeParticlesIfNecessary is given the number of particles
                        // about to be appended.
                        if (playerDead == true)
                        {
                            if (playerVelocity.Y >= .01f || playerVelocity.Y <= -.01f)
                            {
                                removeParticlesIfNecessary(1);
                                tempPos = playerPos;
                                targetparticles[particlesNumActive].color = Color.Red;
                                targetparticles[particlesNumActive].position = tempPos;
                                targetparticles[particlesNumActive].size = 0.55f;
                                targetparticles[particlesNumActive].velocity = new Vector2(0, 0.1f);
                                targetparticles[particlesNumActive].timeCreated = gameTime.TotalGameTime.TotalMilliseconds;
                                targetparticles[particlesNumActive].fadeOut = false;
                                particlesNumActive++;
                            }
                        }
                    }
                    // A destroyed helicopter sinks 4 pixels per frame with a sideways jitter of -4
                    // to +3. On odd frames whose millisecond part modulo 40 is 2 or less, an
                    // explosion is spawned at it.
                    if (heliDead == true)
                    {
                        if (heliPos.Y < whereIsTheGround(heliPos.X))
                        {
                            heliPos.Y += 4;
                            heliPos.X += (rand.Next(8) - 4);
                            if (oddFrame)
                            {
                                if (gameTime.TotalGameTime.Milliseconds % 40 <= 2)
                                    createExplosion(-1, gameTime, false, false, 150);
                            }
                        }
                        // The detached cord keeps falling under gravity from the velocity it was
                        // given when the helicopter died.
                        cordPos += cordVelocity;
                        cordVelocity.Y += gravity;
                    }
                }




                // playerMovement is this frame's displacement of the cord end, and it is added to
                // the throw speed so a swinging throw carries momentum.
                playerMovement = Vector2.Zero;
                playerMovement = playerPos - oldPlayerPos;

                // The player hitbox is built as if the player hung straight below the helicopter
                // at the cord length. Bullets are rotated into that frame below using
                // playerHitboxRotate, so an axis-aligned box can test a swinging player.
                hitboxPos = Vector2.Zero;
                hitboxPos.X = heliPos.X;
                hitboxPos.Y = heliPos.Y + cordLength;

                // The box is 11% of the player texture width by 45% of its height, scaled by
                // scaleFactor and playerSize, with its top 75% of its height above the cord end.
                playerHitbox.Width = (int)(dude.Width * scaleFactor * playerSize * .11f);
                playerHitbox.Height = (int)(dude.Height * scaleFactor * playerSize * .45f);
                playerHitbox.X = (int)(hitboxPos.X - playerHitbox.Width / 2);
                playerHitbox.Y = (int)(hitboxPos.Y - playerHitbox.Height * 0.75f);

                // The box shifts right by 70% of its width when facing left, or left by 77.5% when
                // facing right.
                if (dudeFacingLeft)
                {
                    playerHitbox.X += (int)(playerHitbox.Width * 0.7f);
                }
                else
                {
                    playerHitbox.X -= (int)(playerHitbox.Width * 0.775f);
                }

                playerHitboxRotate = cordAngle;


                // The helicopter box is 8% of the helicopter texture width and half the texture
                // height times blimpSize. It is shifted right when the helicopter last moved
                // right.
                heliHitbox.Width = (int)(heli[0].Width * scaleFactor * 0.5f * 0.16f);
                heliHitbox.Height = (int)(heli[0].Height * scaleFactor * 0.5f * blimpSize);
                heliHitbox.X = (int)(heliPos.X - heliHitbox.Width * .725f);
                heliHitbox.Y = (int)heliPos.Y - (int)(heliHitbox.Height * .5f);

                if (heliLastMovedRight)
                {
                    heliHitbox.X += (int)(heliHitbox.Width * .475f);
                }



                // Fever activates from either shoulder button only when the gauge is full, in a
                // live game and a round still running. bumperPressed makes one press activate only
                // once.
                if (GamePad.GetState(activePlayer).Buttons.LeftShoulder == ButtonState.Pressed ||
                    GamePad.GetState(activePlayer).Buttons.RightShoulder == ButtonState.Pressed)
                {
                    if (feverActive == false && bumperPressed == false && feverHP == feverHPmax && inGame &&
                        roundOver == false)
                    {
                        feverActive = true;
                        // An active combo gets a fresh six seconds (360 frames) when fever starts.
                        // feverBonus restarts from zero.
                        if (combo > 0)
                            comboFrames = 360;
                        feverBonus = 0;
                        soundBank.PlayCue("fever-activate");
                        bumperPressed = true;
                    }
                }

                // The latch is released only when both shoulder buttons are up.
                if (GamePad.GetState(activePlayer).Buttons.LeftShoulder == ButtonState.Released &&
                    GamePad.GetState(activePlayer).Buttons.RightShoulder == ButtonState.Released)
                {
                    bumperPressed = false;
                }



                if (inGame)
                {
                    leftTrigger = GamePad.GetState(activePlayer).Triggers.Left;
                    rightTrigger = GamePad.GetState(activePlayer).Triggers.Right;
                }
                else
                {
                    // Outside a real game the triggers are zero, except in the demo, which fires a
                    // half-pressed left or right trigger on about one frame in 75 each.
                    leftTrigger = 0;
                    rightTrigger = 0;
                    if (attractUpto == ATTRACT_DEMO)
                    {
                        tempx = rand.Next(75);
                        if (tempx == 0)
                            leftTrigger = 0.5f;
                        else if (tempx == 1)
                            rightTrigger = 0.5f;
                    }
                }

                // When both triggers are held, only the harder-pressed one counts, which makes the
                // throw direction unambiguous. Equal values leave both as they are.
                if (leftTrigger > rightTrigger)
                    rightTrigger = 0;
                else if (rightTrigger > leftTrigger)
                    leftTrigger = 0;


                // Throwing distinguishes a tap from a hold. triggerFrames counts held frames up to
                // 3 while a ferret is ready and the player is not stunned, and the throw fires on
                // the third held frame or on release after one or two.
                throwDown = false;


                if (nextFerretType != -1) //if they actually have one ready
                {
                    if (leftTrigger >= 0.08f || rightTrigger >= 0.08f)
                    {
                        // Once three frames have been counted, further holding does nothing until
                        // the trigger is released, so one pull throws at most once.
                        if (triggerDown == false || triggerFrames < 3)
                        {
                            if (cantMoveFrames == 0)
                            {
                                triggerDown = true;
                                triggerFrames++;
                                // throwVelocity keeps the strongest pull seen: the right trigger
                                // stores a positive peak and the left trigger a negative one.
                                // Example: right readings 0.3, 0.6 and 0.9 leave 0.9 and throw on
                                // the third frame.
                                float throwValue = leftTrigger;
                                if (rightTrigger > throwValue)
                                {
                                    throwValue = rightTrigger;
                                    if (throwValue > throwVelocity)
                                        throwVelocity = throwValue;
                                }
                                else
                                {
                                    throwValue *= -1;
                                    if (throwValue < throwVelocity)
                                        throwVelocity = throwValue;
                                }
                                if (triggerFrames == 3)
                                    throwDown = true;
                            }
                        }
                    }
                }
                // Releasing both triggers below 0.08 re-arms the press. A release after only one
                // or two frames counts as a quick tap throw, while a release after three does not
                // throw again.
                if (leftTrigger < 0.08f && rightTrigger < 0.08f)
                {
                    triggerDown = false;
                    if (triggerFrames > 0 && triggerFrames < 3)
                    {
                        throwDown = true;
                    }
                    triggerFrames = 0;
                }
                // A ferret is launched only while the round is running and the array is below
                // maxFerrets. It starts at the cord end.
                if (throwDown && roundOver == false &&  numberOfFerrets < maxFerrets)
                {
                    ferrets[numberOfFerrets].position = playerPos;

                    // The horizontal speed is four times the trigger peak plus the cord end's own
                    // movement, then times 1.25. Example: a peak of 0.9 with no swing gives 4.5
                    // pixels per frame.
                    float throwX = throwVelocity * 4f + playerMovement.X;
                    throwVelocity = 0f;

                    ferrets[numberOfFerrets].velocity = new Vector2(throwX * 1.25f, 0);
                    ferrets[numberOfFerrets].rotation = 0;
                    ferrets[numberOfFerrets].color = Color.White;
                    // The defaults are a 1500 ms fuse, 32 HP and a 100 px blast radius. The
                    // per-type branches below override them, and cluster ferrets change only their
                    // HP.
                    ferrets[numberOfFerrets].fuseTime = 1500;
                    ferrets[numberOfFerrets].timeCreated = gameTime.TotalGameTime.TotalMilliseconds;
                    ferrets[numberOfFerrets].type = nextFerretType;
                    ferrets[numberOfFerrets].HP = 32;
                    ferrets[numberOfFerrets].blastRadius = 100;
                    ferrets[numberOfFerrets].attachedToEnemy = -1;
                    ferrets[numberOfFerrets].whichTexture = rand.Next(5);
                    // Timed-fuse ferrets are tougher, at 50 HP and a 120 px blast. Their warning
                    // sound plays on one throw in ferretSoundFreqOutOf.
                    if (nextFerretType == FERRET_TIMEDFUSE)
                    {
                        ferrets[numberOfFerrets].HP = 50;
                        ferrets[numberOfFerrets].blastRadius = 120;
                        if (rand.Next(ferretSoundFreqOutOf) == 0)
                        {
                            CalcAudioPosition(ferrets[numberOfFerrets].position.X);
                            soundBank.PlayCue("ferret-2sec", listener, emitter);
                        }
                    }
                    else if (nextFerretType == FERRET_PROXIMITY)
                    {
                        // Proximity ferrets sit between the two, at 40 HP and a 110 px blast.
                        ferrets[numberOfFerrets].HP = 40;
                        ferrets[numberOfFerrets].blastRadius = 110;
                    }
                    else if (nextFerretType == FERRET_CLUSTER)
                    {
                        ferrets[numberOfFerrets].HP = 16;
                    }
                    ferrets[numberOfFerrets].size = 1;
                    ferrets[numberOfFerrets].isStopped = false;
                    ferrets[numberOfFerrets].target = -1;

                    numberOfFerrets++;

                    throwDown = false;
                    // Clearing both the ready and the queued type makes the next frame roll a new
                    // type, and the new ferret waits for delayBetweenFerrets again.
                    nextFerretType = -1;
                    nextFerretTypeWaiting = -1;
                    timeFerretAvailable = 0;
                    lastFerretThrown = gameTime.TotalGameTime.TotalMilliseconds;

                    // Under caravan fever the throw time is backdated by 400 ms, so the next
                    // ferret is ready 400 ms sooner.
                    if (caravanMode && feverActive)
                    {
                        lastFerretThrown = gameTime.TotalGameTime.TotalMilliseconds - 400;
                    }

                    // CalcAudioPosition sets the listener and emitter used by the positioned cue
                    // that follows.
                    CalcAudioPosition(playerPos.X);
                    soundBank.PlayCue("ferret-thrown", listener, emitter);
                }


                for (int i = 0; i < numberOfFerrets; i++)
                {
                    // With the homing pickup active, a ferret in flight steers toward a chosen
                    // enemy. It closes 20% of the horizontal gap per frame, or snaps onto the
                    // enemy's X once within 10 pixels.
                    if (activePickup == PICKUP_HOMING && numberOfEnemies > 0) //homing
                    {
                        if (ferrets[i].target > -1 && ferrets[i].isStopped == false)
                        {
                            if (Math.Abs(ferrets[i].position.X - enemies[ferrets[i].target].position.X) > 10f)
                            {
                                ferrets[i].velocity.X = (enemies[ferrets[i].target].position.X - ferrets[i].position.X) * 0.2f;
                            }
                            else
                            {
                                ferrets[i].position.X = enemies[ferrets[i].target].position.X;
                            }
                        }
                        else if (ferrets[i].target == -1)
                        {
                            // An untargeted ferret picks the nearest living enemy ahead of it in
                            // its direction of travel. Enemies behind it, or at exactly the same
                            // X, are never chosen.
                            float min = 100000000000f;
                            for (int j = 0; j < numberOfEnemies; j++)
                            {
                                float tempyf;
                                if (ferrets[i].velocity.X > 0)
                                    tempyf = enemies[j].position.X - ferrets[i].position.X;
                                else
                                    tempyf = (ferrets[i].position.X - enemies[j].position.X);

                                if (tempyf < min && tempyf > 0 && enemies[j].HP > 0)
                                {
                                    ferrets[i].target = j;
                                    min = tempyf;
                                }
                            }
                        }
                    }



                    // Ferrets that have stopped on the ground or stuck to an enemy are excluded
                    // from gravity.
                    if (ferrets[i].isStopped == false)
                        ferrets[i].velocity.Y += gravity;
                    ferrets[i].position = ferrets[i].position + ferrets[i].velocity;


                    // A ferret within 10.5 pixels of an ordinary enemy bullet cancels it. Birds,
                    // helicopter shots and ferret-type projectiles are not cancelled.
                    for (int j = 0; j < numberOfBullets; j++)
                    {
                        if (Vector2.Distance(ferrets[i].position, bullets[j].position) < 10.5f && bullets[j].isBird == false &&
                            bullets[j].isHelicopter == false && bullets[j].isFerret == false)
                        {
                            // Cancelled bullets fill the fever gauge by their HP, unless fever is
                            // already running or the gauge is full. The gauge is capped, and the
                            // first fill of the game shows a one-time prompt.
                            if (feverHP < feverHPmax && feverActive == false)
                            {
                                feverHP += bullets[j].HP;
                                if (feverHP >= feverHPmax)
                                {
                                    feverHP = feverHPmax;

                                    soundBank.PlayCue("fever-max");
                                    if (usedFeverYet == false)
                                    {
                                        usedFeverYet = true;
                                        subtitleDisplayTimeStart = gameTime.TotalGameTime.TotalMilliseconds;
                                        subtitleDisplayTimeEnd = subtitleDisplayTimeStart + 3000;
                                        subtitleTextOne = "Fever gauge is full! Press LB or RB!";
                                    }
                                }
                            }
                            CalcAudioPosition(bullets[j].position.X);
                            soundBank.PlayCue("bulletCancel", listener, emitter);

                            // During caravan fever each cancelled bullet drops a chip pickup worth
                            // 1. It starts at rest where the bullet was.
                            if (caravanMode && feverActive)
                            {
                                pickups[numberOfPickups].whichPickup = 0;
                                pickups[numberOfPickups].accel = 0;
                                pickups[numberOfPickups].age = 0;
                                pickups[numberOfPickups].hitGround = false;
                                pickups[numberOfPickups].isChip = true;
                                pickups[numberOfPickups].chipValue = 1;
                                pickups[numberOfPickups].color = Color.White;
                                pickups[numberOfPickups].position = bullets[j].position;
                                pickups[numberOfPickups].velocity = Vector2.Zero;
                                numberOfPickups++;
                            }
                            // The index is stepped back after the removal call so the bullet now
                            // in slot j is still checked against this ferret.
                            removeBullet(j);
                            j--;
                        }
                    }



                    // Ferrets outside the terrain span, or more than 500 pixels beyond either
                    // screen edge, are removed.
                    if (ferrets[i].position.X < terrainPoints[0].X || ferrets[i].position.X > terrainPoints[numberOfTerrainPoints - 1].X ||
                    ferrets[i].position.X < leftEdgeAtWhere - 500 || ferrets[i].position.X > leftEdgeAtWhere + horizontalPixels + 500)
                    {
                        removeFerret(i);
                    }
                    else if (ferrets[i].position.Y > whereIsTheGround(ferrets[i].position.X))
                    {
                        // On reaching the ground, normal and cluster ferrets explode at once,
                        // while proximity and timed ferrets are pinned at ground height.
                        if (ferrets[i].type == FERRET_NORMAL || ferrets[i].type == FERRET_CLUSTER)
                        {
                            createExplosion(i, gameTime, true, false, ferrets[i].blastRadius);
                        }
                        else if (ferrets[i].type == FERRET_PROXIMITY || ferrets[i].type == FERRET_TIMEDFUSE)
                        {
                            // A pinned ferret sits exactly at ground height, not below it, so on
                            // later frames it takes the else branch, where fuses and proximity
                            // checks keep running.
                            ferrets[i].position.Y = whereIsTheGround(ferrets[i].position.X);
                            ferrets[i].velocity = Vector2.Zero;
                            ferrets[i].isStopped = true;
                        }
                    }
                    else
                    {
                        // Timed ferrets explode when their fuse runs out: 1500 ms from the throw,
                        // or 500 ms after a proximity trigger rewrites them. The continue skips
                        // the rest of this ferret's checks after the explosion call.
                        if (ferrets[i].type == FERRET_TIMEDFUSE)
                        {
                            if (ferrets[i].timeCreated
                            + ferrets[i].fuseTime <= gameTime.TotalGameTime.TotalMilliseconds)
                            {
                                createExplosion(i, gameTime, true, false, ferrets[i].blastRadius);
                                continue;
                            }
                        }
                        // Cluster ferrets burst in the air 375 ms after being thrown, unless they
                        // hit the ground or an enemy first.
                        if (ferrets[i].type == FERRET_CLUSTER)
                        {
                            if (ferrets[i].timeCreated
                            + 375 <= gameTime.TotalGameTime.TotalMilliseconds)
                            {
                                createExplosion(i, gameTime, true, false, ferrets[i].blastRadius);
                                continue;
                            }
                        }

                        // A proximity ferret is armed only within 30 pixels of the ground. Any
                        // living enemy within 100 pixels that is not dug in starts a 500 ms fuse
                        // by turning the ferret into a timed one.
                        if (ferrets[i].type == FERRET_PROXIMITY &&
                            ferrets[i].position.Y >= whereIsTheGround(ferrets[i].position.X) - 30)
                        {
                            trigger = false;
                            for (int j = 0; j < numberOfEnemies; j++)
                            {
                                float tempy = new Vector2(enemies[j].position.X - ferrets[i].position.X,
                                                enemies[j].position.Y - ferrets[i].position.Y).Length();
                                if (tempy < 100 && enemies[j].lastAction != ACTION_DIG_DUG && enemies[j].HP > 0)
                                {
                                    trigger = true;
                                    // Setting j to numberOfEnemies ends the search at the first
                                    // enemy in range.
                                    j = numberOfEnemies;
                                }
                            }
                            if (trigger)
                            {
                                ferrets[i].type = FERRET_TIMEDFUSE;
                                ferrets[i].timeCreated = gameTime.TotalGameTime.TotalMilliseconds;
                                ferrets[i].fuseTime = 500;
                                if (rand.Next(ferretSoundFreqOutOf) == 0)
                                {
                                    CalcAudioPosition(ferrets[i].position.X);
                                    soundBank.PlayCue("ferret-willexplode", listener, emitter);
                                }
                            }
                        }
                        else
                        {
                            // Other ferrets, and proximity ferrets still high in the air, check
                            // contact with enemy hitboxes, but only while moving. A ferret already
                            // stuck in place cannot collide again.
                            for (int j = 0; j < numberOfEnemies; j++)
                            {
                                if (collided(ferrets[i].position, enemies[j].hitbox) &&
                                    ferrets[i].velocity != Vector2.Zero)
                                {
                                    // Sticky types freeze and record attachedToEnemy, and the
                                    // enemy loop then carries them along. A proximity ferret that
                                    // sticks also starts a 500 ms fuse.
                                    if (ferrets[i].type == FERRET_PROXIMITY ||
                                        ferrets[i].type == FERRET_TIMEDFUSE)
                                    {
                                        ferrets[i].velocity = Vector2.Zero;
                                        ferrets[i].isStopped = true;
                                        ferrets[i].attachedToEnemy = j;
                                        if (ferrets[i].type == FERRET_PROXIMITY)
                                        {
                                            ferrets[i].type = FERRET_TIMEDFUSE;
                                            ferrets[i].timeCreated = gameTime.TotalGameTime.TotalMilliseconds;
                                            ferrets[i].fuseTime = 500;
                                            if (rand.Next(ferretSoundFreqOutOf) == 0)
                                            {
                                                CalcAudioPosition(ferrets[i].position.X);
                                                soundBank.PlayCue("ferret-willexplode", listener, emitter);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Normal and cluster ferrets explode on the first enemy
                                        // they touch, and the loop stops there.
                                        createExplosion(i, gameTime, true, false, ferrets[i].blastRadius);
                                        j = numberOfEnemies;
                                    }
                                }
                            }
                        }
                    }
                }




                // Spawn permission is rebuilt from scratch every frame by the rules below. timeUp
                // is also cleared here unless the round has ended, so it only stays set while the
                // overtime condition holds.
                canSpawnEnemy = false;
                if (roundOver == false)
                    timeUp = false;
                // Time runs out after timeLimit seconds of round time, except on stage 1, in
                // survival, with a frozen timer, or after the round ends. Example: a timeLimit of
                // 180 expires 180,000 ms after timeRoundStarted.
                if (gameTime.TotalGameTime.TotalMilliseconds - timeRoundStarted > 1000 * timeLimit
                    && timerFrozen == false && roundOver == false && survivalMode == false
                    && (stage != 1))
                {
                    // Stage 5 is exempt once the screen has reached the stage end, where the boss
                    // fight runs.
                    if (stage != 5 || leftEdgeAtWhere != stageLength)
                    {
                        timeUp = true;
                        // In overtime enemies may spawn every 200 ms, up to 600 on screen. Caravan
                        // rounds instead end the moment time is up.
                        if (gameTime.TotalGameTime.TotalMilliseconds > lastEnemyGenerated + 200 && numberOfEnemies < 600)
                            canSpawnEnemy = true;

                        if (caravanMode == true)
                        {
                            roundOver = true;
                            timeRoundEnded = gameTime.TotalGameTime.TotalMilliseconds;
                        }
                    }
                }


                // Screen stops are spread evenly along the stage, at stageLength / (stops + 1)
                // times the stop number. Example: stageLength 6,000 with two stops places them at
                // 2,000 and 4,000.
                if (dontScroll == false && stageNumOfScreenStopsHappened < stageNumOfScreenStops &&
                    leftEdgeAtWhere > (stageLength / (stageNumOfScreenStops + 1)) * (stageNumOfScreenStopsHappened + 1) &&
                    bossTime == false && caravanMode == false)
                {
                    // A trial player reaching a stop on stage 3 or later is paused into
                    // MENU_BUZZKILL instead. The stop counter is not advanced, so after an unlock
                    // resumes play the same stop triggers normally on the next frame.
                    if (trialMode == true && stage >= 3 && rank != 500 && inGame == true)
                    {
                        timePaused = gameTime.TotalGameTime.TotalMilliseconds;
                        paused = true;
                        SetupMenu(MENU_BUZZKILL, gameTime);
                    }
                    else
                    {
                        stageNumOfScreenStopsHappened++;
                        dontScroll = true;
                        // The kill quota for a stop grows with the rank floor, with how far rank
                        // sits above it, and with the stop number. Example: floor 2, rank 2.5 and
                        // the second stop give 16 + 8 + 4 = 28.
                        enemiesLeft = (int)(minRank * 8.0f) + (int)((rank - minRank) * 16.0f) + stageNumOfScreenStopsHappened * 2;
                    }
                }
                // A stop ends only when its quota is used up, no enemies remain and time is not
                // up.
                if (dontScroll && stageNumOfScreenStopsHappened <= stageNumOfScreenStops && enemiesLeft == 0 &&
                    numberOfEnemies == 0 && timeUp == false)
                {
                    //screenstop is OVER
                    dontScroll = false;
                    ableToScroll = gameTime.TotalGameTime.TotalMilliseconds;
                    // Clearing a stop adds 60 seconds outside caravan, plus 5 more on stage 4 and
                    // 20 more on stage 5.
                    if (caravanMode == false)
                    {
                        timeLimit += 60;
                        if (stage == 4)
                            timeLimit += 5;
                        if (stage == 5)
                            timeLimit += 20;
                    }

                    // The clock then guarantees at least 60 seconds remaining. Example: timeLimit
                    // 240 after the bonus with 200 s elapsed leaves 40, so 20 more are added,
                    // making 260.
                    int timeLeft = timeLimit - (int)((gameTime.TotalGameTime.TotalMilliseconds - timeRoundStarted) / 1000);
                    if (timeLeft < 60 && caravanMode == false)
                        timeLimit += 60 - timeLeft;

                    subtitleTimeRunningOutShown = false;
                    subtitleTimeUpShown = false;
                }

                // The object counters are floored at zero before they are used as spawn thresholds
                // and array indices below.
                if (numberOfEnemies < 0)
                    numberOfEnemies = 0;
                if (numberOfBullets < 0)
                    numberOfBullets = 0;
                if (numberOfBonustags < 0)
                    numberOfBonustags = 0;
                if (numberOfFerrets < 0)
                    numberOfFerrets = 0;
                if (numberOfPickups < 0)
                    numberOfPickups = 0;


                // Normal scrolling allows a spawn every 250 ms while there are fewer enemies than
                // rank + 1. Example: at rank 2.4 a third enemy is allowed only while two or fewer
                // exist.
                if (caravanMode == false && leftEdgeAtWhere > 0 && numberOfEnemies < rank + 1 && dontScroll == false && leftEdgeAtWhere < stageLength)
                {
                    if (gameTime.TotalGameTime.TotalMilliseconds > lastEnemyGenerated + 250)
                        canSpawnEnemy = true;
                }
                // Caravan allows a denser field, up to three times rank, with a spawn every 150
                // ms.
                if (caravanMode == true && leftEdgeAtWhere > 0 && numberOfEnemies < (rank * 3) && dontScroll == false)
                {
                    if (gameTime.TotalGameTime.TotalMilliseconds > lastEnemyGenerated + 150)
                        canSpawnEnemy = true;
                }
                // During screen stops and survival the cap is rank / 0.6 + 2. Example: rank 3
                // allows up to 7 enemies, with 250 ms between spawns.
                if ((dontScroll == true || survivalMode == true) && leftEdgeAtWhere != stageLength)
                {
                    if (enemiesLeft > 0 || survivalMode == true)
                    {
                        if (numberOfEnemies < (rank / 0.6f) + 2)
                        {
                            if (gameTime.TotalGameTime.TotalMilliseconds > lastEnemyGenerated + 250)
                                canSpawnEnemy = true;
                        }
                    }
                }
                // Boss spawns wait for an empty field the first time. bossStarted then latches so
                // later spawns in the same phase only wait for delayBetweenEnemies and bossDelay.
                if (bossTime == true)
                {
                    if (numberOfEnemies == 0 || bossStarted == true)
                    {
                        if (enemiesLeft > 0)
                        {
                            if (gameTime.TotalGameTime.TotalMilliseconds > lastEnemyGenerated + delayBetweenEnemies)
                            {
                                if (gameTime.TotalGameTime.TotalMilliseconds > bossDelay)
                                {
                                    canSpawnEnemy = true;
                                    bossStarted = true;
                                }
                            }
                        }
                    }
                }

                // enemiesToSpawn forces this block to run even without permission and is used up
                // one per frame, but it does not force the spawn roll itself.
                if (canSpawnEnemy || enemiesToSpawn > 0)
                {
                    spawn = rand.Next(4000);
                    // Each eligible frame succeeds with chance spawnRate in 4000. Example: rank 3
                    // gives 56 / 4000, about 1.4%; with an empty field the extra 60 makes it about
                    // 2.9%.
                    spawnRate = (int)(rank * 12.0f) + 20;
                    if (enemiesLeft > 0)
                    {
                        spawnRate += 1;
                    }
                    if (timeUp || numberOfEnemies == 0 || caravanMode)
                    {
                        spawnRate += 60;
                    }
                    if (enemiesToSpawn > 0)
                    {
                        enemiesToSpawn--;
                    }
                    // An empty field during a screen stop forces a spawn, and boss time always
                    // spawns, so the player is never left waiting on a quota.
                    if (numberOfEnemies == 0 && dontScroll)
                    {
                        spawn = 0;
                    }

                    if (spawn < spawnRate || bossTime == true)
                    {
                        //what type will it be?
                        //*****
                        if (bossTime == false || enemiesLeft == 0)
                        {
                            // The type roll covers 0 to stage × 60 − 1. Stages 1–2 only produce
                            // type 0, stage 3 gives type 1 on 9 rolls in 180, and stage 5 reaches
                            // type 2 above 260. Survival's range grows by one every 500 ms, for
                            // example 0–269 after 60 seconds.
                            if (!survivalMode)
                                spawn = rand.Next(stage * 60);
                            else
                                spawn = rand.Next(150 + (int)((gameTime.TotalGameTime.TotalMilliseconds - timeRoundStarted) / 500)); //increase difficulty over time in survival mode

                            // The type bands are cumulative: up to 170 is type 0, then 1 up to
                            // 260, 2 up to 330, 3 up to 430, and 4 beyond.
                            if (spawn <= 170)
                                enemyType = 0;
                            else if (spawn <= 260)
                                enemyType = 1;
                            else if (spawn <= 330)
                                enemyType = 2;
                            else if (spawn <= 430)
                                enemyType = 3;
                            else
                                enemyType = 4;
                        }
                        else
                        {
                            //boss times
                            switch (stage)
                            {
                                // Each stage has a fixed boss-phase type. Stage 5 uses type 7
                                // until finalBoss is set; type 7 does not create an enemy at all
                                // but goes to the projectile branch below.
                                case 1:
                                    enemyType = 1;
                                    break;
                                case 2:
                                    enemyType = 2;
                                    break;
                                case 3:
                                    enemyType = 6;
                                    break;
                                case 4:
                                    enemyType = 2;
                                    break;
                                case 5:
                                    // After the final boss starts, hard mode spawns type 8,
                                    // otherwise type 0.
                                    if (finalBoss == false)
                                        enemyType = 7;
                                    else
                                    {
                                        if (hardMode == true)
                                            enemyType = 8;
                                        else
                                            enemyType = 0;
                                    }                                        
                                    break;
                                default:
                                    enemyType = 0;
                                    break;
                            }
                        }
                        //*****

                        //create new enemy object
                        //******
                        if (enemiesLeft > 0)
                            enemiesLeft--;

                        // New enemies are appended at numberOfEnemies. Stored types are offset by
                        // ENEMY_NORMAL, which is why enemyProp is always indexed with type −
                        // ENEMY_NORMAL.
                        if (enemyType != 7)
                        {
                            enemies[numberOfEnemies].velocity = Vector2.Zero;
                            enemies[numberOfEnemies].color = Color.White;
                            enemies[numberOfEnemies].type = enemyType + ENEMY_NORMAL;
                            enemies[numberOfEnemies].size = 1d;
                            enemies[numberOfEnemies].age = 0;
                            enemies[numberOfEnemies].rotation = 0;
                            enemies[numberOfEnemies].shotsToFire = 0;
                            // attackedFramesAgo starts at 120, which makes a new enemy count as
                            // long unhit.
                            enemies[numberOfEnemies].attackedFramesAgo = 120;
                            enemies[numberOfEnemies].animationFrame = 0;
                            enemies[numberOfEnemies].airtime = 0;
                            enemies[numberOfEnemies].swordOut = false;
                            // Enemies walk to a random point on screen. Boss enemies are later
                            // given a fixed spot instead, at 1600.
                            enemies[numberOfEnemies].destination = rand.Next(horizontalPixels) + leftEdgeAtWhere;
                            if (bossTime == true)
                            {
                                enemies[numberOfEnemies].destination = horizontalPixels - 80 + leftEdgeAtWhere;
                            }
                            enemies[numberOfEnemies].lastAction = ACTION_WALKING;
                            // Types flagged noMovement skip walking and start in the shooting
                            // state.
                            if (enemyProp[enemyType].noMovement)
                            {
                                enemies[numberOfEnemies].lastAction = ACTION_SHOOTING;
                            }
                            enemies[numberOfEnemies].timeActionStarted = gameTime.TotalGameTime.TotalMilliseconds;

                            // HP multipliers apply in this order with truncation at each step:
                            // hard ×1.5, easy ×0.5, boss ×1.5 and caravan ×0.4. Example: base 20
                            // in hard mode as a boss gives 30, then 45. A non-hard final boss
                            // phase makes every spawn 1 HP.
                            enemies[numberOfEnemies].HP = enemyProp[enemyType].HP;
                            if (hardMode == true)
                            {
                                enemies[numberOfEnemies].HP = (int)(enemies[numberOfEnemies].HP * 1.5f);
                            }
                            if (easyMode == true)
                            {
                                enemies[numberOfEnemies].HP = (int)(enemies[numberOfEnemies].HP * 0.5f);
                            }
                            if (bossTime == true)
                            {
                                enemies[numberOfEnemies].HP = (int)(enemies[numberOfEnemies].HP * 1.5f);
                            }
                            if (caravanMode == true)
                            {
                                enemies[numberOfEnemies].HP = (int)(enemies[numberOfEnemies].HP * 0.4f);
                            }
                            if (finalBoss && hardMode == false)
                            {
                                enemies[numberOfEnemies].HP = 1;
                            }
                            // HPmax keeps the starting HP after all multipliers.
                            enemies[numberOfEnemies].HPmax = enemies[numberOfEnemies].HP;

                            // whichEdge 0 spawns at the left screen edge and 1 at the right.
                            // Rocket, heavy, turret and blimp types and every boss always come
                            // from the right.
                            whichEdge = rand.Next(2);

                            if (enemies[numberOfEnemies].type == ENEMY_ROCKET ||
                                enemies[numberOfEnemies].type == ENEMY_HEAVY ||
                                enemies[numberOfEnemies].type == ENEMY_TURRET ||
                                enemies[numberOfEnemies].type == ENEMY_BLIMP ||
                                bossTime == true
                                )
                                whichEdge = 1;

                            // While scrolling outside survival, a left-edge result is re-rolled up
                            // to twice, so left spawns drop from 1 in 2 to 1 in 8.
                            for (int i = 0; i < 2; i++)
                            {
                                if (dontScroll == false && whichEdge == 0 && survivalMode == false)
                                    whichEdge = rand.Next(2); //stop lightweights on left edge
                            }


                            int spawnX = whichEdge * horizontalPixels + leftEdgeAtWhere;
                            // Ground enemies start on the terrain at the chosen edge. Blimps start
                            // 50 pixels further out at a height of 125 and drift left at 1.5
                            // pixels per frame.
                            if (enemies[numberOfEnemies].type != ENEMY_BLIMP)
                                enemies[numberOfEnemies].position = new Vector2(spawnX, whereIsTheGround(spawnX));
                            else
                            {
                                enemies[numberOfEnemies].position = new Vector2(spawnX + 50, 125);
                                enemies[numberOfEnemies].velocity = new Vector2(-1.5f, 0);
                            }

                            if (enemies[numberOfEnemies].type == ENEMY_HEAVY)
                            {
                                // A heavy enemy walking left may not set its destination more than
                                // 125 pixels from where it spawned. Example: spawnX 1,800 with
                                // destination 1,400 overshoots by 275, so the destination becomes
                                // 1,675.
                                if (spawnX - enemies[numberOfEnemies].destination > 125)
                                {
                                    //there's a max of 125 pixels before it reaches its destination, to stop spawning far behind and coming far forward
                                    diff = spawnX - enemies[numberOfEnemies].destination;
                                    enemies[numberOfEnemies].destination += (int)(diff - 125);
                                }
                                if (enemies[numberOfEnemies].destination - spawnX < -125)
                                {
                                    //there's a max of 125 pixels before it reaches its destination, to stop spawning far behind and coming far forward
                                    diff = enemies[numberOfEnemies].destination - spawnX;
                                    enemies[numberOfEnemies].destination += (int)(diff + 125);
                                }
                            }

                            // Bosses walk to 540 pixels from the scroll edge, or 630 on hard
                            // mode's stage 5.
                            if (bossTime == true)
                            {
                                enemies[numberOfEnemies].destination = 540 + leftEdgeAtWhere;
                                if (hardMode == true && stage == 5)
                                {
                                    enemies[numberOfEnemies].destination = 630 + leftEdgeAtWhere;
                                }
                            }

                            // Walkers head toward the helicopter's side at speedBase plus rank ×
                            // speedIncrement. Example: base 1, increment 0.2 and rank 3 give 1.6
                            // pixels per frame.
                            if (enemies[numberOfEnemies].type != ENEMY_BLIMP)
                            {
                                if (enemies[numberOfEnemies].position.X > heliPos.X)
                                {
                                    enemies[numberOfEnemies].velocity = new Vector2(-enemyProp[enemyType].speedBase - rank * enemyProp[enemyType].speedIncrement, 0);
                                }
                                else
                                {
                                    enemies[numberOfEnemies].velocity = new Vector2(enemyProp[enemyType].speedBase + rank * enemyProp[enemyType].speedIncrement, 0);
                                }
                            }


                            numberOfEnemies++;
                        }
                        else
                        {
                            //withering thunder

                            bullets[numberOfBullets].velocity.Y = -2.4f + 0.01f * (rand.Next(200) - 25);
                            // Type 7 launches a falling projectile from the right screen edge
                            // instead of an enemy. It rises at -0.66 to -2.65 and moves left by
                            // 0.48 to 2.76, plus 1% of the gap between the right edge and the
                            // helicopter.
                            bullets[numberOfBullets].velocity.X = -0.12f * (rand.Next(20) + 4);
                            bullets[numberOfBullets].velocity.X -= 0.01f * ((leftEdgeAtWhere + horizontalPixels) - heliPos.X);
                            bullets[numberOfBullets].accel = 1f;
                            bullets[numberOfBullets].age = 0;
                            bullets[numberOfBullets].color = Color.White;
                            bullets[numberOfBullets].HP = 16;
                            // It is aimed at the helicopter's or the player's height, chosen at
                            // random, with up to ±125 pixels of scatter.
                            bullets[numberOfBullets].position.X = leftEdgeAtWhere + horizontalPixels;
                            int whichTarget = rand.Next(2);
                            if (whichTarget == 0)
                                bullets[numberOfBullets].position.Y = heliPos.Y;
                            else
                                bullets[numberOfBullets].position.Y = playerPos.Y;
                            bullets[numberOfBullets].position.Y += (rand.Next(250) - 125);
                            // A start point within 15 pixels of the ground is raised to that line
                            // and loses its vertical speed, so the projectile does not begin
                            // inside the terrain.
                            if (bullets[numberOfBullets].position.Y > whereIsTheGround(bullets[numberOfBullets].position.X) - 15)
                            {
                                bullets[numberOfBullets].position.Y = whereIsTheGround(bullets[numberOfBullets].position.X) - 15;
                                bullets[numberOfBullets].velocity.Y = 0;
                            }
                            bullets[numberOfBullets].size = 1;
                            // Marking it isFerret gives it gravity and a 90 px ground explosion in
                            // the bullet loop. It takes up no enemy slot, so the stage 5 quota is
                            // spent one projectile at a time.
                            bullets[numberOfBullets].isFerret = true;
                            bullets[numberOfBullets].isMissile = false;
                            bullets[numberOfBullets].isBird = false;
                            bullets[numberOfBullets].isHelicopter = false;
                            bullets[numberOfBullets].blastRadius = 90;
                            bullets[numberOfBullets].birdType = 0;
                            bullets[numberOfBullets].whichTexture = rand.Next(5);
                            CalcAudioPosition(bullets[numberOfBullets].position.X);
                            soundBank.PlayCue("ferret-willexplode", listener, emitter);
                            numberOfBullets++;
                        }

                        // The spawn timestamp only moves when something was actually created, so
                        // failed rolls keep retrying on the following frames.
                        lastEnemyGenerated = gameTime.TotalGameTime.TotalMilliseconds;
                    }
                }


                for (int i = 0; i < numberOfEnemies; i++)
                {
                    // TLB enemies are glued to the terrain height every frame, whatever state they
                    // are in.
                    if (enemies[i].type == ENEMY_TLB)
                    {
                        enemies[i].position.Y = whereIsTheGround(enemies[i].position.X);
                    }
                    // The explode pickup kills every enemy in one pass. Each counts as a kill,
                    // raises rank by (0.00375 + 0.000225 × combo) × rankMultiplier (for example
                    // 0.006 at combo 10 with multiplier 1), and bursts into 240 particles.
                    if (activePickup == PICKUP_EXPLODE)
                    {
                        framesSinceNuke = 0;
                        incKills();
                        rank += (0.00375f + (combo * 0.000225f)) * rankMultiplier;
                        CalcAudioPosition(enemies[i].position.X);

                        if (enemies[i].type == ENEMY_NINJA)
                            soundBank.PlayCue("ninja-death", listener, emitter);
                        else if (enemies[i].type == ENEMY_HEAVY)
                            soundBank.PlayCue("heavy-dead", listener, emitter);
                        else if (enemies[i].type == ENEMY_DIGGER)
                            soundBank.PlayCue("rifle-dead", listener, emitter);
                        else
                            soundBank.PlayCue("enemy-death", listener, emitter);

                        // Outside caravan each gibbed enemy scores 2,000 points with a floating
                        // tag, limited to 60 tags. Under fever every score total also gets one
                        // extra point.
                        if (caravanMode == false && numberOfBonustags < 60)
                        {
                            scorePoints(2000, true);
                            bonustags[numberOfBonustags].age = 0;
                            bonustags[numberOfBonustags].position = enemies[i].position;
                            bonustags[numberOfBonustags].score = 2000;
                            bonustags[numberOfBonustags].label = "gibs!";
                            numberOfBonustags++;
                            if (feverActive)
                            {
                                feverBonus++;
                                stageScore++;
                                totalScore++;
                                comboScore++;
                            }
                        }

                        // Room for all 240 particles is requested before any are written.
                        removeParticlesIfNecessary(240);
                        for (int k = 0; k < 240; k++)
                        {
                            targetparticles[particlesNumActive].position = enemies[i].position;
                            targetparticles[particlesNumActive].velocity = enemies[i].velocity;
                            // Gibs inherit the enemy's motion without any downward part, then get
                            // a random spread. The vertical spread of -13.1 to +1.8 throws most of
                            // them upward.
                            if (targetparticles[particlesNumActive].velocity.Y > 0)
                                targetparticles[particlesNumActive].velocity.Y = 0;

                            targetparticles[particlesNumActive].velocity.X += (rand.Next(200) - 100) * 0.075f;
                            targetparticles[particlesNumActive].velocity.Y += (rand.Next(200) - 175) * 0.075f;
                            targetparticles[particlesNumActive].color = Color.Red;
                            targetparticles[particlesNumActive].timeCreated = gameTime.TotalGameTime.TotalMilliseconds;
                            targetparticles[particlesNumActive].size = 0.95f;
                            targetparticles[particlesNumActive].fadeOut = false;
                            particlesNumActive++;

                        }
                        // The index is stepped back so the enemy that removeEnemy leaves in slot i
                        // is processed next.
                        removeEnemy(i, gameTime);
                        soundBank.PlayCue("splat", listener, emitter);
                        i--;
                    }
                    else
                    {

                        enemies[i].attackedFramesAgo++;

                        // Fever halves enemy movement in every mode.
                        if (feverActive == false)
                        {
                            enemies[i].position = enemies[i].position + enemies[i].velocity;
                        }
                        else if (caravanMode == false)
                        {
                            enemies[i].position = enemies[i].position + (enemies[i].velocity * 0.5f);
                        }
                        else
                        {
                            enemies[i].position = enemies[i].position + (enemies[i].velocity * 0.5f);
                        }

                        // Ferrets stuck to this enemy move by the same step so they stay attached.
                        for (int j = 0; j < numberOfFerrets; j++)
                        {
                            if (ferrets[j].attachedToEnemy == i)
                            {
                                if (feverActive == false)
                                {
                                    ferrets[j].position = ferrets[j].position + enemies[i].velocity;
                                }
                                else if (caravanMode == false)
                                {
                                    ferrets[j].position = ferrets[j].position + (enemies[i].velocity * 0.5f);
                                }
                                else
                                {
                                    ferrets[j].position = ferrets[j].position + (enemies[i].velocity * 0.5f);
                                }
                            }
                        }

                        if (enemies[i].type == ENEMY_BLIMP)
                        {
                            // Blimps stop advancing at 560 pixels from the scroll edge and bob
                            // around height 150, with their vertical velocity nudged by 0.01 per
                            // frame toward that line.
                            if (enemies[i].position.X < 560 + leftEdgeAtWhere)
                            {
                                enemies[i].velocity.X = 0;
                            }
                            if (enemies[i].position.Y > 150)
                            {
                                enemies[i].velocity.Y -= 0.01f;
                            }
                            else
                            {
                                enemies[i].velocity.Y += 0.01f;
                            }

                            // The blimp hitbox uses the blimp texture rather than the generic
                            // enemy box. It is 16% by 23% scaled by blimpSize and scaleFactor, and
                            // offset slightly left of centre.
                            enemies[i].hitbox.Width = (int)(blimp.Width * scaleFactor * blimpSize * .16f);
                            enemies[i].hitbox.Height = (int)(blimp.Height * scaleFactor * blimpSize * .23f);
                            enemies[i].hitbox.X = (int)(enemies[i].position.X - (enemies[i].hitbox.Width * 0.525f));
                            enemies[i].hitbox.Y = (int)(enemies[i].position.Y - (int)(enemies[i].hitbox.Height * .5f));
                        }

                        // Ninjas keep re-aiming 25 pixels short of the player on their own side,
                        // except mid-jump.
                        if (enemies[i].type == ENEMY_NINJA && enemies[i].HP > 0 && enemies[i].lastAction != ACTION_JUMPING)
                        {
                            if (enemies[i].position.X > playerPos.X)
                            {
                                enemies[i].destination = (int)(playerPos.X + 25);
                            }
                            else
                            {
                                enemies[i].destination = (int)(playerPos.X - 25);
                            }
                        }
                        // Enemies leaving the terrain, straying more than 500 pixels off screen,
                        // or flung above -480 are removed. One still alive when removed counts as
                        // a kill and raises rank outside caravan.
                        if (enemies[i].position.X < terrainPoints[1].X || enemies[i].position.X > terrainPoints[numberOfTerrainPoints - 1].X ||
                            enemies[i].position.X < leftEdgeAtWhere - 500 || enemies[i].position.X > leftEdgeAtWhere + (horizontalPixels + 500) ||
                            enemies[i].position.Y < -480)
                        {
                            if (enemies[i].HP > 0)
                            {
                                incKills();
                                if (!caravanMode)
                                    rank += (0.00375f + (combo * 0.000225f)) * rankMultiplier;
                            }
                            removeEnemy(i, gameTime);
                            i--;
                        }
                        else
                        {
                            if (enemies[i].lastAction == ACTION_WALKING)
                            {
                                float tempy = enemies[i].position.Y;
                                // Walkers follow the terrain height. Ferrets stuck to them shift
                                // by the same vertical change, which keeps them attached on
                                // slopes.
                                enemies[i].position.Y = whereIsTheGround(enemies[i].position.X);

                                for (int j = 0; j < numberOfFerrets; j++)
                                {
                                    if (ferrets[j].attachedToEnemy == i)
                                    {
                                        diff = enemies[i].position.Y - tempy;
                                        ferrets[j].position.Y += diff;
                                    }
                                }

                                // considerDig is given the walking enemy each frame before the
                                // arrival test.
                                considerDig(i, gameTime);

                                //arrived at destination?
                                if ((enemies[i].velocity.X < 0 && (int)enemies[i].position.X <= enemies[i].destination) ||
                                    (enemies[i].velocity.X > 0 && (int)enemies[i].position.X >= enemies[i].destination))
                                {
                                    // On arrival the enemy stops but keeps a tiny velocity
                                    // pointing at the player. Its sign still gives the facing,
                                    // which the sword box below uses, without any visible
                                    // movement.
                                    enemies[i].velocity = Vector2.Zero;

                                    if (enemies[i].position.X > playerPos.X)
                                        enemies[i].velocity.X = -0.0001f;
                                    else
                                        enemies[i].velocity.X = 0.0001f;

                                    enemies[i].lastAction = ACTION_SHOOTING;
                                    if (enemies[i].type == ENEMY_HEAVY)
                                    {
                                        CalcAudioPosition(enemies[i].position.X);
                                        soundBank.PlayCue("heavy-firing", listener, emitter);
                                    }
                                    if (enemies[i].type == ENEMY_DIGGER)
                                    {
                                        CalcAudioPosition(enemies[i].position.X);
                                        soundBank.PlayCue("rifle-fire", listener, emitter);
                                    }



                                    // Types that can jump leap at the player instead of shooting.
                                    // destination 0 then acts as a "not yet aimed" flag in the
                                    // jumping state.
                                    if (enemyProp[enemies[i].type - ENEMY_NORMAL].canJump)
                                    {
                                        enemies[i].lastAction = ACTION_JUMPING;
                                        enemies[i].destination = 0;
                                        CalcAudioPosition(enemies[i].position.X);
                                        soundBank.PlayCue("ninja-jump", listener, emitter);
                                    }

                                    enemies[i].timeActionStarted = gameTime.TotalGameTime.TotalMilliseconds;


                                    int minShots = 0;
                                    int maxShots = 0;
                                    minShots = enemyProp[enemies[i].type - ENEMY_NORMAL].numberOfShotsAtOnceMin;
                                    maxShots = enemyProp[enemies[i].type - ENEMY_NORMAL].numberOfShotsAtOnceMax;

                                    // A volley has between min and max shots, inclusive. Example:
                                    // min 2 and max 4 gives rand.Next(3) + 2, so 2 to 4.
                                    enemies[i].shotsToFire = minShots + rand.Next(maxShots - minShots + 1);
                                }
                            }
                            else if (enemies[i].lastAction == ACTION_SHOOTING)
                            {
                                // TLB enemies grow 0.05 per frame while attacking, up to a size of
                                // 8. The size also scales their hitbox and shot origin.
                                if (enemies[i].type == ENEMY_TLB && enemies[i].size < 8 && enemies[i].lastAction != ACTION_WALKING)
                                {
                                    enemies[i].size += 0.05f;
                                }

                                // The wait before firing shrinks with rank, never below 0.1 ms,
                                // and doubles under fever and again in caravan. Example: 1500 −
                                // 200 × 3 = 900 ms, or 1,800 ms under fever.
                                delay = enemyProp[enemies[i].type - ENEMY_NORMAL].waitTimeBeforeAttack - (enemyProp[enemies[i].type - ENEMY_NORMAL].waitTimeIncrement * rank);
                                if (delay < 0.1f)
                                    delay = 0.1f;
                                if (feverActive == true)
                                    delay = delay * 2;
                                if (caravanMode == true)
                                    delay = delay * 2;

                                // In a non-hard final boss phase the delay grows by ten million
                                // ms, so these enemies effectively never fire.
                                if (finalBoss && hardMode == false)
                                    delay += 10000000;

                                if (enemies[i].timeActionStarted + delay < gameTime.TotalGameTime.TotalMilliseconds)
                                {
                                    // Each shot aims at the player or the helicopter at random. No
                                    // shot is made once 299 bullets exist.
                                    if (enemies[i].type != ENEMY_BLIMP && numberOfBullets < 299)
                                    {
                                        target = playerPos;
                                        if (rand.Next(2) == 0)
                                            target = heliPos;


                                        if (enemyProp[enemies[i].type - ENEMY_NORMAL].shootsAccurately == false)
                                        {
                                            // Inaccurate shooters scatter vertically by up to
                                            // twice 20 × (6 − rank). Example: rank 3 gives 60, so
                                            // the offset ranges from -120 to about +119 pixels.
                                            maxVariance = 20 * (6 - rank);
                                            varianceRand = rand.Next(400) - 200;
                                            actualVariance = maxVariance * (varianceRand * .01f);

                                            target.Y += actualVariance;
                                        }

                                        // findShotVector gets the shooter position, the target and
                                        // the type's bullet speed, and its result becomes the
                                        // bullet velocity.
                                        bullets[numberOfBullets].velocity = findShotVector(enemies[i].position, target, enemyProp[enemies[i].type - ENEMY_NORMAL].bulletSpeed);
                                        bullets[numberOfBullets].accel = enemyProp[enemies[i].type - ENEMY_NORMAL].bulletAccel;
                                        bullets[numberOfBullets].age = 0;
                                        bullets[numberOfBullets].color = Color.White;
                                        bullets[numberOfBullets].HP = enemyProp[enemies[i].type - ENEMY_NORMAL].bulletDamage;
                                        bullets[numberOfBullets].position = enemies[i].position;

                                        // The bullet is advanced before being shown so it emerges
                                        // from the weapon: four steps for everyone, four more for
                                        // missiles, plus three extra velocities for heavy enemies.
                                        if (enemies[i].type == ENEMY_HEAVY)
                                        {
                                            bullets[numberOfBullets].position = bullets[numberOfBullets].position + (bullets[numberOfBullets].velocity * 3);
                                        }
                                        bullets[numberOfBullets].size = enemyProp[enemies[i].type - ENEMY_NORMAL].bulletSize;
                                        bullets[numberOfBullets].isFerret = false;
                                        bullets[numberOfBullets].whichTexture = 0;
                                        bullets[numberOfBullets].isBird = false;
                                        bullets[numberOfBullets].isHelicopter = false;
                                        bullets[numberOfBullets].birdType = 0;

                                        bullets[numberOfBullets].blastRadius = 0;
                                        if (enemyProp[enemies[i].type - ENEMY_NORMAL].firesMissiles)
                                        {
                                            bullets[numberOfBullets].isMissile = true;
                                            bullets[numberOfBullets].blastRadius = 100;
                                            for (int j = 0; j < 4; j++)
                                            {
                                                bullets[numberOfBullets].position = bullets[numberOfBullets].position + bullets[numberOfBullets].velocity;
                                            }
                                        }
                                        else
                                        {
                                            bullets[numberOfBullets].isMissile = false;
                                        }

                                        for (int j = 0; j < 4; j++)
                                        {
                                            bullets[numberOfBullets].position = bullets[numberOfBullets].position + bullets[numberOfBullets].velocity;
                                        }
                                        CalcAudioPosition(bullets[numberOfBullets].position.X);
                                        // TLB shots are lobbed grenades. They are raised by size ×
                                        // 9.5 pixels, thrown up and left with randomness plus a
                                        // pull toward the helicopter's height, and mirrored when
                                        // the helicopter is to the right.
                                        if (enemies[i].type == ENEMY_TLB)
                                        {
                                            bullets[numberOfBullets].position.Y -= (float)(enemies[i].size * 9.5f);
                                            bullets[numberOfBullets].velocity.Y = -1.25f + 0.011f * (rand.Next(425) - 125);
                                            bullets[numberOfBullets].velocity.X = -0.06f * (rand.Next(20) + 4);
                                            bullets[numberOfBullets].velocity.X -= 0.01f * ((leftEdgeAtWhere + horizontalPixels) - heliPos.X);
                                            bullets[numberOfBullets].velocity.Y += ((heliPos.Y - bullets[numberOfBullets].position.Y) * 0.03f);
                                            if (heliPos.X > enemies[i].position.X)
                                                bullets[numberOfBullets].velocity.X *= -1;
                                            // The isHelicopter flag gives the grenade gravity and
                                            // a 75 px ground explosion in the bullet loop.
                                            bullets[numberOfBullets].isHelicopter = true;
                                            bullets[numberOfBullets].blastRadius = 75;


                                            enemies[i].attackedFramesAgo = 0;
                                            soundBank.PlayCue("ferret-thrown", listener, emitter);
                                            numberOfBullets++;
                                        }
                                        else if (Vector2.Distance(playerPos, enemies[i].position) > 45)
                                        {
                                            // Other shots are committed only when the player is
                                            // more than 45 pixels away. A closer shot leaves its
                                            // slot uncounted, and the next bullet written there
                                            // replaces it.
                                            numberOfBullets++;
                                            soundBank.PlayCue("enemy-fire", listener, emitter);
                                        }
                                    }
                                    else if (enemies[i].type == ENEMY_BLIMP && numberOfEnemies < 40)
                                    {
                                        // Blimps drop troops instead of firing, up to 40 enemies
                                        // on screen, using the same type roll as regular spawns.
                                        spawn = rand.Next(stage * 60);
                                        if (spawn <= 170)
                                            enemyType = 0;
                                        else if (spawn <= 260)
                                            enemyType = 1;
                                        else if (spawn <= 330)
                                            enemyType = 2;
                                        else if (spawn <= 430)
                                            enemyType = 3;
                                        else
                                            enemyType = 4;

                                        enemies[numberOfEnemies].velocity = Vector2.Zero;
                                        enemies[numberOfEnemies].color = Color.White;
                                        enemies[numberOfEnemies].type = enemyType + ENEMY_NORMAL;
                                        enemies[numberOfEnemies].size = 1d;
                                        enemies[numberOfEnemies].age = 0;
                                        enemies[numberOfEnemies].rotation = 0;
                                        enemies[numberOfEnemies].shotsToFire = 0;
                                        enemies[numberOfEnemies].swordOut = false;
                                        enemies[numberOfEnemies].destination = rand.Next(horizontalPixels) + leftEdgeAtWhere;
                                        // Dropped troops start in the landing state just under the
                                        // blimp and fall at blimpSize pixels per frame.
                                        enemies[numberOfEnemies].lastAction = ACTION_LANDING;
                                        enemies[numberOfEnemies].airtime = 0;
                                        enemies[numberOfEnemies].timeActionStarted = gameTime.TotalGameTime.TotalMilliseconds;

                                        enemies[numberOfEnemies].HP = enemyProp[enemyType].HP;
                                        if (hardMode == true)
                                        {
                                            enemies[numberOfEnemies].HP = (int)(enemies[numberOfEnemies].HP * 1.5f);
                                        }
                                        // Dropped troops get 1.25 times HP on top of the hard-mode
                                        // factor. Because they are appended during this loop, the
                                        // loop's raised bound reaches them in the same frame.
                                        enemies[numberOfEnemies].HP = (int)(enemies[numberOfEnemies].HP * 1.25f);

                                        enemies[numberOfEnemies].position = new Vector2(enemies[i].position.X, enemies[i].position.Y + 20);
                                        enemies[numberOfEnemies].velocity = new Vector2(0, blimpSize);

                                        numberOfEnemies++;
                                    }


                                    // After each shot the countdown decreases, and the last shot
                                    // switches to standing.
                                    enemies[i].shotsToFire--;
                                    if (enemies[i].shotsToFire == 0)
                                    {
                                        enemies[i].lastAction = ACTION_STANDING;
                                        enemies[i].timeActionStarted = gameTime.TotalGameTime.TotalMilliseconds;
                                    }
                                    else
                                    {
                                        // Pushing timeActionStarted forward spaces the next shot
                                        // by waitTimeBetweenShots: double under fever or caravan,
                                        // and quadruple with both. Example: 200 ms between shots
                                        // becomes 800 ms in caravan fever.
                                        if (feverActive == true && caravanMode == true)
                                            enemies[i].timeActionStarted += enemyProp[enemies[i].type - ENEMY_NORMAL].waitTimeBetweenShots * 4;
                                        else if (feverActive == true || caravanMode == true)
                                            enemies[i].timeActionStarted += enemyProp[enemies[i].type - ENEMY_NORMAL].waitTimeBetweenShots * 2;
                                        else
                                            enemies[i].timeActionStarted += enemyProp[enemies[i].type - ENEMY_NORMAL].waitTimeBetweenShots;
                                    }
                                }
                            }
                            else if (enemies[i].lastAction == ACTION_STANDING)
                            {
                                // Standing TLB enemies keep growing as well, up to size 8.
                                if (enemies[i].type == ENEMY_TLB && enemies[i].size < 8 && enemies[i].lastAction != ACTION_WALKING)
                                {
                                    enemies[i].size += 0.05f;
                                }

                                considerDig(i, gameTime);

                                // The pause after a volley also shrinks with rank, never below
                                // 0.05 ms.
                                delay = enemyProp[enemies[i].type - ENEMY_NORMAL].waitTimeAfterAttack - (enemyProp[enemies[i].type - ENEMY_NORMAL].waitTimeIncrement * rank);
                                if (delay < 0.05f)
                                    delay = 0.05f;

                                // When the pause ends, ordinary enemies walk to a fresh random
                                // spot on screen at their rank-scaled speed, or stand still if
                                // they are already there.
                                if (enemies[i].timeActionStarted + delay < gameTime.TotalGameTime.TotalMilliseconds && enemies[i].HP > 0 && enemies[i].type != ENEMY_TLB)
                                {
                                    enemies[i].destination = rand.Next(horizontalPixels) + leftEdgeAtWhere;
                                    enemies[i].lastAction = ACTION_WALKING;
                                    enemies[i].timeActionStarted = gameTime.TotalGameTime.TotalMilliseconds;

                                    rand.Next(2);

                                    if (enemies[i].position.X > enemies[i].destination)
                                    {
                                        enemies[i].velocity = new Vector2(-enemyProp[enemies[i].type - ENEMY_NORMAL].speedBase - rank * enemyProp[enemies[i].type - ENEMY_NORMAL].speedIncrement, 0);
                                    }
                                    else if (enemies[i].position.X < enemies[i].destination)
                                    {
                                        enemies[i].velocity = new Vector2(enemyProp[enemies[i].type - ENEMY_NORMAL].speedBase + rank * enemyProp[enemies[i].type - ENEMY_NORMAL].speedIncrement, 0);
                                    }
                                    else
                                    {
                                        enemies[i].velocity = Vector2.Zero;
                                    }
                                }

                                // TLB enemies never walk. They go straight back to shooting, and
                                // in caravan mode with a maximum above 1 their maximum volley is
                                // halved (integer, so 5 becomes 2).
                                if (enemies[i].timeActionStarted + delay < gameTime.TotalGameTime.TotalMilliseconds && enemies[i].HP > 0 && enemies[i].type == ENEMY_TLB)
                                {
                                    enemies[i].timeActionStarted = gameTime.TotalGameTime.TotalMilliseconds;
                                    enemies[i].lastAction = ACTION_SHOOTING;


                                    int minShots = 0;
                                    int maxShots = 0;
                                    minShots = enemyProp[enemies[i].type - ENEMY_NORMAL].numberOfShotsAtOnceMin;
                                    maxShots = enemyProp[enemies[i].type - ENEMY_NORMAL].numberOfShotsAtOnceMax;
                                    if (caravanMode == true && maxShots > 1)
                                        maxShots /= 2;

                                    enemies[i].shotsToFire = minShots + rand.Next(maxShots - minShots + 1);
                                }
                            }
                            else if (enemies[i].lastAction == ACTION_JUMPING)
                            {
                                enemies[i].swordOut = false;

                                // A jump first rises for a rank-dependent time: 400 + (5 − rank) ×
                                // 100 ms, for example 600 ms at rank 3. During that time
                                // destination is held at 0.
                                delay = 400 + (5 - rank) * 100;
                                if (enemies[i].timeActionStarted + delay > gameTime.TotalGameTime.TotalMilliseconds)
                                {
                                    enemies[i].destination = 0; //apparently this is how i check for when they should first start falling again
                                }
                                else
                                {
                                    // When the rise ends, the jumper picks the player's or the
                                    // helicopter's height as its target, once.
                                    if (enemies[i].destination == 0)
                                    {
                                        int whichTarget = rand.Next(2);

                                        if (whichTarget == 0)
                                            enemies[i].destination = (int)playerPos.Y;
                                        else
                                            enemies[i].destination = (int)heliPos.Y;
                                    }
                                    // More than 100 pixels below the target it rises at a flat 16
                                    // pixels per frame. Closer, it covers a quarter of the
                                    // remaining gap each frame. Example: 40 px below gives -10,
                                    // then -7.5, -5.6 and so on.
                                    if (enemies[i].position.Y - enemies[i].destination > 100)
                                    {
                                        enemies[i].velocity.Y = -16;
                                    }
                                    else
                                    {
                                        enemies[i].velocity.Y = (enemies[i].position.Y - enemies[i].destination) / -4;
                                    }

                                    // Once the upward speed drops under 1 pixel per frame, the
                                    // jumper snaps to its target height (or the ground if the
                                    // target is below it) and starts the landing slash.
                                    if (enemies[i].velocity.Y > -1)
                                    {
                                        enemies[i].velocity.Y = 0;

                                        if (enemies[i].destination < whereIsTheGround(enemies[i].position.X))
                                            enemies[i].position.Y = enemies[i].destination;
                                        else
                                            enemies[i].position.Y = whereIsTheGround(enemies[i].position.X);

                                        enemies[i].lastAction = ACTION_LANDING;
                                        CalcAudioPosition(enemies[i].position.X);
                                        soundBank.PlayCue("ninja-attack", listener, emitter);
                                        soundBank.PlayCue("ninja-swordswing", listener, emitter);
                                        enemies[i].timeActionStarted = gameTime.TotalGameTime.TotalMilliseconds;
                                    }
                                }
                            }
                            else if (enemies[i].lastAction == ACTION_LANDING)
                            {
                                // The sword is out while the landing enemy is near the top of its
                                // arc, with a vertical speed of 0.24 or less, so gravity soon puts
                                // it away.
                                if (enemies[i].velocity.Y <= .24f)
                                {
                                    enemies[i].swordOut = true;
                                    enemies[i].swordBox.Y = (int)enemies[i].position.Y;
                                    // The sword box is 50 by 18 and reaches right of the enemy
                                    // (+4) or left of it (-54) depending on its velocity sign. The
                                    // player is tested as a single 1×1 point at playerPos.
                                    modify = 4;
                                    if (enemies[i].velocity.X < 0)
                                        modify = -54;
                                    enemies[i].swordBox.X = (int)enemies[i].position.X + modify;
                                    enemies[i].swordBox.Width = 50;
                                    enemies[i].swordBox.Height = 18;
                                    playerTempBox.X = (int)playerPos.X;
                                    playerTempBox.Y = (int)playerPos.Y;
                                    playerTempBox.Width = 1;
                                    playerTempBox.Height = 1;

                                    if (enemies[i].swordBox.Contains(playerTempBox))
                                    {
                                        // A player hit needs more than a second since the last
                                        // one, a running round, and no invincibility pickup.
                                        if (playerLastHit < gameTime.TotalGameTime.TotalMilliseconds - 1000 &&
                                            roundOver == false && activePickup != PICKUP_INVINCIBLE)
                                        {
                                            int maxDamage;
                                            dist = Vector2.Distance(enemies[i].position, playerPos);
                                            // Damage peaks at mid-blade. Within 12 px it is 6, up
                                            // to 20 px 12, up to 28 px 18, up to 36 px 12, and
                                            // beyond that 6.
                                            if (dist <= 12)
                                                maxDamage = 6;
                                            else if (dist <= 20)
                                                maxDamage = 12;
                                            else if (dist <= 28)
                                                maxDamage = 18;
                                            else if (dist <= 36)
                                                maxDamage = 12;
                                            else
                                                maxDamage = 6;


                                            noMiss = false;
                                            // Hardcore takes a single point per hit but stuns for
                                            // 60 frames and sets the combo timer to 1, so the
                                            // combo ends on the next frame.
                                            if (hardcoreMode == false)
                                                HP -= maxDamage;
                                            else
                                                HP -= 1;
                                            // Caravan hits stun for seven frames per damage point,
                                            // for example 126 frames for an 18-point hit.
                                            if (caravanMode == true)
                                            {
                                                cantMoveFrames = maxDamage * 7;
                                            }
                                            if (hardcoreMode == true)
                                            {
                                                cantMoveFrames = 60;
                                                comboFrames = 1;
                                            }

                                            // Getting hit lowers rank by 0.0075 per damage point
                                            // outside caravan, and hardcore takes another 0.015
                                            // per point. Example: an 18-point hit outside both
                                            // modes costs 0.135.
                                            if (caravanMode == false)
                                                rank -= maxDamage * 0.0075f;
                                            if (hardcoreMode == true)
                                                rank -= maxDamage * 0.015f;


                                            // Hit rumble is 0.06 per damage point, capped at 1, so
                                            // 18 damage is already full strength.
                                            curVibeAmount = maxDamage * 0.06f;
                                            if (curVibeAmount > 1)
                                                curVibeAmount = 1;
                                            // The attract demo can be hit but never dies; HP is
                                            // held at 1.
                                            if (inGame == false && HP < 1)
                                                HP = 1;
                                            CalcAudioPosition(playerPos.X);
                                            // The safety net saves the player once at 1 HP outside
                                            // hardcore, then is used up.
                                            if (HP <= 0 && hardcoreMode == false && safetyNet == true)
                                            {
                                                safetyNet = false;
                                                HP = 1;
                                            }
                                            // Death ends the round, except in caravan mode, which
                                            // ends only on time.
                                            if (HP <= 0 && caravanMode == false)
                                            {
                                                playerDead = true;
                                                roundOver = true;
                                                timeRoundEnded = gameTime.TotalGameTime.TotalMilliseconds;
                                                soundBank.PlayCue("dude-dead", listener, emitter);
                                            }
                                            else
                                            {
                                                if (HP >= 12)
                                                    soundBank.PlayCue("dude-hurt", listener, emitter);
                                                else
                                                    soundBank.PlayCue("dude-hurtbad", listener, emitter);
                                            }
                                            // The slash knocks the cord: 0.0025 per damage point,
                                            // with the sign set by which side the enemy is on and
                                            // whether the player is above the helicopter, capped
                                            // at ±0.025. Example: 18 damage gives 0.045, capped to
                                            // 0.025.
                                            cordAngleChg = maxDamage * 0.0025f;
                                            if (enemies[i].position.X > playerPos.X)
                                                cordAngleChg *= -1;
                                            if (playerPos.Y < heliPos.Y)
                                                cordAngleChg *= -1;
                                            if (cordAngleChg > 0.025f)
                                                cordAngleChg = 0.025f;
                                            if (cordAngleChg < -0.025f)
                                                cordAngleChg = -0.025f;

                                            cordAngleV += cordAngleChg;

                                            // One blood particle is made per damage point, all
                                            // flung sideways at 450 times the knock value, up to
                                            // ±11.25 pixels per frame.
                                            removeParticlesIfNecessary(maxDamage);
                                            for (int j = 0; j < maxDamage; j++)
                                            {
                                                targetparticles[particlesNumActive].position = playerPos;
                                                targetparticles[particlesNumActive].velocity.Y = 0;
                                                targetparticles[particlesNumActive].velocity.X = cordAngleChg * 450f;
                                                targetparticles[particlesNumActive].velocity.X += (rand.Next(12) - 5) * .1f;
                                                targetparticles[particlesNumActive].velocity.Y += (rand.Next(12) - 5) * .03f;
                                                targetparticles[particlesNumActive].color = Color.Red;
                                                targetparticles[particlesNumActive].timeCreated = gameTime.TotalGameTime.TotalMilliseconds;
                                                targetparticles[particlesNumActive].size = 0.6f;
                                                targetparticles[particlesNumActive].fadeOut = false;
                                                particlesNumActive++;

                                            }
                                            // playerLastHit is set into the future by the stun
                                            // length at 1000/60 ms per frame. That extends both
                                            // the one-second invulnerability and the 3.5 s
                                            // regeneration wait. Example: a 126-frame caravan stun
                                            // pushes it 2,100 ms ahead.
                                            playerLastHit = gameTime.TotalGameTime.TotalMilliseconds + (cantMoveFrames * (1000f / 60f));
                                            if (caravanMode == true)
                                                heliLastHit = playerLastHit;
                                            // Hardcore adds another second, and caravan and
                                            // hardcore share one hit timer between the player and
                                            // the helicopter.
                                            if (hardcoreMode == true)
                                            {
                                                playerLastHit += 1000;
                                                heliLastHit = playerLastHit;
                                            }


                                        }

                                    }
                                    // The blade can also hit the helicopter box, with the same
                                    // distance table, cooldown, stun, rank and rumble rules
                                    // measured from the helicopter.
                                    if (enemies[i].swordBox.Intersects(heliHitbox))
                                    {
                                        if (heliLastHit < gameTime.TotalGameTime.TotalMilliseconds - 1000 && roundOver == false && activePickup != PICKUP_INVINCIBLE)
                                        {
                                            int maxDamage;
                                            dist = Vector2.Distance(enemies[i].position, heliPos);
                                            if (dist <= 12)
                                                maxDamage = 6;
                                            else if (dist <= 20)
                                                maxDamage = 12;
                                            else if (dist <= 28)
                                                maxDamage = 18;
                                            else if (dist <= 36)
                                                maxDamage = 12;
                                            else
                                                maxDamage = 6;

                                            noMiss = false;
                                            if (hardcoreMode == false)
                                                heliHP -= maxDamage;
                                            else
                                                heliHP -= 1;
                                            if (caravanMode == true)
                                            {
                                                cantMoveFrames = maxDamage * 7;
                                            }
                                            if (hardcoreMode == true)
                                            {
                                                cantMoveFrames = 60;
                                                comboFrames = 1;
                                            }

                                            CalcAudioPosition(heliPos.X);
                                            soundBank.PlayCue("ninja-swordhitheli", listener, emitter);

                                            if (caravanMode == false)
                                                rank -= maxDamage * 0.0075f;
                                            if (hardcoreMode == true)
                                                rank -= maxDamage * 0.015f;


                                            curVibeAmount = maxDamage * 0.06f;
                                            if (curVibeAmount > 1)
                                                curVibeAmount = 1;
                                            heliLastHit = gameTime.TotalGameTime.TotalMilliseconds + (cantMoveFrames * (1000f / 60f));
                                            if (caravanMode == true)
                                                playerLastHit = heliLastHit;
                                            if (hardcoreMode == true)
                                            {
                                                heliLastHit += 1000;
                                                playerLastHit = heliLastHit;
                                            }

                                            // A destroyed helicopter ends the round and drops its
                                            // cord from the helicopter's position with a random
                                            // sideways speed of -2 to 1.
                                            if (heliHP <= 0 && caravanMode == false)
                                            {
                                                heliDead = true;
                                                cordPos = heliPos;
                                                cordVelocity.X = rand.Next(4) - 2;
                                                roundOver = true;
                                                timeRoundEnded = gameTime.TotalGameTime.TotalMilliseconds;
                                            }

                                        }
                                    }
                                }
                                else
                                {
                                    // Past the top of the arc the sword is sheathed.
                                    enemies[i].swordOut = false;
                                }


                                // Landing enemies fall under gravity except blimps. Touching the
                                // ground returns them to standing.
                                if (enemies[i].type != ENEMY_BLIMP)
                                {
                                    enemies[i].velocity.Y += gravity;
                                }
                                if (enemies[i].position.Y >= whereIsTheGround(enemies[i].position.X))
                                {
                                    enemies[i].velocity = Vector2.Zero;
                                    enemies[i].lastAction = ACTION_STANDING;
                                    enemies[i].timeActionStarted = gameTime.TotalGameTime.TotalMilliseconds;
                                    enemies[i].swordOut = false;
                                }
                            }
                            else if (enemies[i].lastAction == ACTION_DIG_DOWN)
                            {
                                // Diggers sink until 24 pixels below ground, then wait underground
                                // for 3 to 7 seconds: a random 0–4 s pushed onto timeActionStarted
                                // plus the 3 s below.
                                if (enemies[i].position.Y >= whereIsTheGround(enemies[i].position.X) + 24)
                                {
                                    enemies[i].velocity = Vector2.Zero;
                                    enemies[i].lastAction = ACTION_DIG_DUG;
                                    enemies[i].timeActionStarted = gameTime.TotalGameTime.TotalMilliseconds;
                                    enemies[i].timeActionStarted += 1000 * rand.Next(5);
                                }
                            }
                            else if (enemies[i].lastAction == ACTION_DIG_DUG)
                            {
                                if (gameTime.TotalGameTime.TotalMilliseconds > enemies[i].timeActionStarted + 3000)
                                {
                                    enemies[i].lastAction = ACTION_DIG_UP;
                                    enemies[i].timeActionStarted = gameTime.TotalGameTime.TotalMilliseconds;
                                    // Resurfacing rises one pixel per frame, and on reaching
                                    // ground level the digger fires a fresh volley. Proximity
                                    // ferrets ignore an enemy while it is in the dug-in state.
                                    enemies[i].velocity.Y = -1;
                                }
                            }
                            else if (enemies[i].lastAction == ACTION_DIG_UP)
                            {
                                if (enemies[i].position.Y <= whereIsTheGround(enemies[i].position.X))
                                {
                                    enemies[i].lastAction = ACTION_SHOOTING;
                                    enemies[i].timeActionStarted = gameTime.TotalGameTime.TotalMilliseconds;
                                    enemies[i].velocity.Y = 0;
                                    int minShots = enemyProp[enemies[i].type - ENEMY_NORMAL].numberOfShotsAtOnceMin;
                                    max = enemyProp[enemies[i].type - ENEMY_NORMAL].numberOfShotsAtOnceMax;
                                    enemies[i].shotsToFire = minShots + rand.Next(max - minShots + 1);
                                }
                            }
                            else if (enemies[i].lastAction == ACTION_FLINCHING)
                            {
                                enemies[i].swordOut = false;

                                // A flinching enemy bleeds one particle per frame for 200 ms, or
                                // 750 ms once its HP is gone.
                                threshold = enemies[i].timeActionStarted + 200;
                                if (enemies[i].HP <= 0)
                                    threshold += 550;
                                if (gameTime.TotalGameTime.TotalMilliseconds < threshold)
                                {
                                    removeParticlesIfNecessary(1);
                                    tempPos = enemies[i].position;
                                    targetparticles[particlesNumActive].color = Color.Red;
                                    targetparticles[particlesNumActive].position = tempPos;
                                    targetparticles[particlesNumActive].size = 0.75f;
                                    targetparticles[particlesNumActive].velocity = new Vector2(0, 0.1f);
                                    targetparticles[particlesNumActive].timeCreated = gameTime.TotalGameTime.TotalMilliseconds;
                                    targetparticles[particlesNumActive].fadeOut = false;
                                    particlesNumActive++;
                                }


                                enemies[i].velocity.Y += gravity;

                                // A knocked-back enemy landing with downward speed over 2 takes
                                // that speed, truncated, as fall damage.
                                if (enemies[i].position.Y > whereIsTheGround(enemies[i].position.X))
                                {
                                    if (enemies[i].velocity.Y > 2 && enemies[i].HP > 0)
                                    {
                                        enemies[i].HP -= (int)enemies[i].velocity.Y;
                                        // More than nine airborne frames earns an airtime bonus of
                                        // 60 × (int)(airtime × blimpSize) points outside caravan,
                                        // limited to 60 tags.
                                        if (enemies[i].airtime > 9 && caravanMode == false && numberOfBonustags < 60)
                                        {
                                            scorePoints(60 * (int)(enemies[i].airtime * blimpSize), true);
                                            bonustags[numberOfBonustags].age = 0;
                                            bonustags[numberOfBonustags].position = enemies[i].position;
                                            bonustags[numberOfBonustags].score = 60 * (int)(enemies[i].airtime * blimpSize);
                                            bonustags[numberOfBonustags].label = "airtime";
                                            numberOfBonustags++;
                                        }
                                        enemies[i].attackedFramesAgo = 0;
                                        CalcAudioPosition(enemies[i].position.X);
                                        if (enemies[i].HP <= 0)
                                        {
                                            incKills();
                                            if (caravanMode == false)
                                                rank += (0.00375f + (combo * 0.000225f)) * rankMultiplier;

                                            if (enemies[i].type == ENEMY_NINJA)
                                                soundBank.PlayCue("ninja-death", listener, emitter);
                                            else if (enemies[i].type == ENEMY_HEAVY)
                                                soundBank.PlayCue("heavy-dead", listener, emitter);
                                            else if (enemies[i].type == ENEMY_DIGGER)
                                                soundBank.PlayCue("rifle-dead", listener, emitter);
                                            else if (enemies[i].type == ENEMY_TLB)
                                                soundBank.PlayCue("ferret-explode", listener, emitter);
                                            else
                                                soundBank.PlayCue("enemy-death", listener, emitter);

                                            // Caravan kills show the current combo as an "x" tag
                                            // instead of points.
                                            if (caravanMode == true && numberOfBonustags < 60)
                                            {
                                                bonustags[numberOfBonustags].age = 0;
                                                bonustags[numberOfBonustags].position = enemies[i].position;
                                                bonustags[numberOfBonustags].score = combo;
                                                bonustags[numberOfBonustags].label = "x";
                                                numberOfBonustags++;
                                            }
                                        }
                                        else
                                        {
                                            if (enemies[i].type == ENEMY_NINJA)
                                                soundBank.PlayCue("ninja-hurt", listener, emitter);
                                            else if (enemies[i].type == ENEMY_HEAVY)
                                                soundBank.PlayCue("heavy-hurt", listener, emitter);
                                            else if (enemies[i].type == ENEMY_DIGGER)
                                                soundBank.PlayCue("rifle-hurt", listener, emitter);
                                            else if (enemies[i].type == ENEMY_TLB)
                                                soundBank.PlayCue("ferret-explode", listener, emitter);
                                            else
                                                soundBank.PlayCue("enemy-hurt", listener, emitter);
                                        }


                                        enemies[i].timeActionStarted = gameTime.TotalGameTime.TotalMilliseconds;
                                    }

                                    // The enemy bounces off the terrain with the same energy-based
                                    // reflection used for the dead player, and the airtime count
                                    // restarts.
                                    enemies[i].airtime = 0;

                                    float oldY = enemies[i].position.Y;
                                    float oldTrajectory = ((enemies[i].velocity.LengthSquared()) * 0.5f);
                                    float dir = 1;
                                    if (enemies[i].velocity.X < 0)
                                        dir = -1;

                                    enemies[i].position.Y = whereIsTheGround(enemies[i].position.X);
                                    enemies[i].velocity.Y = enemies[i].position.Y - oldY;
                                    if (enemies[i].velocity.Y < -30)
                                    {
                                        enemies[i].velocity.Y = -30;
                                    }
                                    float tempSquared = oldTrajectory - (enemies[i].velocity.Y * enemies[i].velocity.Y);
                                    float tempSqrt = (float)Math.Sqrt(tempSquared);
                                    tempSqrt = tempSqrt * dir;

                                    // The new horizontal speed is used only if it slows the enemy,
                                    // limited to ±40. Components under 0.5 are zeroed so bodies
                                    // come to rest.
                                    if (enemies[i].velocity.Length() > (new Vector2(tempSqrt, enemies[i].velocity.Y)).Length())
                                    {
                                        if (tempSqrt < 40 && tempSqrt > -40)
                                            enemies[i].velocity.X = tempSqrt;
                                        else if (enemies[i].velocity.X < 0)
                                            enemies[i].velocity.X = -40;
                                        else if (enemies[i].velocity.X > 0)
                                            enemies[i].velocity.X = 40;
                                    }
                                    if (enemies[i].velocity.X < 0.5 && enemies[i].velocity.X > -0.5)
                                    {
                                        enemies[i].velocity.X = 0;
                                    }
                                    if (enemies[i].velocity.Y < 0.5 && enemies[i].velocity.Y > -0.5)
                                    {
                                        enemies[i].velocity.Y = 0;
                                    }


                                    if (enemies[i].velocity == Vector2.Zero && enemies[i].HP > 0) //how did this happen? :s just to be safe
                                    {
                                        enemies[i].timeActionStarted = gameTime.TotalGameTime.TotalMilliseconds;
                                        enemies[i].lastAction = ACTION_STANDING;
                                    }
                                }
                                else
                                {
                                    enemies[i].airtime++;
                                }

                                // An enemy thrown above -50, or off either screen edge faster than
                                // 9 pixels per frame, is killed in place and credited. Its removal
                                // happens through the bounds check at the top of the enemy loop
                                // once it leaves the wider area.
                                if (enemies[i].position.Y < -50 || (enemies[i].position.X < leftEdgeAtWhere && enemies[i].velocity.X < -9)
                                    || (enemies[i].position.X > leftEdgeAtWhere + horizontalPixels && enemies[i].velocity.X > 9))
                                {
                                    if (enemies[i].HP > 0)
                                    {
                                        enemies[i].HP = 0;
                                        incKills();
                                        if (caravanMode == false)
                                            rank += (0.00375f + (combo * 0.000225f)) * rankMultiplier;
                                    }
                                }
                            }
                        }



                    }
                }

                //pickups
                for (int i = 0; i < numberOfPickups; i++)
                {
                    // Pickups fall until they touch the ground and then rest, and they expire
                    // after 630 frames (10.5 s at 60 frames a second).
                    pickups[i].age = pickups[i].age + 1;
                    pickups[i].position = pickups[i].position + pickups[i].velocity;
                    if (pickups[i].position.Y >= whereIsTheGround(pickups[i].position.X))
                    {
                        pickups[i].hitGround = true;
                        pickups[i].velocity = Vector2.Zero;
                    }

                    if (pickups[i].hitGround == false)
                    {
                        pickups[i].velocity.Y += gravity;
                    }
                    else if (caravanMode == true)
                    {
                        // In caravan mode landed chips float upward, faster for bigger chips. The
                        // rise is gravity × 0.1 × (1 + 0.12 × (value − 1)) per frame, and chips
                        // are removed once above -50.
                        pickups[i].velocity.Y -= gravity * (1 + ((pickups[i].chipValue - 1) * 0.12f)) * 0.1f;
                    }

                    if (pickups[i].age > 630 || (caravanMode == true && pickups[i].position.Y < -50))
                    {
                        removePickup(i);
                        i--;
                    }
                }


                // Bullets
                //******
                if (activePickup == PICKUP_EXPLODE)
                {
                    // While the explode pickup is active every bullet is cleared at once.
                    numberOfBullets = 0;
                }
                else
                {
                    for (int i = 0; i < numberOfBullets; i++)
                    {
                        bullets[i].age = bullets[i].age + 1;

                        // Birds steer by type. Type 1 dives once within 300 px of the left edge,
                        // type 2 climbs within 400, type 3 curves ever upward, and type 4 weaves
                        // with the clock.
                        if (bullets[i].isBird == true)
                        {
                            switch (bullets[i].birdType)
                            {
                                case 1:
                                    if (bullets[i].position.X < leftEdgeAtWhere + 300)
                                        bullets[i].velocity.Y = 2f;
                                    break;
                                case 2:
                                    if (bullets[i].position.X < leftEdgeAtWhere + 400)
                                        bullets[i].velocity.Y = -2f;
                                    break;
                                case 3:
                                    if (bullets[i].position.X < leftEdgeAtWhere + 400)
                                        bullets[i].velocity.Y += -0.05f;
                                    break;
                                case 4:
                                    // Type 4's vertical speed follows the millisecond part of the
                                    // clock. (ms / 1000 − 0.5) × 9 runs from -4.5 to +4.5 once per
                                    // second.
                                    bullets[i].velocity.Y = gameTime.TotalGameTime.Milliseconds / 1000f - .5f;
                                    bullets[i].velocity.Y *= 9f;
                                    break;
                            }
                        }


                        // Fever halves bullet movement, matching its effect on enemies.
                        if (feverActive == false)
                        {
                            bullets[i].position = bullets[i].position + bullets[i].velocity;
                        }
                        else if (caravanMode == false)
                        {
                            bullets[i].position = bullets[i].position + (bullets[i].velocity * 0.5f);
                        }
                        else
                        {
                            bullets[i].position = bullets[i].position + (bullets[i].velocity * 0.5f);
                        }


                        // accel multiplies the velocity every frame. A value of 1 keeps it
                        // constant and anything above 1 compounds.
                        bullets[i].velocity = bullets[i].velocity * bullets[i].accel;
                        if (bullets[i].isFerret == true || bullets[i].isHelicopter == true)
                            bullets[i].velocity.Y += gravity;

                        // A falling enemy projectile passing within 15 px of a low player (Y over
                        // 390) loses its sideways speed and drops straight down.
                        if (bullets[i].isFerret == true && bullets[i].position.X > playerPos.X - 15 &&
                            bullets[i].position.X < playerPos.X + 15 && playerPos.Y > 390)
                        {
                            bullets[i].velocity.X = 0;
                        }

                        // Falling projectiles explode on reaching the ground. The continue skips
                        // the rest of this bullet's checks after the explosion call.
                        if (bullets[i].isFerret == true || bullets[i].isHelicopter == true)
                        {
                            if (bullets[i].position.Y > whereIsTheGround(bullets[i].position.X))
                            {
                                createExplosion(i, gameTime, false, true, bullets[i].blastRadius);
                                continue;
                            }
                        }
                        // Bullets are culled above the top or below 480, or once off screen and
                        // still moving away, with 250 px of slack on the left.
                        if (bullets[i].position.Y < 0 || bullets[i].position.Y > 480 ||
                           (bullets[i].position.X < leftEdgeAtWhere - 250 && bullets[i].velocity.X < 0) ||
                           (bullets[i].position.X > horizontalPixels + leftEdgeAtWhere && bullets[i].velocity.X > 0))
                        {
                            removeBullet(i);
                            i--;
                        }
                        else
                        {
                            // Ordinary bullets damage the helicopter, while missiles, birds and
                            // falling projectiles explode on contact instead. The cooldown and
                            // invincibility checks apply to both.
                            if (collision(bullets[i], heliHitbox))
                            {
                                if (heliLastHit < gameTime.TotalGameTime.TotalMilliseconds - 1000 && roundOver == false && activePickup != PICKUP_INVINCIBLE)
                                {
                                    if (bullets[i].isMissile == false && bullets[i].isFerret == false &&
                                    bullets[i].isBird == false && bullets[i].isHelicopter == false)
                                    {

                                        noMiss = false;
                                        if (hardcoreMode == false)
                                            heliHP -= bullets[i].HP;
                                        else
                                            heliHP -= 1;

                                        if (caravanMode == false)
                                            rank -= bullets[i].HP * 0.0075f;
                                        if (hardcoreMode == true)
                                            rank -= bullets[i].HP * 0.015f;

                                        // Stun, rank loss, rumble and the shared hit timer follow
                                        // the same per-HP rules as the sword hit, using the
                                        // bullet's HP as damage.
                                        if (caravanMode == true)
                                        {
                                            cantMoveFrames = bullets[i].HP * 7;
                                        }
                                        if (hardcoreMode == true)
                                        {
                                            cantMoveFrames = 60;
                                            comboFrames = 1;
                                        }




                                        CalcAudioPosition(heliPos.X);
                                        soundBank.PlayCue("heli-hit", listener, emitter);

                                        curVibeAmount = bullets[i].HP * 0.06f;
                                        if (curVibeAmount > 1)
                                            curVibeAmount = 1;
                                        removeBullet(i);
                                        i--;
                                        // Outside caravan and hardcore, cantMoveFrames is usually
                                        // zero here, so heliLastHit is simply now.
                                        heliLastHit = gameTime.TotalGameTime.TotalMilliseconds + (cantMoveFrames * (1000f / 60f));
                                        if (hardcoreMode == true)
                                        {
                                            heliLastHit += 1000;
                                            playerLastHit = heliLastHit;
                                        }
                                        if (caravanMode == true)
                                        {
                                            playerLastHit = heliLastHit;
                                        }

                                        if (heliHP <= 0 && caravanMode == false)
                                        {
                                            heliDead = true;
                                            cordPos = heliPos;
                                            cordVelocity.X = rand.Next(4) - 2;
                                            roundOver = true;
                                            timeRoundEnded = gameTime.TotalGameTime.TotalMilliseconds;
                                        }
                                        continue;



                                    }
                                    else
                                    {
                                        createExplosion(i, gameTime, false, true, bullets[i].blastRadius);
                                        continue;
                                    }
                                }
                            }


                            // The bullet is rotated about the helicopter by the negative swing
                            // offset. That places it in the frame of the straight-hanging player
                            // hitbox built earlier, so a plain rectangle test covers any swing
                            // angle.
                            theta = correctedCordAngle * -1;
                            tempBullet = bullets[i];
                            tempBullet.position = RotateAboutOrigin(bullets[i].position, heliPos, theta);


                            if (collision(tempBullet, playerHitbox) && activePickup != PICKUP_INVINCIBLE)
                            {
                                // Player hits also require the player alive. Explosive bullet
                                // kinds burst instead of doing direct damage.
                                if (playerLastHit < gameTime.TotalGameTime.TotalMilliseconds - 1000 && playerDead == false && roundOver == false)
                                {
                                    if (bullets[i].isMissile == false &&
                                        bullets[i].isFerret == false && bullets[i].isBird == false && bullets[i].isHelicopter == false)
                                    {
                                        noMiss = false;
                                        if (hardcoreMode == false)
                                            HP -= bullets[i].HP;
                                        else
                                            HP -= 1;

                                        if (caravanMode == false)
                                            rank -= bullets[i].HP * 0.0075f;
                                        if (hardcoreMode == true)
                                            rank -= bullets[i].HP * 0.015f;

                                        curVibeAmount = bullets[i].HP * 0.06f;
                                        if (curVibeAmount > 1)
                                            curVibeAmount = 1;


                                        if (caravanMode == true)
                                        {
                                            cantMoveFrames = bullets[i].HP * 7;
                                        }
                                        if (hardcoreMode == true)
                                        {
                                            cantMoveFrames = 60;
                                            comboFrames = 1;
                                        }

                                        if (inGame == false && HP < 1)
                                            HP = 1;
                                        CalcAudioPosition(playerPos.X);
                                        if (HP <= 0 && hardcoreMode == false && safetyNet == true)
                                        {
                                            safetyNet = false;
                                            HP = 1;
                                        }
                                        if (HP <= 0 && caravanMode == false)
                                        {
                                            playerDead = true;
                                            roundOver = true;
                                            timeRoundEnded = gameTime.TotalGameTime.TotalMilliseconds;
                                            soundBank.PlayCue("dude-dead", listener, emitter);
                                        }
                                        else
                                        {
                                            if (HP >= 12)
                                                soundBank.PlayCue("dude-hurt", listener, emitter);
                                            else
                                                soundBank.PlayCue("dude-hurtbad", listener, emitter);
                                        }

                                        // Being shot nudges the swing by the bullet's horizontal
                                        // speed times 0.005.
                                        cordAngleV += bullets[i].velocity.X * 0.005f;
                                        removeParticlesIfNecessary(bullets[i].HP);
                                        // One blood particle is made per point of bullet HP,
                                        // moving with the bullet plus a small random spread.
                                        for (int j = 0; j < bullets[i].HP; j++)
                                        {
                                            targetparticles[particlesNumActive].position = bullets[i].position;
                                            targetparticles[particlesNumActive].velocity = bullets[i].velocity;
                                            targetparticles[particlesNumActive].velocity.X += (rand.Next(12) - 5) * .03f;
                                            targetparticles[particlesNumActive].velocity.Y += (rand.Next(12) - 5) * .03f;
                                            targetparticles[particlesNumActive].color = Color.Red;
                                            targetparticles[particlesNumActive].timeCreated = gameTime.TotalGameTime.TotalMilliseconds;
                                            targetparticles[particlesNumActive].size = 0.6f;
                                            particlesNumActive++;
                                        }
                                        removeBullet(i);
                                        i--;
                                        playerLastHit = gameTime.TotalGameTime.TotalMilliseconds + (cantMoveFrames * (1000f / 60f));
                                        if (hardcoreMode == true)
                                        {
                                            playerLastHit += 1000;
                                            heliLastHit = playerLastHit;
                                        }
                                        if (caravanMode == true)
                                            heliLastHit = playerLastHit;
                                        continue;
                                    }
                                    else
                                    {
                                        createExplosion(i, gameTime, false, true, bullets[i].blastRadius);
                                        continue;
                                    }
                                }
                            }

                            // Birds collide with ferrets (within 4 px), with enemies and with the
                            // ground. Each loop stops once numberOfBullets changes, since the bird
                            // has then exploded.
                            if (bullets[i].isBird == true)
                            {
                                int bulletsBefore = numberOfBullets; //an exploded bird is gone: check it no more
                                for (int j = 0; j < numberOfFerrets && numberOfBullets == bulletsBefore; j++)
                                {
                                    if (Math.Abs(Vector2.Distance(bullets[i].position, ferrets[j].position)) <= 4)
                                    {
                                        if (caravanMode == false && numberOfBonustags < 60)
                                        {
                                            // Shooting a bird down with a ferret scores 20,000 ×
                                            // stage points outside caravan, detonates both, and
                                            // grows the combo.
                                            scorePoints(20000 * stage, true);
                                            bonustags[numberOfBonustags].age = 0;
                                            bonustags[numberOfBonustags].position = bullets[i].position;
                                            bonustags[numberOfBonustags].score = 20000 * stage;
                                            bonustags[numberOfBonustags].label = "dedz!";
                                            numberOfBonustags++;
                                        }

                                        CalcAudioPosition(bullets[i].position.X);
                                        createExplosion(j, gameTime, true, false, ferrets[j].blastRadius);
                                        createExplosion(i, gameTime, false, true, bullets[i].blastRadius);
                                        // Outside fever the combo grows by 1 and its timer gets at
                                        // least 180 frames. Fever grows it by 2 and resets the
                                        // timer to 360.
                                        if (feverActive == false)
                                        {
                                            combo += 1;
                                            lastCombo = combo;
                                            if (comboFrames < 180)
                                                comboFrames = 180;
                                        }
                                        else
                                        {
                                            combo += 2;
                                            comboFrames = 360;
                                        }
                                        soundBank.PlayCue("bird-squawk", listener, emitter);
                                    }
                                }

                                for (int j = 0; j < numberOfEnemies && numberOfBullets == bulletsBefore; j++)
                                {
                                    if (collision(bullets[i], enemies[j].hitbox))
                                    {
                                        CalcAudioPosition(bullets[i].position.X);
                                        createExplosion(i, gameTime, false, true, bullets[i].blastRadius);
                                        soundBank.PlayCue("bird-squawk", listener, emitter);
                                    }
                                }

                                if (numberOfBullets == bulletsBefore && bullets[i].position.Y > whereIsTheGround(bullets[i].position.X))
                                {
                                    CalcAudioPosition(bullets[i].position.X);
                                    createExplosion(i, gameTime, false, true, bullets[i].blastRadius);
                                    soundBank.PlayCue("bird-squawk", listener, emitter);
                                }
                            }
                        }
                    }
                }





                // The wearing-off cue sounds when between about 983 and 1,000 ms remain, a window
                // of roughly one frame, so it plays about once, one second before expiry.
                if (activePickup != 0)
                {
                    if (activePickupTimeExpires - gameTime.TotalGameTime.TotalMilliseconds < 1000)
                    {
                        if (activePickupTimeExpires - gameTime.TotalGameTime.TotalMilliseconds > 16.666666f * 59 && !roundOver)
                        {
                            soundBank.PlayCue("powerup-wearingoff");
                        }
                    }
                }


                // Timed pickups end once their expiry time passes.
                if (activePickup != 0)
                {
                    if (gameTime.TotalGameTime.TotalMilliseconds > activePickupTimeExpires)
                    {
                        activePickup = 0;
                    }
                }

                // Explode and fever-fill pickups last one frame. Collection below runs after this
                // check, so such a pickup stays set through exactly one following frame's enemy
                // and bullet passes before it reverts to the earlier pickup.
                if (activePickup == PICKUP_EXPLODE || activePickup == PICKUP_SLOWMO) //nuke and fever, go back to last
                {
                    activePickup = lastPickup;
                }

                // Each pickup is collected by the player (the cord end point in its box) or by the
                // helicopter within 37 pixels. White flags are never collected here.
                for (int i = 0; i < numberOfPickups; i++)
                {
                    tempBullet.position = playerPos;

                    if (collision(tempBullet, pickups[i].hitbox) ||
                        Vector2.Distance(heliPos, pickups[i].position) < (37))
                    {
                        if (pickups[i].whichPickup != PICKUP_WHITEFLAG)
                        {
                            noItemsYet = false;
                            if (pickups[i].isChip == false)
                            {
                                // The earlier pickup is remembered unless the current one is
                                // itself a one-frame type, so a nuke taken during quad damage
                                // returns to quad afterwards.
                                if (activePickup != PICKUP_EXPLODE && activePickup != PICKUP_SLOWMO)
                                    lastPickup = activePickup;
                                activePickup = pickups[i].whichPickup;
                                switch (activePickup)
                                {
                                    case PICKUP_QUADDAMAGE:
                                        // Quad damage, invincibility and homing each last 12
                                        // seconds from pickup and replace any running timed
                                        // pickup.
                                        activePickupTimeExpires = gameTime.TotalGameTime.TotalMilliseconds + 12000;
                                        soundBank.PlayCue("quad-pickup");
                                        break;

                                    case PICKUP_EXPLODE:
                                        // The 25 ms expiry is only set when no pickup timer is
                                        // running. An existing quad or homing expiry is kept for
                                        // the pickup that will be restored.
                                        if (gameTime.TotalGameTime.TotalMilliseconds > activePickupTimeExpires) //if not already active, make it 1 frame
                                            activePickupTimeExpires = gameTime.TotalGameTime.TotalMilliseconds + 25;
                                        break;

                                    case PICKUP_SLOWMO:
                                        if (gameTime.TotalGameTime.TotalMilliseconds > activePickupTimeExpires) //if not already active, make it 1 frame
                                            activePickupTimeExpires = gameTime.TotalGameTime.TotalMilliseconds + 25;

                                        // The fever pickup fills the gauge at once.
                                        feverHP = feverHPmax;
                                        soundBank.PlayCue("pickup-fevermax");
                                        break;

                                    case PICKUP_INVINCIBLE:
                                        activePickupTimeExpires = gameTime.TotalGameTime.TotalMilliseconds + 12000;
                                        soundBank.PlayCue("pickup-invincible");
                                        break;

                                    case PICKUP_HOMING:
                                        activePickupTimeExpires = gameTime.TotalGameTime.TotalMilliseconds + 12000;
                                        soundBank.PlayCue("pickup-homing");
                                        break;

                                    case PICKUP_1UP:
                                        // The extra-life pickup adds one point to both the
                                        // player's and the helicopter's HP.
                                        HP += 1;
                                        heliHP += 1;
                                        soundBank.PlayCue("extend");
                                        break;

                                }
                            }
                            else
                            {
                                // Chips add their value straight to the combo.
                                combo += pickups[i].chipValue;
                                soundBank.PlayCue("chip");
                            }



                            removePickup(i);
                            i--;
                        }
                    }
                }
                //pickups
                //******




                //next scene
                //******
                if (HP > 0 && heliHP > 0 && bossTime == true && enemiesLeft == 0 && numberOfEnemies <= 0 &&
                    numberOfBullets == 0 && roundOver == false)
                {
                    // A stage is cleared when its boss quota is used up and no enemies, no bullets
                    // and both craft are alive. Stages 1–4, and stage 5 after its final boss, end
                    // the round here.
                    if (stage < 5 || finalBoss)
                    {
                        roundOver = true;
                        feverActive = false;
                        timeRoundEnded = gameTime.TotalGameTime.TotalMilliseconds;
                        timeBonusEnded = timeRoundEnded;
                        if (finalBoss == true)
                        {
                            subtitleDisplayTimeStart = gameTime.TotalGameTime.TotalMilliseconds;
                            subtitleDisplayTimeEnd = subtitleDisplayTimeStart + 2000;
                            subtitleTextOne = "Mission accomplished!";
                            if (hardMode == false)
                                soundBank.PlayCue("pilot-gameclear-normal");
                            else
                                soundBank.PlayCue("pilot-gameclear-hard");
                        }
                    }
                    else
                    {
                        // Clearing stage 5's first boss phase starts the final boss instead: two
                        // more subtitle times are rebased with the same arithmetic as at the boss
                        // start, and one final spawn follows after 6.5 s.
                        timeBossStarted = gameTime.TotalGameTime.TotalMilliseconds;
                        for (int i = subtitleUpto; i < subtitleUpto + 2; i++)
                        {
                            scriptTextTime[stage - 1, i] = scriptTextTime[stage - 1, i] - 19996000;
                            scriptTextTime[stage - 1, i] = scriptTextTime[stage - 1, i] + (timeBossStarted - timeRoundStarted);
                        }
                        enemiesLeft = 1;
                        bossDelay = gameTime.TotalGameTime.TotalMilliseconds + 6500;
                        finalBoss = true;

                        // Hard mode swaps to the TLB music. The play check at the top of the
                        // gameplay block starts it.
                        if (hardMode == true)
                        {
                            if (musicCue.IsPlaying)
                                musicCue.Stop(AudioStopOptions.Immediate);
                            musicCue = musicSoundBank.GetCue("music-tlb");
                            
                        }
                    }
                }
                //next scene
                //******






                //time up, end of round, etc
                //******


                if (roundOver == true && playerDead == false && heliDead == false && caravanMode == false)
                {
                    // The end-of-round tally starts 1.5 s after a win and pays out one tick per
                    // frame: time first, then kills, then helicopter HP, then the special bonuses.
                    if (gameTime.TotalGameTime.TotalMilliseconds > timeRoundEnded + 1500)
                    {
                        // The time bonus is half the seconds left. Each tick moves
                        // timeRoundStarted back 2 s, so the recomputed value drops by exactly one.
                        // Example: timeLimit 300 with the round ending at 200 s gives 50 ticks of
                        // 1,000 points. With a frozen timer the previous value simply counts down.
                        if (timerFrozen == false)
                            timeValue = (timeLimit - (int)((timeRoundEnded - timeRoundStarted) / 1000)) / 2;
                        if (timeValue > 0)
                        {
                            timeRoundStarted -= 2000;
                            timeValue--;
                            timeScore += 1000;
                            stageScore += 1000;
                            totalScore += 1000;
                            timeBonusEnded = gameTime.TotalGameTime.TotalMilliseconds;
                            if (timeValue % 5 == 0)
                                soundBank.PlayCue("bonus-tick");

                            if (hardcoreMode == true && stage < 5)
                                CheckForBonusLives();

                        }
                        else
                        {
                            // Each remaining kill then converts into 1,000 points.
                            if (kills > 0)
                            {
                                kills--;
                                killScore += 1000;
                                stageScore += 1000;
                                totalScore += 1000;
                                timeBonusEnded = gameTime.TotalGameTime.TotalMilliseconds;

                                if (kills % 5 == 0)
                                    soundBank.PlayCue("bonus-tick");

                                if (hardcoreMode == true && stage < 5)
                                    CheckForBonusLives();
                            }
                            else
                            {
                                if (heliHP > 0 && hardcoreMode == false)
                                {
                                    // Helicopter HP drains in steps of 5 for 500 points, or of 1
                                    // for 60 points below that. Full-HP rounds therefore reach
                                    // heliHPmax × 100 when heliHPmax is a multiple of 5.
                                    if (heliHP >= 5)
                                    {
                                        heliHP -= 5;
                                        lifeScore += 500;
                                        stageScore += 500;
                                        totalScore += 500;
                                    }
                                    else
                                    {
                                        heliHP -= 1;
                                        lifeScore += 60;
                                        stageScore += 60;
                                        totalScore += 60;
                                    }
                                    timeBonusEnded = gameTime.TotalGameTime.TotalMilliseconds;

                                    if (lifeScore % 5000 == 0)
                                        soundBank.PlayCue("bonus-tick");
                                }
                                else
                                {
                                    // Hardcore's stage 5 converts each remaining helicopter HP,
                                    // then player HP, into 300,000 points (500,000 in hard mode).
                                    // Setting comboFrames to 15 and waiting for it to run out
                                    // spaces these ticks 15 frames apart.
                                    if (hardcoreMode == true && stage == 5 && comboFrames <= 0 && (heliHP > 0 || HP > 0))
                                    {
                                        if (heliHP > 0)
                                        {
                                            heliHP--;
                                        }
                                        else
                                        {
                                            HP--;
                                        }
                                        tempx = 300000;
                                        if (hardMode == true)
                                        {
                                            tempx = 500000;
                                        }
                                        lifeScore += tempx;
                                        stageScore += tempx;
                                        totalScore += tempx;
                                        timeBonusEnded = gameTime.TotalGameTime.TotalMilliseconds;

                                        comboFrames = 15;

                                        soundBank.PlayCue("bonus-tick");
                                    }
                                    else if (lifeScore == heliHPmax * 100 && perfectScore == 0 && hardcoreMode == false)
                                    {
                                        // A helicopter that finished untouched, with lifeScore at
                                        // exactly heliHPmax × 100, earns 30,000 once.
                                        perfectScore = 30000;
                                        stageScore += 30000;
                                        totalScore += 30000;
                                        timeBonusEnded = gameTime.TotalGameTime.TotalMilliseconds;

                                        soundBank.PlayCue("bonus-tick");
                                    }
                                    else if (hardcoreMode == true && noMiss == true && perfectScore == 0)
                                    {
                                        // A hardcore round without any hit earns 100,000 × stage
                                        // once.
                                        perfectScore = 100000 * stage;
                                        stageScore += perfectScore;
                                        totalScore += perfectScore;
                                        timeBonusEnded = gameTime.TotalGameTime.TotalMilliseconds;

                                        soundBank.PlayCue("bonus-tick");
                                        if (stage < 5)
                                            CheckForBonusLives();
                                    }
                                }
                            }
                        }
                    }

                    // The total score is capped at this fixed ceiling.
                    if (totalScore > 380204031)
                        totalScore = 380204031;
                    // Three seconds after the last tally tick the game moves on: to the next
                    // round, or after stage 5 to the ending.
                    if (gameTime.TotalGameTime.TotalMilliseconds > timeBonusEnded + 3000)
                    {
                        if (stage == 5 && inMenu == false)
                        {
                            stage = 6;
                            // Beating the seventh entry of the normal or hardcore table starts
                            // name entry. playerRank walks up from 7 while the score beats the
                            // entry above. Example: entries 50,000, 40,000, 30,000 at indices 4–6
                            // and a score of 45,000 give playerRank 5.
                            tempx = highScores[6];
                            if (hardcoreMode == true)
                                tempx = HhighScores[6];
                            if (totalScore > tempx)
                            {
                                playerRank = 7;
                                if (hardcoreMode == false)
                                {
                                    while (playerRank > 0 && totalScore > highScores[playerRank - 1])
                                    {
                                        playerRank--;
                                    }
                                }
                                else
                                {
                                    while (playerRank > 0 && totalScore > HhighScores[playerRank - 1])
                                    {
                                        playerRank--;
                                    }
                                }

                                SetupMenu(MENU_NAMEENTRY, gameTime);
                            }
                            else
                            {
                                // A finish that misses the table goes straight to the ending
                                // sequence in attract mode.
                                bossTime = false;
                                inGame = false;
                                inMenu = false;
                                numberOfPlayers = 0;
                                attractUpto = ATTRACT_GOTOENDING;
                                StartAttract(gameTime);
                            }
                        }
                        else
                        {
                            // Stages 1–4 start the next round after the tally.
                            bossTime = false;
                            StartRound(gameTime);
                        }
                    }
                }



                if (roundOver == true && caravanMode == true)
                {
                    // After a caravan round ends, both hit timers are pinned to the current time.
                    playerLastHit = heliLastHit = gameTime.TotalGameTime.TotalMilliseconds;
                    if (gameTime.TotalGameTime.TotalMilliseconds > timeRoundEnded + 3000)
                    {
                        // Three seconds after a caravan round ends, the score is ranked against
                        // the caravan table or leads to game over.
                        if (totalScore > ChighScores[6])
                        {
                            playerRank = 7;
                            while (playerRank > 0 && totalScore > ChighScores[playerRank - 1])
                            {
                                playerRank--;
                            }
                            SetupMenu(MENU_NAMEENTRY, gameTime);
                        }
                        else
                        {
                            SetupMenu(MENU_GAMEOVER, gameTime);
                        }
                    }
                }



                if (roundOver == true)
                {
                    if (playerDead || heliDead)
                    {
                        // After a death the game waits 4.5 s, then ranks the score against the
                        // survival, hardcore or normal table. Hardcore's seventh entry is used as
                        // the entry bar whenever hardcore is set.
                        if (gameTime.TotalGameTime.TotalMilliseconds > timeRoundEnded + 4500)
                        {
                            tempx = highScores[6];
                            if (survivalMode == true)
                                tempx = ShighScores[6];
                            if (hardcoreMode == true)
                                tempx = HhighScores[6];

                            if (totalScore > tempx)
                            {
                                playerRank = 7;

                                if (survivalMode == true)
                                {
                                    while (playerRank > 0 && totalScore > ShighScores[playerRank - 1])
                                    {
                                        playerRank--;
                                    }
                                }
                                else
                                {
                                    if (hardcoreMode == false)
                                    {
                                        while (playerRank > 0 && totalScore > highScores[playerRank - 1])
                                        {
                                            playerRank--;
                                        }
                                    }
                                    else
                                    {
                                        while (playerRank > 0 && totalScore > HhighScores[playerRank - 1])
                                        {
                                            playerRank--;
                                        }
                                    }
                                }
                                SetupMenu(MENU_NAMEENTRY, gameTime);
                            }
                            else
                            {
                                SetupMenu(MENU_GAMEOVER, gameTime);
                            }
                        }
                    }
                }
            }




            //rumble / pause
            if ((inGame == true || attractUpto == ATTRACT_DEMO))
            {
                // Rumble is silenced whenever play is suspended.
                if (paused == true || inMenu == true || roundOver == true)
                {
                    GamePad.SetVibration(activePlayer, 0f, 0f);
                }

                //pause
                if ((GamePad.GetState(activePlayer).Buttons.Start == ButtonState.Pressed ||
                    ((GamePad.GetState(activePlayer).IsConnected == false || Guide.IsVisible == true || IsActive == false
                    ) && paused == false))
                     && kioskMode == false)
                {
                    // Pause fires on Start, or on its own when the pad disconnects, the Guide
                    // opens or the window loses focus. startPressed makes one Start press toggle
                    // only once, and a round that has ended cannot be paused.
                    if (startPressed == false && kioskMode == false && roundOver == false && inGame == true)
                    {
                        startPressed = true;

                        if (paused == false)
                        {
                            timePaused = gameTime.TotalGameTime.TotalMilliseconds;
                            paused = true;
                            // timePaused marks the start of the pause so that resuming can shift
                            // every timer by the paused span.
                            SetupMenu(MENU_PAUSE, gameTime);
                        }
                        else if (whichMenu != MENU_BUZZKILL && whichMenu != MENU_JOIN && whichMenu != MENU_DROPOUT)
                        {
                            // The join, dropout and buzzkill menus cannot be dismissed with Start.
                            // They need their own menu choices.
                            paused = false;
                            inMenu = false;
                            informationString[0] = "";
                            informationString[1] = "";
                            // The timer shift is the same one done when an unlock ends the
                            // buzzkill pause. Example: a 3-second pause adds 3,000 ms to each
                            // stored timestamp.
                            activePickupTimeExpires += gameTime.TotalGameTime.TotalMilliseconds - timePaused;
                            timeRoundStarted += gameTime.TotalGameTime.TotalMilliseconds - timePaused;
                            bossDelay += gameTime.TotalGameTime.TotalMilliseconds - timePaused;
                            timeFerretAvailable += gameTime.TotalGameTime.TotalMilliseconds - timePaused;
                            lastFerretThrown += gameTime.TotalGameTime.TotalMilliseconds - timePaused;
                            lastEnemyGenerated += gameTime.TotalGameTime.TotalMilliseconds - timePaused;
                            playerLastHit += gameTime.TotalGameTime.TotalMilliseconds - timePaused;
                            heliLastHit += gameTime.TotalGameTime.TotalMilliseconds - timePaused;

                            for (int i = 0; i < numberOfFerrets; i++)
                            {
                                ferrets[i].timeCreated += gameTime.TotalGameTime.TotalMilliseconds - timePaused;
                            }
                            for (int i = 0; i < numberOfEnemies; i++)
                            {
                                enemies[i].timeActionStarted += gameTime.TotalGameTime.TotalMilliseconds - timePaused;
                            }
                        }
                    }
                }
            }


            // Menu input is handled only while the Guide overlay is hidden.
            if (inMenu == true && Guide.IsVisible == false)
            {
                //menu demo time expired?
                if (roundOver && kioskMode == true)
                {
                    // In kiosk mode a finished game left sitting in a menu for two minutes returns
                    // to attract.
                    if (gameTime.TotalGameTime.TotalMilliseconds > timeRoundEnded + 120000) //2 minutes
                    {
                        framesSinceReset = 0;
                        GamePad.SetVibration(activePlayer, 0f, 0f);
                        inGame = false;
                        inMenu = false;
                        startPressed = true;
                        numberOfPlayers = 0;
                    }
                }

                //attract mode timer run out?
                if (kioskMode == true && attractUpto == ATTRACT_TITLE && attractFrame > 2520) //42 seconds
                {
                    // The kiosk title screen also returns to attract once attractFrame passes
                    // 2520, with both notification lines cleared.
                    framesSinceReset = 0;
                    GamePad.SetVibration(activePlayer, 0f, 0f);
                    inGame = false;
                    inMenu = false;
                    startPressed = true;
                    numberOfPlayers = 0;
                    informationString[0] = "";
                    informationString[1] = "";
                    StartAttract(gameTime);
                }


                // On the options menu, holding D-pad up, Y and both stick clicks together unlocks
                // gravity adjustment once in the full game, and the menu is rebuilt to show it.
                if (GamePad.GetState(activePlayer).DPad.Up == ButtonState.Pressed)
                {
                    if (GamePad.GetState(activePlayer).Buttons.Y == ButtonState.Pressed &&
                        GamePad.GetState(activePlayer).Buttons.LeftStick == ButtonState.Pressed &&
                        GamePad.GetState(activePlayer).Buttons.RightStick == ButtonState.Pressed &&
                        whichMenu == MENU_OPTIONS &&
                        gravityAdjustmentUnlocked == false && trialMode == false)
                    {
                        gravityAdjustmentUnlocked = true;
                        soundBank.PlayCue("mostlyrandom");
                        SetupMenu(MENU_OPTIONS, gameTime);
                    }
                }



                if (whichMenu == MENU_SCREENADJUST)
                {
                    // Screen adjustment repeats every frame while held, with no press latch. The
                    // vertical HUD offset stays within 0–50, and changedGroundOffset is called
                    // only when the value actually moved.
                    if (GamePad.GetState(activePlayer).DPad.Up == ButtonState.Pressed || GamePad.GetState(activePlayer).ThumbSticks.Left.Y >= 0.7f)
                    {
                        hudPositionOffsetY--;
                        if (hudPositionOffsetY < 0)
                            hudPositionOffsetY = 0;
                        else
                            changedGroundOffset(0.5f);
                        // The ground offset is half the HUD offset, negated and truncated.
                        // Example: an offset of 9 gives (int)(-4.5) = -4.
                        groundYOffset = (int)(hudPositionOffsetY * -0.5f);
                    }

                    if (GamePad.GetState(activePlayer).DPad.Down == ButtonState.Pressed || GamePad.GetState(activePlayer).ThumbSticks.Left.Y <= -0.3f)
                    {
                        hudPositionOffsetY++;
                        if (hudPositionOffsetY > 50)
                            hudPositionOffsetY = 50;
                        else
                            changedGroundOffset(-0.5f);
                        groundYOffset = (int)(hudPositionOffsetY * -0.5f);
                    }

                    // Pushing right lowers the horizontal offset, within 0–60.
                    if (GamePad.GetState(activePlayer).DPad.Right == ButtonState.Pressed || GamePad.GetState(activePlayer).ThumbSticks.Left.X >= 0.7f)
                    {
                        hudPositionOffsetX--;
                        if (hudPositionOffsetX < 0)
                            hudPositionOffsetX = 0;
                    }

                    if (GamePad.GetState(activePlayer).DPad.Left == ButtonState.Pressed || GamePad.GetState(activePlayer).ThumbSticks.Left.X <= -0.3f)
                    {
                        hudPositionOffsetX++;
                        if (hudPositionOffsetX > 60)
                            hudPositionOffsetX = 60;
                    }
                }



                // Menu up is latched by upPressed. The stick counts only when pushed at least 0.4
                // up with little sideways tilt, so diagonal pushes are ignored.
                if (GamePad.GetState(activePlayer).DPad.Up == ButtonState.Pressed || (GamePad.GetState(activePlayer).ThumbSticks.Left.Y >= 0.4f &&
                    GamePad.GetState(activePlayer).ThumbSticks.Left.X < 0.7f && GamePad.GetState(activePlayer).ThumbSticks.Left.X > -0.25f))
                {
                    if (upPressed == false && whichMenu != MENU_SCREENADJUST)
                    {
                        upPressed = true;
                        if (whichMenu != MENU_NAMEENTRY && whichMenu != MENU_LAMEENDING)
                        {
                            // Selection wraps from the top to the last option.
                            curMenuSel--;
                            if (curMenuSel < 0)
                            {
                                curMenuSel = numMenuOptions - 1;
                            }

                            // Game select skips option 3 unless hardcoreMode is set. Example: with
                            // five options, moving up from 4 lands on 2.
                            if (whichMenu == MENU_GAMESELECT && curMenuSel == 3 && hardcoreMode == false)
                            {
                                curMenuSel--;
                            }
                        }
                        else
                        {
                            // On name entry, up and down cycle the letter at the cursor (except
                            // position 3) through a ring of space and A–Z. Stepping below A gives
                            // space, and below space gives Z.
                            if (whichMenu != MENU_LAMEENDING && curMenuSel != 3)
                            {
                                init[curMenuSel]--;
                                if (init[curMenuSel] == (char)64) //A - 1
                                {
                                    init[curMenuSel] = (char)32; //space
                                }
                                if (init[curMenuSel] == (char)31) //space - 1
                                {
                                    init[curMenuSel] = 'Z';
                                }
                            }
                        }
                    }
                }
                if (GamePad.GetState(activePlayer).DPad.Down == ButtonState.Pressed || (GamePad.GetState(activePlayer).ThumbSticks.Left.Y <= -0.4f &&
                    GamePad.GetState(activePlayer).ThumbSticks.Left.X < 0.7f && GamePad.GetState(activePlayer).ThumbSticks.Left.X > -0.25f))
                {
                    if (downPressed == false && whichMenu != MENU_SCREENADJUST)
                    {
                        downPressed = true;

                        // Down wraps past the last option back to the first.
                        if (whichMenu != MENU_NAMEENTRY && whichMenu != MENU_LAMEENDING)
                        {
                            curMenuSel++;
                            if (curMenuSel >= numMenuOptions)
                            {
                                curMenuSel = 0;
                            }

                            if (whichMenu == MENU_GAMESELECT && curMenuSel == 3 && hardcoreMode == false)
                            {
                                curMenuSel++;
                            }
                        }
                        else
                        {
                            if (whichMenu != MENU_LAMEENDING && curMenuSel != 3)
                            {
                                // Stepping past Z gives space, and past space gives A, the same
                                // ring in reverse.
                                init[curMenuSel]++;
                                if (init[curMenuSel] == (char)91) //Z + 1
                                {
                                    init[curMenuSel] = (char)32; //space
                                }
                                if (init[curMenuSel] == (char)33) //space + 1
                                {
                                    init[curMenuSel] = 'A';
                                }
                            }
                        }
                    }
                }
                if ((GamePad.GetState(activePlayer).DPad.Right == ButtonState.Pressed || (GamePad.GetState(activePlayer).ThumbSticks.Left.X >= 0.4f
                    && GamePad.GetState(activePlayer).ThumbSticks.Left.Y < 0.7f && GamePad.GetState(activePlayer).ThumbSticks.Left.Y > -0.25f)))
                {
                    // Left and right only adjust settings on option screens, once per press,
                    // through AdjustOptions.
                    if (rightPressed == false && inOptions == true)
                    {
                        rightPressed = true;
                        AdjustOptions(true);
                    }
                }
                if (GamePad.GetState(activePlayer).DPad.Left == ButtonState.Pressed || (GamePad.GetState(activePlayer).ThumbSticks.Left.X <= -0.4f
                    && GamePad.GetState(activePlayer).ThumbSticks.Left.Y < 0.7f && GamePad.GetState(activePlayer).ThumbSticks.Left.Y > -0.25f))
                {
                    if (leftPressed == false && inOptions == true)
                    {
                        leftPressed = true;
                        AdjustOptions(false);
                    }
                }


                if (GamePad.GetState(activePlayer).Buttons.B == ButtonState.Pressed && BPressed == false)
                {
                    BPressed = true;
                    // B leaves the menu. On MENU_IR it is ignored for the first second after
                    // timeMenuAppeared.
                    if (gameTime.TotalGameTime.TotalMilliseconds > timeMenuAppeared + 1000 || whichMenu != MENU_IR)
                    {
                        ExitMenu(gameTime);
                        attractFrame = 180; //always wait extra 3 seconds after a menu especially
                    }
                }
                if (GamePad.GetState(activePlayer).Buttons.A == ButtonState.Pressed && APressed == false)
                {
                    APressed = true;
                    // A picks the highlighted option. On MENU_IR it waits 500 ms after the menu
                    // appears.
                    if (gameTime.TotalGameTime.TotalMilliseconds > timeMenuAppeared + 500 || whichMenu != MENU_IR)
                    {
                        ProcessMenu(gameTime);
                    }

                }
            }


            //allow joining
            if (inGame == true && Guide.IsVisible == false && numberOfPlayers == 1 && inMenu == false)
            {
                // During a one-player game, Start on any other pad pauses and offers that pad a
                // co-op join, remembered as activePlayerTwo. Trial mode shows a notice instead.
                if (GamePad.GetState(PlayerIndex.One).Buttons.Start == ButtonState.Pressed && activePlayer != PlayerIndex.One)
                {
                    if (trialMode == false)
                    {
                        timePaused = gameTime.TotalGameTime.TotalMilliseconds;
                        paused = true;
                        joiningPlayer = 1;
                        activePlayerTwo = PlayerIndex.One;
                        SetupMenu(MENU_JOIN, gameTime);
                    }
                    else
                    {
                        notificationTime = gameTime.TotalGameTime.TotalMilliseconds;
                        notificationString[0] = "Co-op play not available in Trial Mode.";
                        notificationString[1] = "";
                    }
                }
                if (GamePad.GetState(PlayerIndex.Two).Buttons.Start == ButtonState.Pressed && activePlayer != PlayerIndex.Two)
                {
                    if (trialMode == false)
                    {
                        timePaused = gameTime.TotalGameTime.TotalMilliseconds;
                        paused = true;
                        joiningPlayer = 2;
                        activePlayerTwo = PlayerIndex.Two;
                        SetupMenu(MENU_JOIN, gameTime);
                    }
                    else
                    {
                        notificationTime = gameTime.TotalGameTime.TotalMilliseconds;
                        notificationString[0] = "Co-op play not available in Trial Mode.";
                        notificationString[1] = "";
                    }
                }
                if (GamePad.GetState(PlayerIndex.Three).Buttons.Start == ButtonState.Pressed && activePlayer != PlayerIndex.Three)
                {
                    if (trialMode == false)
                    {
                        timePaused = gameTime.TotalGameTime.TotalMilliseconds;
                        paused = true;
                        joiningPlayer = 3;
                        activePlayerTwo = PlayerIndex.Three;
                        SetupMenu(MENU_JOIN, gameTime);
                    }
                    else
                    {
                        notificationTime = gameTime.TotalGameTime.TotalMilliseconds;
                        notificationString[0] = "Co-op play not available in Trial Mode.";
                        notificationString[1] = "";
                    }
                }
                if (GamePad.GetState(PlayerIndex.Four).Buttons.Start == ButtonState.Pressed && activePlayer != PlayerIndex.Four)
                {
                    if (trialMode == false)
                    {
                        timePaused = gameTime.TotalGameTime.TotalMilliseconds;
                        paused = true;
                        joiningPlayer = 4;
                        activePlayerTwo = PlayerIndex.Four;
                        SetupMenu(MENU_JOIN, gameTime);
                    }
                    else
                    {
                        notificationTime = gameTime.TotalGameTime.TotalMilliseconds;
                        notificationString[0] = "Co-op play not available in Trial Mode.";
                        notificationString[1] = "";
                    }
                }
            }
            else if (inGame == true && Guide.IsVisible == false && numberOfPlayers == 2 && inMenu == false)
            {
                // With two players, the second pad's Start pauses into the drop-out menu.
                if (GamePad.GetState(activePlayerTwo).Buttons.Start == ButtonState.Pressed)
                {
                    timePaused = gameTime.TotalGameTime.TotalMilliseconds;
                    paused = true;
                    SetupMenu(MENU_DROPOUT, gameTime);
                }
            }





            // Button latches are cleared only on release, which makes every press handled above
            // fire once. The stick release thresholds differ from the press thresholds used in the
            // menus.
            if (inGame == true || inMenu == true)
            {
                if (GamePad.GetState(activePlayer).Buttons.A == ButtonState.Released)
                {
                    APressed = false;
                }
                // B's latch also waits for Back to be released.
                if (GamePad.GetState(activePlayer).Buttons.B == ButtonState.Released && GamePad.GetState(activePlayer).Buttons.Back == ButtonState.Released)
                {
                    BPressed = false;
                }
                if (GamePad.GetState(activePlayer).DPad.Up == ButtonState.Released && GamePad.GetState(activePlayer).ThumbSticks.Left.Y < 0.7f)
                {
                    upPressed = false;
                }

                if (GamePad.GetState(activePlayer).DPad.Down == ButtonState.Released && GamePad.GetState(activePlayer).ThumbSticks.Left.Y > -0.25f)
                {
                    downPressed = false;
                }

                if (GamePad.GetState(activePlayer).DPad.Left == ButtonState.Released && GamePad.GetState(activePlayer).ThumbSticks.Left.X > -0.25f)
                {
                    leftPressed = false;
                }

                if (GamePad.GetState(activePlayer).DPad.Right == ButtonState.Released && GamePad.GetState(activePlayer).ThumbSticks.Left.X < 0.7f)
                {
                    rightPressed = false;
                }

                // Releasing Start clears the latch that the pause, reset and attract checks share.
                if (GamePad.GetState(activePlayer).Buttons.Start == ButtonState.Released)
                {
                    startPressed = false;
                }
            }
            else
            {
                //this is for attract mode/options
                if (attractUpto >= ATTRACT_STORY && Guide.IsVisible == false)
                {
                    // In attract mode from the story screen onward, the first pad to press Start
                    // becomes activePlayer. Kiosk mode goes to game select, the first start ever
                    // goes to screen adjustment, and later starts go to the main menu.
                    if (GamePad.GetState(PlayerIndex.One).Buttons.Start == ButtonState.Pressed)
                    {
                        activePlayer = PlayerIndex.One;
                        numberOfPlayers = 1;
                        startPressed = true;
                        if (kioskMode == true)
                            SetupMenu(MENU_GAMESELECT, gameTime);
                        else if (screenAdjustYet == false)
                            SetupMenu(MENU_SCREENADJUST, gameTime);
                        else
                            SetupMenu(MENU_MAIN, gameTime);
                        // Leaving any other attract screen jumps to the title at frame 120.
                        if (attractUpto != ATTRACT_TITLE)
                        {
                            attractUpto = ATTRACT_TITLE;
                            attractFrame = 120;
                        }
                    }
                    else if (GamePad.GetState(PlayerIndex.Two).Buttons.Start == ButtonState.Pressed)
                    {
                        activePlayer = PlayerIndex.Two;
                        numberOfPlayers = 1;
                        startPressed = true;
                        if (kioskMode == true)
                            SetupMenu(MENU_GAMESELECT, gameTime);
                        else if (screenAdjustYet == false)
                            SetupMenu(MENU_SCREENADJUST, gameTime);
                        else
                            SetupMenu(MENU_MAIN, gameTime);
                        if (attractUpto != ATTRACT_TITLE)
                        {
                            attractUpto = ATTRACT_TITLE;
                            attractFrame = 120;
                        }
                    }
                    else if (GamePad.GetState(PlayerIndex.Three).Buttons.Start == ButtonState.Pressed)
                    {
                        activePlayer = PlayerIndex.Three;
                        numberOfPlayers = 1;
                        startPressed = true;
                        if (kioskMode == true)
                            SetupMenu(MENU_GAMESELECT, gameTime);
                        else if (screenAdjustYet == false)
                            SetupMenu(MENU_SCREENADJUST, gameTime);
                        else
                            SetupMenu(MENU_MAIN, gameTime);
                        if (attractUpto != ATTRACT_TITLE)
                        {
                            attractUpto = ATTRACT_TITLE;
                            attractFrame = 120;
                        }
                    }
                    else if (GamePad.GetState(PlayerIndex.Four).Buttons.Start == ButtonState.Pressed)
                    {
                        activePlayer = PlayerIndex.Four;
                        numberOfPlayers = 1;
                        startPressed = true;
                        if (kioskMode == true)
                            SetupMenu(MENU_GAMESELECT, gameTime);
                        else if (screenAdjustYet == false)
                            SetupMenu(MENU_SCREENADJUST, gameTime);
                        else
                            SetupMenu(MENU_MAIN, gameTime);
                        if (attractUpto != ATTRACT_TITLE)
                        {
                            attractUpto = ATTRACT_TITLE;
                            attractFrame = 120;
                        }
                    }
                }
            }





            // XNA's Game.Update updates the registered game components, so it runs after all of
            // this frame's own state changes.
            base.Update(gameTime);
        }


    }
}
