/*
 * Game component that keeps a stack of dialogs, updates and draws only the top one, and draws a
 * mouse cursor over it. It starts hidden and disabled, enables itself when a dialog is shown, and
 * disables itself when hideCurrentDialog or hideAllDialogs empties the stack. Showing a dialog
 * tells the one below it that it was hidden, and hiding the top one shows the dialog beneath
 * again.
 */
using System.Collections;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using GameLib.Animation;
using GameLib.SafeAsset;

namespace GameLib.UI {
  public class DialogContainer : MyDrawableGameComponent {
    private Stack<IDialog> mDialogStack;
    private SafeTexture2D mCursorTexture;
    private Rectangle? mCursorSourceRect;
    private Vector2 mCursorOrigin;
    private MouseState mMouse;
    private bool mShowCursor;

    public bool ShowCursor {
      get {
        return mShowCursor;
      }

      set {
        mShowCursor = value;
      }
    }

    public DialogContainer(string cursorTexture, Rectangle? cursorSourceRect, Vector2 cursorOrigin, GameBase myGame) : base(myGame) {
      mDialogStack = new Stack<IDialog>();
      mCursorTexture = SafeTexture2D.get(cursorTexture, myGame.Content);
      mCursorSourceRect = cursorSourceRect;
      mCursorOrigin = cursorOrigin;
      mShowCursor = true;
      // High draw and update orders place the dialogs after components with lower values, so they
      // are drawn over them.
      this.DrawOrder = 10000;
      this.UpdateOrder = 10000;
      this.Visible = false;
      this.Enabled = false;
    }

    /// <summary>
    /// Peek on an empty Stack throws, so this relies on the component being disabled whenever the
    /// stack is empty. The mouse state read here is also the cursor position Draw uses.
    /// </summary>
    public override void Update(GameTime gameTime) {
      if (mMyGame.IsActive) {
        IDialog currentDialog = mDialogStack.Peek();
        mMouse = GameBase.getMouse();
        float elapsedSeconds = (float) gameTime.ElapsedGameTime.TotalSeconds;
        currentDialog.update(Keyboard.GetState(), mMouse, elapsedSeconds);
        currentDialog.updateAnimations(elapsedSeconds);
      }
    }

    public override void Draw(GameTime gameTime) {
      IDialog currentDialog = mDialogStack.Peek();
      currentDialog.preDraw();
      // The dialog is drawn with its own transform in immediate mode; the cursor uses a separate
      // untransformed batch so it stays in screen coordinates.
      mMyGame.mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.None, currentDialog.getTransformMatrix());
      currentDialog.draw();
      mMyGame.mSpriteBatch.End();

      if (mShowCursor) {
        mMyGame.mSpriteBatch.Begin();
        // mCursorOrigin marks the cursor texture's hotspot, which is placed at the mouse position.
        mMyGame.mSpriteBatch.Draw(mCursorTexture.Asset, new Vector2(mMouse.X, mMouse.Y), mCursorSourceRect, Color.White, 0, mCursorOrigin, 1, SpriteEffects.None, 0);
        mMyGame.mSpriteBatch.End();
      }
    }

    /// <summary>
    /// The newly pushed dialog gets startAnimations(true) before showDialog, and the component is
    /// turned on even if it was off.
    /// </summary>
    public void showDialog(IDialog dialog) {
      if (mDialogStack.Count > 0) {
        mDialogStack.Peek().dialogWasHidden();
      }

      mDialogStack.Push(dialog);
      dialog.startAnimations(true);
      dialog.showDialog();
      this.Visible = true;
      this.Enabled = true;
    }

    public void hideCurrentDialog() {
      if (mDialogStack.Count > 0) {
        mDialogStack.Pop().dialogWasHidden();

        if (mDialogStack.Count > 0) {
          // The revealed dialog gets showDialog again but not startAnimations.
          mDialogStack.Peek().showDialog();
        } else {
          this.Visible = false;
          this.Enabled = false;
        }
      }
    }

    public void hideAllDialogs() {
      while (mDialogStack.Count > 0) {
        mDialogStack.Pop().dialogWasHidden();
      }

      this.Visible = false;
      this.Enabled = false;
    }

    /// <summary>
    /// Toggles drawing and updating without changing the stack; true takes effect only when at
    /// least one dialog is stacked.
    /// </summary>
    public void setDialogsVisible(bool visible) {
      if (!visible || (mDialogStack.Count == 0)) {
        this.Visible = false;
        this.Enabled = false;
      } else {
        this.Visible = true;
        this.Enabled = true;
      }
    }

    public  bool isCurrentlyShowingAny() {
      return mDialogStack.Count > 0;
    }

    public bool isCurrentlyShowing(IDialog dialog) {
      return (mDialogStack.Count > 0) && (mDialogStack.Peek() == dialog);
    }

    public IDialog getCurrent() {
      if (mDialogStack.Count == 0) {
        return null;
      } else {
        return mDialogStack.Peek();
      }
    }

    public void languageWasChanged() {
      // Stack enumeration runs from the top dialog down to the bottom one.
      foreach (IDialog dialog in mDialogStack) {
        dialog.languageWasChanged();
      }
    }
  }
}
