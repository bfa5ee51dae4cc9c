/*
 * Tests WindowManager through windows whose handlers log each event as a kind and a name: drawing
 * colours and places, hover, click and right-click on the innermost window, what disabled and
 * hidden windows let through, and dragging. Feed writes one mouse frame straight into an
 * InputState and returns HandleInput's result. Each test builds a fresh manager on the fixture's
 * thread, so events and the manager field start over.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Telvetro.Engine.GUI;
using Telvetro.Engine.Services;
using Xunit;

namespace Telvetro.Tests
{
    [Collection("Game")]
    public class GuiTests
    {
        private readonly GameFixture fixture;
        private readonly InputState input = new InputState();
        private readonly List<string> events = new List<string>();
        private WindowManager manager;

        public GuiTests(GameFixture fixture)
        {
            this.fixture = fixture;
        }

        private Window AddWindow(Window parent, string name, int x, int y, int size)
        {
            Window window = new Window(name, x, y, size, size) { Alpha = 1 };
            // Events read as "kind name", so a test asserts their exact order in one list.
            window.OnHoverStartHandler = (sender, args) => this.events.Add("start " + args.Window.Name);
            window.OnHoverHandler = (sender, args) => this.events.Add("hover " + args.Window.Name);
            window.OnHoverEndHandler = (sender, args) => this.events.Add("end " + args.Window.Name);
            window.OnClickHandler = (sender, args) => this.events.Add("click " + args.Window.Name);
            window.OnClickDownHandler = (sender, args) => this.events.Add("down " + args.Window.Name);
            window.OnRightClickHandler = (sender, args) => this.events.Add("right " + args.Window.Name);
            this.manager.AddWindow(parent, window, null);
            return window;
        }

        /// <summary>
        /// one frame of input, as InputState.Update gives it
        /// </summary>
        private bool Feed(int x, int y, ButtonState left = ButtonState.Released, ButtonState right = ButtonState.Released)
        {
            // Clearing per frame means each assert sees only the last Feed's events.
            this.events.Clear();
            // The old current moves to last before it is replaced, keeping the one-frame lag that
            // press and release are found by; only slot 0 is written, matching PlayerIndex.One.
            this.input.LastMouseStates[0] = this.input.CurrentMouseStates[0];
            this.input.CurrentMouseStates[0] = new MouseState(x, y, 0, left, ButtonState.Released, right, ButtonState.Released, ButtonState.Released);
            return this.manager.HandleInput(this.input, PlayerIndex.One);
        }

        [Fact]
        public void WindowsAreDrawnInTheirColoursAndPlaces()
        {
            this.fixture.Invoke(() =>
            {
                // Only the drawing test calls LoadContent; the input tests run without it.
                this.manager = new WindowManager();
                this.manager.LoadContent();
                Window root = this.AddWindow(null, "root", 10, 10, 80);
                root.BorderThickness = 2;
                root.BorderColor = Color.Red;
                root.BackColor = Color.Blue;
                Window child = this.AddWindow(root, "child", 20, 20, 30);
                child.BackHoverColor = Color.Yellow;
                child.BackClickColor = Color.Cyan;
                Window hidden = this.AddWindow(root, "hidden", 60, 60, 10);
                hidden.IsVisible = false;
                Window disabled = this.AddWindow(null, "disabled", 100, 100, 20);
                disabled.IsEnabled = false;
                disabled.BackDisabledColor = Color.Green;
                Window textured = new Window();
                this.manager.AddWindow(textured, "cursor1");
                textured.Position = new Point(200, 200);
                ListBox list = new ListBox("list", 150, 10, 100, 40);
                list.List.AddRange(new[] { "Wq", null, "Wq" });
                this.manager.AddWindow(list);

                this.Feed(40, 40);
                Color[] hover = RenderTargets.Draw(this.fixture.Game.GraphicsDevice, 320, 240, this.manager.Draw);
                this.Feed(40, 40, ButtonState.Pressed);
                Color[] click = RenderTargets.Draw(this.fixture.Game.GraphicsDevice, 320, 240, this.manager.Draw);

                // At drops alpha, so only the colour channels are compared.
                Color At(Color[] pixels, int x, int y) => new Color(pixels[y * 320 + x].R, pixels[y * 320 + x].G, pixels[y * 320 + x].B);
                // (11,11) falls in the 2-pixel red border and (13,13) in the blue back. (29,29) is
                // still blue and (30,30) is the hovered child's yellow, so the child's (20,20) is
                // relative to root: it covers 30..59.
                Assert.Equal(Color.Red, At(hover, 11, 11));
                Assert.Equal(Color.Blue, At(hover, 13, 13));
                Assert.Equal(Color.Blue, At(hover, 29, 29));
                Assert.Equal(Color.Yellow, At(hover, 30, 30));
                Assert.Equal(Color.Cyan, At(click, 30, 30));
                // The hidden child would cover 70..79; root's blue shows there instead.
                Assert.Equal(Color.Blue, At(hover, 75, 75)); // the hidden child
                // The disabled window covers 100..119 and shows its disabled colour.
                Assert.Equal(Color.Green, At(hover, 110, 110));
                // Added by texture name, the window takes the texture's 16×16 size: (200,200)
                // reads (192,192,192), while (216,216), just past its edge, keeps the black clear.
                Assert.Equal(new Point(16, 16), textured.Size);
                Assert.Equal(Color.Black, At(hover, 216, 216));
                Assert.Equal(new Color(192, 192, 192), At(hover, 200, 200));
                // White pixels in the list's area count as text; each must lie above y 50, the
                // bottom of the 40-high box at y 10, and more than 20 of them show text was drawn.
                int textPixels = 0;
                for (int y = 10; y < 90; y++)
                {
                    for (int x = 150; x < 250; x++)
                    {
                        if (At(hover, x, y) == Color.White)
                        {
                            Assert.True(y < 50, "a line below the box");
                            textPixels++;
                        }
                    }
                }
                Assert.True(textPixels > 20);
            });
        }

        [Fact]
        public void MouseHoversClicksAndRightClicksTheInnermostWindow()
        {
            this.fixture.Invoke(() =>
            {
                this.manager = new WindowManager();
                Window root = this.AddWindow(null, "root", 10, 10, 80);
                Window child = this.AddWindow(root, "child", 20, 20, 30);
                Point clicked = Point.Zero;
                child.OnClickHandler += (sender, args) => clicked = args.MousePosition;

                // (15,15) is inside root but outside the child at 30..59, so root gets start, then
                // hover; HandleInput returns true over a window.
                Assert.True(this.Feed(15, 15));
                Assert.Equal(new[] { "start root", "hover root" }, this.events);
                // Moving into the child ends root's hover before the child's starts.
                this.Feed(40, 40);
                Assert.Equal(new[] { "end root", "start child", "hover child" }, this.events);
                // The press gives down and the release frame gives click; the click position
                // (10,10) is relative to the child at absolute (30,30).
                this.Feed(40, 40, ButtonState.Pressed);
                Assert.Equal(new[] { "hover child", "down child" }, this.events);
                this.Feed(40, 40);
                Assert.Equal(new[] { "hover child", "click child" }, this.events);
                Assert.Equal(new Point(10, 10), clicked);
                this.Feed(40, 40, ButtonState.Released, ButtonState.Pressed);
                this.Feed(40, 40);
                // The right event is among the release frame's events.
                Assert.Equal(new[] { "hover child", "right child" }, this.events);
                // Leaving every window ends the child's hover and still returns true; the next
                // frame over nothing returns false, as does a null player index.
                Assert.True(this.Feed(200, 200));
                Assert.Equal(new[] { "end child" }, this.events);
                Assert.False(this.Feed(200, 200));
                Assert.False(this.manager.HandleInput(this.input, null));
            });
        }

        [Fact]
        public void DisabledWindowGetsNoClickAndHiddenWindowNoInput()
        {
            this.fixture.Invoke(() =>
            {
                this.manager = new WindowManager();
                this.AddWindow(null, "off", 10, 10, 80).IsEnabled = false;
                this.AddWindow(null, "hidden", 100, 100, 20).IsVisible = false;

                // The hidden window at 100..119 takes no input, so the pointer over it counts as
                // over nothing.
                Assert.False(this.Feed(110, 110));

                this.Feed(40, 40, ButtonState.Pressed);
                this.Feed(40, 40);
                // The disabled window still hovers, but its press and release give no down and no
                // click.
                Assert.Equal(new[] { "hover off" }, this.events);
            });
        }

        [Fact]
        public void DragableWindowFollowsThePointerUntilReleased()
        {
            this.fixture.Invoke(() =>
            {
                this.manager = new WindowManager();
                Window window = this.AddWindow(null, "drag", 10, 10, 80);
                window.IsDragable = true;

                // Pressing at (40,40) and moving to (50,60) while held shifts the window by the
                // same (10,20), to (20,30). The release frame at (55,65) still moves it by (5,5),
                // to (25,35); the move to (75,85) with the button up leaves it there.
                this.Feed(40, 40, ButtonState.Pressed);
                this.Feed(50, 60, ButtonState.Pressed);
                Assert.Equal(new Point(20, 30), window.Position);
                this.Feed(55, 65);
                this.Feed(75, 85);
                Assert.Equal(new Point(25, 35), window.Position);
            });
        }
    }
}
