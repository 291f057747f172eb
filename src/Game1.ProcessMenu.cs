/*
 * Turns the current menu selection into game state changes and menu transitions, and applies
 * left/right option adjustments. ProcessMenu branches on whichMenu and then on curMenuSel. Each
 * branch either calls SetupMenu to open another menu, starts or resumes play, or returns to the
 * attract sequence by clearing inGame, inMenu and numberOfPlayers. Resuming shifts every stored
 * timestamp by the paused duration. Name entry commits a finished set of initials into the score
 * table for the current mode. AdjustOptions changes a setting in place for the highlighted row
 * without leaving the menu.
 */
namespace BFT {
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Audio;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.GamerServices;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;
    using Microsoft.Xna.Framework.Media;
    using System;

    public partial class Game1 : Game
    {	// Handle menu input
		/// <summary>
		/// Acts on the entry in curMenuSel for the menu in whichMenu, so curMenuSel must already
		/// hold the confirmed row. Menus with no matching case do nothing, and the same menu stays
		/// up.
		/// </summary>
		public void ProcessMenu (GameTime gameTime)
        {
			
			// Both information lines are cleared on every confirm, so text from an earlier
			// selection does not linger into the next menu.
			informationString [0] = informationString [1] = "";
				
			// The game does not play when the menu is on
			
			switch (whichMenu) {
			
			// === IN GAME PAUSED MENU ===
				// Resume / Options / Quit Game / Quit Game
				case MENU_PAUSE: switch (curMenuSel) {
					// Resume
					case 0: paused = false;
						inMenu = false;
						// Timers are stored as absolute TotalGameTime milliseconds, so the time
						// spent paused is added to each one to keep it from elapsing during the
						// pause. For example, paused at 10000 ms and resumed at 13000 ms gives
						// 3000, so a pickup due to expire at 12000 now expires at 15000.
						double diffPaused = gameTime.TotalGameTime.TotalMilliseconds - timePaused;
						activePickupTimeExpires += diffPaused;
						timeRoundStarted += diffPaused;
						bossDelay += diffPaused;
						timeFerretAvailable += diffPaused;
						lastFerretThrown += diffPaused;
						lastEnemyGenerated += diffPaused;
						playerLastHit += diffPaused;
						heliLastHit += diffPaused;
						// Only the first numberOfFerrets and numberOfEnemies entries are shifted,
						// since those counts bound the live objects in each array.
						for (int i=0;i<numberOfFerrets;i++) {
							ferrets[i].timeCreated += diffPaused;
						}
						for (int i=0;i<numberOfEnemies;i++) {
							enemies[i].timeActionStarted += diffPaused;
						}
						break;
					
					// Options
					case 1:
						SetupMenu (MENU_OPTIONS, gameTime);
						break;
					
					// Quit Game
					case 2:
						// In the full game this returns to the title attract screen. In trial mode
						// the same row opens the Marketplace instead.
						if (!trialMode) {
							inGame = false;
							inMenu = false;
							attractUpto = ATTRACT_TITLE;
							attractFrame = 0;
							numberOfPlayers = 0;
						}
						else {
							// Opens the Marketplace only if the signed-in gamer whose PlayerIndex
							// matches activePlayer has purchase privilege. Otherwise result stays
							// false and a two-line notice is shown, time-stamped with
							// notificationTime.
							bool result = false;
							foreach (SignedInGamer gamer in Gamer.SignedInGamers) {
								PlayerIndex psi = gamer.PlayerIndex;
								if (activePlayer == psi && gamer.Privileges.AllowPurchaseContent == true) {
									result = true;
									Guide.ShowMarketplace (activePlayer);
								}
							}
							if (result == false) {		
								notificationTime = gameTime.TotalGameTime.TotalMilliseconds;
								notificationString[0] = "Your profile is not signed into Xbox LIVE.";
								notificationString[1] = "Please connect to Xbox LIVE and try again.";
							}
						}
						break;
					
					// Quit Game
					case 3:
						// Resets attractFrame and jumps attractUpto to the title so the attract
						// sequence restarts from its beginning.
						inGame = false;
						inMenu = false;
						attractFrame = 0;
						attractUpto = ATTRACT_TITLE;
						numberOfPlayers = 0;
						break;
				}
				break;
			
			// === MAIN MENU ===
			// Play game / Options / Quit
				case MENU_MAIN: switch (curMenuSel) {
					case 0: 
						// Clears both special modes before the game select screen, so a normal
						// game starts even after Survival or Time Attack was played.
						caravanMode = false;
						survivalMode = false;
					
					
						SetupMenu (MENU_GAMESELECT, gameTime);
						break;
					
					// Survival
					case 1:						
						// Each special mode sets its own flag and clears every other mode flag,
						// including the difficulty flags, before StartGame. In trial mode only a
						// notice is set and the menu stays open.
						if (!trialMode) {
							survivalMode = true;
							hardMode = false;
							easyMode = false;
							caravanMode = false;
							hardcoreMode = false;
							
							StartGame (gameTime);
							inMenu = false;
						}
						else {
							notificationTime = gameTime.TotalGameTime.TotalMilliseconds;
							notificationString[0] = "Please unlock the full game to";
							notificationString[1] = "enjoy Survival Mode!";
						}
							
						break;

					// Time Attack					
					case 2:
						if (!trialMode) {
							survivalMode = false;
							hardMode = false;
							easyMode = false;
							caravanMode = true;
							hardcoreMode = false;
								
							StartGame (gameTime);
							inMenu = false;
						}
						else {
							notificationTime = gameTime.TotalGameTime.TotalMilliseconds;
							notificationString[0] = "Please unlock the full game to";
							notificationString[1] = "enjoy Time Attack Mode!";
						}
							

						break;
						
					// Options
					case 3:  			
						SetupMenu (MENU_OPTIONS, gameTime);
						break;

					// Ranking
					case 4:  			
						SetupMenu (MENU_RANKING, gameTime);
						break;
					
					// Quit Game
					case 5:  						
						// Exit closes the game only in the full version. A trial player is offered
						// the Marketplace instead.
						if (!trialMode)
							Exit ();
						else {
							bool result = false;
							foreach (SignedInGamer gamer in Gamer.SignedInGamers) {
								PlayerIndex psi = gamer.PlayerIndex;
								if (activePlayer == psi && gamer.Privileges.AllowPurchaseContent == true) {
									result = true;
									Guide.ShowMarketplace (activePlayer);
								}
							}
							if (result == false) {		
								notificationTime = gameTime.TotalGameTime.TotalMilliseconds;
								notificationString[0] = "Your profile is not signed into Xbox LIVE.";
								notificationString[1] = "Please connect to Xbox LIVE and try again.";
								}
						}
						break;
					case 6:
						SetupMenu (MENU_PLEAFORMONEY, gameTime);  						
						break;
				}
				break;
				
				
				// === IN GAME SELECTION MENU  ===
				// Quit Game 
				
				// Processing selections
				case MENU_GAMESELECT: switch (curMenuSel) {
					// 1P game
					case 0: caravanMode = false;
						survivalMode = false;
						// inMenu is cleared after StartGame returns, so StartGame runs while the
						// menu is still flagged as open.
						StartGame (gameTime);
						inMenu = false;
						break;
					
					// Back
					case 4: 
						// In kiosk mode, Back drops straight to attract with no players instead of
						// returning to the main menu.
						if (!kioskMode)
							SetupMenu (MENU_MAIN, gameTime);
						else {
							inMenu = false;
							numberOfPlayers = 0;
						}						
						break;
				}
				break;
				
			// === RANKING MENU ===
				case MENU_RANKING:
					// Rows 0 to 3 pick which ranking table to show through rankingToView. Any
					// higher row is Back.
					if (curMenuSel < 4) {
						rankingToView = curMenuSel;
						SetupMenu (MENU_VIEWRANKING, gameTime);  
					}
					else {
						SetupMenu (MENU_MAIN, gameTime);  
					}
				
				break;
				
				
			// === VIEW RANKING ===
					case MENU_VIEWRANKING:SetupMenu (MENU_RANKING, gameTime);
					break;
				
			// === OPTIONS MENU ===
				case MENU_OPTIONS: switch (curMenuSel) {
					
					// Screen position
					case 3:  
						SetupMenu (MENU_SCREENADJUST, gameTime); 
						break;
						
					// Help
					case 7: 					
						SetupMenu (MENU_HELP, gameTime);  
						break;
					case 8:
						// lastMenu holds the menu that opened Options, so this row returns to
						// either the pause menu or the main menu.
						SetupMenu (lastMenu, gameTime);  
						break;
					
					}
					break;
					
				
				case MENU_SCREENADJUST: 
						// The first pass through screen adjust continues to the main menu and sets
						// screenAdjustYet. Every later visit returns to Options.
						if (!screenAdjustYet) {
							screenAdjustYet = true;
							SetupMenu (MENU_MAIN, gameTime);
						}
						else {
							SetupMenu (MENU_OPTIONS, gameTime);
						}
					
					break;
				
			// === ONLINE RANKING ===
				case MENU_IR: 
					// Stage 6 leads to the ending through the attract sequence rather than to the
					// game over menu. The same check repeats after name entry when the online step
					// is skipped.
					if (stage != 6) 
						SetupMenu (MENU_GAMEOVER, gameTime);
					else {
						bossTime = false;
						inGame = false;
						inMenu = false;
						numberOfPlayers = 0;
						
						attractUpto = ATTRACT_GOTOENDING;
						StartAttract(gameTime);
					}
					

					break;
				
				// Processing selections
				case MENU_GAMEOVER: switch (curMenuSel) {
					// New Game 
					case 0:

					inMenu = false;
					// A continue lowers stage by one, counts the continue and zeroes the score
					// before StartRound rebuilds the round. Hardcore also resets health and the
					// bonus life count.
					stage--;
					continuesTaken++;
					totalScore = 0;
					feverHP = 0;
					safetyNet = true;
					if (hardcoreMode) {
						HP = 3;
						HPmax = 7;
						heliHP = 5;
						heliHPmax = 9;
						
						bonusLivesAwarded = 0;
					}
								
						
					StartRound (gameTime);

					break;
					// Quit
					case 1: inGame = false;
						inMenu = false;
						attractFrame = 0;
						numberOfPlayers = 0;
						break;
						
				}
				break;
				
				// Info
				case MENU_HELP: 
					SetupMenu (MENU_HELPTWO, gameTime);
					break;
					
					// Info
				case MENU_HELPTWO: 
					SetupMenu (MENU_OPTIONS, gameTime);
					break;
				
				// Quit
				case MENU_LAMEENDING:
					inGame = false;
					inMenu = false;
					attractFrame = 0;
					numberOfPlayers = 0;
					break;
					
				// The purchase row behaves like the other Marketplace rows. Any other row resumes
				// exactly as the pause menu does, and also sets rank and maxRank to 500.
				case 106: 
					switch (curMenuSel) {
						case 0:

							bool result = false;
							foreach (SignedInGamer gamer in Gamer.SignedInGamers) {
								PlayerIndex psi = gamer.PlayerIndex;
								if (activePlayer == psi && gamer.Privileges.AllowPurchaseContent == true) {
									result = true;
									Guide.ShowMarketplace (activePlayer);
								}
							}
							if (result == false) {		
								notificationTime = gameTime.TotalGameTime.TotalMilliseconds;
								notificationString[0] = "Your profile is not signed into Xbox LIVE.";
								notificationString[1] = "Please connect to Xbox LIVE and try again.";
							}
							break;
						
						default: paused = false;
						inMenu = false;
						double diffPaused = gameTime.TotalGameTime.TotalMilliseconds - timePaused;
						activePickupTimeExpires += diffPaused;
						timeRoundStarted += diffPaused;
						bossDelay += diffPaused;
						timeFerretAvailable += diffPaused;
						lastFerretThrown += diffPaused;
						lastEnemyGenerated += diffPaused;
						playerLastHit += diffPaused;
						heliLastHit += diffPaused;
						for (int i=0;i<numberOfFerrets;i++) {
							ferrets[i].timeCreated += diffPaused;
						}
						for (int i=0;i<numberOfEnemies;i++) {
							enemies[i].timeActionStarted += diffPaused;
						}
								rank = 500;
						maxRank = 500;
						break;
					}
					
					break;
					
					
					
				// Row 0 offers the Marketplace and any other row exits the game.
				case MENU_PLEAFORMONEY: 
					switch (curMenuSel) {
						case 0: 
						bool result = false;
						foreach (SignedInGamer gamer in Gamer.SignedInGamers) {
							PlayerIndex psi = gamer.PlayerIndex;
							if (activePlayer == psi && gamer.Privileges.AllowPurchaseContent == true) {
								result = true;
								Guide.ShowMarketplace (activePlayer);
							}
						}
						if (result == false) {		
							notificationTime = gameTime.TotalGameTime.TotalMilliseconds;
							notificationString[0] = "Your profile is not signed into Xbox LIVE.";
							notificationString[1] = "Please connect to Xbox LIVE and try again.";
						}
						break;
						
						// Quit
						default:
							Exit ();
							break;
								
						}
						break;
						
				// === ENTERING INITIALS ===
				case MENU_NAMEENTRY:
					// Each confirm advances to the next initial, so the entry is committed once
					// curMenuSel reaches 4.
					curMenuSel++;
					if (curMenuSel == 4) {
						// The standard table, or the H table in hardcore, is chosen only when
						// neither Time Attack (caravanMode) nor Survival is active. The C and S
						// tables hold no difficulty or stage columns.
						if (!caravanMode && !survivalMode) {
							if (!hardcoreMode) {
								// Entries from playerRank down are shifted one slot toward index
								// 6, and the old index 6 entry is overwritten. With playerRank 2,
								// slots 6..3 receive 5..2, and the new score goes into slot 2. The
								// arrays therefore need at least seven entries, and playerRank
								// must be within 0..6.
								for (i = 6; i > playerRank; i--) {
									highScores[i] = highScores[i-1];
									highScoresDifficulty[i] = highScoresDifficulty[i-1];
									highScoresInit[i] = highScoresInit[i-1];
									highScoresStage[i] = highScoresStage[i-1];
									highScoresIR[i] = highScoresIR[i-1];
								}
								highScores[playerRank] = totalScore;
								// Difficulty is stored as 2 for hard, 1 for normal (neither flag
								// set) and 0 for easy.
								if (hardMode) highScoresDifficulty[playerRank] = 2;
								else if (!easyMode) highScoresDifficulty[playerRank] = 1;
								else highScoresDifficulty[playerRank] = 0;
								// The three characters in init are joined into the stored initials
								// and also copied to initials. The IR slot starts empty for the
								// new entry.
								highScoresInit[playerRank] = init[0].ToString() + init[1].ToString() + init[2].ToString();
								highScoresStage[playerRank] = stage;
								highScoresIR[playerRank] = "";
								initials = highScoresInit[playerRank];
							}
							else {
								for (i = 6; i > playerRank; i--) {
									HhighScores[i] = HhighScores[i-1];
									HhighScoresDifficulty[i] = HhighScoresDifficulty[i-1];
									HhighScoresInit[i] = HhighScoresInit[i-1];
									HhighScoresStage[i] = HhighScoresStage[i-1];
									HhighScoresIR[i] = HhighScoresIR[i-1];
								}
								HhighScores[playerRank] = totalScore;
								if (hardMode) HhighScoresDifficulty[playerRank] = 2;
								else if (!easyMode) HhighScoresDifficulty[playerRank] = 1;
								else HhighScoresDifficulty[playerRank] = 0;
								HhighScoresInit[playerRank] = init[0].ToString() + init[1].ToString() + init[2].ToString();
								HhighScoresStage[playerRank] = stage;
								HhighScoresIR[playerRank] = "";
								initials = HhighScoresInit[playerRank];
							}
						}
						else if (caravanMode) {
							for (i = 6; i > playerRank; i--) {
								ChighScores[i] = ChighScores[i-1];
								ChighScoresInit[i] = ChighScoresInit[i-1];
								ChighScoresIR[i] = ChighScoresIR[i-1];
							}
							ChighScores[playerRank] = totalScore;
							ChighScoresInit[playerRank] = init[0].ToString() + init[1].ToString() + init[2].ToString();
							ChighScoresIR[playerRank] = "";
							initials = ChighScoresInit[playerRank];
						}
						else if (survivalMode) {
							for (i = 6; i > playerRank; i--) {
								ShighScores[i] = ShighScores[i-1];
								ShighScoresInit[i] = ShighScoresInit[i-1];
								ShighScoresIR[i] = ShighScoresIR[i-1];
							}
							ShighScores[playerRank] = totalScore;
							ShighScoresInit[playerRank] = init[0].ToString() + init[1].ToString() + init[2].ToString();
							ShighScoresIR[playerRank] = "";
							initials = ShighScoresInit[playerRank];
						}
						
						// With IRenabled the online ranking menu comes next, and its own handler
						// then picks game over or the ending.
						if (IRenabled)
							SetupMenu (MENU_IR, gameTime);
						else if (stage != 6)
							SetupMenu (MENU_GAMEOVER, gameTime);
						else {
							bossTime = false;
							inGame = false;
							inMenu = false;
							numberOfPlayers = 0;
							
							attractUpto = ATTRACT_GOTOENDING;
							StartAttract(gameTime);
						}
					}
					break;
						
			// === 108: 1 PLAYER GAME === (for wii)
			// === 109: 2 PLAYER GAME === (for wii)				
				case MENU_JOIN: case MENU_DROPOUT: {
					paused = false;
					inMenu = false;
					double diffPaused = gameTime.TotalGameTime.TotalMilliseconds - timePaused;
					activePickupTimeExpires += diffPaused;
					timeRoundStarted += diffPaused;
					bossDelay += diffPaused;
					timeFerretAvailable += diffPaused;
					lastFerretThrown += diffPaused;
					lastEnemyGenerated += diffPaused;
					playerLastHit += diffPaused;
					heliLastHit += diffPaused;
					for (int i=0;i<numberOfFerrets;i++) {
						ferrets[i].timeCreated += diffPaused;
					}
					for (int i=0;i<numberOfEnemies;i++) {
						enemies[i].timeActionStarted += diffPaused;
					}
					
					if (curMenuSel == 0) numberOfPlayers = 2; else numberOfPlayers = 1;

					
					break;
				}
					
					
					
					
									
			}			
		}
		
		
		//Changing options
		public void AdjustOptions (bool increase) {
			// Only the options menu and the game select menu have adjustable rows. Any other menu
			// ignores the call.
			switch (whichMenu) {
				// Options
					case MENU_OPTIONS: switch (curMenuSel) {
						// Vibration toggles on either direction.
						case 0:  if (vibration == true) vibration = false; else vibration = true;
							break;

						// Music volume
						case 1: 
						
							// After the 0.1 step, the volume is scaled by 10, rounded and divided
							// back to snap it to a tenth. For example, 0.7 + 0.1 gives 0.8000001,
							// which becomes 8 and then 0.8. It is then clamped to 0..1 before the
							// category volume is applied.
							if (increase == true ) musicVolume+=0.1f;
								else musicVolume-=0.1f;
							musicVolume *= 10;
						
							musicVolume = (int) Math.Round(musicVolume);
						
							musicVolume /= 10;
						
						
							if (musicVolume > 1) musicVolume = 1;
							if (musicVolume < 0) musicVolume = 0;
						
							musicCategory.SetVolume(musicVolume);
							
							break;
						case 2: 
							
							if (increase == true ) soundVolume+=0.1f;
								else soundVolume-=0.1f;
							soundVolume *= 10;
						
							soundVolume = (int) Math.Round(soundVolume);
						
							soundVolume /= 10;
						
						
							if (soundVolume > 1) soundVolume = 1;
							if (soundVolume < 0) soundVolume = 0;
						
							// The sound effects volume uses the same snapping and clamping as
							// music, applied to the effects category.
							category.SetVolume(soundVolume);
						
							break;
						case 4:
							// Increasing lowers the value by 2, then the fix-ups pin it to the
							// steps 1, 2, 4, 6, 8 and 99999. For example, 1 decreased gives 3,
							// which becomes 2. 8 decreased gives 10, which becomes 99999. 99999
							// increased gives 99997, which becomes 8. 1 increased gives -1, which
							// becomes 1.
							if (increase == true ) ferretSoundFreqOutOf-=2; else ferretSoundFreqOutOf+=2;
						
							if (ferretSoundFreqOutOf <= 0) ferretSoundFreqOutOf =1;
							if (ferretSoundFreqOutOf == 3) ferretSoundFreqOutOf =2;
							if (ferretSoundFreqOutOf == 99997) ferretSoundFreqOutOf =8;
							if (ferretSoundFreqOutOf >= 10) ferretSoundFreqOutOf = 99999;
						
							break;
						
						case 5: // Draw Ranking
							if(increase == true) drawRank = true; else drawRank = false;
							break;
						
						case 6:
							// The gravity row does nothing until gravityAdjustmentUnlocked is set.
							if (gravityAdjustmentUnlocked == false) {
								break;
							}
							// Gravity moves one step along 0, 0.012, 0.06, 0.12, 0.24, 1.2 and 12,
							// matched by exact equality. A value outside this list, or at either
							// end, is left unchanged.
							if (increase == true) {
								if (gravity == 0) gravity = 0.012f;
								else if (gravity == 0.012f) gravity = 0.06f;
								else if (gravity == 0.06f) gravity = 0.12f;
								else if (gravity == 0.12f) gravity = 0.24f;
								else if (gravity == 0.24f) gravity = 1.2f;
								else if (gravity == 1.2f) gravity = 12;
							}
							else {
								if (gravity == 12) gravity = 1.2f;
								else if (gravity == 1.2f) gravity = 0.24f;
								else if (gravity == 0.24f) gravity = 0.12f;
								else if (gravity == 0.12f) gravity = 0.06f;
								else if (gravity == 0.06f) gravity = 0.012f;
								else if (gravity == 0.012f) gravity = 0;
							}
							break;
						
						
			
						}
						break;
					
					
					case MENU_GAMESELECT: switch (curMenuSel) {
						// Difficulty
						case 1: 					
							// The two flags encode three levels: easy, normal (neither) and hard.
							// Increasing moves easy to normal to hard and stops there. Decreasing
							// reverses this and stops at easy.
							if(increase == true) { if (easyMode == true) easyMode = false; else if (hardMode == false) hardMode = true; }
							else { if (hardMode == true) hardMode = false; else if (easyMode == false) easyMode = true; }
							break;				
					
						// Hardcore Mode
						case 2: 
							if (increase == true) hardcoreMode = true;
							else hardcoreMode = false;
							break;
							
						// Extend Type
						case 3: 
							// extendType is clamped to 0..3, then first, second and every are set
							// from it. A value of -1 leaves that slot unset, and type 3 sets all
							// three to -1.
							if (increase == true) extendType++; else extendType--;
						
							if (extendType < 0) extendType = 0;
							if (extendType > 3) extendType = 3;
						
						
							switch (extendType) {
							case 0:first = 1000000;
								second = 3000000;
								every = -1;
								break;
						
							case 1: first = 1000000;
								second = 2000000;
								every = 2000000;
								break;
						
							case 2: first = 2000000;
								second = -1;
								every = -1;
								break;
						
							case 3: 
								first = -1;
								second = -1;
								every = -1;
								break;
						}	
																	
							break;
					}	
						
						
						
					break;
					
					
			}
		}
    }
}
