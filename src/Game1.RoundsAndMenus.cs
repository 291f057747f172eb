/*
 * Sets up and tears down the game's phases: StartRound resets every per-round field and builds the
 * next stage, the two StartAttract overloads step the attract-mode sequence, and SetupMenu and
 * ExitMenu open and close the menus. These members work on fields shared across the partial class
 * rather than on parameters, so the order of assignments matters: StartRound reads stage before
 * incrementing it, and demo mode sets stage one below the target before calling StartRound.
 * ExitMenu usually routes back through SetupMenu, which records lastMenu so that options and help
 * screens can return to the menu that opened them. collision, collided, removeParticlesIfNecessary
 * and considerDig are per-frame helpers for bullets, particles and digging enemies.
 */
using System;
using System.IO.IsolatedStorage;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace BFT
{
	public partial class Game1 : Microsoft.Xna.Framework.Game
    {

		/// <summary>
		/// Resets all round state and advances stage by one, so callers set stage to one less than
		/// the stage they want. It also rebuilds the terrain, clouds and background, and loads the
		/// music cue for the new stage. The music cue is fetched but not started here.
		/// </summary>
		public void StartRound(GameTime gameTime)
		{
            // The difficulty checks run in order and later ones override earlier ones. stage still
            // holds the previous number here because it is incremented further down. Hardcore-only
            // on the third stage reads stage 2 and gets 0.925. On the first stage stage is 0,
            // which falls through to 0.8 (or 1.1 with hard mode). Easy mode is tested last, so it
            // overrides hard and hardcore.
            rankMultiplier = 1.0f;
            if (hardMode) rankMultiplier = 1.5f;

            if ((hardcoreMode) && (!hardMode)) {
                rankMultiplier = 0.8f;
                if (stage == 1) rankMultiplier = 1.0f;
                if (stage == 2) rankMultiplier = 0.925f;
                if (stage == 3) rankMultiplier = 0.85f;
            }

            if ((hardMode) && (hardcoreMode)) {
                rankMultiplier = 1.1f;
                if (stage == 1) rankMultiplier = 1.4f;
                if (stage == 2) rankMultiplier = 1.3f;
                if (stage == 3) rankMultiplier = 1.2f;
            }

            if ((easyMode) && (!hardcoreMode)) rankMultiplier = 0.5f;
            if ((easyMode) && (hardcoreMode)) rankMultiplier = 0.4f;

            // Any cue still playing from the last stage or a menu is cut immediately, before a new
            // cue is assigned at the end of this method.
            if (musicCue.IsPlaying) musicCue.Stop(AudioStopOptions.Immediate);
            musicCategory.SetVolume(musicVolume);

            initScript();

			// Kept so that score gained during this stage can be measured against the total at its
			// start.
			scoreWhenStageStarted = totalScore;

			pickupChanceOutOfThousand = PICKUP_QUADDAMAGE;
			activePickup = 0;
			lastPickup = 0;
			activePickupTimeExpires = 0.0f;

			finalBoss = false;
			paused = false;

			timeScore = 0;
			killScore = 0;
			lifeScore = 0;
			stageScore = 0;
			perfectScore = 0;
			comboScore = 0;

			noMiss = true;
			noItemsYet = true;

			screenScore = totalScore;
			scoreFrames = 0;
			scoreColor = Color.White;

			// A negative start gives the combo counter a head start of 30 frames before it reaches
			// zero.
			comboFrames = -30;
			combo = 0;

      heliPos = new Vector2(100.0f, 100.0f);
			cordLength = 125.0f;
			cordAngle = 1.57f;
			cordAngleV = 0.0f;

      AItarget = new Vector2(0.0f,0.0f);
      playerVelocity = new Vector2(0.0f, 0.0f);
      cordVelocity = new Vector2(0.0f, 0.0f);

      dudeFacingLeft = true;

			triggerDown = false;
			triggerFrames = 0;
			throwVelocity = 0.0f;

			nextFerretType = -1;
			nextFerretTypeWaiting = -1;
			lastFerretThrown = 0.0f;

			timeBossStarted = 9999999999999.0;
			bulletColor = Color.Red;

			subtitleTimeRunningOutShown = false;
			subtitleTimeUpShown = false;

			feverActive = false;
			timerFrozen = false;
			hudA = 255;
			feverFrames = -90;

			cantMoveFrames = 0;
			framesSinceKill = 8;

			bgPosition = new Vector2(0.0f, 300.0f);

      groundYOffset = 0;
      // The first assignment is overwritten at once. The ground offset ends up as minus half the
      // HUD's vertical offset, so a HUD offset of 40 gives -20.
      groundYOffset = (int)(hudPositionOffsetY * -0.50f);

			// Every stage-dependent value below uses the new stage number.
			stage++;
			if (stage == 1) 
            {
				rank = 0.0f;
				minRank = 0.0f;
			}
			// A run with no score yet starts rank at minRank and caps maxRank there, so a fresh
			// game or a demo begins from the floor.
			if (totalScore == 0) 
            {
				rank = minRank;
				maxRank = minRank;
			}

			// Birds per stage: stage 1 gets 1, 2 gets 2, 3 gets 4, 4 gets 5 and 5 gets 7 (5 plus
			// both extra increments).
			birdsThisStage = stage;
			if (stage > 2) birdsThisStage++;
			if (stage == 5) birdsThisStage++;
			birdsSoFar = 0;
			framesUntilBird = -1;

			if (stage < 5)
				delayBetweenEnemies = 500.0f;
			else
				delayBetweenEnemies = 400.0f;
			
			// groundColorToUse is indexed by stage-1, so stage must be at least 1 here. Each
			// channel is halved, so R=200 becomes 100, darkening the mountains against the ground.
			bgMountainsColor = groundColorToUse[stage-1];
			bgMountainsColor.R = (byte)(bgMountainsColor.R * 0.5f);
			bgMountainsColor.G = (byte)(bgMountainsColor.G * 0.5f);
			bgMountainsColor.B = (byte)(bgMountainsColor.B * 0.5f);

			timeLimit = 160;
			if (caravanMode)
				timeLimit = 180;

			timeRoundStarted = gameTime.TotalGameTime.TotalMilliseconds;
			timeRoundEnded = 0.0f;
			timeBonusEnded = 0.0f;

			subtitleUpto = 0;
			subtitleDisplayTimeStart = -9999.0f;
			subtitleDisplayTimeEnd = -9999.0f;

			roundOver = false;
			bossStarted = false;
			kills = 0;
			// Stage 1 is 3000 long and stage 5 is 5500.
			stageLength = 2500 + (stage * 500);
			
			// The (stage-1) factor gives stage 1 exactly 2 screen stops, or 1 in kiosk mode,
			// whatever blimpSize is.
			stageNumOfScreenStops = 2 + (int)((stage - 1) * blimpSize);
			if (kioskMode) stageNumOfScreenStops--;
			stageNumOfScreenStopsHappened = 0;
			bgLeftEdgeAtWhere = 0;

            // stageLength was just recomputed for the new stage, so this test matches only when
            // the scroll position was carried over at the end of a stage of the same length.
            // Continuing at the boss marks every screen stop and bird as already done and jumps
            // the subtitles to a per-stage index. Otherwise scrolling restarts from 0.
            if ((bossTime) || (leftEdgeAtWhere == stageLength))
            {
                stageNumOfScreenStopsHappened = stageNumOfScreenStops;
                birdsSoFar = birdsThisStage;
                switch (stage)
                {
                    case 1:
                        subtitleUpto = 11;
                        break;
                    case 2:
                        subtitleUpto = 4;
                        break;
                    case 3:
                        subtitleUpto = 2;
                        break;
                    case 4:
                        subtitleUpto = 3;
                        break;
                    case 5:
                        subtitleUpto = 2;
                        break;
                }
            }
            else
                leftEdgeAtWhere = 0;

            // Cleared only after the test above has read it.
            bossTime = false;

			enemiesLeft = 0;

			dontScroll = false;
			playerDead = false;
			heliDead = false;

			// Hardcore mode skips the refill, so life and helicopter damage carry over between
			// stages.
			if (!hardcoreMode)
			{
				HP = HPmax;
				heliHP = heliHPmax;
			}

			ableToScroll = gameTime.TotalGameTime.TotalMilliseconds;

			timeUp = false;

			numberOfFerrets = 0;
			numberOfEnemies = 0;
			numberOfBullets = 0;
			numberOfPickups = 0;
			numberOfBonustags = 0;

			lastEnemyGenerated = 0.0f;

			numberOfTerrainPoints = 0;
			for (i = 0;i < 5;i++) pickupsSpawned[i] = 0;

			particlesNumActive = 0;
			burstsNumActive = 0;

			// Both last-hit times are dated 2000 ms after the round starts, so any timer measured
			// from a last hit begins two seconds in.
			playerLastHit = gameTime.TotalGameTime.TotalMilliseconds + (2 * 1000);
			heliLastHit = gameTime.TotalGameTime.TotalMilliseconds  + (2 * 1000);

			// rand is replaced only after this call, so draws made inside generateTerrain come
			// from the previous generator. The clouds and music choice below use the new one.
			generateTerrain(stageLength);

			if (attractUpto != ATTRACT_DEMO)
				rand = new Random();
			else
				rand = new Random(765 + stage);			// ONLY THIS CAN BE A FIXED SEED, EVERYTHING ELSE IS UNFORTUNATELY RANDOM!

			// Fills (stageLength + 1000 + horizontalPixels) * FERRET_NORMAL entries with -1.
			// groundLocation must hold at least that many entries for the longest stage.
			for (i = 0;i < (stageLength + 1000 + horizontalPixels) * FERRET_NORMAL;i++)
				groundLocation[i] = -1.0f;

			// Runs once for every particle slot, not only the active ones, after groundLocation
			// has been reset.
			for (i = 0;i < maxParticles;i++)
				whereIsTheGround(i);

			// Each cloud layout spans about 1000 pixels from a random start. Stage 2 uses 3 clouds
			// 333 apart, stage 4 uses 5 clouds 200 apart, and stage 5 uses 16 clouds 62.5 apart at
			// a fixed height with full alpha. Speed rises from still on stage 1 to -0.5 per step
			// on stage 5. Stage 3, and any stage beyond 5, has no clouds.
			switch (stage) 
            {
				case 1:
					clouds[0].position.X = rand.Next(400);
					clouds[1].position.X = clouds[0].position.X + 500.0f;
					clouds[0].position.Y = rand.Next(MENU_MAIN);
					clouds[1].position.Y = rand.Next(MENU_MAIN);
					clouds[0].velocity = new Vector2(0.0f,0.0f);
					clouds[1].velocity = new Vector2(0.0f,0.0f);
					clouds[0].color = new Color(200,200,200,160);
					clouds[1].color = new Color(200,200,200,160);
					clouds[0].size = 0.60f;
					clouds[1].size = 0.60f;
					clouds[0].whichTexture = rand.Next(9);
					clouds[1].whichTexture = rand.Next(9);
					numberOfClouds = 2;
					break;
				case 2:
					clouds[0].position.X = rand.Next(266);
					for (i = 0;i < 3;i++) {
						// Each cloud after the first is placed relative to the one before it, so
						// the whole row moves with clouds[0]'s random X.
						if (i != 0) clouds[i].position.X = clouds[i-1].position.X + 333.0f;
						clouds[i].position.Y = rand.Next(120);
						clouds[i].velocity.X = -0.16f;
						clouds[i].velocity.Y = 0.0f;
						clouds[i].color = new Color(255,255,255,160);

						clouds[i].size = 0.75f;
						clouds[i].whichTexture = rand.Next(9);
					}
					numberOfClouds = 3;
					break;
				case 3:
					numberOfClouds = 0;
					break;
				case 4:
					clouds[0].position.X = rand.Next(200);
					for (i = 0;i < 5;i++) {
						if (i != 0) clouds[i].position.X = clouds[i-1].position.X + 200.0f;
						clouds[i].position.Y = rand.Next(60) + 60;
						clouds[i].velocity.X = -0.28f;
						clouds[i].velocity.Y = 0.0f;
						clouds[i].color = new Color(160,160,160,160);
						clouds[i].size = 0.70f;
						clouds[i].whichTexture = rand.Next(9);
					}
					numberOfClouds = 5;
					break;
				case 5:
					clouds[0].position.X = rand.Next(62);
					for (i = 0;i < 16;i++) {
						if (i != 0) clouds[i].position.X = clouds[i-1].position.X + 62.5f;
						clouds[i].position.Y = 80.0f;
						clouds[i].velocity.X = -0.5f;
						clouds[i].velocity.Y = 0.0f;
						clouds[i].color = new Color(96,96,96,255);
						clouds[i].size = 0.80f;
						clouds[i].whichTexture = rand.Next(9);
					}
					numberOfClouds = 16;
					break;
				default:
					numberOfClouds = 0;
					break;
			}

            soundBank.PlayCue("roundstart");

			// Positions the 3D audio emitter from the helicopter's X before the helicopter loop
			// cue starts, so it begins panned correctly.
			CalcAudioPosition(heliPos.X);
            soundBank.PlayCue("heli", listener, emitter);

			BuildBGTexture(bgColor);

			// Survival and caravan modes pick a track from 1 to 5 at random. Story mode plays the
			// stage's own track. A value outside 1 to 5 leaves musicCue as the cue stopped above.
			if (caravanMode || survivalMode)
				tempx = rand.Next(5) + 1;
			else
				tempx = stage;

			switch (tempx)
			{
				case 1:
                    musicCue = musicSoundBank.GetCue("music-stage1");
					break;
				case 2:
                    musicCue = musicSoundBank.GetCue("music-stage2");
					break;
				case 3:
                    musicCue = musicSoundBank.GetCue("music-stage3");
					break;
				case 4:
                    musicCue = musicSoundBank.GetCue("music-stage4");
					break;
				case 5:
                    musicCue = musicSoundBank.GetCue("music-stage5");
					break;
			}
		}
        
        /// <summary>
        /// A lighter step of the attract sequence with no timing: it resets the frame counter and
        /// scroll, parks the helicopter at (400, 210) and advances attractUpto. Only the story step
        /// loads music and revives the player and helicopter.
        /// </summary>
        public void StartAttract()
        {
            attractFrame = 0;
            leftEdgeAtWhere = 0;
            attractUpto++;
            heliPos.X = 400.0f;
            heliPos.Y = 210.0f;
            if (attractUpto == ATTRACT_STORY)
            {
                musicCue = musicSoundBank.GetCue("music-intro");
                playerDead = false;
                heliDead = false;
            }
        }


		/// <summary>
		/// Advances the attract sequence one step and sets up that step. Callers that want a given
		/// step set attractUpto to the step before it, because it is incremented here before any
		/// test.
		/// </summary>
		public void StartAttract(GameTime gameTime)
		{
			showGame = false;

			attractFrame = 0;
			leftEdgeAtWhere = 0;
			particlesNumActive = 0;
			timeRoundStarted = 0.0f;

			attractUpto++;

            // A value of 193 after the increment jumps straight to ATTRACT_STORY.
            if (attractUpto == 193) attractUpto = ATTRACT_STORY;

			timeRoundStarted = gameTime.TotalGameTime.TotalMilliseconds;

			// A pending skip moves past credits and teaser to the score screens. The flag is
			// cleared right after, so it affects only this one step.
			if (skipEnding == true) 
            {
				if ((attractUpto == ATTRACT_CREDITS) || (attractUpto == ATTRACT_TEASER))
					attractUpto = ATTRACT_SCORES;
			}
			quitTime = 0.0f;
			skipEnding = false;

			// The ending and credits run with a variable timestep synced to vertical retrace.
			// Every other step uses fixed steps without vsync.
			if ((attractUpto != ATTRACT_ENDING) && (attractUpto != ATTRACT_CREDITS)) 
            {
				this.IsFixedTimeStep = true;
				graphics.SynchronizeWithVerticalRetrace = false;
			}
			else 
            {
				this.IsFixedTimeStep = false;
				graphics.SynchronizeWithVerticalRetrace = true;
			}

			// The title step keeps the current music playing. Every other step cuts it, before any
			// new cue is loaded below.
			if ((musicCue.IsPlaying) && (attractUpto != ATTRACT_TITLE))
				musicCue.Stop(AudioStopOptions.Immediate);
            
			// Stepping past the last score screen wraps to the story. This comes after the
			// timestep choice above.
			if (attractUpto > ATTRACT_SCORESTHREE)
				attractUpto = ATTRACT_STORY;

			if (attractUpto == ATTRACT_CREDITS) 
            {
                musicCue = musicSoundBank.GetCue("music-credits");
                heliPos.X = 400.0f;
				heliPos.Y = 210.0f;
				timeFerretAvailable = 0.0f;
			}

			if (attractUpto == ATTRACT_TEASER) 
            {
				timeRoundStarted = gameTime.TotalGameTime.TotalMilliseconds;
			}

			// Demo stages alternate between 2 and 3: demoStage goes past 3 back to 2. stage is set
			// one lower because StartRound increments it. All mode flags are cleared and the score
			// zeroed, so StartRound computes a multiplier of 1.0 and starts rank from minRank. It
			// also uses the fixed demo seed.
			if (attractUpto == ATTRACT_DEMO) 
            {
				totalScore = 0;
				feverHP = 0;

				demoStage++;
				if (demoStage > 3) demoStage = 2;
				stage = demoStage - 1;

				survivalMode = false;
				caravanMode = false;
				hardcoreMode = false;
				hardMode = false;
				easyMode = false;

				HPmax = 50;
				heliHPmax = 300;
				cordLength = 125.0f;

				rank = 0.0f;

				StartRound(gameTime);
			}
            
			if (attractUpto == ATTRACT_STORY) 
            {
                musicCue = musicSoundBank.GetCue("music-intro");
				playerDead = false;
				heliDead = false;
				cordLength = 125.0f;
			}

			if (attractUpto == ATTRACT_ENDING) 
            {
                musicCue = musicSoundBank.GetCue("music-ending");
				tickerString = "";

				whoosh = false;
			}

		}


		/// <summary>
		/// Tests five points against the rectangle: the bullet centre, then the points one radius
		/// right, left, below and above it. It stops at the first hit. The radius is bullet.Width *
		/// scaleFactor * 0.15 * size, so a 20-pixel texture at scale 1 and size 1 gives 3 pixels.
		/// Diagonal points are not sampled. point and radius are shared fields and are overwritten
		/// on every call.
		/// </summary>
		public bool collision(Bullet thisBullet, Rectangle rect)
		{
			bool hit = false;

			point = thisBullet.position;
			radius = bullet.Width * scaleFactor * 0.15f * (float)thisBullet.size;

			if (collided(point,rect) == true) 
            {
				hit = true;
			}
			else 
            {
				point = new Vector2(thisBullet.position.X + radius, thisBullet.position.Y);
				if (collided(point,rect) == true) {
					hit = true;
				}
				else 
                {
					point.X = thisBullet.position.X - radius;
					if (collided(point,rect) == true) {
						hit = true;
					}
					else 
                    {
						point.X = thisBullet.position.X;
						point.Y = thisBullet.position.Y + radius;
						if (collided(point,rect) == true) {
							hit = true;
						}
						else 
                        {
							point.Y = thisBullet.position.Y - radius;
							if (collided(point,rect) == true) {
								hit = true;
							}
						}
					}
				}
			}

			return hit;
		}


		/// <summary>
		/// All four bounds are inclusive, and Rectangle.Right and Bottom are X+Width and Y+Height.
		/// For a rectangle at (10,10) sized 20x20, the point (30,30) counts as a hit.
		/// </summary>
		public bool collided(Vector2 point, Rectangle rect)
		{
			if (point.X >= rect.X)
				if (point.Y >= rect.Y)
					if (point.X <= rect.Right)
						if (point.Y <= rect.Bottom)
							return true;

			return false;
		}


		/// <summary>
		/// Frees room for howManyWeNeed new particles. When fewer slots are free, the
		/// lowest-indexed howManyWeNeed entries are dropped by shifting the rest down. Example: max
		/// 100, active 98, need 5 gives 98 &gt; 95, so entries 5..97 move to 0..92 and active
		/// becomes 93, leaving 7 free. Since active never exceeds the maximum, at least
		/// howManyWeNeed slots are free afterwards.
		/// </summary>
		public void removeParticlesIfNecessary(int howManyWeNeed)
		{
			if (particlesNumActive > maxParticles - howManyWeNeed) 
            {
				for (int j = howManyWeNeed;j < particlesNumActive;j++)
					targetparticles[j - howManyWeNeed] = targetparticles[j];
				particlesNumActive -= howManyWeNeed;
			}
		}


		/// <summary>
		/// Gives a dig-capable enemy a chance to start digging down at each moving ferret within
		/// 140 pixels horizontally and below Y 200. Each qualifying ferret is a separate roll with
		/// chance (10 + rank*10)/1000: 1% at rank 0, 2% at rank 1. Several hits in one call just
		/// restart the same action with the same timestamp and velocity.
		/// </summary>
		public void considerDig(int whichEnemy, GameTime gameTime)
		{
			int j;

			// enemyProp is indexed from ENEMY_NORMAL, so the enemy's type must be at least that
			// constant.
			if (enemyProp[enemies[whichEnemy].type - ENEMY_NORMAL].canDig && (numberOfFerrets > 0)) 
            {
				for (j = 0;j < numberOfFerrets;j++) 
                {
					diff = Math.Abs(enemies[whichEnemy].position.X - ferrets[j].position.X);
					if (diff < 140.0f && ferrets[j].position.Y > 200.0f && ferrets[j].velocity != Vector2.Zero 
						&& (rand.Next(1000) < 10.0f + rank * 10.0f))  
                    {
						enemies[whichEnemy].lastAction = ACTION_DIG_DOWN;
						enemies[whichEnemy].timeActionStarted = gameTime.TotalGameTime.TotalMilliseconds;
						enemies[whichEnemy].velocity.X = 0.0f;
						enemies[whichEnemy].velocity.Y = 1.0f;
					}
				}
			}
		}

        /// <summary>
        /// Opens a menu. It fills menuOptions and numMenuOptions, resets the cursor and records
        /// when the menu appeared. Any playing music is paused.
        /// </summary>
        public void SetupMenu(int which, GameTime gameTime)
        {
            // lastMenu is left unchanged while moving into or out of help, options and screen
            // adjustment. ExitMenu can then return from options to whichever menu opened them,
            // however deep the help chain went.
            if ((which != MENU_HELP) && (whichMenu != MENU_HELP) && (whichMenu != MENU_HELPTWO) && (whichMenu != MENU_OPTIONS) && (whichMenu != MENU_SCREENADJUST))
                lastMenu = whichMenu;
            whichMenu = which;

            inMenu = true;
            curMenuSel = 0;
            timeMenuAppeared = gameTime.TotalGameTime.TotalMilliseconds;

            if ((musicCue.IsPlaying) && (!musicCue.IsPaused)) musicCue.Pause();

            switch (which)
            {
                case MENU_PAUSE:
                    numMenuOptions = 3;
                    // Trial mode inserts the unlock entry just before the quit entry, which moves
                    // down one slot. The main menu below does the same.
                    if (trialMode) numMenuOptions = 4;
                    inOptions = false;
                    menuOptions[0] = "RESUME";
                    menuOptions[1] = "HELP & OPTIONS";
                    menuOptions[2] = "QUIT TO TITLE";
                    if (trialMode) 
                    {
                        menuOptions[2] = "UNLOCK FULL GAME";
                        menuOptions[3] = "QUIT TO TITLE";
                    }
                    break;

                case MENU_MAIN:
                    numMenuOptions = 6;
                    if (trialMode) numMenuOptions = 7;
                    inOptions = false;
                    menuOptions[0] = "PLAY GAME";
                    menuOptions[1] = "SURVIVAL MODE";
                    menuOptions[2] = "TIME ATTACK MODE";
                    menuOptions[3] = "HELP & OPTIONS";
                    menuOptions[4] = "VIEW RANKINGS";
                    menuOptions[5] = "QUIT TO DASHBOARD";
                    if (trialMode)
                    {
                        menuOptions[5] = "UNLOCK FULL GAME";
                        menuOptions[6] = "QUIT TO DASHBOARD";
                    }
                    break;

                case MENU_GAMESELECT:
                    numMenuOptions = 5;
                    inOptions = true;
                    if (kioskMode) 
                    {
                        hardcoreMode = false;
                        hardMode = false;
                        easyMode = false;
                    }
                    // IR entry is enabled only when gravity equals 0.12f exactly.
                    if (gravity == 0.12f)
                        IRenabled = true;
                    else
                        IRenabled = false;
                    menuOptions[0] = "START";
                    menuOptions[1] = "DIFFICULTY";
                    menuOptions[2] = "GAME MODE";
                    menuOptions[3] = "EXTEND";
                    menuOptions[4] = "BACK";
                    break;

                case MENU_OPTIONS:
                    numMenuOptions = 9;
                    inOptions = true;
                    menuOptions[0] = "VIBRATION";
                    menuOptions[1] = "MUSIC VOLUME";
                    menuOptions[2] = "SOUND VOLUME";
                    menuOptions[3] = "SCREEN ADJUSTMENT";
                    menuOptions[4] = "FERRET SQUEAK FREQUENCY";
                    menuOptions[5] = "RANK DISPLAY";
                    menuOptions[6] = "GRAVITY";
                    if (!gravityAdjustmentUnlocked) menuOptions[6] = "?????";
                    menuOptions[7] = "HOW TO PLAY";
                    menuOptions[8] = "BACK";
                    break;

                case MENU_GAMEOVER:
                    numMenuOptions = 2;
                    inOptions = false;
                    if ((survivalMode) || (caravanMode)) 
                    {
                        menuOptions[0] = "PLAY AGAIN";
                    }
                    else 
                    {
                        // Builds a label such as "CONTINUE FROM BOSS 3" when the player was at the
                        // stage end or in the boss fight, and "CONTINUE FROM STAGE 3" otherwise.
                        menuOptions[0] = "CONTINUE FROM ";
                        if ((leftEdgeAtWhere == stageLength) || (bossTime)) menuOptions[0] = menuOptions[0] + "BOSS ";
                        else menuOptions[0] = menuOptions[0] + "STAGE ";
                        menuOptions[0] = menuOptions[0] + stage.ToString();
                    }
                    menuOptions[1] = "QUIT";

                    // Game over stops the music outright rather than pausing it like the other
                    // menus, and clears any active pickup.
                    if (musicCue.IsPlaying) musicCue.Stop(AudioStopOptions.Immediate);

                    activePickup = 0;
                    break;

                case MENU_HELP:
                    numMenuOptions = 17;
                    inOptions = false;
                    menuOptions[0] = "TO CLEAR EACH STAGE, REACH THE END AND";
                    menuOptions[1] = "DEFEAT THE BOSS. IF YOU'RE UNABLE TO";
                    menuOptions[2] = "MOVE FORWARD, DEFEAT ENEMIES TO CONTINUE.";
                    menuOptions[3] = "";
                    menuOptions[4] = "PRESS THE LEFT/RIGHT TRIGGERS TO";
                    menuOptions[5] = "THROW FERRETS. THE HARDER THE PRESS,";
                    menuOptions[6] = "THE HARDER THE THROW.";
                    menuOptions[7] = "";
                    menuOptions[8] = "USE THE LEFT STICK TO MOVE THE HELICOPTER.";
                    menuOptions[9] = "USE THE RIGHT STICK TO SWING, OR CONTROL";
                    menuOptions[10] = "THE LENGTH OF THE BUNGEE CORD.";
                    menuOptions[11] = "";
                    menuOptions[12] = "LIFE WILL RECOVER AUTOMATICALLY, BUT DAMAGE";
                    menuOptions[13] = "TO THE HELICOPTER CANNOT BE REPAIRED.";
                    menuOptions[14] = "GAME OVER IF EITHER GAUGE REACHES ZERO.";
                    menuOptions[15] = "";
                    menuOptions[16] = "PRESS A FOR TIPS, OR B TO GO BACK";
                    // The cursor starts on the last line, the only entry meant to be chosen.
                    curMenuSel = 16;
                    if (musicCue.IsPlaying) musicCue.Pause();
                    break;

                case MENU_HELPTWO:
                    numMenuOptions = 17;
                    inOptions = false;
                    menuOptions[0] = "FERRETS CAN CANCEL ENEMY BULLETS AND";
                    menuOptions[1] = "MISSILES. THIS ALSO BOOSTS THE FEVER GAUGE.";
                    menuOptions[2] = "";
                    menuOptions[3] = "WHEN THE FEVER GAUGE IS FULL, PRESS LB OR RB";
                    menuOptions[4] = "TO ACTIVATE IT. FEVER SLOWS THE ACTION DOWN,";
                    menuOptions[5] = "AND DOUBLES THE COMBO TIMER WHILE ACTIVE.";
                    menuOptions[6] = "";
                    menuOptions[7] = "DEFEAT AN ENEMY BEFORE THE COMBO TIMER RUNS";
                    menuOptions[8] = "OUT TO EXTEND YOUR COMBO. LONGER COMBOS";
                    menuOptions[9] = "ARE THE KEY TO HIGHER SCORES.";
                    menuOptions[10] = "";
                    menuOptions[11] = "SURVIVAL MODE: LAST AS LONG AS POSSIBLE.";
                    menuOptions[12] = "TIME ATTACK: PICK UP NUMBER CHIPS TO RAISE";
                    menuOptions[13] = "THE MULTIPLIER, THEN GO FOR THE HIGH SCORE!";
                    menuOptions[14] = "FOR MORE INFO AND TIPS, VISIT GAMETIPS.EXAMPLE!";
                    menuOptions[15] = "";
                    menuOptions[16] = "BACK";
                    curMenuSel = 16;
                    break;

                case MENU_LAMEENDING:
                    numMenuOptions = 6;
                    inOptions = false;
                    menuOptions[0] = "This is where the ending should be,";
                    menuOptions[1] = "but it doesn't exist yet...sorry!";
                    menuOptions[2] = "See it soon on Xbox LIVE Indie Games";
                    menuOptions[3] = "for just 80 Microsoft Points ($1)!";
                    menuOptions[4] = "";
                    menuOptions[5] = "OK";
                    curMenuSel = 5;
                    break;

                case MENU_BUZZKILL:
                    numMenuOptions = 2;
                    inOptions = false;
                    if (musicCue.IsPlaying) musicCue.Pause();
                    menuOptions[0] = "UNLOCK FULL GAME";
                    menuOptions[1] = "GIVE UP ON EVERYTHING YOU CLAIM TO STAND FOR";
                    break;

                case MENU_PLEAFORMONEY:
                    numMenuOptions = 2;
                    inOptions = false;
                    menuOptions[0] = "UNLOCK FULL GAME";
                    curMenuSel = 0;
                    menuOptions[1] = "NOPE, I HATE SAVING AMERICA FROM TERRORISTS";
                    break;

                // No labels are set. The four entries are the three initials, all reset to 'A',
                // and whatever follows them.
                case MENU_NAMEENTRY:
					numMenuOptions = 4;
                    inOptions = false;
					if (musicCue.IsPlaying) musicCue.Stop(AudioStopOptions.Immediate);
					curMenuSel = 0;
					init[0] = init[1] = init[2] = 'A';
                    break;

                case MENU_JOIN:
                    numMenuOptions = 2;
                    inOptions = false;
                    menuOptions[0] = "ALLOW CONTROLLER " + joiningPlayer + " TO PILOT";
                    menuOptions[1] = "NOPE, GONNA DO IT MYSELF";
                    curMenuSel = 0;
                    break;

                case MENU_DROPOUT:
                    numMenuOptions = 2;
                    inOptions = false;
                    menuOptions[0] = "WE'RE IN THIS TOGETHER, ACTUALLY";
                    menuOptions[1] = "I'LL GO IT ALONE FROM HERE";
                    curMenuSel = 0;
                    break;

                case MENU_RANKING:
                    numMenuOptions = 5;
                    inOptions = false;
                    menuOptions[0] = "NORMAL MODE RANKING";
                    menuOptions[1] = "HARDCORE MODE RANKING";
                    menuOptions[2] = "SURVIVAL RANKING";
                    menuOptions[3] = "TIME ATTACK RANKING";
                    menuOptions[4] = "BACK";
                    curMenuSel = 0;
                    break;

                case MENU_SCREENADJUST:
                    numMenuOptions = 1;
                    menuOptions[0] = "PRESS A OR B TO EXIT";
                    curMenuSel = 0;
                    break;

                case MENU_VIEWRANKING:
                    numMenuOptions = 1;
                    menuOptions[0] = "PRESS A OR B TO EXIT";
                    curMenuSel = 0;
                    break;

                case MENU_IR:
                    numMenuOptions = 1;
                    menuOptions[0] = "PRESS A OR B TO EXIT";
                    curMenuSel = 0;
                    IR ir = new IR();
                    IRcode = "";
                    // A code is made only when playerRank is not -1. The difficulty set runs from
                    // 0 to 7: easy, normal and hard give 0, 1 and 2; the hardcore versions give 3,
                    // 4 and 5; survival gives 6 and time attack gives 7.
                    if (playerRank != -1)
                    {
                        int diffSet;

                        diffSet = 0;
                        if (survivalMode) diffSet = 6;
                        else if (caravanMode) diffSet = 7;
                        else if (hardcoreMode)
                        {
                            if (easyMode)
                                diffSet = 3;
                            else if (hardMode)
                                diffSet = 5;
                            else
                                diffSet = 4;
                        }
                        else if (easyMode)
                            diffSet = 0;
                        else if (hardMode)
                            diffSet = 2;
                        else
                            diffSet = 1;

                        String irString = ir.returnCode(diffSet, totalScore, initials, DateTime.Now);

                        // Splits the first 16 characters into four hyphenated groups, so
                        // "ABCDEFGHIJKLMNOP" becomes "ABCD-EFGH-IJKL-MNOP". Substring throws if
                        // irString is shorter than 16. The code is stored in the high-score table
                        // for the current mode at the player's rank.
                        IRcode = irString.Substring(0, 4) + "-" + irString.Substring(4, 4) + "-" + irString.Substring(8, 4) + "-" + irString.Substring(12, 4);
                        if (survivalMode) 
                        {
                            ShighScoresIR[playerRank] = IRcode;
                        }
                        else if (caravanMode)
                        {
                            ChighScoresIR[playerRank] = IRcode;
                        }
                        else if (hardcoreMode)
                        {
                            HhighScoresIR[playerRank] = IRcode;
                        }
                        else
                        {
                            highScoresIR[playerRank] = IRcode;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Closes the current menu, or goes to the menu it leads back to. Most routes go through
        /// SetupMenu, which may in turn update lastMenu.
        /// </summary>
        public void ExitMenu(GameTime gameTime)
        {
            informationString[0] = informationString[1] = "";

            switch (whichMenu)
            {
                case MENU_PAUSE:
                case MENU_JOIN:
                case MENU_DROPOUT:
                    paused = false;
                    inMenu = false;
                    if (musicCue.IsPaused) musicCue.Resume();
                    // Every stored timestamp listed here is shifted forward by the time spent
                    // paused, so these timers behave as if no time had passed. A 5000 ms pause
                    // moves each of them by 5000. timePaused must hold the moment the pause began.
                    double diffPause = gameTime.TotalGameTime.TotalMilliseconds - timePaused;
                    activePickupTimeExpires += diffPause;
                    timeRoundStarted += diffPause;
                    bossDelay += diffPause;
                    timeFerretAvailable += diffPause;
                    lastFerretThrown += diffPause;
                    lastEnemyGenerated += diffPause;
                    playerLastHit += diffPause;
                    heliLastHit += diffPause;
                    for (int j = 0; j < numberOfFerrets; j++)
                        ferrets[j].timeCreated += diffPause;
                    for (int j = 0; j < numberOfEnemies; j++)
                        enemies[j].timeActionStarted += diffPause;
                    break;

                case MENU_MAIN:
                    inMenu = false;
                    numberOfPlayers = 0;
                    break;

                // Returns to whichever menu opened the options, as recorded by SetupMenu.
                case MENU_OPTIONS:
                    SetupMenu(lastMenu, gameTime);
                    break;

                case MENU_GAMESELECT:
                case MENU_RANKING:
                case MENU_PLEAFORMONEY:
                    // Kiosk mode has no main menu to return to, so leaving these menus drops
                    // straight out of the menus.
                    if (!kioskMode)
                        SetupMenu(MENU_MAIN, gameTime);
                    else {
                        inMenu = false;
                        numberOfPlayers = 0;
                    }
                    break;

                case MENU_VIEWRANKING:
                    SetupMenu(MENU_RANKING, gameTime);
                    break;

                case MENU_HELP:
                case MENU_HELPTWO:
                    SetupMenu(MENU_OPTIONS, gameTime);
                    break;

                case MENU_SCREENADJUST:
                    // The first exit from screen adjustment goes to the main menu and sets the
                    // flag. Later exits return to the options.
                    if (!screenAdjustYet)
                    {
                        screenAdjustYet = true;
                        SetupMenu(MENU_MAIN, gameTime);
                    }
                    else
                        SetupMenu(MENU_OPTIONS, gameTime);
                    break;

                // These menus stay open. Leaving them is handled elsewhere.
                case MENU_GAMEOVER:
                case MENU_LAMEENDING:
                    inMenu = true;
                    break;

                case MENU_IR:
                    // After the final stage the sequence jumps to the ending. StartAttract
                    // advances attractUpto from ATTRACT_GOTOENDING before acting on it.
                    if (stage != 6)
                        SetupMenu(MENU_GAMEOVER, gameTime);
                    else {
                        bossTime = false;
                        inGame = false;
                        inMenu = false;
                        numberOfPlayers = 0;
                        attractUpto = ATTRACT_GOTOENDING;
                        StartAttract(gameTime);
                    }
                    break;

                // Backing out of name entry moves the cursor back one initial and stops at the
                // first.
                case MENU_NAMEENTRY:
                    inMenu = true;
                    curMenuSel--;
                    if (curMenuSel < 0) curMenuSel = 0;
                    break;
            }
        }
    }
}
