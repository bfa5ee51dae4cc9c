using System;
using System.Collections.Concurrent;
using System.Runtime.ExceptionServices;
using System.Threading;
using Microsoft.Xna.Framework;
using Telvetro.Engine;
using Xunit;

// the engine's globals are static: one test at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Telvetro.Tests
{
    /// <summary>
    /// One MonoGame game, with a real window and graphics device, shared by the tests that need them.
    /// Its GL context belongs to one thread, so the tests hand their work to that thread with Invoke.
    /// </summary>
    public sealed class GameFixture : IDisposable
    {
        private readonly BlockingCollection<Action> work = new BlockingCollection<Action>();
        private readonly Thread thread;

        public Game Game;

        public GameFixture()
        {
            // One thread owns the GL context. The loop blocks for work and ends after
            // CompleteAdding.
            this.thread = new Thread(() =>
            {
                foreach (Action action in this.work.GetConsumingEnumerable())
                {
                    action();
                }
            });
            // As a background thread, it cannot keep the process alive if Dispose is never
            // reached.
            this.thread.IsBackground = true;
            this.thread.Start();
            this.Invoke(() =>
            {
                this.Game = new Game();
                new GraphicsDeviceManager(this.Game) { PreferredBackBufferWidth = 320, PreferredBackBufferHeight = 240 };
                this.Game.Content.RootDirectory = "Content";
                // One frame runs so the graphics device exists before CoreGlobals.Initialize.
                this.Game.RunOneFrame();
                CoreGlobals.Initialize(this.Game);
            });
        }

        public void Invoke(Action action)
        {
            ExceptionDispatchInfo error = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                this.work.Add(() =>
                {
                    try
                    {
                        action();
                    }
                    catch (Exception e)
                    {
                        // The exception is rethrown on the caller's thread with its original stack
                        // trace.
                        error = ExceptionDispatchInfo.Capture(e);
                    }
                    done.Set();
                });
                // Calling Invoke from inside an invoked action would wait forever, since the
                // worker is busy running it.
                done.Wait();
            }
            error?.Throw();
        }

        public void Dispose()
        {
            // The game is disposed on its own thread before the loop is ended and joined.
            this.Invoke(() => this.Game.Dispose());
            this.work.CompleteAdding();
            this.thread.Join();
        }
    }

    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }
}
