/*
 * Lays out text and other elements as a vertical list of lines, each with its own alignment.
 * Additions go through a pending-break flag: addElem appends to the last line unless there are no
 * lines or a break is pending, in which case it starts a new line, then clears the flag. addText
 * splits on newlines and tabs, and addParagraph word-wraps to a width; both use the font, scale,
 * colour and alignment from the last setTextAttributes call. calcBounds must run before setPos,
 * which stacks lines downward using each line's height plus LineKerning and aligns them within the
 * widest line.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using GameLib.Animation;
using GameLib.SafeAsset;

namespace GameLib.UI {
  public class LineContainer {
    /// <summary>
    /// Captures the alignment at the time the line is added, so later setTextAttributes calls do
    /// not realign existing lines.
    /// </summary>
    protected struct LineInfo {
      public LineElem mLine;
      public Align mAlign;

      public LineInfo(LineElem line, Align align) {
        mLine = line;
        mAlign = align;
      }
    }

    protected List<LineInfo> mLines;
    private SafeSpriteFont mFont;
    private float mFontScale;
    private Color mColor;
    private Align mAlign;
    private bool mBreakActive;
    /// <summary>
    /// A word starting with this character is replaced by as many spaces as it has characters,
    /// keeping runs of spaces that Split(' ') would otherwise lose.
    /// </summary>
    private static readonly char NBSP_PLACEHOLDER = '¤';
    private float mLineKerning;
    private Vector2 mBounds;

    public float LineKerning {
      get {
        return mLineKerning;
      }

      set {
        mLineKerning = value;
      }
    }

    public Vector2 Bounds {
      get {
        return mBounds;
      }
    }

    public float Alpha {
      get {
        // Reads the first line only, so there must be at least one line.
        return mLines[0].mLine.Alpha;
      }
      set {
        // LineInfo is a struct copy, but mLine is a reference, so setting Alpha through the copy
        // still reaches the line.
        foreach (LineInfo line in mLines) {
          line.mLine.Alpha = value;
        }
      }
    }

    public int Count {
      get {
        return mLines.Count;
      }
    }

    public LineContainer() {
      mLines = new List<LineInfo>();
      mAlign = Align.CENTER;
      mLineKerning = 0;
    }

    public void draw(SpriteBatch spriteBatch) {
      foreach (LineInfo line in mLines) {
        line.mLine.draw(spriteBatch);
      }
    }

    public void setTextAttributes(SafeSpriteFont font, Color color) {
      // Overloads without a scale reset it to 1; overloads without an alignment keep the current
      // one.
      setTextAttributes(font, 1, color, mAlign);
    }

    public void setTextAttributes(SafeSpriteFont font, float fontScale, Color color) {
      setTextAttributes(font, fontScale, color, mAlign);
    }

    public void setTextAttributes(SafeSpriteFont font, Color color, Align align) {
      setTextAttributes(font, 1, color, align);
    }

    public void setTextAttributes(SafeSpriteFont font, float fontScale, Color color, Align align) {
      this.mFont = font;
      this.mFontScale = fontScale;
      this.mColor = color;
      this.mAlign = align;
    }

    /// <summary>
    /// Newlines start new lines and tabs split a line into separate text elements; e.g.
    /// addText("a\tb\nc", "d") gives lines [a,b], [c], [d]. Empty segments only set a break and add
    /// no blank line. Returns the last text element of the last line touched, or null if nothing
    /// was added.
    /// </summary>
    public TextElem addText(params string[] texts) {
      TextElem result = null;

      for (int i = 0; i < texts.Length; i++) {
        string[] lines = texts[i].Split('\n');
        
        for (int j = 0; j < lines.Length; j++) {
          if (lines[j].Length == 0) {
            mBreakActive = true;
          } else {
            string[] splittedLines = lines[j].Split('\t');

            foreach (string line in splittedLines) {
              result = addElem(new TextElem(line, mFont, mFontScale, mColor));
            }

            if (j < (lines.Length - 1)) {
              mBreakActive = true;
            }
          }
        }

        if (i < (texts.Length - 1)) {
          mBreakActive = true;
        }
      }

      return result;
    }
    
    public void addParagraph(float maxWidth, string text) {
      addParagraph(maxWidth, text, int.MaxValue);
    }

    public void addParagraph(float maxWidth, string text, int maxLineCount) {
      StringBuilder sb = new StringBuilder();
      // Space width is measured as "X X" minus two "X"s, e.g. 30 - 2×12 = 6, then scaled.
      float xSpaceWidth = (mFont.Asset.MeasureString("X X").X - mFont.Asset.MeasureString("X").X * 2) * mFontScale;
      float currWidth = 0;
      string[] words = text.Split(' ');
      int lineCounter = 0;
      
      for (int i = 0; i < words.Length; i++) {
        string word = words[i];

        if ((word.Length > 0) && (word[0] == NBSP_PLACEHOLDER)) {
          int placeHolderCount = word.Length;
          word = "";

          for (int j = 0; j < placeHolderCount; j++) {
            word += ' ';
          }
        }

        // Trailing "\r\n" or "\n" is stripped and remembered, so the line ends after this word.
        bool endNewLine = word.EndsWith("\r\n");

        if (endNewLine) {
          word = word.Substring(0, word.Length - 2);
        } else {
          endNewLine = word.EndsWith("\n");

          if (endNewLine) {
            word = word.Substring(0, word.Length - 1);
          }
        }

        if (word.Length > 0) {
          float wordWidth = mFont.Asset.MeasureString(word).X * mFontScale;

          // The first word on a line is always placed, even if it is wider than maxWidth.
          if (sb.Length == 0) {
            sb.Append(word);
            currWidth += wordWidth;
          } else if (currWidth + xSpaceWidth + wordWidth <= maxWidth) {
            sb.Append(" ").Append(word);
            currWidth += xSpaceWidth + wordWidth;
          } else {
            // Wrapped lines get a fixed width of maxWidth, so alignment happens inside that width.
            mLines.Add(new LineInfo(new LineElem(new TextElem(sb.ToString(), mFont, mFontScale, mColor), maxWidth), mAlign));
            mBreakActive = true;
            lineCounter++;

            // Once maxLineCount lines are emitted the rest of the text is dropped, including the
            // word that did not fit.
            if (lineCounter == maxLineCount) {
              return;
            }

            sb = new StringBuilder(word);
            currWidth = wordWidth;
          }
        }

        if (endNewLine) {
          if (sb.Length > 0) {
            mLines.Add(new LineInfo(new LineElem(new TextElem(sb.ToString(), mFont, mFontScale, mColor), maxWidth), mAlign));
          } else {
            // A blank line holds a single space so it still has a font-height.
            mLines.Add(new LineInfo(new LineElem(new TextElem(" ", mFont, mFontScale, mColor), maxWidth), mAlign));
          }

          mBreakActive = true;
          lineCounter++;

          if (lineCounter == maxLineCount) {
            return;
          }

          sb = new StringBuilder();
          currWidth = 0;
        }
      }

      if (sb.Length > 0) {
        mLines.Add(new LineInfo(new LineElem(new TextElem(sb.ToString(), mFont, mFontScale, mColor), maxWidth), mAlign));
        mBreakActive = true;
      }
    }

    /// <summary>
    /// New elements join the last line unless a break is pending or there are no lines. Returns the
    /// line's last text element, which can be an earlier one, or null if elem is not text and the
    /// line has none.
    /// </summary>
    public TextElem addElem(AtomicElem elem) {
      LineElem line;

      if ((mLines.Count == 0) || mBreakActive) {
        line = new LineElem();
        line.addElems(elem);
        elem.ParentLine = line;
        mLines.Add(new LineInfo(line, mAlign));
      } else {
        line = mLines[mLines.Count - 1].mLine;
        line.addElems(elem);
        elem.ParentLine = line;
      }

      mBreakActive = false;

      return line.getLastText();
    }

    /// <summary>
    /// Clears the pending break, so the next addElem appends to this line.
    /// </summary>
    public void addLine(LineElem line) {
      mLines.Add(new LineInfo(line, mAlign));
      mBreakActive = false;
    }

    public void insertLine(int index, LineElem line) {
      mLines.Insert(index, new LineInfo(line, mAlign));
    }

    /// <summary>
    /// Padding goes on its own zero-width line, and the break afterwards makes following content
    /// start a new line.
    /// </summary>
    public void addVertPadding(float padding) {
      LineElem line = new LineElem();
      line.addElems(new PaddingElem(0, padding));
      mLines.Add(new LineInfo(line, mAlign));
      mBreakActive = true;
    }

    public void addHorzPadding(float padding) {
      addElem(new PaddingElem(padding, 0));
    }

    public void addBreak() {
      mBreakActive = true;
    }

    public LineElem getLine(int index) {
      return mLines[index].mLine;
    }

    public LineElem getLastLine() {
      if (mLines.Count == 0) {
        return null;
      }

      return mLines[mLines.Count - 1].mLine;
    }

    public void deleteLine(int index) {
      mLines.RemoveAt(index);
    }
    
    public void deleteLastLine() {
      mLines.RemoveAt(mLines.Count - 1);
    }

    public void clearLines() {
      mLines.Clear();
    }

    /// <summary>
    /// Width is the widest line and height the sum of line heights plus kerning between lines; e.g.
    /// heights 20, 20, 10 with kerning 4 give 58.
    /// </summary>
    public void calcBounds() {
      float w = 0;
      float h = 0;

      foreach (LineInfo lineInfo in mLines) {
        w = Math.Max(lineInfo.mLine.Bounds.X, w);
        h += lineInfo.mLine.Bounds.Y;
      }

      mBounds = new Vector2(w, h + ((mLines.Count - 1) * mLineKerning));
    }

    /// <summary>
    /// Uses mBounds.X from calcBounds as the alignment width for every line, so calcBounds must run
    /// first.
    /// </summary>
    public void setPos(Vector2 pos) {
      foreach (LineInfo lineInfo in mLines) {
        lineInfo.mLine.setPosInfo(pos, mBounds.X, lineInfo.mAlign);
        pos.Y += mLineKerning + (lineInfo.mLine).Bounds.Y;
      }
    }
  }
}
