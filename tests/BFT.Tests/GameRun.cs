using System;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BFT.Tests
{
    // Game1 joined as Program.cs joins it (with the controller stand-in), run frame by frame:
    // SDL's events, then one Update and one Draw a frame, 60 frames a game second. The frames are
    // drawn into a small render target and not presented: software OpenGL under Xvfb would take
    // a real frame's time to fill and show 1280x720.
    sealed class GameRun : IDisposable
    {
        /// <summary>
        /// The run reaches private members of MonoGame and Game1 by name. A renamed member leaves a
        /// null FieldInfo or MethodInfo.
        /// </summary>
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        public readonly Game1 Game = new Game1();
        readonly GameTime time = new GameTime();
        readonly Action pump;
        readonly Action<GameTime> update, draw;
        readonly RenderTarget2D target;
        readonly Color[] pixels = new Color[16 * 16];
        int frame;

        public GameRun(bool paid = false)
        {
            // Trial mode is process-wide static state. That is why Dispose resets it and why the
            // assembly turns off parallel tests.
            Guide.IsTrialMode = !paid;
            Game.Components.Add(new VirtualGamePad(Game));
            object platform = typeof(Game).GetField("Platform", Any).GetValue(Game);
            // These call the SDL event pump, DoUpdate and Draw directly, skipping Tick's timing,
            // so a frame lasts one fixed step whatever the wall clock shows.
            pump = (Action)Delegate.CreateDelegate(typeof(Action), platform, platform.GetType().GetMethod("SdlRunLoop", Any));
            update = (Action<GameTime>)Delegate.CreateDelegate(typeof(Action<GameTime>), Game, typeof(Game).GetMethod("DoUpdate", Any));
            draw = (Action<GameTime>)Delegate.CreateDelegate(typeof(Action<GameTime>), Game, typeof(Game).GetMethod("Draw", Any));
            // The first frame creates the GraphicsDevice, and the render target needs that device.
            Game.RunOneFrame();
            target = new RenderTarget2D(Game.GraphicsDevice, 16, 16);
        }

        public double Now { get { return time.TotalGameTime.TotalMilliseconds; } }

        public void Frames(int n)
        {
            for (int i = 0; i < n; i++)
            {
                pump();
                // TicksPerSecond / 60 rounds down to 166666 ticks, so 60 frames come to 999.996 ms
                // rather than 1000.
                time.ElapsedGameTime = TimeSpan.FromTicks(TimeSpan.TicksPerSecond / 60);
                time.TotalGameTime += time.ElapsedGameTime;
                update(time);
                Game.GraphicsDevice.SetRenderTarget(target);
                draw(time);
                // Drawing returns to the back buffer, so Picture and later frames start from null.
                Game.GraphicsDevice.SetRenderTarget(null);
                if (++frame % 60 == 0)
                    target.GetData(pixels);   // waits for the frames drawn so far
            }
        }

        // The frame drawn once more at the back buffer's size, without an Update: its pixels.
        public Color[] Picture()
        {
            using (RenderTarget2D full = new RenderTarget2D(Game.GraphicsDevice, 1280, 720))
            {
                Game.GraphicsDevice.SetRenderTarget(full);
                draw(time);
                Game.GraphicsDevice.SetRenderTarget(null);
                Color[] picture = new Color[1280 * 720];
                full.GetData(picture);
                return picture;
            }
        }

        // Runs frames until done() holds, at most max of them.
        public void Until(Func<bool> done, int max, string what)
        {
            // done() is tested before each frame, so this runs no frames when done() already
            // holds.
            for (int i = 0; i < max && !done(); i++)
                Frames(1);
            Assert.True(done(), what);
        }

        public T Get<T>(string field)
        {
            return (T)typeof(Game1).GetField(field, Any).GetValue(Game);
        }

        public void Set(string field, object value)
        {
            typeof(Game1).GetField(field, Any).SetValue(Game, value);
        }

        public void Call(string method, params object[] args)
        {
            try
            {
                // The overload is chosen by the runtime types of args, so a null argument throws
                // in GetType.
                typeof(Game1).GetMethod(method, Any, null, Array.ConvertAll(args, a => a.GetType()), null).Invoke(Game, args);
            }
            catch (TargetInvocationException e)
            {
                // The game's own exception reaches the test, not the reflection wrapper.
                throw e.InnerException;
            }
        }

        public GameTime Time { get { return time; } }

        public bool Exiting
        {
            // This shows whether Exit was called, since Run's loop never runs here to act on it.
            get { return (bool)typeof(Game).GetField("_shouldExit", Any).GetValue(Game); }
        }

        // A button pressed for a few frames, then released for a few.
        public void Press(int button, PlayerIndex pad = PlayerIndex.One)
        {
            // Three frames held and three released make each call one press, and the next call
            // starts from released.
            VirtualGamePad.SetButton(pad, button, true);
            Frames(3);
            VirtualGamePad.SetButton(pad, button, false);
            Frames(3);
        }

        // Moves the menu's selection down to option, then presses A.
        public void Choose(int option)
        {
            // After 25 steps without reaching option, the assertion reports a row that the
            // selection never lands on.
            for (int i = 0; i < 25 && Get<int>("curMenuSel") != option; i++)
                Press(VirtualGamePad.DPadDown);
            Assert.Equal(option, Get<int>("curMenuSel"));
            Press(VirtualGamePad.A);
        }

        // Start during the attract loop, A past the first screen adjustment: the main menu.
        public void OpenMainMenu()
        {
            // 1800 frames are 30 game seconds.
            Until(() => Get<int>("attractUpto") >= Game1.ATTRACT_STORY, 1800, "the attract loop reaches the story");
            Press(VirtualGamePad.Start);
            Press(VirtualGamePad.A);
            Assert.Equal(Game1.MENU_MAIN, Get<int>("whichMenu"));
        }

        public string[] Menu
        {
            // menuOptions can be longer than the menu shown, so only the first numMenuOptions
            // entries count.
            get { return Get<string[]>("menuOptions")[0..Get<int>("numMenuOptions")]; }
        }

        public void Dispose()
        {
            target.Dispose();
            Game.Dispose();
            Guide.IsTrialMode = true;
            // MonoGame shuts OpenAL down with its Game but keeps it marked initialized: mark it
            // not, so that the next Game of this process opens it again
            FieldInfo state = typeof(SoundEffect).GetField("_systemState", BindingFlags.Static | BindingFlags.NonPublic);
            state.SetValue(null, Enum.ToObject(state.FieldType, 0));
        }
    }
}
