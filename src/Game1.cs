/*
 * Declares part of the game's main class, holding the state that its code shares. The fields fall
 * into groups: settings, round state, audio handles, game rules, score tables, fixed-size object
 * pools, scratch variables, textures, and integer constants that name menus, attract screens, and
 * ferret, pickup, action and enemy kinds. Almost every field is a plain value with no logic
 * attached, so its meaning comes from how the class reads and writes it. The constructor does
 * three things. It creates the graphics device manager and points content loading at the "Content"
 * folder. When full screen is on, it also replaces the default 1280x720 resolution with the
 * current display mode of the default adapter.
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
		//--------------------------------------------------
		//Set up variables
		//--------------------------------------------------

		GraphicsDeviceManager graphics;
		/// <summary>
		/// The constructor creates neither the sprite batch nor any of these four fonts, so they
		/// stay null until something assigns them.
		/// </summary>
		SpriteBatch spriteBatch;
		SpriteFont tradFont, mrgFont, duelFont, activeFont;

		string version = "xblig version 1.0 - 20120908";
        string version2 = "(C) 2012 Sam Rivera";

        /// <summary>
        /// These 1280x720 values only survive when runFullScreen is false. Field initializers run
        /// before the constructor body, so with runFullScreen initialized to true the constructor
        /// overwrites both with the display mode's size.
        /// </summary>
        int resX = 1280;
        int resY = 720;
        float sizeReduction = 1.0f;
        float scaleFactor = 1.0f;
        float displayZoom = 1.0f;
        float soundVolume = 1.0f;
        float musicVolume = 1.0f;
        int ferretSoundFreqOutOf = 4;
        int hudPositionOffsetX = 40;
        int hudPositionOffsetY = 30;
        float fontSize;
        bool drawRank;
        /// <summary>
        /// The constructor reads this flag. Because its initializer has already run, the check sees
        /// true unless the initializer is changed.
        /// </summary>
        bool runFullScreen = true;
        int positionOffsetX;
        int positionOffsetY;
        bool isWideScreen;
        bool vibration = true;
        byte hudA = 255;
        float windowXmultiplier;
        bool trialMode;
        bool firstContentLoad = true;
        bool oddFrame;
        float curVibeAmount;
        float vibeLow;
        bool showHitboxes;
        float gravity = 0.12f;
        bool allContentLoaded;
        bool gravityAdjustmentUnlocked = false;
        int framesSinceReset = 0;
        bool kioskMode;
        int horizontalPixels = 800;
        int framesSinceNuke = 30;

        //--------------------------------------------------
        //Game state variables
        //--------------------------------------------------

        int demoStage = 1;

        int stage = 0;
        double timeRoundStarted, timeBossStarted, timeRoundEnded, timeBonusEnded, timePaused;
        bool timerFrozen;
        bool paused;
        bool roundOver;
        int kills;
        int stageNumOfScreenStopsHappened = 0;
        int enemiesToSpawn;
        bool dontScroll;
        int enemiesLeft;
        bool bossTime;
        bool bossStarted;
        double bossDelay; //arbitrary time between boss defeated and round ending
        bool finalBoss;
        bool feverActive;
        int feverBonus;
        int birdsThisStage;
        int birdsSoFar;
        int timeLimit = 120;
        int stageLength = 3000;
        int stageNumOfScreenStops = 2; 
        string initials = "";
        string tickerString;
        string IRcode = "";
        bool IRenabled = true;

        //Initialize Audio
        AudioEngine engine;
        AudioListener listener;
        AudioEmitter emitter;
        WaveBank waveBank, musicWaveBank, introSpeechWaveBank;
        SoundBank soundBank, musicSoundBank, introSpeechSoundBank;
        AudioCategory category, musicCategory;
        Cue musicCue, introSpeechCue;
        
        //Volatile Data
        bool playerDead;
        bool heliDead;
        /// <summary>
        /// Vector2 is a struct, so these four start at (0, 0) without any initializer.
        /// </summary>
        Vector2 playerPos, oldPlayerPos, playerVelocity, cordVelocity;
        int heliAnimationFrame;
        float cordAngleV;
        bool triggerDown;
        int triggerFrames;
        float throwVelocity;
        bool heliLastMovedRight;

        //--------------------------------------------------
        //Game Rule Variables
        //--------------------------------------------------
        float HP = 50, HPmax = 50;
        bool safetyNet = true;
        /// <summary>
        /// The helicopter starts at full health, with heliHP equal to heliHPmax at 300. feverHP has
        /// no initializer, so it starts at 0 against a maximum of 300.
        /// </summary>
        int heliHP = 300, heliHPmax = 300;
        int feverHP, feverHPmax = 300;
        int totalScore, stageScore, timeScore, killScore, comboScore, continuesTaken;
        bool hurtYourselfYet = false, usedFeverYet = false, screenAdjustYet = false;
        int lifeScore, perfectScore, screenScore;
        bool noMiss = true, noItemsYet = true;
        Color scoreColor = Color.White;
        int first = 1000000;
        int second = 3000000;
        int every = -1;

        int scoreFrames = 0;
        int scoreWhenStageStarted = 0;
        int comboFrames = -30;
        int feverFrames = -90;

        //ticker text
        double lastScrolled; // last time ticker text scrolled (or, update it)
        double ableToScroll; // time that must elaspe before it will update position (for smooth scrolling)
        bool timeUp;
        bool survivalMode;
        bool hardMode, easyMode, hardcoreMode;
        int extendType;
        int bonusLivesAwarded;
        bool caravanMode;
        int combo, lastCombo;
        int framesSinceKill = 8;

        //script
        string subtitleTextOne = "";
        int subtitleUpto = 0;
        bool subtitleTimeRunningOutShown;
        bool subtitleTimeUpShown;
        double subtitleDisplayTimeStart = -6000, subtitleDisplayTimeEnd = -6000;
        /// <summary>
        /// These two arrays share the same 5 by 80 shape, so one [row, column] index addresses a
        /// time and a text together. The times start at 0 and the strings start as null, not as
        /// empty strings.
        /// </summary>
        double[,] scriptTextTime = new double[5, 80];
        string[,] scriptText = new string[5, 80];
        int attractUpto = 189;
        int attractFrame = 0;
        double quitTime;
        bool skipEnding = false;



        //Collision rectangles and points for drawing and sloped collisions
        Rectangle playerHitbox;
        float playerHitboxRotate;
        Rectangle heliHitbox;
        double heliLastHit, playerLastHit;
        int cantMoveFrames;
        /// <summary>
        /// The 200 slots are fixed in size. numberOfTerrainPoints is a separate counter, and the
        /// array itself never grows.
        /// </summary>
        Vector2[] terrainPoints = new Vector2[200];
        /// <summary>
        /// This array holds 70000 floats, about 280 KB, allocated each time a Game1 is constructed.
        /// All entries start at 0.
        /// </summary>
        float[] groundLocation = new float[70000];
        Rectangle fullScreen;
        Rectangle playerTempBox = new Rectangle();
        Rectangle toDraw;
        Rectangle drawRect;
        Rectangle r;

        //Ferrets
        int numberOfFerrets;
        int nextFerretType;
        int nextFerretTypeWaiting = -1;
        double lastFerretThrown = 0;
        double timeFerretAvailable = 0;
        const double delayBetweenFerrets = 800.0;
        /// <summary>
        /// The array has 200 slots while maxFerrets is 195, so five slots lie past that count.
        /// Elements start at their default until filled.
        /// </summary>
        Ferret[] ferrets = new Ferret[200];
        const int maxFerrets = 195;

        //Enemies
        int numberOfEnemies;
        double lastEnemyGenerated;
        /// <summary>
        /// The nine entries match the count of ENEMY_ constants, which run from 30 to 38. An ENEMY_
        /// value cannot index this array directly without subtracting 30, because 30 would be out
        /// of range.
        /// </summary>
        EnemyProperties[] enemyProp = new EnemyProperties[9];
        /// <summary>
        /// These pools are fixed-size arrays with separate numberOf counters. The arrays never
        /// resize, so a count above an array's length would index past its end.
        /// </summary>
        Enemy[] enemies = new Enemy[800];

        //Pickups
        int activePickup = 0;
        int lastPickup = 0;
        double activePickupTimeExpires;
        int pickupChanceOutOfThousand = 20;
        int numberOfPickups;
        Pickup[] pickups = new Pickup[300];
        /// <summary>
        /// Five counters, all starting at 0.
        /// </summary>
        int[] pickupsSpawned = new int[5];

        //Interactive and Decorative Stuff
        int numberOfClouds;
        int numberOfBonustags;
        int numberOfBullets;
        int particlesNumActive;
        int burstsNumActive;
        const int numberOfPets = 9;
        Cloud[] clouds = new Cloud[20];
        BonusTag[] bonustags = new BonusTag[100];
        Bullet[] bullets = new Bullet[1000];
        Bullet tempBullet;
        /// <summary>
        /// maxParticles equals this array's length of 3000, so a count checked against it stays
        /// within the array.
        /// </summary>
        TargetParticle[] targetparticles = new TargetParticle[3000];
        const int maxParticles = 3000;
        TargetBurst[] targetbursts = new TargetBurst[50];
        /// <summary>
        /// The pets and whichPets arrays both have three slots, while numberOfPets is 9. The
        /// constant is a separate count, not the length of either array.
        /// </summary>
        Texture2D[] pets = new Texture2D[3];
        short[] whichPets = new short[3];
        int numberOfTerrainPoints;

        //High scores - trad
        int[] highScores = new int[7];
        /// <summary>
        /// Each mode's table has seven rows kept in parallel arrays, so one index holds score,
        /// initials and the other fields of the same entry. The trad and mrg tables also store
        /// stage and difficulty; the duel and survival tables store only score, initials and the IR
        /// string.
        /// </summary>
        string[] highScoresInit = new string[7];
        int[] highScoresStage = new int[7];
        int[] highScoresDifficulty = new int[7];
        string[] highScoresIR = new string[7];
        int leftEdgeAtWhere = 0;
        int bgLeftEdgeAtWhere = 0;
        int bgLeftEdgeAtWhereCounter = 0;
        private bool drawTime;

        //High scores - mrg
        int[] HhighScores = new int[7];
        string[] HhighScoresInit = new string[7];
        int[] HhighScoresStage = new int[7];
        int[] HhighScoresDifficulty = new int[7];
        string[] HhighScoresIR = new string[7];

        //High scores - duel
        int[] ChighScores = new int[7];
        string[] ChighScoresInit = new string[7];
        string[] ChighScoresIR = new string[7];

        //High scores - survival
        int[] ShighScores = new int[7];
        string[] ShighScoresInit = new string[7];
        string[] ShighScoresIR = new string[7];

        /// <summary>
        /// Both ints start at 0, which matches NORMAL_RANKING, the first of the four ranking
        /// constants below.
        /// </summary>
        int playerRank;
        int rankingToView;

        //--------------------------------------------------
        //Game settings variables
        //--------------------------------------------------
        bool bumperPressed, startPressed, upPressed, downPressed, leftPressed, rightPressed;
        bool APressed, BPressed, YPressed, XPressed;
        float minRank = 0;
        float maxRank;
        /// <summary>
        /// rank starts at 1.0 and minRank at 0. maxRank has no initializer, so it starts at 0,
        /// below rank, until assigned.
        /// </summary>
        float rank = 1.0f;
        float rankMultiplier = 1.0f;
        bool alreadyDead = false;
        /// <summary>
        /// The helicopter starts at (100, 100) and the cord position at zero. cordLengthOld and
        /// cordLengthMult start at 0, while cordLength is 125.
        /// </summary>
        Vector2 heliPos = new Vector2(100, 100);
        Vector2 cordPos = Vector2.Zero;
        float cordLength = 125;
        float cordLengthOld;
        float cordLengthMult;
        float cordAngle = 1.57f, theta, diff;
        float correctedCordAngle;
        bool dudeFacingLeft = true;
        Vector2 heliPosOld;
        Vector2 heliInput, bungeeInput;

        Vector2 tempPos;
        Vector2 playerMovement;

        bool flip = false;
        Color bulletColor = Color.Red;

        int framesUntilBird = -1;

        //--------------------------------------------------
        //traversal variables
        //--------------------------------------------------

        int i;
        /// <summary>
        /// These scratch fields are class-wide rather than local. Any method that uses one sees
        /// whatever an earlier call left in it, so each use must assign the field before reading
        /// it.
        /// </summary>
        float leftTrigger, rightTrigger;
        int max;
        int spawn, spawnRate;
        int enemyType;
        int numParticles;
        int xi, yi;
        int whichEdge;
        float maxVariance;
        float actualVariance;
        int startY;
        int width;
        float dist;
        int varianceRand;
        int modify;
        int longeststring;
        int height;
        int strlen;
        int halfWidth;
        int timeValue;
        int tempx;
        int tempy;
        int startX;
        int lookup;
        int endX;
        int lowerPoint;
        int higherPoint;
        int hpToUse;
        float cordAngleChg;
        float tempLength;
        bool centerX;
        bool centerY;
        /// <summary>
        /// The selector brightness starts at 64 with the increasing flag set, so any stepping
        /// begins upward from that value.
        /// </summary>
        byte menuSelectorBrightness = 64;
        bool menuSelectorBrightnessIncreasing = true;
        double length;
        Vector2 stringPos;
        double diffD;
        double hyp;
        float x1, y1, x2, y2, radius;
        float lowY, highY;
        double opp;
        double adj;
        Vector2 hitboxPos;
        Vector2 target;
        Vector2 u;
        bool dontDraw;
        Vector2 point1;
        Vector2 point2;
        Vector2 drawPos;
        Vector2 result;
        Vector2 ul, lr;
        double delayBetweenEnemies;
        double delay, threshold, timeleft;
        Vector2 AItarget;
        float rotate, scale, rotation;
        Vector2 origin;
        Vector2 diffBetweenPoints;
        float size;
        float diffBetweenXandLowerX;
        float pctDiffX;
        float pct;
        Vector2 posToUse, velToUse;
        float diffY;
        Vector2 diffNml;
        float y, nml;
        float mult, xf, yf;
        Vector2 point;
        double timeNow;
        float tempFloat;
        float diffX;
        Vector2 drawSize;
        string drawString;
        double time;
        string lineOne;
        string lineTwo;
        Color bgColor;
        Color bgMountainsColor;
        Color[] bgColorToUse = new Color[5];
        Color[] groundColorToUse = new Color[5];
        double yMin, yMax;
        double xMin, xMax;
        double xDiff, yDiff;
        double a, b;
        Vector2 altPosition;
        Color altColor;
        Vector2 bgPosition;
        Vector2 bgPositionTwo;
        int groundYOffset;
        string drawTimeLeft;
        bool throwDown;
        bool whoosh;
        SpriteEffects drawEffect;
        Color timeColor;
        Color textColor;
        Color drawColor;
        bool trigger;
        bool canSpawnEnemy;
        Rectangle bgPortion;
        float lastdist;
        PlayerIndex activePlayer, activePlayerTwo;
        int numberOfPlayers;
        int joiningPlayer;
        bool showGame;
        
		//--------------------------------------------------
		//Resources
		//--------------------------------------------------
		Texture2D whiteSmall;
		/// <summary>
		/// No texture is loaded in the constructor. Every Texture2D field and every element of the
		/// texture arrays is null until content is loaded into it.
		/// </summary>
		Texture2D dude;
		Texture2D dudeDead;
		Texture2D bullet, missile, sword;
		Texture2D blimp;
		Texture2D blank;
		Texture2D explode;
		Texture2D bgMountains, bgGradient;
		Texture2D olr;
		Texture2D ferretOutline, dynamiteOutline;
		Texture2D earthFromSpace, brickBuilding, dish;
		Texture2D wolfNewsGrad, wolfNewsIntro, wolfNewsLogo, wolfNewsBG, wolfNewsInset;
		Texture2D flagGreyscale, may;
		Texture2D bgTex;
		Texture2D enemyTex;
		Texture2D drawTex;
        /// <summary>
        /// Fixed-length texture arrays: two mouth frames and four blink frames.
        /// </summary>
        Texture2D[] mayMouthOpen = new Texture2D[2];
        Texture2D[] mayBlink = new Texture2D[4];

		Texture2D[] cloud = new Texture2D[9];

		Texture2D[] enemyWalking = new Texture2D[8];
		Texture2D enemyNormal, enemyFlinching, enemyDead, enemyAiming;
		Texture2D RenemyNormal, RenemyFlinching, RenemyDead, RenemyAiming;
		Texture2D RIenemyNormal, RIenemyFlinching, RIenemyDead, RIenemyAiming;
        Texture2D HenemyNormal, HenemyFlinching, HenemyDead, HenemyAiming;
        Texture2D leaderNormal, leaderFlinching, leaderDead, leaderAiming, leaderCrown, leaderWhiteFlag;
        Texture2D[] RenemyWalking = new Texture2D[8];
        Texture2D[] RIenemyWalking = new Texture2D[8];
        Texture2D[] HenemyWalking = new Texture2D[8];
        Texture2D[] leaderWalking = new Texture2D[8];

        /// <summary>
        /// Four helicopter textures, matched by heliAnimationFrame only if that index stays between
        /// 0 and 3.
        /// </summary>
        Texture2D[] heli = new Texture2D[4];

        Texture2D[] ferret = new Texture2D[5];
        Texture2D ninjaNormal, ninjaFlinching, ninjaDead, ninjaLanding, ninjaWalking, ninjaJumping, ninjaSlashing;
        Texture2D[] bird = new Texture2D[10];

        Texture2D[] pickup = new Texture2D[7];
        Texture2D[] chip = new Texture2D[10];

		Texture2D titleB;
		Texture2D titleF;
		Texture2D titleT;
		Texture2D titleBG;

		Texture2D skyDay;
		Texture2D skyDusk;
        Texture2D ground;

        Texture2D ferretTLB;
        Texture2D ferretTLBwhite;
        Texture2D ferretTLBattack;
        
        /// <summary>
        /// The menu identifiers run contiguously from 100 to 116, so none of them equals 0. The
        /// four ranking constants take 0 to 3 in a separate range.
        /// </summary>
        public const int MENU_MAIN = 100;
        public const int MENU_OPTIONS = 101;
        public const int MENU_PAUSE = 102;
        public const int MENU_GAMEOVER = 103;
        public const int MENU_GAMESELECT = 104;
        public const int MENU_HELP = 105;
        public const int MENU_BUZZKILL = 106;
        public const int MENU_NAMEENTRY = 107;
        public const int MENU_JOIN = 108;
        public const int MENU_DROPOUT = 109;
        public const int MENU_LAMEENDING = 110;
        public const int MENU_IR = 111;
        public const int MENU_RANKING = 112;
        public const int MENU_VIEWRANKING = 113;
        public const int MENU_PLEAFORMONEY = 114;
        public const int MENU_HELPTWO = 115;
        public const int MENU_SCREENADJUST = 116;
        public const int NORMAL_RANKING = 0;
        public const int HARDCORE_RANKING = 1;
        public const int SURVIVAL_RANKING = 2;
        public const int CARAVAN_RANKING = 3;

        /// <summary>
        /// whichMenu and lastMenu default to 0, which matches none of the MENU_ constants until one
        /// is assigned.
        /// </summary>
        int curMenuSel = 0;
        int numMenuOptions;
        int whichMenu;
        int lastMenu;
        bool inOptions = false;
        bool inMenu;
        bool inGame = false;
        double timeMenuAppeared;

        /// <summary>
        /// The menu has 25 option slots, all null at start. numMenuOptions is a separate count that
        /// starts at 0.
        /// </summary>
        string[] menuOptions = new string[25];

        /// <summary>
        /// The attract values are all distinct. 200 to 205 sit at the top, while 190 to 192 and 196
        /// to 199 lie below ATTRACT_STORY, and none overlap the MENU_ range of 100 to 116.
        /// </summary>
        public const int ATTRACT_STORY = 200;
        public const int ATTRACT_TITLE = 201;
        public const int ATTRACT_DEMO = 202;
        public const int ATTRACT_SCORES = 203;
        public const int ATTRACT_SCORESTWO = 204;
        public const int ATTRACT_SCORESTHREE = 205;
        public const int ATTRACT_ENDING = 197;
        public const int ATTRACT_CREDITS = 198;
        public const int ATTRACT_TEASER = 199;
        public const int ATTRACT_GOTOENDING = 196;
        public const int ATTRACT_COPYRIGHT = 190;
        public const int ATTRACT_OLRPROMO = 191;
        public const int ATTRACT_WARNING = 192;

        string[] notificationString = new string[2];
        /// <summary>
        /// The expression evaluates to -4001. Its two strings start as null.
        /// </summary>
        double notificationTime = - 1000 * 4 - 1;

        /// <summary>
        /// There are 150 parallel slots, so the same index gives a credits line and whether it is a
        /// heading. The flags default to false.
        /// </summary>
        string[] creditsString = new string[150];
        bool[] creditsHeading = new bool[150];

        /// <summary>
        /// These 40 rectangles pair index by index with 40 speeds, all zero at start.
        /// </summary>
        Rectangle[] blueRects = new Rectangle[40];
        int[] blueRectSpeeds = new int[40];

        string[] informationString = new string[2];

        /// <summary>
        /// Three chars, each starting as '\0' rather than a letter.
        /// </summary>
        char[] init = new char[3];
        
		//--------------------------------------------------
		//Game constants
		//--------------------------------------------------
		
		const float playerSize = 0.3f;
		/// <summary>
		/// These are size constants: 0.3 for the player, 0.5 for the helicopter and 0.25 for the
		/// blimp.
		/// </summary>
		const float heliSize = 0.5f;
		const float blimpSize = 0.25f;
        /// <summary>
        /// The groups of constants reuse numbers across groups. PICKUP_INVINCIBLE and
        /// ACTION_WALKING are both 21, and the values 22 to 25 likewise appear in both the pickup
        /// and action groups. A bare int therefore only has meaning alongside which group it is
        /// compared with.
        /// </summary>
        public const int FERRET_NORMAL = 10;
        public const int FERRET_TIMEDFUSE = 11;
        public const int FERRET_PROXIMITY = 12;
        public const int FERRET_CLUSTER = 13;
        public const int PICKUP_QUADDAMAGE = 20;
        public const int PICKUP_INVINCIBLE = 21;
        public const int PICKUP_EXPLODE = 22;
        public const int PICKUP_HOMING = 23;
        public const int PICKUP_SLOWMO = 24;
        public const int PICKUP_1UP = 25;
        public const int PICKUP_WHITEFLAG = 26;
        public const int ACTION_WALKING = 21;
        public const int ACTION_STANDING = 22;
        public const int ACTION_SHOOTING = 23;
        public const int ACTION_FLINCHING = 24;
        public const int ACTION_LANDING = 25;
        public const int ACTION_JUMPING = 26;
        public const int ACTION_DIG_DOWN = 27;
        public const int ACTION_DIG_DUG = 28;
        public const int ACTION_DIG_UP = 29;
        public const int ENEMY_NORMAL = 30;
        public const int ENEMY_ROCKET = 31;
        public const int ENEMY_NINJA = 32;
        public const int ENEMY_DIGGER = 33;
        public const int ENEMY_HEAVY = 34;
        public const int ENEMY_TURRET = 35;
        public const int ENEMY_BLIMP = 36;
        public const int ENEMY_FERRET = 37;
        public const int ENEMY_TLB = 38;

		/// <summary>
		/// rand is not created in the constructor, so it is null until assigned.
		/// </summary>
		Random rand;

		/// <summary>
		/// The constructor only sets up graphics and content and reads the display size. Everything
		/// else keeps its field initializer or its default value.
		/// </summary>
		public Game1()
        {
            // XNA requires the GraphicsDeviceManager to be created in the Game constructor.
            // Passing this game registers the manager with it, so it can create the graphics
            // device when the game starts.
            graphics = new GraphicsDeviceManager(this);
            // Asset names passed to the content manager are resolved relative to this folder.
            Content.RootDirectory = "Content";
            if (runFullScreen)
            {
                // On a 1920x1080 display, resX becomes 1920 and resY becomes 1080. The constructor
                // only stores these values and does not set them on the graphics device manager.
                resX = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Width;
                resY = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Height;
            }
        }
    }
}
