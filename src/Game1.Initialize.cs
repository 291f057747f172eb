/*
 * Sets up the game once at startup. It fixes the window to a 1280x720 back buffer and derives the
 * scale factors from that size. It loads the audio engine, wave banks and sound banks and places
 * the listener and emitter. It then fills the shared lookup tables the rest of the game reads:
 * background and ground colours, per-enemy properties, four seeded high-score tables and the
 * credits roll. After the tables are filled it runs the script setup and attract mode, hooks up
 * gamer services outside kiosk mode, and calls the base class last.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Encodings;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Utilities.Encoders;

namespace BFT
{
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Runs once, before content loading. Almost every step writes a field of the partial
        /// class, so any code that reads those fields assumes this method has already finished.
        /// </summary>
        protected override void Initialize()
        {
            // With a fixed time step, Update runs at the game's target interval. Because vsync is
            // off, frame presentation is not held to the monitor refresh.
            IsFixedTimeStep = true;
            graphics.SynchronizeWithVerticalRetrace = false; // should be able to reduce this then...
            // windows version multiplier
            float aspectRatio = (float)resY / resX;
            // Uses resX and resY as they stood before they are overwritten to 720p just below, so
            // the order matters. The cast makes this float division. For example, 640x480 gives
            // 0.75 / 0.75 = 1.0, and 1280x720 gives 0.5625 / 0.75 = 0.75.
            windowXmultiplier = aspectRatio / 0.75f;

            // Just go to 720p (most monitors can handle this, and this game is restrictec to 720p)
            graphics.PreferredBackBufferWidth = 1280;
            // Only records the preferred size; nothing reaches the device until ApplyChanges
            // further down.
            graphics.PreferredBackBufferHeight = 720;

            // Keeps the game's own resolution fields matching the back buffer. fullScreen and
            // scaleFactor below are derived from these values.
            resX = 1280;
            resY = 720;

            // mandatory game systems

            rand = new Random();

            // In kiosk mode the HUD is drawn with no offset. Otherwise the offsets keep whatever
            // values they already held.
            if (kioskMode)
            {
                hudPositionOffsetX = 0;
                hudPositionOffsetY = 0;
            }

            // ToggleFullScreen flips the current state. The IsFullScreen check makes sure the call
            // only ever moves into full screen and never back out.
            if ((runFullScreen) && (!graphics.IsFullScreen))
            {
                graphics.ToggleFullScreen();
            }

            // Commits the back buffer size and any full-screen change to the graphics device in a
            // single call.
            graphics.ApplyChanges();

            // Scale relative to a 480-line layout: 720 / 480.0 = 1.5, so 480-line coordinates
            // multiplied by this fill the 720-line buffer.
            scaleFactor = resY / 480.0f;

            // The settings file, wave banks and sound banks must all be loaded against this one
            // engine; the sound banks resolve their cues through it.
            engine = new AudioEngine(@"Content\\bft.xgs");
            waveBank = new WaveBank(engine, @"Content\\sfx.xwb");
            soundBank = new SoundBank(engine, @"Content\\sfx.xsb");
            // This one eats lots of memory! for some reason.
            musicWaveBank = new WaveBank(engine, @"Content\\bgm.xwb", 0, ENEMY_NINJA); // don't see why this should be such an issue, but...
            musicSoundBank = new SoundBank(engine, @"Content\\bgm.xsb");

            // Uses the four-argument WaveBank constructor, which opens a streaming bank at offset
            // 0 with the given packet size, the same way as the music bank. Its cues are taken
            // from the matching sound bank on the next line.
            introSpeechWaveBank = new WaveBank(engine, @"Content\\introspeech.xwb", 0, ENEMY_NINJA);
            introSpeechSoundBank = new SoundBank(engine, @"Content\\introspeech.xsb");

            // One shared listener and emitter pair, presumably passed to 3D-positioned cues
            // elsewhere.
            listener = new AudioListener();
            emitter = new AudioEmitter();

            listener.Forward = Vector3.Forward;
            // Vector3.Backward is (0, 0, 1). The listener therefore sits one unit along +Z, facing
            // -Z toward the emitter at the origin, which puts the source straight ahead with no
            // sideways pan.
            listener.Position = Vector3.Backward;
            listener.Up = Vector3.Up;
            listener.Velocity = Vector3.Zero;

            emitter.Forward = Vector3.Forward;
            // The emitter is static at the origin; with zero velocity on both ends no Doppler
            // shift is produced.
            emitter.Position = Vector3.Zero;
            emitter.Up = Vector3.Up;
            emitter.Velocity = Vector3.Zero;

            // The category names must match those defined in the loaded engine settings. The two
            // handles let effects and music volumes be set separately.
            category = engine.GetCategory("Default");
            musicCategory = engine.GetCategory("Music");

            // Applies the volumes currently held in soundVolume and musicVolume to the two
            // categories.
            category.SetVolume(soundVolume);
            musicCategory.SetVolume(musicVolume);

            // Blocks startup, pumping the engine until the streaming music bank reports it is
            // prepared. The music cue is fetched only after that point.
            while (!musicWaveBank.IsPrepared)
            {
                engine.Update();
            }
            // Fetches the cues but does not play them. Playback is left to code that uses musicCue
            // and introSpeechCue.
            musicCue = musicSoundBank.GetCue("music-boss");

            introSpeechCue = introSpeechSoundBank.GetCue("olr");

            // A rectangle covering the whole 1280x720 buffer, built from the resX and resY values
            // set above.
            fullScreen = new Rectangle(0, 0, resX, resY);

            bgColor = new Color(96, 96, 160, 255);

            // Five background colours at indices 0 to 4, all fully opaque.
            bgColorToUse[0] = new Color(128, 128, 128, 255);
            bgColorToUse[1] = new Color(192, 192, 192, 255);
            bgColorToUse[2] = new Color(160, 160, 160, 255);
            bgColorToUse[3] = new Color(160, 160, 160, 255);
            bgColorToUse[4] = new Color(0, 0, 72, 255);

            // Five ground colours at indices 0 to 4, parallel to bgColorToUse, so the same index
            // selects a matching background and ground pair.
            groundColorToUse[0] = new Color(168, 110, 0, 255);
            groundColorToUse[1] = new Color(255, 165, 0, 255);
            groundColorToUse[2] = new Color(213, 138, 0, 255);
            groundColorToUse[3] = new Color(168, 110, 0, 255);
            groundColorToUse[4] = new Color(137, 88, 0, 255);

            stringPos = new Vector2();

            // enemy types:
            // normal, rocket, ninja, digger (enemy can still meleee - he just would not initiate this tactic, I think)
            enemyProp[0].type                     = ENEMY_NORMAL;
            // Each enemyProp slot pairs a type constant with that enemy's stats. Every slot set
            // here has all of its fields written, so no field keeps a leftover value.
            enemyProp[0].HP                       = 12;
            enemyProp[0].size                     = 1.2f;
            enemyProp[0].weight                   = 1.2f;
            enemyProp[0].noMovement               = false; // A turret would probably be immune to being tossed. A Tricky Ferret can be tossed again and again... ;)
            enemyProp[0].speedBase                = 1.4f;
            enemyProp[0].speedIncrement           = 0.15f;
            enemyProp[0].firesMissiles            = false; // normal missile attack of some sort... A "turret-style missile barrage" from RoFC would be blocks but no missiles, obviously.
            // The four bullet fields describe this enemy's shot. An accel of 1.0 is used by the
            // non-missile entries, while both missile firers (slots 1 and 5) use 1.01.
            enemyProp[0].bulletDamage             = 8;
            enemyProp[0].bulletSpeed              = 2.0f;
            enemyProp[0].bulletAccel              = 1.0f;
            enemyProp[0].bulletSize               = 0.6f;
            // The waits are whole numbers, 600 here in each direction. waitTimeIncrement is a
            // separate step value, 100 for this type.
            enemyProp[0].waitTimeBeforeAttack     = 600;
            enemyProp[0].waitTimeAfterAttack      = 600;
            enemyProp[0].waitTimeIncrement        = 100;
            enemyProp[0].shootsAccurately         = false; // can become normal F.O. style attack
            // When min and max are equal, as here, every volley has a fixed size. Slots 3, 4 and 8
            // set a range instead.
            enemyProp[0].numberOfShotsAtOnceMin   = 1;
            enemyProp[0].numberOfShotsAtOnceMax   = 1;
            enemyProp[0].waitTimeBetweenShots     = 200;
            enemyProp[0].usesMelee                = false;
            enemyProp[0].canJump                  = false;
            enemyProp[0].canDig                   = false;


            // The rocket type has more HP (18 vs 12) and is heavier than the normal type. It fires
            // missiles that hit harder but travel slower.
            enemyProp[1].type                     = ENEMY_ROCKET;
            enemyProp[1].HP                       = 18;
            enemyProp[1].size                     = 1.2f;
            enemyProp[1].weight                   = 1.4f;
            enemyProp[1].noMovement               = false;
            enemyProp[1].speedBase                = 1.3f;
            enemyProp[1].speedIncrement           = 0.175f;
            enemyProp[1].firesMissiles            = true;
            enemyProp[1].bulletDamage             = 14;
            enemyProp[1].bulletSpeed              = 1.5f;
            enemyProp[1].bulletAccel              = 1.01f;
            enemyProp[1].bulletSize               = 0.8f;
            enemyProp[1].waitTimeBeforeAttack     = 1200;
            enemyProp[1].waitTimeAfterAttack      = 600;
            enemyProp[1].waitTimeIncrement        = 150;
            enemyProp[1].shootsAccurately         = false;
            enemyProp[1].numberOfShotsAtOnceMin   = 1;
            enemyProp[1].numberOfShotsAtOnceMax   = 1;
            enemyProp[1].waitTimeBetweenShots     = 200;
            enemyProp[1].usesMelee                = false;
            enemyProp[1].canJump                  = false;
            enemyProp[1].canDig                   = false;

            // This slot is the only one with both usesMelee and canJump set to true.
            enemyProp[2].type                     = ENEMY_NINJA;
            enemyProp[2].HP                       = 15;
            enemyProp[2].size                     = 1.2f;
            enemyProp[2].weight                   = 1.4f;
            enemyProp[2].noMovement               = false;
            enemyProp[2].speedBase                = 1.4f;
            enemyProp[2].speedIncrement           = 0.15f;
            enemyProp[2].firesMissiles            = false;
            enemyProp[2].bulletDamage             = 8;
            enemyProp[2].bulletSpeed              = 2.0f;
            enemyProp[2].bulletAccel              = 1.0f;
            enemyProp[2].bulletSize               = 0.8f;
            enemyProp[2].waitTimeBeforeAttack     = 1200;
            enemyProp[2].waitTimeAfterAttack      = 600;
            enemyProp[2].waitTimeIncrement        = 150;
            enemyProp[2].shootsAccurately         = false;
            enemyProp[2].numberOfShotsAtOnceMin   = 1;
            enemyProp[2].numberOfShotsAtOnceMax   = 1;
            enemyProp[2].waitTimeBetweenShots     = 200;
            enemyProp[2].usesMelee                = true;
            enemyProp[2].canJump                  = true;
            enemyProp[2].canDig                   = false;

            // Digger is the only entry with shootsAccurately true, and the only one with canDig.
            // It fires 1 to 2 shots with 1000 between them.
            enemyProp[3].type                     = ENEMY_DIGGER;
            enemyProp[3].HP                       = 15;
            enemyProp[3].size                     = 1.2f;
            enemyProp[3].weight                   = 1.4f;
            enemyProp[3].noMovement               = false;
            enemyProp[3].speedBase                = 1.2f;
            enemyProp[3].speedIncrement           = 0.1f;
            enemyProp[3].firesMissiles            = false;
            enemyProp[3].bulletDamage             = 14;
            enemyProp[3].bulletSpeed              = 4.0f;
            enemyProp[3].bulletAccel              = 1.0f;
            enemyProp[3].bulletSize               = 0.6f;
            enemyProp[3].waitTimeBeforeAttack     = 1250;
            enemyProp[3].waitTimeAfterAttack      = 600;
            enemyProp[3].waitTimeIncrement        = 125;
            enemyProp[3].shootsAccurately         = true;
            enemyProp[3].numberOfShotsAtOnceMin   = 1;
            enemyProp[3].numberOfShotsAtOnceMax   = 2;
            enemyProp[3].waitTimeBetweenShots     = 1000;
            enemyProp[3].usesMelee                = false;
            enemyProp[3].canJump                  = false;
            enemyProp[3].canDig                   = true;

            // The heavy type has the highest HP and weight among the ground types set here (36 and
            // 3.0) and the lowest base speed (0.8). Its volleys range from 4 to 10 shots, 125
            // apart.
            enemyProp[4].type                     = ENEMY_HEAVY;
            enemyProp[4].HP                       = 36;
            enemyProp[4].size                     = 1.2f;
            enemyProp[4].weight                   = 3.0f;
            enemyProp[4].noMovement               = false;
            enemyProp[4].speedBase                = 0.8f;
            enemyProp[4].speedIncrement           = 0.1f;
            enemyProp[4].firesMissiles            = false;
            enemyProp[4].bulletDamage             = 8;
            enemyProp[4].bulletSpeed              = 2.0f;
            enemyProp[4].bulletAccel              = 1.0f;
            enemyProp[4].bulletSize               = 0.6f;
            // Copies delayBetweenFerrets as it stands at this moment. Because an int is assigned
            // by value, later changes to that field do not reach this entry.
            enemyProp[4].waitTimeBeforeAttack     = delayBetweenFerrets;
            enemyProp[4].waitTimeAfterAttack      = 600;
            enemyProp[4].waitTimeIncrement        = 50;
            enemyProp[4].shootsAccurately         = false;
            enemyProp[4].numberOfShotsAtOnceMin   = 4;
            enemyProp[4].numberOfShotsAtOnceMax   = 10;
            enemyProp[4].waitTimeBetweenShots     = 125;
            enemyProp[4].usesMelee                = false;
            enemyProp[4].canJump                  = false;
            enemyProp[4].canDig                   = false;

            // Turret is fixed in place and fires missiles in volleys of exactly 30, with 1800
            // between shots.
            enemyProp[5].type                     = ENEMY_TURRET;
            enemyProp[5].HP                       = 20;
            enemyProp[5].size                     = 1.2f;
            enemyProp[5].weight                   = 1.2f;
            enemyProp[5].noMovement               = true;
            enemyProp[5].speedBase                = 1.4f;
            enemyProp[5].speedIncrement           = 0.15f;
            enemyProp[5].firesMissiles            = true;
            enemyProp[5].bulletDamage             = 14;
            enemyProp[5].bulletSpeed              = 1.5f;
            enemyProp[5].bulletAccel              = 1.01f;
            enemyProp[5].bulletSize               = 0.6f;
            enemyProp[5].waitTimeBeforeAttack     = 1800;
            enemyProp[5].waitTimeAfterAttack      = 600;
            enemyProp[5].waitTimeIncrement        = 100;
            enemyProp[5].shootsAccurately         = false;
            enemyProp[5].numberOfShotsAtOnceMin   = 30;
            enemyProp[5].numberOfShotsAtOnceMax   = 30;
            enemyProp[5].waitTimeBetweenShots     = 1800;
            enemyProp[5].usesMelee                = false;
            enemyProp[5].canJump                  = false;
            enemyProp[5].canDig                   = false;

            // Blimp has zero speed and all-zero bullet values, while its shot count and timing are
            // still filled in (100 shots, 2200 apart).
            enemyProp[6].type                     = ENEMY_BLIMP;
            enemyProp[6].HP                       = 150;
            enemyProp[6].size                     = 0.5f;
            enemyProp[6].weight                   = 1.2f;
            enemyProp[6].noMovement               = true;
            enemyProp[6].speedBase                = 0.0f;
            enemyProp[6].speedIncrement           = 0.0f;
            enemyProp[6].firesMissiles            = false;
            enemyProp[6].bulletDamage             = 0;
            enemyProp[6].bulletSpeed              = 0.0f;
            enemyProp[6].bulletAccel              = 0.0f;
            enemyProp[6].bulletSize               = 0.0f;
            enemyProp[6].waitTimeBeforeAttack     = 1000;
            enemyProp[6].waitTimeAfterAttack      = 1000;
            enemyProp[6].waitTimeIncrement        = 100;
            enemyProp[6].shootsAccurately         = false;
            enemyProp[6].numberOfShotsAtOnceMin   = 100;
            enemyProp[6].numberOfShotsAtOnceMax   = 100;
            enemyProp[6].waitTimeBetweenShots     = 2200;
            enemyProp[6].usesMelee                = false;
            enemyProp[6].canJump                  = false;
            enemyProp[6].canDig                   = false;

            // Slot 7 is not assigned anywhere in this method. This entry's weight of 120.0 is far
            // above every other entry.
            enemyProp[8].type                     = ENEMY_TLB;
            enemyProp[8].HP                       = 175;
            enemyProp[8].size                     = 0.8f;
            enemyProp[8].weight                   = 120.0f;
            enemyProp[8].noMovement               = false;
            enemyProp[8].speedBase                = 1.2f;
            enemyProp[8].speedIncrement           = 0.0f;
            enemyProp[8].firesMissiles            = false;
            enemyProp[8].bulletDamage             = 20;
            enemyProp[8].bulletSpeed              = 5.0f;
            enemyProp[8].bulletAccel              = 1.0f;
            enemyProp[8].bulletSize               = 1.0f;
            enemyProp[8].waitTimeBeforeAttack     = 250;
            enemyProp[8].waitTimeAfterAttack      = 1250;
            enemyProp[8].waitTimeIncrement        = 100;
            enemyProp[8].shootsAccurately         = false;
            enemyProp[8].numberOfShotsAtOnceMin   = 1;
            enemyProp[8].numberOfShotsAtOnceMax   = 4;
            enemyProp[8].waitTimeBetweenShots     = 500;
            enemyProp[8].usesMelee                = false;
            enemyProp[8].canJump                  = false;
            enemyProp[8].canDig                   = false;

            // The background starts 300 pixels down, and the ground starts with no vertical
            // offset.
            bgPosition = new Vector2(0, 300);
            groundYOffset = 0;

            // Clears entries 0 to 6 of each of the four IR string tables and both information
            // strings, so readers find empty strings rather than nulls.
            for (i = 0; i < 7; i++)
            {
                highScoresIR[i] = "";
                HhighScoresIR[i] = "";
                ChighScoresIR[i] = "";
                ShighScoresIR[i] = "";
            }
            informationString[0] = "";
            informationString[1] = "";

            // High score table

            highScores[0] = 5976500;
            // Each table holds seven entries seeded in descending score order, with index 0 the
            // best. The main and H tables also record a stage and a difficulty for each entry.
            highScoresInit[0] = "DJM";
            highScoresStage[0] = 6;
            highScoresDifficulty[0] = 1;

            highScores[1] = 4976500;
            highScoresInit[1] = "AXT";
            highScoresStage[1] = 5;
            highScoresDifficulty[1] = 1;

            highScores[2] = 3976500;
            highScoresInit[2] = "ECH";
            highScoresStage[2] = 5;
            highScoresDifficulty[2] = 1;

            highScores[3] = 2976500;
            highScoresInit[3] = "NIK";
            highScoresStage[3] = 4;
            highScoresDifficulty[3] = 2;

            highScores[4] = 1976500;
            highScoresInit[4] = "AOB";
            highScoresStage[4] = 3;
            highScoresDifficulty[4] = 1;

            highScores[5] = 976500;
            highScoresInit[5] = "SES";
            highScoresStage[5] = 2;
            highScoresDifficulty[5] = 1;

            highScores[6] = 476500;
            highScoresInit[6] = "SED";
            highScoresStage[6] = 1;
            highScoresDifficulty[6] = 0;

            HhighScores[0] = 5976500;
            HhighScoresInit[0] = "HAV";
            HhighScoresStage[0] = 6;
            HhighScoresDifficulty[0] = 1;

            HhighScores[1] = 4976500;
            HhighScoresInit[1] = "EYO";
            HhighScoresStage[1] = 5;
            HhighScoresDifficulty[1] = 1;

            HhighScores[2] = 3976500;
            HhighScoresInit[2] = "UIM";
            HhighScoresStage[2] = 5;
            HhighScoresDifficulty[2] = 1;

            HhighScores[3] = 2976500;
            HhighScoresInit[3] = "POR";
            HhighScoresStage[3] = 4;
            HhighScoresDifficulty[3] = 2;

            HhighScores[4] = 1976500;
            HhighScoresInit[4] = "TED";
            HhighScoresStage[4] = 3;
            HhighScoresDifficulty[4] = 1;

            HhighScores[5] = 976500;
            HhighScoresInit[5] = "FUT";
            HhighScoresStage[5] = 2;
            HhighScoresDifficulty[5] = 1;

            HhighScores[6] = 476500;
            HhighScoresInit[6] = "ARI";
            HhighScoresStage[6] = 1;
            HhighScoresDifficulty[6] = 0;

            // The C and S tables set only the score and initials here; their stage and difficulty
            // are not written in this method.
            ChighScores[0] = 10765000;
            ChighScoresInit[0] = "YOU";

            ChighScores[1] = 8765000;
            ChighScoresInit[1] = "OUG";

            ChighScores[2] = 7765000;
            ChighScoresInit[2] = "HTT";

            ChighScores[3] = 6765000;
            ChighScoresInit[3] = "OGO";

            ChighScores[4] = 4765000;
            ChighScoresInit[4] = "TOM";

            ChighScores[5] = 2765000;
            ChighScoresInit[5] = "AGF";

            ChighScores[6] = 765000;
            ChighScoresInit[6] = "EST";

            ShighScores[0] = 10765000;
            ShighScoresInit[0] = "DON";

            ShighScores[1] = 8765000;
            ShighScoresInit[1] = "OTR";

            ShighScores[2] = 7765000;
            ShighScoresInit[2] = "EAD";

            ShighScores[3] = 6765000;
            ShighScoresInit[3] = "THI";

            ShighScores[4] = 4765000;
            ShighScoresInit[4] = "SSE";

            ShighScores[5] = 2765000;
            ShighScoresInit[5] = "NTE";

            ShighScores[6] = 765000;
            ShighScoresInit[6] = "NCE";

            // Resets all 150 credit slots to an empty, non-heading line before the entries below
            // are written. Any index not set below stays blank in the credits.
            for (i = 0; i < 150; i++)
            {
                creditsString[i] = "";
                creditsHeading[i] = false;
            }


            // Entries with creditsHeading set to true are marked as headings. An entry whose flag
            // is left false stays a plain name or text line.
            creditsString[0]                     = "Bungee Ferret Tossing";
            creditsHeading[0]                    = true;

            // Blank indices between the blocks act as spacing. Moving an entry changes where it
            // falls in the roll.
            creditsString[ 7]                     = "Original Concept";
            creditsHeading[ 7]                    = true;
            creditsString[ 8]                     = "Rick Brandt";
            creditsString[ 9]                     = "Jordan Hale \"Winters\"";
            creditsString[10]                     = "Sam \"Rook\" Fielding";

            creditsString[13]                     = "Game Design & Programming";
            creditsHeading[13]                    = true;
            creditsString[14]                     = "Alex Porter";

            creditsString[17]                     = "Original Graphics";
            creditsHeading[17]                    = true;
            creditsString[18]                     = "Alex Porter";

            creditsString[21]                     = "May O'Donnell Artwork";
            creditsHeading[21]                    = true;
            creditsString[22]                     = "Dana Kessler";

            creditsString[25]                     = "Music";
            creditsHeading[25]                    = true;
            creditsString[26]                     = "Chris Moreau";

            // This message is split across two consecutive heading slots, 28 and 29, so the two
            // lines stay adjacent.
            creditsString[28]                     = "Look for the BFT original";
            creditsHeading[28]                    = true;

            creditsString[29]                     = "soundtrack on iTunes!";
            creditsHeading[29]                    = true;

            creditsString[32]                     = "Boxart";
            creditsHeading[32]                    = true;
            creditsString[33]                     = "Pat Lindqvist";

            creditsString[40]                     = "Vocal Cast";
            creditsHeading[40]                    = true;

            creditsString[43]                     = "Narrator";
            creditsHeading[43]                    = true;
            creditsString[44]                     = "Alex Porter";

            creditsString[47]                     = "Fernando Poutine";
            creditsHeading[47]                    = true;
            creditsString[48]                     = "Alex Porter";

            creditsString[51]                     = "Jones";
            creditsHeading[51]                    = true;
            creditsString[52]                     = "Dana Kessler";

            creditsString[55]                     = "May O'Donnell";
            creditsHeading[55]                    = true;
            creditsString[56]                     = "Robin Ashford";

            creditsString[59]                     = "Damon McBallerstyne";
            creditsHeading[59]                    = true;
            creditsString[60]                     = "Alex Porter";

            creditsString[63]                     = "Majestic Exploding Eagle";
            creditsHeading[63]                    = true;
            creditsString[64]                     = "Dana Kessler";

            creditsString[67]                     = "All terrorists, ninjas and ferrets";
            creditsHeading[67]                    = true;
            creditsString[68]                     = "Alex Porter";

            creditsString[75]                     = "Bungee Ferret Tossing";
            creditsHeading[75]                    = true;

            creditsString[76]                     = "is much better than it otherwise would";
            creditsHeading[76]                    = true;

            creditsString[77]                     = "have been, due to the efforts, feedback";
            creditsHeading[77]                    = true;

            creditsString[78]                     = "or suggestions from the following people:";
            creditsHeading[78]                    = true;

            creditsString[80]                     = "TJ Norris";
            creditsString[81]                     = "Morgan Blake";
            creditsString[82]                     = "Casey Duran";
            creditsString[83]                     = "Jesse Quinlan";
            creditsString[84]                     = "Taylor Brooks";
            creditsString[85]                     = "Chris Moreau";
            creditsString[86]                     = "Riley Stanton";
            creditsString[87]                     = "Avery Collins";
            creditsString[88]                     = "Dana Kessler";
            creditsString[89]                     = "Quinn Harlow";
            creditsString[90]                     = "Skyler Venn";

            creditsString[92]                     = "and, all who tried BFT at these events:";
            creditsHeading[92]                    = true;

            creditsString[94]                     = "New York Comic-Con 2011";
            creditsString[95]                     = "MAGFest 2012";
            creditsString[96]                     = "TooManyGames 2012";
            creditsString[97]                     = "Barcade Brooklyn 7/31/2012";

            creditsString[104]                    = "To all players:";
            creditsHeading[104]                   = true;
            creditsString[105]                    = "I know you have lots of choices.";
            creditsString[106]                    = "Thank you very much for playing BFT.";
            creditsString[107]                    = "I hope you're enjoying it!";
            creditsString[109]                    = "Please feel free to leave your feedback on";
            creditsString[110]                    = "the forums at www.gamestudio.example!";


            creditsString[125]                    = "Directed and presented by";
            creditsHeading[125]                   = true;
            creditsString[126]                    = "Alex Porter";

            creditsString[128]                    = "Thank you for playing!";
            creditsHeading[128]                   = true;




            // Runs only after the enemy, score and credits tables above are filled, and attract
            // mode is started right after it.
            initScript();

            /////////////////
            // ATTRACT MODE
            /////////////////

            StartAttract();

            // Gamer services are set up only outside kiosk mode. In kiosk mode the Guide is never
            // initialized and trialMode keeps its existing value.
            if (!kioskMode)
            {
                GamerServicesDispatcher.WindowHandle = Window.Handle;
                GamerServicesDispatcher.Initialize(Services);
                Guide.NotificationPosition = NotificationPosition.TopRight;
                // Reads the trial flag only after the dispatcher has been initialized on the line
                // above.
                trialMode = Guide.IsTrialMode;
            } 

            // Kept last because the base Game.Initialize then triggers LoadContent, which runs
            // after all of the setup above.
            base.Initialize();
        }
    }
}
