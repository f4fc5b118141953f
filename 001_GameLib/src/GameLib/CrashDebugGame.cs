using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;


/// <summary>
/// Stand-alone fallback game that shows the exception text until Esc is pressed.
/// </summary>
public class CrashDebugGame : Game {
    // Graphics.
    private String mFontName;
    private float mFontZoom;
    private SpriteBatch mSpriteBatch;
    private SpriteFont mFont;

    // Exception text
    private string mText;

    /// <summary>
    /// Constructor for the CrashDebugGame. Shows a simple error message on the screen. Assumes that
    /// GraphicsDeviceManager has already been created when called.
    /// </summary>
    /// <param name="exception">The exception that caused the crash.</param>
    /// <param name="fontName">Asset name of the font that should be used to display the error message</param>
    /// <param name="fontZoom">The zoom factor for that font</param>
    public CrashDebugGame(Exception exception, String fontName, float fontZoom) {
        // Concatenating the exception uses its ToString, which includes the stack trace.
        mText = "ERROR: The game encountered an unexpected error and had to shut"
                   + " down.\n"
                   + "[ Press Esc to Exit ]\n"
                   + "ERROR INFORMATION: " + exception;

        // Appends the type and message of each inner exception, outermost first, so the root cause
        // ends up last.
        while (exception.InnerException != null) {
            mText += "\nCAUSE: " + exception.InnerException.GetType()
                + "\n" + exception.InnerException.Message;
            exception = exception.InnerException;
        }
        
        mFontName = fontName;
        mFontZoom = fontZoom;

        // Constructing the manager attaches it to this game. The window is a fixed 800x600 and not
        // full screen.
        GraphicsDeviceManager graphics = new GraphicsDeviceManager(this);
        graphics.PreferredBackBufferWidth = 800;
        graphics.PreferredBackBufferHeight = 600;
        graphics.IsFullScreen = false;
        Content.RootDirectory = "Content";
    }

    /// <summary>
    /// Loads the font.
    /// </summary>
    protected override void LoadContent() {
        mFont = Content.Load<SpriteFont>(mFontName);
        // Characters missing from the font are drawn as '?' instead of making DrawString throw on
        // exception text.
        mFont.DefaultCharacter = '?';
        mSpriteBatch = new SpriteBatch(GraphicsDevice);
    }

    /// <summary>
    /// Checks for the Esc key. If pressed, shuts down the game.
    /// </summary>
    protected override void Update(GameTime gameTime) {
        // Allows the game to quit itself
        if (Keyboard.GetState().IsKeyDown(Keys.Escape)) {
            this.Exit();
        }
        base.Update(gameTime);
    }

    /// <summary>
    /// Prints the error message.
    /// </summary>
    protected override void Draw(GameTime gameTime) {
        GraphicsDevice.Clear(Color.Black);
        mSpriteBatch.Begin();
        // Drawn at (50, 50) and scaled by the zoom factor. The text is not wrapped, so long lines
        // can run past the window.
        mSpriteBatch.DrawString(mFont, mText, new Vector2(50,50), Color.White,
            0,Vector2.Zero, mFontZoom, SpriteEffects.None, 0);
        mSpriteBatch.End();
        base.Draw(gameTime);
    }
}
