/*
 * Lays out one horizontal row of elements from left to right, each vertically centred on the
 * tallest. updateBounds runs after each addition: it sums element widths, takes the largest height
 * and, if a fixed width is set, reports that width instead. calculatePos aligns the row in the
 * parent width using the summed element width and then positions each element.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using GameLib.Animation;
using GameLib.SafeAsset;

namespace GameLib.UI {
  public class LineElem : UIElem, AlphaAnimationTarget {
    private List<AtomicElem> mElems = new List<AtomicElem>();
    private Vector2 mElemBounds;
    private List<Vector2> mElemYOffsets = new List<Vector2>();
    /// <summary>
    /// When above zero it replaces the reported width, but alignment in calculatePos still uses the
    /// summed element widths.
    /// </summary>
    private float mFixedWidth;

    public float Alpha {
      get {
        // Reads the first element only, so the line must hold at least one element.
        return mElems[0].Alpha;
      }
      set {
        foreach (AtomicElem elem in mElems) {
          elem.Alpha = value;
        }
      }
    }

    public int Count {
      get {
        return mElems.Count;
      }
    }

    public LineElem() {
    } 
    
    public LineElem(AtomicElem elem, float fixedWidth) {
      mFixedWidth = fixedWidth;
      addElems(elem);
    }

    public void clear() {
      mElems.Clear();
      mElemYOffsets.Clear();
    }

    public void addElems(SafeSpriteFont font, float fontScale, Color color, params string[] elems) {
      foreach (string elem in elems) {
        mElems.Add(new TextElem(elem, font, fontScale, color));
      }

      updateBounds();
    }

    public void addElems(SafeSpriteFont font, Color color, params string[] elems) {
      addElems(font, 1, color, elems);
    }

    public void addElems(params AtomicElem[] elems) {
      foreach (AtomicElem elem in elems) {
        mElems.Add(elem);
      }

      updateBounds();
    }

    /// <summary>
    /// Scans from the end and returns the last text element, or null if there is none.
    /// </summary>
    public TextElem getLastText() {
      for (int i = mElems.Count - 1; i >= 0; i--) {
        if (mElems[i] is TextElem) {
          return (TextElem) mElems[i];
        }
      }

      return null;
    }

    public AtomicElem getElem(int index) {
      return mElems[index];
    }

    public void updateBounds() {
      // Height starts at float.MinValue so the first element's height always wins the Math.Max.
      mElemBounds = new Vector2(0, float.MinValue);

      foreach (AtomicElem elem in mElems) {
        mElemBounds.X += elem.Bounds.X;
        mElemBounds.Y = Math.Max(mElemBounds.Y, elem.Bounds.Y);
      }

      mBounds = mElemBounds;

      if (mFixedWidth > 0) {
        mBounds.X = mFixedWidth;
      }

      mElemYOffsets.Clear();
      
      foreach (AtomicElem elem in mElems) {
        // Centres each element vertically, e.g. row height 30 and element height 20 give an offset
        // of 5.
        mElemYOffsets.Add(new Vector2(0, (mBounds.Y - elem.Bounds.Y) / 2));
      }
    }

    protected override void calculatePos() {
      Vector2 pos = mOriPos;

      // Example for CENTER: parent width 200 and elements 120 wide shift the row right by 40;
      // other alignments leave it at the original position.
      switch (mParentAlign) {
        case Align.CENTER:
          pos.X += (mParentWidth - mElemBounds.X) / 2;
          break;

        case Align.RIGHT:
          pos.X += mParentWidth - mElemBounds.X;
          break;
      }

      for (int i = 0; i < mElems.Count; i++) {
        // Each element gets width 0 and LEFT so it sits exactly at the computed point.
        mElems[i].setPosInfo(pos + mElemYOffsets[i], 0, Align.LEFT);
        pos.X += mElems[i].Bounds.X;
      }
    }

    public override void draw(SpriteBatch spriteBatch) {
      foreach (AtomicElem elem in mElems) {
        elem.draw(spriteBatch);
      }
    }
  }
}
