/*
 * Draws one frame of play: DrawWorld paints back to front (sky, mountains, clouds, ground, then
 * pickups and enemies unless showGame is set, then cord, dude and helicopter, then ferrets,
 * bullets, particles, bursts, bonus tags and a white flash), and DrawHUD lays text and gauges over
 * it. Each reads a millisecond clock from gameTime and a running flag that is false while paused
 * or in a menu. Several counters (walk frames, rotor frame, ferret spin, particle fade, tag age,
 * nuke frames, score and fever counters) advance here only while running, so they stop during a
 * pause. Most positions have leftEdgeAtWhere subtracted for scrolling and then pass through
 * transform before reaching spriteBatch.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BFT
{
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
        //BEGIN game world: sky to nuke flash, with the per-frame bookkeeping nothing else does
        private void DrawWorld(GameTime gameTime)
        {
            double now = gameTime.TotalGameTime.TotalMilliseconds;
            bool running = !paused && !inMenu;
            // blink flips every 80 ms, so anything hidden on it shows for 80 ms and then vanishes
            // for 80 ms.
            bool blink = ((int)(now / 80)) % 2 == 0;
            // Clamps stage to 1..5 for the per-stage tables: stage 0 draws as 1, stage 7 as 5.
            int stageToUse = Math.Max(1, Math.Min(5, stage));
            Vector2 mid = new Vector2(0.5f, 0.5f);

            // world position (x not yet scrolled), pixels per texel, origin as a fraction of the texture
            void DrawSprite(Texture2D tex, Vector2 pos, Vector2 scale, float rot, Vector2 originFrac, bool flipped, Color c)
            {
                // Only x is scrolled here, since callers pass unscrolled positions; transform then
                // rewrites the pair in place into the coordinates spriteBatch draws at.
                float px = pos.X - leftEdgeAtWhere, py = pos.Y;
                transform(ref px, ref py);
                // The origin is a fraction of the texture, so mid centres the sprite on pos, and
                // rotation and flipping turn about that point.
                spriteBatch.Draw(tex, new Vector2(px, py), null, c, rot, new Vector2(tex.Width * originFrac.X, tex.Height * originFrac.Y), scale,
                    flipped ? SpriteEffects.FlipHorizontally : SpriteEffects.None, 0f);
            }
            // pixels per texel for a texture drawn worldWidth playfield units wide
            float Fit(Texture2D tex, float worldWidth)
            {
                // Example: a 400-texel cloud asked to span 200 units at scaleFactor 2 gets 200 * 2
                // / 400 = 1 pixel per texel.
                return worldWidth * scaleFactor / tex.Width;
            }

            //sky and mountains
            spriteBatch.Draw(stageToUse >= 4 ? skyDusk : skyDay, fullScreen, bgColorToUse[stageToUse - 1]);
            // Only the y of the mountain band goes through transform; mx is discarded because x
            // comes from bgLeftEdgeAtWhere in screen pixels.
            float mx = 0, my = bgPosition.Y;
            transform(ref mx, ref my);
            // Two screen-wide copies side by side tile the mountains; they cover the screen only
            // while bgLeftEdgeAtWhere lies between 0 and resX.
            for (int k = 0; k < 2; k++)
            {
                // Height keeps the texture's aspect at screen width: a 512x256 image at resX 1280
                // is 1280 * 256 / 512 = 640 pixels tall, by integer division.
                spriteBatch.Draw(bgMountains, new Rectangle(k * resX - bgLeftEdgeAtWhere, (int)my, resX, bgMountains.Height * resX / bgMountains.Width), bgMountainsColor);
            }

            //clouds (already in on-screen playfield units)
            for (int k = 0; k < numberOfClouds; k++)
            {
                float cx = clouds[k].position.X, cy = clouds[k].position.Y;
                transform(ref cx, ref cy);
                drawTex = cloud[clouds[k].whichTexture];
                // Fit gives a uniform scale, so the cloud spans 200 times its size in playfield
                // units, centred on its position.
                spriteBatch.Draw(drawTex, new Vector2(cx, cy), null, clouds[k].color, 0f, new Vector2(drawTex.Width, drawTex.Height) * 0.5f,
                    Fit(drawTex, 200f * clouds[k].size), SpriteEffects.None, 0f);
            }

            //ground (DrawLine's ground branch reads stage)
            int savedStage = stage;
            // stage is swapped for the clamped value only during the ground pass and restored
            // right after, so the rest of the frame sees the real stage.
            stage = stageToUse;
            for (int k = 0; k < numberOfTerrainPoints - 1; k++)
            {
                // A segment is skipped only when it lies wholly left or wholly right of the window
                // leftEdgeAtWhere to leftEdgeAtWhere + horizontalPixels; with a window of 0..800,
                // a segment from 790 to 830 is still drawn.
                if (terrainPoints[k + 1].X < leftEdgeAtWhere || terrainPoints[k].X > leftEdgeAtWhere + horizontalPixels)
                    continue;
                DrawGround(new Vector2(terrainPoints[k].X - leftEdgeAtWhere, terrainPoints[k].Y + groundYOffset),
                    new Vector2(terrainPoints[k + 1].X - leftEdgeAtWhere, terrainPoints[k + 1].Y + groundYOffset), Color.White, 1);
            }
            stage = savedStage;

            if (!showGame)
            {
                //pickups, drawn in their hitbox square, blinking before they expire
                float side = pickup[0].Width * 1.425f * scaleFactor;
                // side is a square edge in pixels, taken from the first pickup texture; each
                // pickup is scaled per axis to fill it, so textures of any size draw the same.
                for (int k = 0; k < numberOfPickups; k++)
                {
                    // Once age passes 510 the pickup is hidden on every other blink phase.
                    if (pickups[k].age > 510 && blink)
                        continue;
                    // chipValue counts from 1; other pickups index the pickup array by their
                    // offset from PICKUP_QUADDAMAGE.
                    if (pickups[k].isChip)
                        drawTex = chip[pickups[k].chipValue - 1];
                    else if (pickups[k].whichPickup == PICKUP_WHITEFLAG)
                        drawTex = leaderWhiteFlag;
                    else
                        drawTex = pickup[pickups[k].whichPickup - PICKUP_QUADDAMAGE];
                    DrawSprite(drawTex, pickups[k].position, new Vector2(side / drawTex.Width, side / drawTex.Height), 0f, mid, false, pickups[k].color);
                }

                //enemies, centred on their hitbox; every walker is drawn at enemy-normal's size times its own
                float es = scaleFactor * playerSize;
                // es is pixels per texel for enemy-normal at size 1; every enemy box below is
                // built from it.
                for (int k = 0; k < numberOfEnemies; k++)
                {
                    // Enemies in ACTION_DIG_DUG are not drawn at all.
                    if (enemies[k].lastAction == ACTION_DIG_DUG)
                        continue;
                    // The walk frame runs 0..31 and is advanced before e is read, so this frame's
                    // texture uses the new value; frame / 4 picks walk textures 0 to 7, each held
                    // four drawn frames.
                    if (running && enemies[k].lastAction == ACTION_WALKING)
                        enemies[k].animationFrame = (enemies[k].animationFrame + 1) % 32;

                    Enemy e = enemies[k];
                    float sz = (float)e.size;
                    bool right = e.velocity.X > 0;
                    // For eight frames after a hit the tint alternates: frames 0, 1, 4 and 5 are
                    // red, and 2, 3, 6 and 7 use the enemy's own colour.
                    drawColor = (e.attackedFramesAgo < 8 && e.attackedFramesAgo % 4 < 2) ? Color.Red : e.color;

                    // Blimps skip the texture choice and box sizing below and draw at a uniform
                    // scale of scaleFactor * blimpSize.
                    if (e.type == ENEMY_BLIMP)
                    {
                        // Only bw * .025, a fortieth of it, is used, to nudge the blimp left of
                        // its position.
                        float bw = blimp.Width * scaleFactor * blimpSize * .16f;
                        DrawSprite(blimp, new Vector2(e.position.X - bw * .025f, e.position.Y), new Vector2(scaleFactor * blimpSize), 0f, mid, right, drawColor);
                        continue;
                    }

                    // The plain enemy set is the default; the chain below swaps in a whole set per
                    // type, with rocket and turret enemies sharing one.
                    Texture2D tNormal = enemyNormal, tAim = enemyAiming, tFlinch = enemyFlinching, tDead = enemyDead;
                    Texture2D[] tWalk = enemyWalking;
                    // A normal enemy draws as the leader, with a crown added below, only in the
                    // final boss outside hard mode.
                    bool leader = e.type == ENEMY_NORMAL && finalBoss && !hardMode;
                    if (e.type == ENEMY_ROCKET || e.type == ENEMY_TURRET)
                    {
                        tNormal = RenemyNormal; tAim = RenemyAiming; tFlinch = RenemyFlinching; tDead = RenemyDead; tWalk = RenemyWalking;
                    }
                    else if (e.type == ENEMY_DIGGER)
                    {
                        tNormal = RIenemyNormal; tAim = RIenemyAiming; tFlinch = RIenemyFlinching; tDead = RIenemyDead; tWalk = RIenemyWalking;
                    }
                    else if (e.type == ENEMY_HEAVY)
                    {
                        tNormal = HenemyNormal; tAim = HenemyAiming; tFlinch = HenemyFlinching; tDead = HenemyDead; tWalk = HenemyWalking;
                    }
                    else if (leader)
                    {
                        tNormal = leaderNormal; tAim = leaderAiming; tFlinch = leaderFlinching; tDead = leaderDead; tWalk = leaderWalking;
                    }

                    // Ninja textures go in priority order: dead, flinching, sword out, jumping,
                    // landing, walking, else normal.
                    if (e.type == ENEMY_NINJA)
                    {
                        drawTex = ninjaNormal;
                        if (e.HP <= 0) drawTex = ninjaDead;
                        else if (e.lastAction == ACTION_FLINCHING) drawTex = ninjaFlinching;
                        else if (e.swordOut) drawTex = ninjaSlashing;
                        else if (e.lastAction == ACTION_JUMPING) drawTex = ninjaJumping;
                        else if (e.lastAction == ACTION_LANDING) drawTex = ninjaLanding;
                        else if (e.lastAction == ACTION_WALKING) drawTex = ninjaWalking;
                    }
                    else if (e.type == ENEMY_TLB)
                    {
                        // The TLB gets no red tint; during the eight hit frames it swaps to its
                        // white texture instead, which is why drawColor goes back to its plain
                        // colour.
                        drawTex = ferretTLB;
                        if (e.attackedFramesAgo < 8) drawTex = ferretTLBwhite;
                        else if (e.lastAction == ACTION_SHOOTING) drawTex = ferretTLBattack;
                        drawColor = e.color;
                    }
                    else
                    {
                        // Priority here is dead, then flinching, walking and shooting, else
                        // normal.
                        drawTex = tNormal;
                        if (e.HP <= 0) drawTex = tDead;
                        else if (e.lastAction == ACTION_FLINCHING) drawTex = tFlinch;
                        else if (e.lastAction == ACTION_WALKING) drawTex = tWalk[e.animationFrame / 4];
                        else if (e.lastAction == ACTION_SHOOTING) drawTex = tAim;
                    }

                    // Every texture is stretched to enemy-normal's box times size, with heavies
                    // 1.5 times wider; with enemyNormal 40x60, es 2 and size 1 the box is 80x120
                    // pixels, so a 50-texel-wide dead texture gets an x scale of 1.6.
                    float ew = enemyNormal.Width * es * sz * (e.type == ENEMY_HEAVY ? 1.5f : 1f);
                    float eh = enemyNormal.Height * es * sz;
                    // The centre is lifted by a small share of the enemy's height in playfield
                    // units: for 60 texels at size 1, 60 * .23 * .125 = 1.725 units.
                    Vector2 ep = new Vector2(e.position.X, e.position.Y - enemyNormal.Height * sz * .23f * .125f);
                    DrawSprite(drawTex, ep, new Vector2(ew / drawTex.Width, eh / drawTex.Height), 0f, mid, right, drawColor);
                    // eh is in pixels, so dividing by scaleFactor turns it back into playfield
                    // units; half of it puts the crown's centre on the sprite's top edge.
                    if (leader)
                        DrawSprite(leaderCrown, new Vector2(ep.X, ep.Y - eh / scaleFactor * 0.5f), new Vector2(Fit(leaderCrown, 14f * sz)), 0f, mid, right, Color.White);
                    if (e.type == ENEMY_NINJA && e.swordOut)
                    {
                        // The sword fills its hitbox: both corners are scrolled and transformed
                        // separately, and the screen rectangle is their difference.
                        int sx1 = e.swordBox.X - leftEdgeAtWhere, sy1 = e.swordBox.Y, sx2 = e.swordBox.Right - leftEdgeAtWhere, sy2 = e.swordBox.Bottom;
                        transform(ref sx1, ref sy1);
                        transform(ref sx2, ref sy2);
                        spriteBatch.Draw(sword, new Rectangle(sx1, sy1, sx2 - sx1, sy2 - sy1), null, Color.White, 0f, Vector2.Zero,
                            right ? SpriteEffects.FlipHorizontally : SpriteEffects.None, 0f);
                    }
                }
            }

            //the cord, the dude and the helicopter; in the story the dude hangs straight down from heliPos
            Vector2 heliAt = showGame ? new Vector2(400f, 210f) : heliPos;
            // The dude's rotation below is dudeAngle - 1.57, so this value gives a rotation of
            // zero and he hangs upright in the story.
            float dudeAngle = showGame ? 1.57f : playerHitboxRotate;
            Vector2 dudePos = showGame ? heliAt + new Vector2(0f, cordLength) : playerPos;
            // A dead helicopter leaves the cord's top at cordPos instead of following heliAt.
            Vector2 cordStart = heliDead ? cordPos : heliAt;
            // When the player is dead, the cord's end lies cordLength along cordAngle from its
            // start.
            Vector2 cordEnd = playerDead ? cordStart + new Vector2((float)Math.Cos(cordAngle), (float)Math.Sin(cordAngle)) * cordLength : dudePos;
            float ax = cordStart.X - leftEdgeAtWhere, ay = cordStart.Y, bx = cordEnd.X - leftEdgeAtWhere, by = cordEnd.Y;
            transform(ref ax, ref ay);
            transform(ref bx, ref by);
            // Start, length and angle are measured after transform, so DrawCord gets screen
            // pixels; the angle is Atan2 of the transformed difference.
            DrawCord((int)ax, (int)ay, (int)Vector2.Distance(new Vector2(ax, ay), new Vector2(bx, by)), (float)Math.Atan2(by - ay, bx - ax), Color.Black);

            float ds = scaleFactor * playerSize;
            // A dead player uses the dead texture; otherwise the live dude is skipped on every
            // other blink phase while the invincible pickup is active.
            if (playerDead)
            {
                // The dead texture is scaled to the live dude's size and anchored at its bottom
                // centre; like the live sprite it is flipped when not facing left.
                DrawSprite(dudeDead, playerPos, new Vector2(dude.Width * ds / dudeDead.Width, dude.Height * ds / dudeDead.Height), 0f, new Vector2(0.5f, 1f), !dudeFacingLeft, Color.White);
            }
            else if (activePickup != PICKUP_INVINCIBLE || blink)
            {
                // the cord holds the dude where playerHitbox puts it: body beside the cord end, three quarters above it
                float ofx = (dudeFacingLeft ? 0.7f : -0.775f) * scaleFactor * .11f;
                // At scaleFactor 1 facing left, ofx is 0.077 and ofy is -0.1125, so the origin
                // becomes (0.423, 0.6125) of the texture; facing right, ofx is -0.08525 and origin
                // x is 0.58525.
                float ofy = -0.25f * scaleFactor * .45f;
                DrawSprite(dude, dudePos, new Vector2(ds), dudeAngle - 1.57f, new Vector2(0.5f - ofx, 0.5f - ofy), !dudeFacingLeft, Color.White);
            }

            // The rotor cycles four frames, one per drawn frame, and freezes when the helicopter
            // is dead or the game is not running.
            if (running && !heliDead)
                heliAnimationFrame = (heliAnimationFrame + 1) % 4;
            // hw only sets the facing-dependent nudge below: the body shifts left by 0.225 hw, or
            // right by 0.25 hw when it last moved right.
            float hw = heli[0].Width * scaleFactor * heliSize * .16f;
            // For one second after heliLastHit the helicopter flashes red on blink phases, but
            // never in the story.
            drawColor = (!showGame && now < heliLastHit + 1000 && blink) ? Color.Red : Color.White;
            drawTex = heli[heliAnimationFrame];
            // Each rotor frame is scaled to frame 0's size, so frames of differing dimensions draw
            // alike.
            DrawSprite(drawTex, new Vector2(heliAt.X - hw * .225f + (heliLastMovedRight ? hw * .475f : 0f), heliAt.Y),
                new Vector2(heli[0].Width * scaleFactor * heliSize / drawTex.Width, heli[0].Height * scaleFactor * heliSize / drawTex.Height), 0f, mid, heliLastMovedRight, drawColor);

            // The story view ends here, after the cord, dude and helicopter.
            if (showGame)
                return;

            //ferrets
            for (int k = 0; k < numberOfFerrets; k++)
            {
                // A moving ferret rolls: its rotation grows by a tenth of its x speed per drawn
                // frame, so the spin direction follows the sign of its velocity.
                if (running && !ferrets[k].isStopped)
                    ferrets[k].rotation += ferrets[k].velocity.X * 0.1f;
                drawTex = ferret[ferrets[k].whichTexture];
                DrawSprite(drawTex, ferrets[k].position, new Vector2(Fit(drawTex, 20f * (float)ferrets[k].size)), ferrets[k].rotation, mid, ferrets[k].velocity.X > 0, ferrets[k].color);
            }

            //bullets
            for (int k = 0; k < numberOfBullets; k++)
            {
                Bullet bl = bullets[k];
                // radius is in pixels: a 20-texel bullet at scaleFactor 1 and size 1 gives 3,
                // drawn 6 pixels wide as a plain bullet or 12 as a missile.
                float radius = bullet.Width * scaleFactor * 0.15f * (float)bl.size;
                // The kind flags are tested as bird, missile, ferret, helicopter, so the first one
                // set decides the look.
                if (bl.isBird)
                {
                    drawTex = bird[bl.birdType];
                    DrawSprite(drawTex, bl.position, new Vector2(Fit(drawTex, 30f)), 0f, mid, bl.velocity.X > 0, bl.color);
                }
                else if (bl.isMissile)
                {
                    // Missiles point along their velocity through Atan2.
                    DrawSprite(missile, bl.position, new Vector2(radius * 4f / missile.Width), (float)Math.Atan2(bl.velocity.Y, bl.velocity.X), mid, false, bl.color);
                }
                else if (bl.isFerret)
                {
                    drawTex = ferret[bl.whichTexture];
                    // Thrown ferrets and helicopters spin with age, not speed.
                    DrawSprite(drawTex, bl.position, new Vector2(Fit(drawTex, 20f)), bl.age * 0.3f, mid, false, bl.color);
                }
                else if (bl.isHelicopter)
                {
                    DrawSprite(heli[0], bl.position, new Vector2(scaleFactor * heliSize * 0.3f), bl.age * 0.2f, mid, bl.velocity.X > 0, bl.color);
                }
                else
                {
                    // Plain bullets ignore bl.color and use the shared bulletColor.
                    DrawSprite(bullet, bl.position, new Vector2(radius * 2f / bullet.Width), 0f, mid, false, bulletColor);
                }
            }

            //particles (fading ones lose alpha here; Update drops them at 5)
            for (int k = 0; k < particlesNumActive; k++)
            {
                // Fading particles lose 8 alpha per running frame, clamped at 0: from 255 they
                // reach 7 after 31 frames and 0 after 32.
                if (running && targetparticles[k].fadeOut)
                    targetparticles[k].color.A = (byte)Math.Max(0, targetparticles[k].color.A - 8);
                drawColor = targetparticles[k].color;
                float px = targetparticles[k].position.X - leftEdgeAtWhere, py = targetparticles[k].position.Y;
                transform(ref px, ref py);
                // The side is rounded up, so any positive size draws at least one pixel.
                int ps = (int)Math.Ceiling(targetparticles[k].size * 3 * scaleFactor);
                // The colour is rebuilt opaque and then multiplied by alpha, which scales all four
                // channels and gives a premultiplied colour.
                spriteBatch.Draw(whiteSmall, new Rectangle((int)px, (int)py, ps, ps), new Color(drawColor.R, drawColor.G, drawColor.B) * (drawColor.A / 255f));
            }

            //bursts (stored on screen already)
            for (int k = 0; k < burstsNumActive; k++)
            {
                drawColor = targetbursts[k].color;
                // Bursts grow with age, their width in units being size * (60 + 25 * age): a
                // size-1 burst is 60 units at age 0 and 160 at age 4.
                spriteBatch.Draw(explode, targetbursts[k].position, null, new Color(drawColor.R, drawColor.G, drawColor.B) * (drawColor.A / 255f), 0f,
                    new Vector2(explode.Width, explode.Height) * 0.5f, (float)targetbursts[k].size * (60f + targetbursts[k].age * 25f) * scaleFactor / explode.Width, SpriteEffects.None, 0f);
            }

            //bonus tags rise for a second, then go
            for (int k = 0; k < numberOfBonustags; k++)
            {
                // Ages advance only while running; a tag already past 60 is still removed while
                // paused.
                if (running)
                    bonustags[k].age++;
                if (bonustags[k].age > 60)
                {
                    // Stepping k back makes the loop look at slot k again after the removal.
                    removeBonustag(k);
                    k--;
                    continue;
                }
                int tx = (int)(bonustags[k].position.X - leftEdgeAtWhere);
                // The tag starts 30 units above its point and rises half a unit per frame, so at
                // age 60 it is 60 above.
                int ty = (int)bonustags[k].position.Y - 30 - bonustags[k].age / 2;
                if (bonustags[k].label == "x")
                {
                    printtradstring(tx, ty, "x" + bonustags[k].score, Color.White, false, true);
                }
                else
                {
                    printtradstring(tx, ty - 14, bonustags[k].label, Color.White, false, true);
                    printtradstring(tx, ty, bonustags[k].score.ToString(), Color.White, false, true);
                }
            }

            //flash after an explode-all pickup
            if (running && framesSinceNuke < 1000)
                framesSinceNuke++;
            // The counter above stops at 1000 so it stays bounded; the flash fades linearly
            // through (12 - f) / 12, full white at 0, half at 6 and gone from 12.
            if (framesSinceNuke < 12)
                FillSolidRect(0, 0, resX, resY, Color.White * ((12 - framesSinceNuke) / 12f));
        }
        //END game world

        //BEGIN HUD, stage script and the round's end
        private void DrawHUD(GameTime gameTime)
        {
            double now = gameTime.TotalGameTime.TotalMilliseconds;
            bool running = !paused && !inMenu;
            // The HUD blinks on a 250 ms phase, slower than the world's 80 ms.
            bool blink = ((int)(now / 250)) % 2 == 0;
            // hudA is read as a 0..255 alpha, and every HUD colour is multiplied by ha.
            float ha = hudA / 255f;
            int left = hudPositionOffsetX + 8;
            int top = hudPositionOffsetY + 6;
            // right anchors the right-justified text, mirrored from left by the same offset.
            int right = 792 - hudPositionOffsetX;
            textColor = Color.White * ha;

            //stage script
            if (running && !roundOver && !survivalMode && !caravanMode && stage >= 1 && stage <= 5 && subtitleUpto < 80 &&
                now - timeRoundStarted > scriptTextTime[stage - 1, subtitleUpto])
            {
                // At most one script entry is taken per frame, once the round's elapsed time
                // passes its time; empty text advances subtitleUpto without replacing the
                // subtitle, and the condition above keeps the index below 80 and stage within
                // 1..5.
                if (scriptText[stage - 1, subtitleUpto] != "")
                {
                    subtitleTextOne = scriptText[stage - 1, subtitleUpto];
                    subtitleDisplayTimeStart = now;
                    subtitleDisplayTimeEnd = now + 3500;
                }
                subtitleUpto++;
            }

            //time left
            int timeLeft = timeLimit - (int)(((roundOver ? timeRoundEnded : now) - timeRoundStarted) / 1000);
            // Elapsed time is cut to whole seconds and stops at timeRoundEnded once the round is
            // over: a 120 s limit after 45.7 s shows 75, and anything past the limit shows 0.
            if (timeLeft < 0)
                timeLeft = 0;
            // While the timer is frozen the last text is kept; the null check still fills it the
            // first time.
            if (!timerFrozen || drawTimeLeft == null)
                drawTimeLeft = timeLeft.ToString();
            // Shown once per flag, never on stage 1 or in survival, and only when 20 s or less
            // remain.
            if (running && !roundOver && !timeUp && !timerFrozen && !survivalMode && stage != 1 && timeLeft <= 20 && !subtitleTimeRunningOutShown)
            {
                subtitleTimeRunningOutShown = true;
                subtitleTextOne = "TIME RUNNING OUT";
                subtitleDisplayTimeStart = now;
                subtitleDisplayTimeEnd = now + 3000;
            }
            if (running && timeUp && !subtitleTimeUpShown)
            {
                subtitleTimeUpShown = true;
                subtitleTextOne = "TIME UP";
                subtitleDisplayTimeStart = now;
                subtitleDisplayTimeEnd = now + 3000;
            }

            // HUD text at three quarters size; returns its width in playfield units
            int Hud(int x, int y, string str, Color c, bool rightJustified)
            {
                // Width is measured in pixels at the drawn three-quarter size, then converted by
                // horizontalPixels / resX to playfield units, so right-justified text ends at x.
                int w = (int)(activeFont.MeasureString(str).X * fontSize * 0.75f * horizontalPixels / resX);
                printlargestring(rightJustified ? x - w : x, y, str, c, false, 0.75f);
                return w;
            }
            void Gauge(int y, float fraction, Color c)
            {
                // The black track is drawn first and the fill over it; the fraction is clamped to
                // 0..1, so HP 30 of 120 fills 37 of the 150 units.
                FillSolidRect(left + 62, y + 5, 150, 8, Color.Black * ha, true);
                FillSolidRect(left + 62, y + 5, (int)(150 * Math.Max(0f, Math.Min(1f, fraction))), 8, c * ha, true);
            }

            //score
            Hud(left, top, "SCORE", textColor, false);
            // The score takes scoreColor while scoreFrames counts down, one per running frame.
            Hud(left + 62, top, totalScore.ToString(), (scoreFrames > 0 ? scoreColor : Color.White) * ha, false);
            if (running && scoreFrames > 0)
                scoreFrames--;

            //life, helicopter and fever gauges (hardcore: lives)
            Hud(left, top + 17, hardcoreMode ? "LIFE x" + (int)HP : "LIFE", textColor, false);
            // In hardcore mode counts replace the life and helicopter gauges.
            Hud(left, top + 34, hardcoreMode ? "HELI x" + heliHP : "HELI", textColor, false);
            if (!hardcoreMode)
            {
                Gauge(top + 17, HP / HPmax, Color.LimeGreen);
                Gauge(top + 34, (float)heliHP / heliHPmax, Color.DeepSkyBlue);
            }
            Hud(left, top + 51, "FEVER", (feverActive ? Color.Red : Color.White) * ha, false);
            // A full fever gauge blinks white; an active one is red, and otherwise it is orange.
            Gauge(top + 51, (float)feverHP / feverHPmax, (feverHP >= feverHPmax && blink) ? Color.White : (feverActive ? Color.Red : Color.Orange));
            //fever lasts while its gauge drains (nothing else lowers feverHP)
            if (running && feverActive && --feverHP <= 0)
            {
                // Fever drains one point per running drawn frame, so it lasts as many frames as
                // feverHP held when it began; at zero it clamps and ends.
                feverHP = 0;
                feverActive = false;
            }

            //combo (time attack: the multiplier)
            if (caravanMode)
                Hud(left, top + 68, "x" + combo, Color.Yellow * ha, false);
            else if (comboFrames > 0 && combo > 0)
                Hud(left, top + 68, "COMBO " + combo + "   " + comboScore, Color.Yellow * ha, false);

            //next ferret and active pickup
            if (nextFerretType != -1)
            {
                drawTex = nextFerretType == FERRET_TIMEDFUSE ? dynamiteOutline : ferretOutline;
                // The icon sits 18 units past the end of the NEXT label, using the width Hud
                // returns, and 8 units down at the text's middle.
                int ix = left + 236 + Hud(left + 236, top, "NEXT", textColor, false) + 18, iy = top + 8;
                transform(ref ix, ref iy);
                spriteBatch.Draw(drawTex, new Vector2(ix, iy), null, textColor, 0f, new Vector2(drawTex.Width, drawTex.Height) * 0.5f,
                    20f * scaleFactor / drawTex.Width, SpriteEffects.None, 0f);
            }
            // Only the three timed pickups show an icon, and only until activePickupTimeExpires.
            if ((activePickup == PICKUP_QUADDAMAGE || activePickup == PICKUP_INVINCIBLE || activePickup == PICKUP_HOMING) && activePickupTimeExpires > now)
            {
                drawTex = pickup[activePickup - PICKUP_QUADDAMAGE];
                // The icon is a 16-unit square, with both corners transformed so its size follows
                // the screen scale.
                int ix = left + 236, iy = top + 20, ix2 = ix + 16, iy2 = iy + 16;
                transform(ref ix, ref iy);
                transform(ref ix2, ref iy2);
                spriteBatch.Draw(drawTex, new Rectangle(ix, iy, ix2 - ix, iy2 - iy), textColor);
                // Seconds left are rounded up, so 2300 ms shows 3.
                Hud(left + 258, top + 17, ((int)Math.Ceiling((activePickupTimeExpires - now) / 1000)).ToString(), textColor, false);
            }

            //time, stage, rank
            if (!survivalMode)
            {
                // The time turns red under the same limits that raise TIME RUNNING OUT, without
                // the running and once-only checks.
                timeColor = (timeLeft <= 20 && stage != 1 && !timerFrozen) ? Color.Red : Color.White;
                Hud(right, top, "TIME " + drawTimeLeft, timeColor * ha, true);
            }
            if (!survivalMode && !caravanMode)
                Hud(right, top + 17, "STAGE " + stage, textColor, true);
            // Rank is shown with two decimals.
            if (drawRank)
                Hud(right, top + 34, "RANK " + rank.ToString("0.00"), textColor, true);

            //go on after a screen stop
            if (!dontScroll && !bossTime && !roundOver && !survivalMode && !caravanMode && stageNumOfScreenStopsHappened > 0 &&
                ableToScroll > lastScrolled && leftEdgeAtWhere < stageLength && blink)
                printlargestring(620, 200, "GO >>", Color.Yellow * ha, false, 1.5f);

            //the round's end
            if (roundOver && (playerDead || heliDead))
            {
                // GAME OVER takes precedence whenever the player or the helicopter is dead; STAGE
                // CLEAR shows only otherwise, and never in caravan mode.
                printlargestring(-1, 190, "GAME OVER", Color.Red * ha, false, 2f);
            }
            else if (roundOver && !caravanMode)
            {
                printlargestring(-1, 120, "STAGE CLEAR", Color.Yellow * ha, false, 2f);
                // The bonus breakdown waits 1.5 s after the round ends.
                if (now > timeRoundEnded + 1500)
                {
                    printtradstring(250, 190, "TIME BONUS", textColor);
                    printtradstringRJ(550, 190, timeScore.ToString(), textColor);
                    printtradstring(250, 216, "KILL BONUS", textColor);
                    printtradstringRJ(550, 216, killScore.ToString(), textColor);
                    printtradstring(250, 242, "LIFE BONUS", textColor);
                    printtradstringRJ(550, 242, lifeScore.ToString(), textColor);
                    // The perfect row appears only when non-zero, and the stage score keeps its
                    // own fixed row either way.
                    if (perfectScore > 0)
                    {
                        printtradstring(250, 268, "PERFECT BONUS", textColor);
                        printtradstringRJ(550, 268, perfectScore.ToString(), textColor);
                    }
                    printtradstring(250, 300, "STAGE SCORE", Color.Yellow * ha);
                    printtradstringRJ(550, 300, stageScore.ToString(), Color.Yellow * ha);
                }
            }
            else if (timeUp && blink)
            {
                // TIME UP blinks when the round is not over, or is over in caravan mode with
                // nobody dead.
                printlargestring(-1, 190, "TIME UP", Color.Red * ha, false, 2f);
            }
        }
        //END HUD
    }
}
