/*
 * sets up an 800x600 XNA window where four physics-driven sprites head for the centre and bounce
 * off the window edges, with a GUI panel listing the current table football match, the physics
 * stats and each ball's position. Initialize fills the engine globals, camera, physics quad tree,
 * team list, match options and a quick competition. LoadContent then builds the sprites and
 * windows that Update and Draw use. Each Update stores the elapsed time in the shared services,
 * then handles input, moves the sprites, steps the physics and rebuilds the list text, while Draw
 * paints the sprites and then the windows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Telvetro.Engine;
using Telvetro.Engine.Components;
using Telvetro.Engine.Graphics2D;
using Telvetro.Engine.GUI;
using Telvetro.Engine.Physics;
using Telvetro.Engine.Services;
using Telvetro.TableFootball;

namespace Telvetro.Example
{
    // the host's part: a game that fills the engine's globals and runs its parts each frame
    public class ExampleGame : Game
    {
        private readonly InputState input = new InputState();
        private readonly List<RigidBodySprite> sprites = new List<RigidBodySprite>();
        private RigidBodyManager physics;
        private Camera2D camera;
        private WindowManager windowManager;
        private ListBox listBox;
        private CompetitionData competition;
        private SpriteBatch spriteBatch;
        /// <summary>
        /// adds up elapsed seconds so the physics stats go to the console about once a second.
        /// </summary>
        private float secondTimer;

        public ExampleGame()
        {
            // the manager registers itself with the game, so the instance does not need to be kept
            // in a field.
            new GraphicsDeviceManager(this) { PreferredBackBufferWidth = 800, PreferredBackBufferHeight = 600 };
            this.Content.RootDirectory = "Content";
        }

        protected override void Initialize()
        {
            CoreGlobals.Initialize(this);
            this.Components.Add(new Cursor(this));
            this.camera = new Camera2D();
            this.camera.Initialize();
            this.physics = new RigidBodyManager();
            this.physics.Initialize();
            this.physics.SetQuadTree(2, new BoundingBox(new Vector3(0, 0, -1), new Vector3(800, 600, 1)));

            // what the game's asset load fills
            GlobalData.Teams = new List<TeamData>();
            foreach (string name in new[] { "Brazil", "Germany", "Italy", "Argentina", "England", "Spain", "France", "Netherlands", "Portugal" })
            {
                GlobalData.Teams.Add(new TeamData(name));
            }
            GlobalData.QuickMatchOptions = new MatchOptions(Guide.IsTrialMode);
            GlobalData.WorldCupMatchOptions = new MatchOptions(Guide.IsTrialMode);
            this.competition = new CompetitionData(CompetitionType.Quick, 2, this.Content);
            this.competition.AddNewMatch(0, 1).RandomizeMatchData(0, 1);

            // base.Initialize comes last because in XNA it calls LoadContent and initializes
            // components such as the cursor, so the globals and physics above already exist by
            // then.
            base.Initialize();
        }

        protected override void LoadContent()
        {
            this.spriteBatch = new SpriteBatch(this.GraphicsDevice);

            // four balls heading for the middle
            Vector3[] starts = { new Vector3(100, 300, 0), new Vector3(700, 300, 0), new Vector3(400, 60, 0), new Vector3(400, 540, 0) };
            foreach (Vector3 start in starts)
            {
                RigidBodySprite sprite = new RigidBodySprite();
                sprite.Initialize();
                sprite.Animation.AddSprite("cursor1");
                sprite.Body.CollisionStrategyName = "Telvetro.Engine.Physics.DefaultRigidBodyCollisionStrategy";
                sprite.Body.Position = start;
                // the direction to the centre (400,300) is normalized and scaled to speed 3, e.g.
                // start (100,300) gives (300,0,0), normalized (1,0,0), velocity (3,0,0); start
                // (400,60) gives (0,3,0).
                sprite.Body.Velocity = Vector3.Normalize(new Vector3(400, 300, 0) - start) * 3;
                sprite.Body.MaxVelocity = new Vector3(3, 3, 0);
                sprite.Body.BoundSphere.Radius = 8;
                // the lambda captures this iteration's body, so each collision handler flips only
                // its own ball's velocity.
                RigidBody body = sprite.Body;
                body.HandleGeneralCollision = () =>
                {
                    // a ball past the left or right edge has only the sign of its X velocity
                    // reversed, so its speed stays the same.
                    if (body.Position.X < 0 || body.Position.X > 800) body.Velocity.X = -body.Velocity.X;
                    if (body.Position.Y < 0 || body.Position.Y > 600) body.Velocity.Y = -body.Velocity.Y;
                };
                sprite.LoadContent();
                this.physics.AddBody(sprite.Body);
                this.sprites.Add(sprite);
            }

            this.windowManager = new WindowManager();
            this.windowManager.LoadContent();
            Window panel = new Window("panel", 20, 20, 760, 200) { IsDragable = true, BorderThickness = 2 };
            this.windowManager.AddWindow(panel);
            this.listBox = new ListBox("list", 10, 10, 740, 180) { ForeColor = Color.Black, ItemSpacing = 20, TextScale = 0.8f };
            this.windowManager.AddWindow(panel, this.listBox, null);
            ListBox button = new ListBox("button", 20, 540, 160, 40) { ForeColor = Color.Black };
            button.List.Add("New match");
            // the button is a one-item list box; a click steps the competition forward and appends
            // another randomized match with the same arguments used in Initialize.
            button.OnClickHandler = (sender, args) =>
            {
                this.competition.StepToNextMatch();
                this.competition.AddNewMatch(0, 1).RandomizeMatchData(0, 1);
            };
            this.windowManager.AddWindow(button);
        }

        protected override void Update(GameTime gameTime)
        {
            // elapsed time is stored in seconds in the shared services, and the one-second timer
            // below uses it too.
            Telvetro.Engine.Integration.Services.ElapsedTime = (float)gameTime.ElapsedGameTime.TotalSeconds;
            this.input.Update();
            this.windowManager.HandleInput(this.input, PlayerIndex.One);

            this.sprites.ForEach(sprite => sprite.Update());
            this.physics.Update();

            MatchData match = this.competition.CurrentMatch;
            // the list is cleared and refilled every frame so it always shows current values.
            this.listBox.List.Clear();
            // CurrentMatchID is shown one-based, e.g. ID 0 appears as "match 1".
            this.listBox.List.Add(this.competition.Name + " match " + (this.competition.CurrentMatchID + 1) + ": " + match.Team1.Name + " v " + match.Team2.Name);
            this.listBox.List.Add(this.physics.Stats.ToString());
            // adds one line per sprite, so four position lines follow the stats line.
            this.listBox.List.AddRange(this.sprites.Select(sprite => sprite.Body.Position.ToString()));

            this.secondTimer += Telvetro.Engine.Integration.Services.ElapsedTime;
            if (this.secondTimer >= 1)
            {
                // subtracting instead of zeroing keeps the overshoot, e.g. a total of 1.02 leaves
                // 0.02, so the next print comes after about 0.98 more seconds.
                this.secondTimer -= 1;
                Console.WriteLine(this.physics.Stats);
            }
            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            this.GraphicsDevice.Clear(Color.DarkGreen);
            this.spriteBatch.Begin();
            foreach (RigidBodySprite sprite in this.sprites)
            {
                Sprite image = sprite.Sprite;
                // only the body's X and Y place the sprite, and its Z is ignored.
                this.spriteBatch.Draw(image.Texture, new Vector2(sprite.Body.Position.X, sprite.Body.Position.Y), null, image.Color, image.Rotation, image.Origin, image.Scale, image.Effects, 0);
            }
            this.spriteBatch.End();
            // the windows are drawn after the sprite batch ends, so the GUI appears on top of the
            // balls.
            this.windowManager.Draw();
            base.Draw(gameTime);
        }

        public static void Main()
        {
            // the using block disposes the game once Run returns when the window closes.
            using (ExampleGame game = new ExampleGame())
            {
                game.Run();
            }
        }
    }
}
