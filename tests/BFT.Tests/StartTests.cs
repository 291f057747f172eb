/*
 * Drives a game run frame by frame, reading and writing Game1 fields by name, calling its methods
 * and pressing virtual pad buttons to check the order of attract screens. Screens records each
 * change of attractUpto, and every test disposes its run through using.
 */
using System.Collections.Generic;
using Xunit;

namespace BFT.Tests
{
    public class StartTests
    {
        [Fact]
        public void GameStartsAndLoadsAllContent()
        {
            using (GameRun run = new GameRun())
            {
                run.Frames(5);
                Assert.True(run.Get<bool>("allContentLoaded"));
                // Five frames are enough for content loading and the first attract screen.
                Assert.Equal(Game1.ATTRACT_COPYRIGHT, run.Get<int>("attractUpto"));
            }
        }

        // The screens the attract loop goes through until it comes to last for the times-th time.
        static List<int> Screens(GameRun run, int last, int times, int maxFrames)
        {
            List<int> seen = new List<int> { run.Get<int>("attractUpto") };
            for (int i = 0; i < maxFrames; i++)
            {
                run.Frames(1);
                int now = run.Get<int>("attractUpto");
                // Only changes are recorded, so a screen shown for many frames appears once, and
                // the starting screen is never counted toward times.
                if (now != seen[seen.Count - 1])
                {
                    seen.Add(now);
                    // With times 2, the first arrival at last leaves times at 1 and the loop goes
                    // on; the second stops it. If maxFrames runs out first, the shorter list fails
                    // the comparison.
                    if (now == last && --times == 0)
                        break;
                }
            }
            return seen;
        }

        [Fact]
        public void AttractLoopRunsRoundUntilStart()
        {
            using (GameRun run = new GameRun())
            {
                Assert.Equal(new List<int> { Game1.ATTRACT_COPYRIGHT, Game1.ATTRACT_OLRPROMO, Game1.ATTRACT_WARNING, Game1.ATTRACT_STORY,
                    Game1.ATTRACT_TITLE, Game1.ATTRACT_DEMO, Game1.ATTRACT_SCORES, Game1.ATTRACT_SCORESTWO, Game1.ATTRACT_SCORESTHREE,
                    Game1.ATTRACT_STORY }, Screens(run, Game1.ATTRACT_STORY, 2, 8000));

                // the demo played a stage by itself; a menu holds the loop
                Assert.InRange(run.Get<int>("stage"), 2, 3);
                // Start breaks the loop; after 1200 frames the title screen should hold with its
                // menu open.
                run.Press(VirtualGamePad.Start);
                run.Frames(1200);
                Assert.Equal(Game1.ATTRACT_TITLE, run.Get<int>("attractUpto"));
                Assert.True(run.Get<bool>("inMenu"));
            }
        }

        [Fact]
        public void EndingRollsCreditsAndTeaserUnlessSkipped()
        {
            using (GameRun run = new GameRun())
            {
                run.Frames(5);
                // Setting GOTOENDING and restarting the loop at the current time jumps straight
                // into the ending sequence.
                run.Set("attractUpto", Game1.ATTRACT_GOTOENDING);
                run.Call("StartAttract", run.Time);
                Assert.Equal(new List<int> { Game1.ATTRACT_ENDING, Game1.ATTRACT_CREDITS, Game1.ATTRACT_TEASER, Game1.ATTRACT_STORY },
                    Screens(run, Game1.ATTRACT_STORY, 1, 8000));

                run.Set("attractUpto", Game1.ATTRACT_GOTOENDING);
                run.Call("StartAttract", run.Time);
                run.Frames(60);
                // Pressing A 60 frames into the ending skips the credits and teaser straight to
                // the scores.
                run.Press(VirtualGamePad.A);
                Assert.Equal(Game1.ATTRACT_SCORES, run.Get<int>("attractUpto"));
            }
        }
    }
}
