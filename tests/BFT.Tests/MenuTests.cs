using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Xunit;

namespace BFT.Tests
{
    public class MenuTests
    {
        [Fact]
        public void FirstStartAdjustsTheScreenThenOpensTheMainMenu()
        {
            using (GameRun run = new GameRun())
            {
                Assert.True(run.Game.IsActive);
                run.Until(() => run.Get<int>("attractUpto") >= Game1.ATTRACT_STORY, 1800, "the attract loop reaches the story");
                run.Press(VirtualGamePad.Start);
                // The first Start opens the screen adjustment and sets the attract loop back to
                // the title.
                Assert.Equal(Game1.MENU_SCREENADJUST, run.Get<int>("whichMenu"));
                Assert.Equal(Game1.ATTRACT_TITLE, run.Get<int>("attractUpto"));

                int x = run.Get<int>("hudPositionOffsetX"), y = run.Get<int>("hudPositionOffsetY");
                run.Press(VirtualGamePad.DPadDown);
                run.Press(VirtualGamePad.DPadLeft);
                // Down raises the Y offset, and Left raises the X offset.
                Assert.True(run.Get<int>("hudPositionOffsetY") > y);
                Assert.True(run.Get<int>("hudPositionOffsetX") > x);

                run.Press(VirtualGamePad.A);
                Assert.Equal(Game1.MENU_MAIN, run.Get<int>("whichMenu"));
                // This flag marks that the adjustment was done. Every new Game1 shows it once
                // more, which OpenMainMenu's A relies on.
                Assert.True(run.Get<bool>("screenAdjustYet"));
            }
        }

        [Fact]
        public void MainMenuInTrialOffersUnlockAndPleadsBeforeExit()
        {
            using (GameRun run = new GameRun())
            {
                run.OpenMainMenu();
                // In trial mode there are seven rows: UNLOCK is 5 and QUIT is 6. The full version
                // has six, so QUIT is 5.
                Assert.Equal(new[] { "PLAY GAME", "SURVIVAL MODE", "TIME ATTACK MODE", "HELP & OPTIONS", "VIEW RANKINGS", "UNLOCK FULL GAME", "QUIT TO DASHBOARD" }, run.Menu);
                Assert.Equal("Trial Mode active.", run.Get<string[]>("informationString")[0]);

                run.Choose(5);
                // Without a signed-in profile, unlocking only shows a notification, and trial mode
                // stays on.
                Assert.Equal("Your profile is not signed into Xbox LIVE.", run.Get<string[]>("notificationString")[0]);
                Assert.True(Guide.IsTrialMode);

                run.Choose(6);
                Assert.Equal(Game1.MENU_PLEAFORMONEY, run.Get<int>("whichMenu"));
                run.Choose(1);
                Assert.True(run.Exiting);
            }
        }

        [Fact]
        public void MainMenuInFullVersionQuitsAtOnce()
        {
            using (GameRun run = new GameRun(paid: true))
            {
                run.OpenMainMenu();
                Assert.Equal(6, run.Menu.Length);
                run.Choose(5);
                Assert.True(run.Exiting);
            }
        }

        [Fact]
        public void GameSelectSetsDifficultyModeAndExtendThenStarts()
        {
            using (GameRun run = new GameRun())
            {
                run.OpenMainMenu();
                run.Choose(0);
                Assert.Equal(new[] { "START", "DIFFICULTY", "GAME MODE", "EXTEND", "BACK" }, run.Menu);

                // EXTEND is passed over until the game mode is hardcore
                run.Press(VirtualGamePad.DPadDown);
                run.Press(VirtualGamePad.DPadRight);
                Assert.True(run.Get<bool>("hardMode"));
                // From DIFFICULTY, two Downs land on BACK (4), passing over EXTEND (3) while the
                // mode is not hardcore.
                run.Press(VirtualGamePad.DPadDown);
                run.Press(VirtualGamePad.DPadDown);
                Assert.Equal(4, run.Get<int>("curMenuSel"));
                run.Press(VirtualGamePad.DPadUp);
                run.Press(VirtualGamePad.DPadRight);
                Assert.True(run.Get<bool>("hardcoreMode"));
                // Once the mode is hardcore, Down from GAME MODE stops on EXTEND.
                run.Press(VirtualGamePad.DPadDown);
                Assert.Equal(3, run.Get<int>("curMenuSel"));
                run.Press(VirtualGamePad.DPadRight);
                Assert.Equal(1, run.Get<int>("extendType"));
                Assert.Equal(2000000, run.Get<int>("every"));

                run.Press(VirtualGamePad.DPadDown);
                // From BACK (4), Choose reaches START only if Down wraps round to row 0.
                run.Choose(0);
                Assert.True(run.Get<bool>("inGame"));
                Assert.Equal(1, run.Get<int>("stage"));
                Assert.Equal(3f, run.Get<float>("HP"));
                run.Frames(2);
                Assert.False(run.Get<bool>("IRenabled"));
            }
        }

        [Fact]
        public void PauseResumesOpensOptionsAndQuitsToTitle()
        {
            using (GameRun run = new GameRun())
            {
                run.OpenMainMenu();
                run.Choose(0);
                run.Choose(0);
                // 60 frames are about one game second of play.
                run.Frames(60);
                double started = run.Get<double>("timeRoundStarted");

                run.Press(VirtualGamePad.Start);
                Assert.True(run.Get<bool>("paused"));
                Assert.Equal(new[] { "RESUME", "HELP & OPTIONS", "UNLOCK FULL GAME", "QUIT TO TITLE" }, run.Menu);
                // 120 frames alone are 1999.992 ms, under 2000, so the assertion also counts on
                // the frames of the Start and A presses around them.
                run.Frames(120);
                run.Choose(0);
                Assert.False(run.Get<bool>("paused"));
                Assert.True(run.Get<double>("timeRoundStarted") >= started + 2000, "the pause does not count against the time limit");

                run.Press(VirtualGamePad.Start);
                run.Choose(1);
                Assert.Equal(Game1.MENU_OPTIONS, run.Get<int>("whichMenu"));
                run.Press(VirtualGamePad.B);
                Assert.Equal(Game1.MENU_PAUSE, run.Get<int>("whichMenu"));
                run.Choose(3);
                Assert.False(run.Get<bool>("inGame"));
                Assert.Equal(Game1.ATTRACT_TITLE, run.Get<int>("attractUpto"));
            }
        }

        [Fact]
        public void OptionsChangeEachSettingAndShowHowToPlay()
        {
            using (GameRun run = new GameRun(paid: true))
            {
                run.OpenMainMenu();
                run.Choose(3);
                Assert.Equal(Game1.MENU_OPTIONS, run.Get<int>("whichMenu"));
                // The gravity row reads "?????" until it is unlocked.
                Assert.Equal("?????", run.Menu[6]);

                // The selection starts on the vibration row (0).
                run.Press(VirtualGamePad.DPadLeft);
                Assert.False(run.Get<bool>("vibration"));
                run.Press(VirtualGamePad.DPadDown);
                run.Press(VirtualGamePad.DPadLeft);
                Assert.Equal(0.9f, run.Get<float>("musicVolume"));
                run.Press(VirtualGamePad.DPadDown);
                run.Press(VirtualGamePad.DPadLeft);
                run.Press(VirtualGamePad.DPadLeft);
                Assert.Equal(0.8f, run.Get<float>("soundVolume"));
                run.Press(VirtualGamePad.DPadDown);
                // Two Downs pass over the screen adjustment row (3) and reach row 4.
                run.Press(VirtualGamePad.DPadDown);
                run.Press(VirtualGamePad.DPadLeft);
                Assert.Equal(6, run.Get<int>("ferretSoundFreqOutOf"));
                run.Press(VirtualGamePad.DPadLeft);
                run.Press(VirtualGamePad.DPadLeft);
                Assert.Equal(99999, run.Get<int>("ferretSoundFreqOutOf"));
                run.Press(VirtualGamePad.DPadRight);
                // Right from 99999 gives 8, not the value that came before 99999.
                Assert.Equal(8, run.Get<int>("ferretSoundFreqOutOf"));
                run.Press(VirtualGamePad.DPadDown);
                run.Press(VirtualGamePad.DPadRight);
                Assert.True(run.Get<bool>("drawRank"));

                // gravity: locked until Y, both stick clicks and D-pad up are held together
                run.Press(VirtualGamePad.DPadDown);
                // While gravity is locked, Right leaves its value at 0.12.
                run.Press(VirtualGamePad.DPadRight);
                Assert.Equal(0.12f, run.Get<float>("gravity"));
                VirtualGamePad.SetButton(PlayerIndex.One, VirtualGamePad.Y, true);
                VirtualGamePad.SetButton(PlayerIndex.One, VirtualGamePad.LeftStick, true);
                VirtualGamePad.SetButton(PlayerIndex.One, VirtualGamePad.RightStick, true);
                // The Up press also moves the selection, so Choose(6) brings it back to the
                // gravity row.
                run.Press(VirtualGamePad.DPadUp);
                VirtualGamePad.SetButton(PlayerIndex.One, VirtualGamePad.Y, false);
                VirtualGamePad.SetButton(PlayerIndex.One, VirtualGamePad.LeftStick, false);
                VirtualGamePad.SetButton(PlayerIndex.One, VirtualGamePad.RightStick, false);
                Assert.True(run.Get<bool>("gravityAdjustmentUnlocked"));
                Assert.Equal("GRAVITY", run.Menu[6]);
                run.Choose(6);
                run.Press(VirtualGamePad.DPadRight);
                Assert.Equal(0.24f, run.Get<float>("gravity"));

                run.Choose(3);
                Assert.Equal(Game1.MENU_SCREENADJUST, run.Get<int>("whichMenu"));
                // A returns from the screen adjustment to the options, not to the main menu.
                run.Press(VirtualGamePad.A);
                Assert.Equal(Game1.MENU_OPTIONS, run.Get<int>("whichMenu"));

                run.Choose(7);
                Assert.Equal(Game1.MENU_HELP, run.Get<int>("whichMenu"));
                run.Press(VirtualGamePad.A);
                Assert.Equal(Game1.MENU_HELPTWO, run.Get<int>("whichMenu"));
                run.Press(VirtualGamePad.A);
                Assert.Equal(Game1.MENU_OPTIONS, run.Get<int>("whichMenu"));
                run.Choose(8);
                Assert.Equal(Game1.MENU_MAIN, run.Get<int>("whichMenu"));
            }
        }

        [Fact]
        public void ViewRankingsShowsEachTable()
        {
            using (GameRun run = new GameRun())
            {
                run.OpenMainMenu();
                run.Choose(4);
                Assert.Equal(Game1.MENU_RANKING, run.Get<int>("whichMenu"));
                // Rows 0 to 3 are the four tables, and row 4 goes back.
                for (int table = 0; table < 4; table++)
                {
                    run.Choose(table);
                    Assert.Equal(Game1.MENU_VIEWRANKING, run.Get<int>("whichMenu"));
                    Assert.Equal(table, run.Get<int>("rankingToView"));
                    run.Press(VirtualGamePad.B);
                    Assert.Equal(Game1.MENU_RANKING, run.Get<int>("whichMenu"));
                }
                run.Choose(4);
                Assert.Equal(Game1.MENU_MAIN, run.Get<int>("whichMenu"));
            }
        }
    }
}
