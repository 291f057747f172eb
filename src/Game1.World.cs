/*
 * Handles the world side of the game: terrain generation and ground-height lookup, point rotation,
 * shot aiming, keeping entity arrays compact, blast resolution and starting a new game. Entities
 * live in fixed arrays with a live count, and the remove methods shift later entries down so that
 * loops over index 0 to count-1 see only live entries. createExplosion is the centre of the file:
 * it damages and knocks back enemies, the helicopter and the player, spawns pickups, score tags
 * and particles, and then removes the exploded ferret or bullet. Many scratch values (u, a, mult,
 * diffBetweenPoints, tempx and others) are class fields shared between these methods rather than
 * locals.
 */
using System;
using System.IO.IsolatedStorage;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Color = Microsoft.Xna.Framework.Color;

namespace BFT
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
public partial class Game1 : Microsoft.Xna.Framework.Game
{

	/// <summary>
	/// Turns the offset from origin into an angle, adds rotation in radians, and rebuilds the
	/// offset at the same length. For example, point (1,0) about (0,0) with rotation π/2 gives
	/// about (0,1).
	/// </summary>
	public Vector2 RotateAboutOrigin(Vector2 point, Vector2 origin, float rotation) {
		u = point - origin;
		 // A zero offset has no direction to rotate, so the point is returned unchanged.
		 if (u == Vector2.Zero) {
				return point;
		}
        a = (float)Math.Atan2(u.Y, u.X);
        a += rotation;
       
        u = u.Length() * new Vector2((float)Math.Cos(a), (float)Math.Sin(a));
		 
		return u + origin;
	}
	
	/// <summary>
	/// Returns the ground Y under world X by interpolating between the terrain points on either
	/// side of x. Results are cached in groundLocation at 0.1-unit steps. An entry of -1 means the
	/// value has not been computed yet.
	/// </summary>
	private float whereIsTheGround(float x) {
		// Cache index: x = 12.34 gives (512.34 * 10) = 5123. Only x from -500 up to just under
		// 6500 has a slot. Anything outside that range returns 0.
		lookup = (int)((x+500) * 10);
		if (lookup > 69999 || lookup < 0) {
			return 0f;
		}
		
		if (groundLocation[lookup] == -1) {
			lowerPoint = 0;
			// Finds the first terrain point whose X is not less than x. If x lies past the last
			// point, -1 is returned and nothing is cached.
			while (x > terrainPoints[lowerPoint].X) {
				lowerPoint++;
				
				if (lowerPoint >= numberOfTerrainPoints) {
					
					return -1f;
				}
			}
			//det. diff from x and lowerpoint and use that to figure ground point
			lowerPoint--;
			// If x lies at or before the first point, the first segment is used.
			if (lowerPoint == -1) {
				lowerPoint = 0;
			}
			higherPoint = lowerPoint + 1;
			
			// Linear interpolation: with points (100,400) and (200,350), x = 150 gives pctDiffX
			// 0.5, diffY -25 and y 375.
			diffBetweenPoints = new Vector2(terrainPoints[higherPoint].X - terrainPoints[lowerPoint].X, terrainPoints[higherPoint].Y - terrainPoints[lowerPoint].Y);
			diffBetweenXandLowerX = x - terrainPoints[lowerPoint].X;
			pctDiffX = diffBetweenXandLowerX / diffBetweenPoints.X;
			diffY = pctDiffX * diffBetweenPoints.Y;
			y = terrainPoints[lowerPoint].Y + diffY;
			
			// The cache stores the height without groundYOffset, so changing the offset does not
			// make cached entries stale.
			groundLocation[lookup] = y;
			return y + groundYOffset;
		}
		
		return groundLocation[lookup] + groundYOffset;
		
	}
	
	/// <summary>
	/// Adds howMuch to the Y of every live bonus tag, bullet, enemy, ferret, pickup, particle and
	/// burst, and to heliPos. The player position is not moved here.
	/// </summary>
	private void changedGroundOffset(float howMuch) {
		i = 0;
		while (i < numberOfBonustags) {
			bonustags[i].position.Y += howMuch;
			i++;
		}
		i = 0;
		while (i < numberOfBullets) {
			bullets[i].position.Y += howMuch;
			i++;
		}
		i = 0;
		while (i < numberOfEnemies) {
			enemies[i].position.Y += howMuch;
			i++;
		}
		i = 0;
		while (i < numberOfFerrets) {
			ferrets[i].position.Y += howMuch;
			i++;
		}
		i = 0;
		while (i < numberOfPickups) {
			pickups[i].position.Y += howMuch;
			i++;
		}
		i = 0;
		while (i < particlesNumActive) {
			targetparticles[i].position.Y += howMuch;
			i++;
		}
		i = 0;
		while (i < burstsNumActive) {
			targetbursts[i].position.Y += howMuch;
			i++;
		}
		heliPos.Y += howMuch;
		
		
		
	}
	
	/// <summary>
	/// Order-preserving removal. Later ferrets move down one slot, so any stored ferret index above
	/// which now points one entry too far.
	/// </summary>
	private void removeFerret(int which) {
		if (which == numberOfFerrets - 1) {
			numberOfFerrets--;
			return;
		}
		
		for (int o = which; o < numberOfFerrets - 1; o++) {
			ferrets[o] = ferrets[o+1];
		}
		
		numberOfFerrets--;
		
	}
	
	/// <summary>
	/// Removes an enemy and keeps the ferret references to enemies by index valid. Ferrets aiming
	/// at it get target -2. Ferrets stuck to it explode.
	/// </summary>
	private void removeEnemy(int which, GameTime gameTime) {
		int b = 0;
		//target checking here
		for (b = 0; b < numberOfFerrets; b++) {
			if (ferrets[b].target == which) {
				ferrets[b].target = -2;
			}
			if (ferrets[b].attachedToEnemy == which) {
				// createExplosion with isFerret removes ferret b, which shifts the next ferret
				// into slot b. Stepping b back makes the loop examine that slot again.
				createExplosion(b, gameTime, true, false, ferrets[b].blastRadius);
				b--;
			}
		}
		
		if (which == numberOfEnemies - 1) {
			numberOfEnemies--;
			return;
		}
		
		// Each enemy moving from b+1 down to b has any ferret attachment or target that pointed at
		// b+1 renumbered to b. This is done in step with the shift so that every index stays
		// matched.
		for (b = which; b < numberOfEnemies - 1; b++) {
			enemies[b] = enemies[b+1];
			//target checking here
			for (int o = 0; o < numberOfFerrets; o++) {
				if (ferrets[o].attachedToEnemy == b + 1) {
					ferrets[o].attachedToEnemy = b;
				}
				if (ferrets[o].target == b + 1) {
					ferrets[o].target = b;
				}
			}
		}
		
		numberOfEnemies--;
		
	}
	
	/// <summary>
	/// Same shift-down removal as removeFerret, applied to bullets.
	/// </summary>
	private void removeBullet(int which) {
		if (which == numberOfBullets - 1) {
			numberOfBullets--;
			return;
		}
		
		for (int o = which; o < numberOfBullets - 1; o++) {
			bullets[o] = bullets[o+1];
		}
		
		numberOfBullets--;
		
	}
	
	private void removePickup(int which) {
		if (which == numberOfPickups - 1) {
			numberOfPickups--;
			return;
		}
		
		for (int o = which; o < numberOfPickups - 1; o++) {
			pickups[o] = pickups[o+1];
		}
		
		numberOfPickups--;
		
	}
	
	private void removeBonustag(int which) {
		if (which == numberOfBonustags - 1) {
			numberOfBonustags--;
			return;
		}
		
		for (int o = which; o < numberOfBonustags - 1; o++) {
			bonustags[o] = bonustags[o+1];
		}
		
		numberOfBonustags--;
		
	}
	
	/// <summary>
	/// Resolves a blast of the given radius. i is a ferret index when isFerret is set, a bullet
	/// index when isMissile is set, or -1 for a blast near the helicopter. Damage and knockback
	/// scale with distance from the blast centre.
	/// </summary>
	private void createExplosion(int i, GameTime gameTime, bool isFerret, bool isMissile, float blastRadius) {
		int tempx, tempy, n;
		float tempFloat;
		
		// A cluster ferret does no damage itself. It splits into five normal ferrets, appended at
		// the end of the array, with X velocity equal to the original's plus n-2 (so -2 to +2) and
		// zero Y velocity. The original is then removed, which shifts the new ferrets down one
		// slot.
		if (isFerret && ferrets[i].type == FERRET_CLUSTER) {
			for (n = 0; n < 5; n++) {
				ferrets[numberOfFerrets].position = ferrets[i].position;
				tempFloat = ferrets[i].velocity.X;
				tempFloat += n - 2;
				throwVelocity = 0f;
				ferrets[numberOfFerrets].velocity = new Vector2(tempFloat, 0f);
				ferrets[numberOfFerrets].rotation = 0f;
				ferrets[numberOfFerrets].color = Color.White;
				ferrets[numberOfFerrets].fuseTime = 0;
				ferrets[numberOfFerrets].timeCreated = gameTime.TotalGameTime.TotalMilliseconds;
				ferrets[numberOfFerrets].type = FERRET_NORMAL;
				ferrets[numberOfFerrets].HP = ENEMY_NORMAL;
				ferrets[numberOfFerrets].size = 1d;
				ferrets[numberOfFerrets].isStopped = false;
				ferrets[numberOfFerrets].whichTexture = ferrets[i].whichTexture;
				ferrets[numberOfFerrets].attachedToEnemy = -1;
				ferrets[numberOfFerrets].target = -1;
				ferrets[numberOfFerrets].blastRadius = 100f;
				numberOfFerrets++;
			}
			removeFerret(i);
			return;
		}
		
		posToUse = Vector2.Zero;
		hpToUse = 0;
		velToUse = Vector2.Zero;
		// isFerret i contains the number of the ferret that exploded
		if (isFerret) {
			// Position, power and velocity are copied before removal, because removeFerret below
			// reuses slot i for a different ferret.
			posToUse = ferrets[i].position;
			hpToUse = ferrets[i].HP;
			velToUse = ferrets[i].velocity;
		} else if (isMissile) {
			posToUse = bullets[i].position;
			hpToUse = bullets[i].HP;
			velToUse = bullets[i].velocity;
		} else if (i == -1) {
			posToUse = heliPos;
			// Jitters the -1 blast around heliPos; X moves by -40 to +39.
			posToUse.X += rand.Next(80) - 40;
			posToUse.Y += rand.Next(60) - ENEMY_NORMAL;
		}
		
		float dist = 0f;
		if (isFerret) {
			removeFerret(i);
		}
		int n2;
		for (n = 0; n < numberOfEnemies; n++) {
			diffBetweenPoints = Vector2.Subtract(enemies[n].position, posToUse);
			dist = Vector2.Distance(enemies[n].position, posToUse);
			// Enemies in the ACTION_DIG_DUG state are untouched. Enemies digging up or down are
			// first snapped to the ground height.
			if (dist < blastRadius && enemies[n].lastAction != ACTION_DIG_DUG) {
				if (enemies[n].lastAction == ACTION_DIG_UP || enemies[n].lastAction == ACTION_DIG_DOWN) {
					enemies[n].position.Y = whereIsTheGround(enemies[n].position.X);
				}
				alreadyDead = false;
				// Falloff: radius 100 and distance 40 give 60/110 ≈ 0.545. Even at the centre the
				// factor is only about 0.909.
				mult = (blastRadius - dist) / (blastRadius * 1.1f);
				CalcAudioPosition(enemies[n].position.X);
				if (activePickup == PICKUP_QUADDAMAGE) {
					mult *= 4f;
					soundBank.PlayCue("quad-hit", listener ,emitter);
				}
				if (enemies[n].HP > 0) {
					// With hpToUse 20 and mult 0.545, the damage is round(10.9) = 11, which scores
					// 1100 points outside caravan mode.
					tempx = (int)Math.Round(hpToUse * mult);
					enemies[n].HP -= tempx;
					if (!caravanMode) {
						scorePoints((int)(tempx * 100f), false);
					}
					if (!feverActive && feverHP < feverHPmax) {
						// Fever gain shrinks as the stage rises: the factor is 1 at stage 1 and
						// 0.8 at stage 3.
						feverHP += (int)(hpToUse * playerSize * (1 - (0.1f * (stage -1))));
						if (feverHP >= feverHPmax) {
							feverHP = feverHPmax;
							soundBank.PlayCue("fever-max");
							if (!usedFeverYet) {
								usedFeverYet = true;
								subtitleDisplayTimeStart = gameTime.TotalGameTime.TotalMilliseconds;
								subtitleDisplayTimeEnd = subtitleDisplayTimeStart + 3000d;
								subtitleTextOne = "Fever gauge is full! Press LB or RB!";
							}
						}
					}
					enemies[n].attackedFramesAgo = 0;
					if (enemies[n].HP <= 0) {
						incKills();
						if (!caravanMode) {
						rank += (.00375f + (combo) * .000225f) * rankMultiplier;
						}
						if (enemies[n].type == ENEMY_NINJA) {
							soundBank.PlayCue("ninja-death", listener ,emitter);
						} else if (enemies[n].type == ENEMY_HEAVY) {
							soundBank.PlayCue("heavy-dead", listener ,emitter);
						} else if (enemies[n].type == ENEMY_DIGGER) {
							soundBank.PlayCue("rifle-dead", listener ,emitter);
						} else if (enemies[n].type == ENEMY_TLB) {
							soundBank.PlayCue("ferret-explode", listener ,emitter);
						} else {
							soundBank.PlayCue("enemy-death", listener ,emitter);
						}
						if (caravanMode) {
							if (numberOfBonustags < MENU_MAIN) {
							bonustags[numberOfBonustags].age = 0;
							bonustags[numberOfBonustags].position = enemies[n].position;
							bonustags[numberOfBonustags].score = combo;
							bonustags[numberOfBonustags].label = "x";
							numberOfBonustags++;
							}
						}
						tempx = rand.Next(1000);
						// && binds tighter than ||, so the roll is forced to 0 in three cases: the
						// final boss, a blimp in hardcore mode, and caravan mode. A drop then
						// depends only on there being no active pickup.
						if (finalBoss || enemies[n].type == ENEMY_BLIMP && hardcoreMode || caravanMode) {
							tempx = 0;
						}
						if (tempx < pickupChanceOutOfThousand && activePickup == 0) {
							// After a drop, the chance is reset to the value of PICKUP_QUADDAMAGE.
							pickupChanceOutOfThousand = PICKUP_QUADDAMAGE;
							bool found = false;
							// Picks a random pickup slot among stage types, or among 5 in survival
							// mode. A slot is rejected if its spawn count is 2 above any other
							// slot's, or 1 above any other unless it is slot stage-1. This keeps
							// the drop counts level.
							while (!found){
								found = true;
								tempx = rand.Next(stage);
								tempy = stage;
								if (survivalMode) {
									tempx = rand.Next(5);
									tempy = 5;
								}
								for (n2 = 0; n2 < tempy; n2++){
									if (pickupsSpawned[tempx] >= pickupsSpawned[n2] + 2 || (pickupsSpawned[tempx] >= pickupsSpawned[n2] + 1 && tempx != stage-1)) {
										found = false;
									}
								}
							}
							pickups[numberOfPickups].whichPickup = tempx + PICKUP_QUADDAMAGE;
							// The PICKUP_EXPLODE type is swapped for quad damage once timeUp is
							// set, except in survival mode.
							if (pickups[numberOfPickups].whichPickup == PICKUP_EXPLODE && timeUp && !survivalMode) {
								pickups[numberOfPickups].whichPickup = PICKUP_QUADDAMAGE;
							}
							pickups[numberOfPickups].accel = 0f;
							pickups[numberOfPickups].age = 0d;
							pickups[numberOfPickups].hitGround = false;
							if (!caravanMode) {
								pickups[numberOfPickups].isChip = false;
								pickups[numberOfPickups].chipValue = 0;
							} else {
								pickups[numberOfPickups].isChip = true;
								// Chip value falls with the player's distance from the kill. For
								// example, a distance of 200 gives 3, and fever doubles that to 6.
								tempFloat = Vector2.Distance(playerPos, enemies[n].position);
								if ( tempFloat < 110f) {
									pickups[numberOfPickups].chipValue = 5;
								} else if ( tempFloat < 190f) {
									pickups[numberOfPickups].chipValue = 4;
								} else if ( tempFloat < 270f) {
									pickups[numberOfPickups].chipValue = 3;
								} else if ( tempFloat < 350f) {
									pickups[numberOfPickups].chipValue = 2;
								} else {
									pickups[numberOfPickups].chipValue = 1;
								}
								if (feverActive) {
									pickups[numberOfPickups].chipValue *= 2;
								}
							}
							if (finalBoss) {
								pickups[numberOfPickups].whichPickup = PICKUP_WHITEFLAG;
								pickups[numberOfPickups].age = -600;
							}
							pickups[numberOfPickups].color = Color.White;
							pickups[numberOfPickups].position = enemies[n].position;
							if (finalBoss) {
								pickups[numberOfPickups].position.X -= 5;
							}
							pickups[numberOfPickups].velocity = enemies[n].velocity;
							if (enemies[n].type == ENEMY_BLIMP && hardcoreMode) {
								pickups[numberOfPickups].whichPickup = PICKUP_1UP;
								pickups[numberOfPickups].velocity = Vector2.Zero;
							}
							numberOfPickups++;
							pickupsSpawned[tempx]++;
							
						} else {
							// Each failed roll raises the next drop chance by FERRET_CLUSTER minus
							// stage.
							pickupChanceOutOfThousand += FERRET_CLUSTER - stage;
						}
					} else {
						CalcAudioPosition(enemies[n].position.X);
						if (enemies[n].type == ENEMY_NINJA) {
							soundBank.PlayCue("ninja-hurt", listener ,emitter);
						} else if (enemies[n].type == ENEMY_HEAVY) {
							soundBank.PlayCue("heavy-hurt", listener ,emitter);
						} else if (enemies[n].type == ENEMY_DIGGER) {
							soundBank.PlayCue("rifle-hurt", listener ,emitter);
						} else if (enemies[n].type == ENEMY_TLB) {
							soundBank.PlayCue("ferret-explode", listener ,emitter);
						} else {
							soundBank.PlayCue("enemy-hurt", listener ,emitter);
						}
					}
				} else {
					alreadyDead = true;
				}
				// diffNml is a vector of length 30 pointing from the blast to the enemy. It is
				// then scaled by the falloff and divided by the type's weight.
				nml = 30f / dist;
				diffNml = diffBetweenPoints * nml;
				// Immovable enemy types are knocked back only once they are dead. Flinching starts
				// only if the enemy was alive before this blast.
				if (!enemyProp[enemies[n].type - ENEMY_NORMAL].noMovement || enemies[n].HP <= 0) {
					enemies[n].velocity =  (diffNml * mult ) / enemyProp[enemies[n].type - ENEMY_NORMAL].weight;
					if (!alreadyDead) {
						enemies[n].lastAction = ACTION_FLINCHING;
						enemies[n].timeActionStarted = gameTime.TotalGameTime.TotalMilliseconds;
					}
				}
				// Overkill below -11 HP, or any kill during fever, turns the enemy into 240 red
				// particles and a 1000-point "gibs!" tag.
				if (enemies[n].HP < -11 || (enemies[n].HP < 0 && feverActive)) {
					// Called with the number of particles about to be added.
					removeParticlesIfNecessary(240);
					if (!caravanMode) {
						if (numberOfBonustags < MENU_MAIN) {
							scorePoints(1000, true);
							bonustags[numberOfBonustags].age = 0;
							bonustags[numberOfBonustags].position = enemies[n].position;
							bonustags[numberOfBonustags].score = 1000;
							bonustags[numberOfBonustags].label = "gibs!";
							numberOfBonustags++;
						}
					}
					for (n2 = 0; n2 < 240; n2++) {
						targetparticles[particlesNumActive].position = enemies[n].position;
						targetparticles[particlesNumActive].velocity = enemies[n].velocity;
						// Clamping downward Y velocity to zero makes the gibs start level or
						// rising.
						if (targetparticles[particlesNumActive].velocity.Y > 0f) {
							targetparticles[particlesNumActive].velocity.Y = 0f;
						}
						targetparticles[particlesNumActive].velocity.X += ((rand.Next(ATTRACT_STORY) - MENU_MAIN) * 0.075f);
						targetparticles[particlesNumActive].velocity.Y += ((rand.Next(ATTRACT_STORY) - 175) * 0.075f);
						targetparticles[particlesNumActive].color = Color.Red;
						targetparticles[particlesNumActive].timeCreated = gameTime.TotalGameTime.TotalMilliseconds;
						targetparticles[particlesNumActive].size = 0.95f;
						targetparticles[particlesNumActive].fadeOut = false;
						particlesNumActive++;
					}
					CalcAudioPosition(enemies[n].position.X);
					soundBank.PlayCue("splat", listener ,emitter);
					removeEnemy(n, gameTime);
					// removeEnemy shifted the next enemy into slot n, so n is stepped back to
					// process that enemy as well.
					n--;
				}
			}
		}
		
		dist = Vector2.Distance(heliPos, posToUse);
		tempFloat = .7f;
		if (hardcoreMode) {
			tempFloat = .4f;
		}
		// The helicopter is hit only within 0.7 of the radius, or 0.4 in hardcore mode.
		// Invincibility and a finished round block the hit.
		if (dist < blastRadius * tempFloat && activePickup != PICKUP_INVINCIBLE && !roundOver) {
			// heliLastHit is set into the future below, so the grace period is 1000 ms plus any
			// stun time.
			if (heliLastHit < gameTime.TotalGameTime.TotalMilliseconds - 1000) {
				diffBetweenPoints = Vector2.Subtract(heliPos, posToUse);
				// With radius 100, distance 35 and hpToUse 20: mult = 35/80 = 0.4375, so the
				// helicopter damage tempx is (int)17.5 = 17.
				mult = ((blastRadius * .7f) - dist) / (blastRadius * .8f);
				if (heliHP > 0 && !roundOver) {
					if (!hurtYourselfYet) {
						if (isFerret) {
							hurtYourselfYet = true;
							subtitleDisplayTimeStart = gameTime.TotalGameTime.TotalMilliseconds;
							subtitleDisplayTimeEnd = subtitleDisplayTimeStart + 3000d;
							subtitleTextOne = "Watch out for your own explosions!";
						}
					}
					CalcAudioPosition(heliPos.X);
					tempx = (int)(hpToUse * mult * 2);
					noMiss = false;
					if (!hardcoreMode) {
						heliHP -= tempx;
					} else {
						// Hardcore mode costs exactly one HP per hit, whatever the damage.
						heliHP--;
					}
					
					soundBank.PlayCue("heli-hit", listener ,emitter);
					if (caravanMode) {
						cantMoveFrames = tempx * 7;
					}
					if (hardcoreMode) {
						cantMoveFrames = 60;
						comboFrames = 1;
					}
					if (!caravanMode) {
					rank -= tempx * .0075f;
					}
					if (hardcoreMode) {
						rank -= tempx * .015f;
					}
					curVibeAmount = tempx * .06f; 
					if (curVibeAmount > 1f) {
						curVibeAmount = 1f;
					}
					if (heliHP < 0) {
						heliHP = 0;
					}
					if (heliHP <= 0 && !caravanMode) {
						heliDead = true;
						cordPos = heliPos;
						cordVelocity.X = rand.Next(4) - 2;
						roundOver = true;
						timeRoundEnded = gameTime.TotalGameTime.TotalMilliseconds;
					}
					if (tempx > 0) {
						// cantMoveFrames is converted to milliseconds at about 16.67 ms per frame:
						// 60 frames gives 1000 ms.
						heliLastHit = gameTime.TotalGameTime.TotalMilliseconds + cantMoveFrames * 16.666666f;
					}
					if (hardcoreMode) {
					// Hardcore and caravan modes share one hit timer between the helicopter and
					// the player, so one hit protects both.
					heliLastHit += 1000d;
					playerLastHit = heliLastHit;
					}
					if (caravanMode) {
						playerLastHit = heliLastHit;
					}
					// Pushes the helicopter 15 units times mult away from the blast.
					dist = 15f / dist;
					diffNml = diffBetweenPoints * dist;
					heliPos += diffNml * mult;
				}
			}
		}
		
		dist = Vector2.Distance(playerPos, posToUse);
		tempFloat = .7f;
		if (hardcoreMode) {
			tempFloat = .4f;
		}
		
		if (dist < blastRadius * tempFloat && activePickup != PICKUP_INVINCIBLE && !roundOver) {
			if (playerLastHit < gameTime.TotalGameTime.TotalMilliseconds - 1000) {
				diffBetweenPoints = Vector2.Subtract(playerPos, posToUse);
				mult = ((blastRadius * .7f) - dist) / (blastRadius * .8f);
				if (HP > 0f && !playerDead) {
					if (!hurtYourselfYet) {
						if (isFerret) {
							hurtYourselfYet = true;
							subtitleDisplayTimeStart = gameTime.TotalGameTime.TotalMilliseconds;
							subtitleDisplayTimeEnd = subtitleDisplayTimeStart + 3000d;
							subtitleTextOne = "Watch out for your own explosions!";
						}
					}
					// The player takes 1.4 times the scaled power, against 2 times for the
					// helicopter.
					tempx = (int)(hpToUse * mult * 1.4f);
					noMiss = false;
					if (!hardcoreMode) {
						HP -= tempx;
					} else {
						HP--;
					}
					if (!caravanMode) {
					rank -= tempx * .0075f;
					}
					if (hardcoreMode) {
						rank -= tempx * .015f;
					}
					curVibeAmount = tempx * .06f; 
					if (curVibeAmount > 1f) {
						curVibeAmount = 1f;
					}
					// While inGame is false, a blast never brings HP below 1.
					if (!inGame && HP < 1f) {
						
						HP = 1f;
					}
					if (caravanMode) {
						cantMoveFrames = tempx * 7;
					}
					if (hardcoreMode) {
						cantMoveFrames = 60;
						comboFrames = 1;
					}
					CalcAudioPosition(playerPos.X);
					// safetyNet is set true in StartGame. Outside hardcore mode, the first lethal
					// blast leaves 1 HP and uses the net up.
					if (HP <= 0 && !hardcoreMode && safetyNet) {
						safetyNet = false;
						HP = 1f;
					}
					if (HP <= 0f && !caravanMode) {
						playerDead = true;
						HP = 0f;
						roundOver = true;
						timeRoundEnded = gameTime.TotalGameTime.TotalMilliseconds;
						
						soundBank.PlayCue("dude-dead", listener ,emitter);
					} else if (HP >= 12f) {
						soundBank.PlayCue("dude-hurt", listener ,emitter);
					} else {
						soundBank.PlayCue("dude-hurtbad", listener ,emitter);
					}
					
					if (tempx > 0) {
						playerLastHit = gameTime.TotalGameTime.TotalMilliseconds + cantMoveFrames * 16.666666f;
					}
					if (hardcoreMode) {
					playerLastHit += 1000d;
					heliLastHit = playerLastHit;
					}
					if (caravanMode) {
						heliLastHit = playerLastHit;
					}
					lastdist = tempx;
					nml = 0f;
					// While the helicopter lives, the blast swings the cord instead of moving the
					// player. The push is capped at 0.15 and points along the blast source's X
					// velocity. After the helicopter dies, the player is knocked back directly.
					if (!heliDead) {
						nml = .8f / dist;
						if (nml > .15f) {
							nml = .15f;
						}
						if (velToUse.X < 0f) {
							nml *= -1f;
						}
						cordAngleV += nml * (tempx / 10f);
					} else {
						nml = 30f / dist;
						diffNml = diffBetweenPoints * nml;
						playerVelocity = (diffNml * mult) / 1.20f;
					}
					removeParticlesIfNecessary(tempx);
					// Spawns one blood particle per point of damage taken, drifting sideways in
					// the swing direction.
					for (n2 = 0; n2 < tempx; n2++) {
						targetparticles[particlesNumActive].position = playerPos;
						targetparticles[particlesNumActive].velocity.Y = 0f;
						targetparticles[particlesNumActive].velocity.X = nml * 50;
						targetparticles[particlesNumActive].velocity.X += ((rand.Next(FERRET_NORMAL) - 5) * 0.025f);
						targetparticles[particlesNumActive].velocity.Y += ((rand.Next(FERRET_NORMAL) - 5) * 0.007f);
						targetparticles[particlesNumActive].color = Color.Red;
						targetparticles[particlesNumActive].timeCreated = gameTime.TotalGameTime.TotalMilliseconds;
						targetparticles[particlesNumActive].size = 0.85f;
						targetparticles[particlesNumActive].fadeOut = false;
						particlesNumActive++;
					}
				}
			}
		}
		CalcAudioPosition(posToUse.X);
		soundBank.PlayCue("explode", listener ,emitter);
		if (isFerret && rand.Next(ferretSoundFreqOutOf) == 0) {
			soundBank.PlayCue("ferret-explode", listener ,emitter);
		}
		numParticles = 0;
		// Later checks override earlier ones. For example, a bird missile first gets 40 particles,
		// then 250.
		if (isFerret) {
			numParticles = MENU_MAIN;
		}
		if (isMissile) {
			numParticles = 40;
		}
		if (isMissile && bullets[i].isBird) {
			numParticles = 250;
		}
		if (i == -1) {
			numParticles = 25;
		}
		if (i != -1 && bullets[i].isFerret) {
			numParticles = MENU_MAIN;
		}
		if (numParticles > 0) {
			removeParticlesIfNecessary(numParticles);
		}
		// PARTICLES
		float xf, yf, yMin, yMax, xMin, xMax, xDiff, yDiff;
		long xi, yi;
		TargetParticle p = new TargetParticle();
		for (n = 0; n < numParticles; n++) {
			xi = rand.Next(MENU_OPTIONS);
			yi = rand.Next(MENU_OPTIONS);
			// xf and yf are the random draws divided by 100. The position is the centre -3 plus xf
			// times 6. The velocity uses 2*xf - 1, so xf 0.5 gives no horizontal motion.
			xf = xi / 100f;
			yf = yi / 100f;
			yMin = posToUse.Y - 3f;
			yMax = posToUse.Y + 3f;
			xMin = posToUse.X - 3f;
			xMax = posToUse.X + 3f;
			xDiff = xMax - xMin;
			yDiff = yMax - yMin;
			p.position = Vector2.Zero;
			p.position.X = xMin + xf * xDiff;
			p.position.Y = yMin + yf * yDiff;
			xf *= 2f;
			yf *= 2f;
			xf--;
			yf--;
			p.velocity = Vector2.Zero;
			// The speed scales with resolution: resX 1280 and xf 1 give 1280 * 0.012 = 15.36.
			p.velocity.X = resX * 0.03f * xf * 2 * 0.2f;
			p.velocity.Y = resY * 0.03f * yf * 2 * 0.2f;
			p.color = Color.White;
			p.fadeOut = false;
			if (isFerret) {
				// The first 50 ferret particles are red, those from 50 up to MENU_MAIN are brown,
				// and the rest stay white.
				if (n < 50) {
					p.color = Color.Red;
				} else if (n < MENU_MAIN) {
					p.color = Color.Brown;
				}
			} else if (isMissile || i == -1) {
				p.color = Color.DarkGray;
				p.fadeOut = true;
				if (i != -1) {
					if (bullets[i].isFerret) {
						if (n < 50) {
							p.color = Color.Red;
						} else if (n < MENU_MAIN) {
							p.color = Color.Brown;
						}
						p.fadeOut = false;
					}
					if (bullets[i].isBird) {
						p.color = Color.Red;
						p.fadeOut = false;
					}
				}
			}
			p.timeCreated = gameTime.TotalGameTime.TotalMilliseconds;
			p.size = .95f;
			targetparticles[particlesNumActive] = p;
			
			particlesNumActive++;
		}
		
		//TARGET BURSTS
		// BURSTS
		TargetBurst b;
		b.size = 1d;
		// The burst is stored in screen space: the scroll position leftEdgeAtWhere is subtracted
		// and then transform is applied.
		posToUse.X -= leftEdgeAtWhere;
		transform(ref posToUse.X, ref posToUse.Y);
		b.position = posToUse;
		b.age = 0;
		b.color = Color.White;
		targetbursts[burstsNumActive] = b;
		burstsNumActive++;
		// The bullet is removed last because bullets[i] is read during the particle setup above.
		if (isMissile) {
			removeBullet(i);
		}
	}
	
	
	/// <summary>
	/// Builds the terrain as points from x = -500 to past stageLength + 1200. Spacing is 50 to
	/// MENU_MAIN + 49, and heights run from 330 to 449.
	/// </summary>
	public void generateTerrain(int stageLength) {
		numberOfTerrainPoints = 0;
		// The random generator is replaced by one with a fixed seed: a constant seed for the story
		// attract screen, or a stage-based seed elsewhere. The same stage then gets the same
		// terrain, and later draws on rand follow from that seed. Survival mode uses an unseeded
		// generator.
		if (attractUpto == ATTRACT_STORY && showGame) {
			rand = new Random(1111);
		} else if (!survivalMode) {
			rand = new Random(764 + stage);
		} else {
			rand = new Random();
		}
		
		for (int c = -500; c < stageLength + 1200; ) {
			int increment = rand.Next(MENU_MAIN) + 50; 
			int yPos = rand.Next(120) + 330;
			
			terrainPoints[numberOfTerrainPoints] = new Vector2(c, yPos);
			c += increment;
			numberOfTerrainPoints++;
		}
	}
	
	/// <summary>
	/// Returns a velocity of about shotSpeed pointing from whichever point has the larger Y toward
	/// the one with the smaller Y, whatever the argument order.
	/// </summary>
	private Vector2 findShotVector(Vector2 point1, Vector2 point2, float shotSpeed) {
		if (point2.Y > point1.Y) {
			y1 = point1.Y;
			y2 = point2.Y;
			x1 = point1.X;
			x2 = point2.X;
		} else {
			y1 = point2.Y;
			y2 = point1.Y;
			x1 = point2.X;
			x2 = point1.X;
		}
		// For (0,0) and (3,4) at speed 10: length 5.2, mult about 1.923, result about (-5.77,
		// -7.69). The added 0.2 keeps the length above zero.
		a = x2-x1;
		b = y2-y1;
		//how many pixels away are these two vectors
		length = Math.Abs(Math.Sqrt(a*a + b*b)) + .2f;
		//now what's the total currentspeed
		mult = shotSpeed / (float)length;
		//normalize the vectors into ones that apply to our speed
		
		result = new Vector2( (float)a * -1f, (float)b * -1f) * mult;
		
		return result;
		
		
	}
	
	/// <summary>
	/// Resets the per-game state and starts the first round. Caravan mode starts at stage 4.
	/// </summary>
	public void StartGame(GameTime gameTime) {
		hurtYourselfYet = false;
		usedFeverYet = false;
		showGame = false;
		attractUpto = ATTRACT_SCORES;
		stage = 0;
		scoreWhenStageStarted = 0;
		if (caravanMode) {
			stage = 4;
		}
		
		// Later lines override earlier ones. Hard plus hardcore gives 1.1, but easy overrides
		// hard, so easy plus hardcore gives 0.4.
		rankMultiplier = 1f;
		if (hardMode) rankMultiplier = 1.5f;
		if (hardcoreMode && !hardMode) rankMultiplier = 0.8f;
		if (hardMode && hardcoreMode) rankMultiplier = 1.1f;
		if (easyMode && !hardcoreMode) rankMultiplier = 0.5f;
		if (easyMode && hardcoreMode) rankMultiplier = 0.4f;
		
		HPmax = 50f;
		heliHPmax = 300;
		if (easyMode) {
			HPmax = 75f;
			heliHPmax = 450;
		}
		safetyNet = true;
		
		totalScore = 0;
		continuesTaken = 0;
		bossTime = false;
		leftEdgeAtWhere = 0;
		feverHP = 0;
		rank = 0f;
		maxRank = 0f;
		minRank = 0f;
		initScript();
		
		// These hardcore values are applied after initScript and replace the normal HP limits set
		// above.
		if (hardcoreMode) {
			HP = 3f;
			HPmax = 7f;
			heliHP = 5;
			heliHPmax = 9;
			bonusLivesAwarded = 0;
		}
		
		// StartRound runs while inGame is still false from the previous state. inGame is set true
		// only afterwards.
		StartRound(gameTime);
		
		informationString[0] = "";
		informationString[1] = "";
		inGame = true;
	}
}
}
