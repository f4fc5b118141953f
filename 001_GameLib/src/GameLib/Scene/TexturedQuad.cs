/*
 * Draws one or more textured rectangles (layers) that share a position, scale, tint, alpha and
 * X/Y/Z rotation, each with its own BasicEffect, local offset, local Z rotation and sprite-sheet
 * frame. Setters store the new value and rebuild only the affected part of each layer's world
 * matrix (scale, then rotation, then translation), which draw passes to the effect. loadContent
 * must run after all layers are added and before draw, because it creates the effects and vertex
 * declarations that draw uses. Colour and alpha changes skip layers whose effect does not exist
 * yet; loadContent applies the current values when it creates them.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using GameLib.Animation;
using System.Collections.Generic;

namespace GameLib.Scene {
  /// <summary>
  /// Per-layer state: local offset, cached transform parts, quad geometry, frame size in texture
  /// coordinates, and the effect created in loadContent.
  /// </summary>
  class QuadInfo {
    public Vector3 mPos;
    public Matrix mScaleMatrix;
    public Matrix mRotationMatrix;
    public Matrix mZRotationMatrix;
    public float mLocalZRotationValue;
    public VertexPositionNormalTexture[] mVertices;
    public Int32[] mIndices;
    public BasicEffect mEffect;
    public VertexDeclaration mVertexDeclaration;
    public string mTextureName;
    /// <summary>
    /// Fraction of the texture one frame spans; e.g. 4 frames across gives 0.25.
    /// </summary>
    public float mFrameWidth;
    public float mFrameHeight;
    /// <summary>
    /// Product of the scale, rotation and translation parts, recomputed by calculateWorld whenever
    /// one of them changes.
    /// </summary>
    public Matrix mWorld;

    public QuadInfo() {
    }
  }

  /// <summary>
  /// Layered textured quad that serves as a target for move, uniform scale, 3D rotation and alpha
  /// animations.
  /// </summary>
  public class TexturedQuad : Object3D, MoveAnimationTarget3D, UniformScaleAnimationTarget, RotateAnimationTarget3D, AlphaAnimationTarget {
    private Vector3 mPos;
    private float mWidth;
    private float mHeight;
    private List<QuadInfo> mQuadInfos;
    private Matrix mXRotationMatrix = Matrix.Identity;
    private Matrix mYRotationMatrix = Matrix.Identity;
    /// <summary>
    /// Per-axis angles in radians, kept so getRotation can report them and the Z angle can be
    /// combined with each layer's local Z angle.
    /// </summary>
    private Vector3 mRotationValues = Vector3.Zero;
    private float mScale = 1;
    private Vector3 mTint = Vector3.One;
    private float mAlpha = 1;
    private float mDiffuseBrightness = 1;
    private float mSpecularBrightness = 1; 

    public Vector3 Pos {
      get {
        return mPos;
      }

      set {
        // Recomputing only on a real change avoids rebuilding every layer's world matrix on each
        // animation step that sets the same value.
        if (mPos != value) {
          mPos = value;
          calculateWorld();
        }
      }
    }

    public float Scale {
      get {
        return mScale;
      }

      set {
        if (mScale != value) {
          mScale = value;
          calculateScale();
        }
      }
    }

    public Vector3 Tint {
      get {
        return mTint;
      }

      set {
        if (mTint != value) {
          mTint = value;
          calculateColors();
        }
      }
    }

    public float Alpha {
      get {
        return mAlpha;
      }

      set {
        if (mAlpha != value) {
          mAlpha = value;

          // Layers without an effect (before loadContent) keep no alpha of their own; loadContent
          // copies mAlpha into each new effect.
          foreach (QuadInfo quadInfo in mQuadInfos) {
            if (quadInfo.mEffect == null) continue;
            quadInfo.mEffect.Alpha = mAlpha;
          }
        }
      }
    }

    public float DiffuseBrightness {
      get {
        return mDiffuseBrightness;
      }

      set {
        if (mDiffuseBrightness != value) {
          mDiffuseBrightness = value;
          calculateColors();
        }
      }
    }

    public float SpecularBrightness {
      get {
        return mSpecularBrightness;
      }

      set {
        if (mSpecularBrightness != value) {
          mSpecularBrightness = value;
          calculateColors();
        }
      }
    }

    public TexturedQuad(Vector3 pos, float width, float height, string textureName) : this(pos, width, height, textureName, 1, 1) {
    }
    
    public TexturedQuad(Vector3 pos, float width, float height, string textureName, int frameCountX, int frameCountY) {
      mPos = pos;
      mWidth = width;
      mHeight = height;
      mQuadInfos = new List<QuadInfo>();
      addLayer(textureName, frameCountX, frameCountY);
    }

    /// <summary>
    /// Adds a layer sized to the quad's width and height, centred on its origin and facing +Z. The
    /// new layer starts with identity scale and rotation matrices; the current Scale and rotation
    /// reach it only on the next calculateScale or calculateRotation.
    /// </summary>
    public void addLayer(string textureName, float frameCountX, float frameCountY) {
      QuadInfo quadInfo = new QuadInfo();
      mQuadInfos.Add(quadInfo);
      quadInfo.mPos = Vector3.Zero;
      quadInfo.mTextureName = textureName;
      quadInfo.mRotationMatrix = Matrix.Identity;
      quadInfo.mZRotationMatrix = Matrix.Identity;
      quadInfo.mScaleMatrix = Matrix.Identity;
      // Float division; e.g. frameCountX=4 gives 0.25, so frame 2 spans u 0.5 to 0.75.
      quadInfo.mFrameWidth = 1f / frameCountX;
      quadInfo.mFrameHeight = 1f / frameCountY;
      int index = mQuadInfos.Count - 1;
      quadInfo.mVertices = new VertexPositionNormalTexture[4];
      quadInfo.mVertices[0].Position = new Vector3(-mWidth * .5f, mHeight * .5f, 0);
      quadInfo.mVertices[1].Position = new Vector3(mWidth * .5f, mHeight * .5f, 0);
      quadInfo.mVertices[2].Position = new Vector3(-mWidth * .5f, -mHeight * .5f, 0);
      quadInfo.mVertices[3].Position = new Vector3(mWidth * .5f, -mHeight * .5f, 0);
      quadInfo.mVertices[0].Normal = Vector3.Backward;
      quadInfo.mVertices[1].Normal = Vector3.Backward;
      quadInfo.mVertices[2].Normal = Vector3.Backward;
      quadInfo.mVertices[3].Normal = Vector3.Backward;
      // Two triangles, 0-1-3 and 0-3-2, both wound clockwise when seen from +Z, covering the
      // quad's top-left, top-right, bottom-left and bottom-right vertices.
      quadInfo.mIndices = new Int32[6];
      quadInfo.mIndices[0] = 0;
      quadInfo.mIndices[1] = 1;
      quadInfo.mIndices[2] = 3;
      quadInfo.mIndices[3] = 0;
      quadInfo.mIndices[4] = 3;
      quadInfo.mIndices[5] = 2;
      // Texture coordinates start at frame (0,0), and the world matrix is built from the layer's
      // zero offset plus the quad position.
      setCurrentFrame(index, 0, 0);
      calculateWorld(index);
    }

    /// <summary>
    /// Each layer gets its own BasicEffect lit only by the first default directional light, whose
    /// diffuse and specular colours calculateColors then sets from Tint and the brightness values.
    /// </summary>
    public void loadContent(GraphicsDevice graphicsDevice, ContentManager content, Matrix projection) {
      foreach (QuadInfo quadInfo in mQuadInfos) {
        quadInfo.mEffect = new BasicEffect(graphicsDevice, null/*effectPool*/);
        quadInfo.mEffect.EnableDefaultLighting();
        quadInfo.mEffect.DirectionalLight1.Enabled = false;
        quadInfo.mEffect.DirectionalLight2.Enabled = false;
        quadInfo.mEffect.Projection = projection;
        quadInfo.mEffect.PreferPerPixelLighting = true;
        quadInfo.mEffect.TextureEnabled = true;
        quadInfo.mEffect.Texture = content.Load<Texture2D>(quadInfo.mTextureName);
        quadInfo.mEffect.Alpha = mAlpha;
      }

      calculateColors();

      foreach (QuadInfo quadInfo in mQuadInfos) {
        quadInfo.mVertexDeclaration = new VertexDeclaration(graphicsDevice, VertexPositionNormalTexture.VertexElements);
      }
    }
    
    /// <summary>
    /// Draws the layers in list order as two triangles each, from the in-memory vertex and index
    /// arrays, using the shared view and each layer's own world matrix.
    /// </summary>
    public void draw(GraphicsDevice graphics, Matrix view, BoundingFrustum boundingFrustum) {
      foreach (QuadInfo quadInfo in mQuadInfos) {
        graphics.VertexDeclaration = quadInfo.mVertexDeclaration;
        quadInfo.mEffect.View = view;
        quadInfo.mEffect.World = quadInfo.mWorld;
        quadInfo.mEffect.Begin();

        foreach (EffectPass pass in quadInfo.mEffect.CurrentTechnique.Passes) {
          pass.Begin();
          graphics.DrawUserIndexedPrimitives(PrimitiveType.TriangleList, quadInfo.mVertices, 0, 4, quadInfo.mIndices, 0, 2);
          pass.End();
        }

        quadInfo.mEffect.End();
      }
    }

    /// <summary>
    /// Needs effects, so it must be called after loadContent.
    /// </summary>
    public void setPreferPerPixelLighting(bool prefer) {
      foreach (QuadInfo quadInfo in mQuadInfos) {
        quadInfo.mEffect.PreferPerPixelLighting = prefer;
      }
    }

    public void setSpecularPower(float power) {
      foreach (QuadInfo quadInfo in mQuadInfos) {
        quadInfo.mEffect.SpecularPower = power;
      }
    }

    public void setLocalPos(int layer, Vector3 pos) {
      mQuadInfos[layer].mPos = pos;
      calculateWorld(layer);
    }

    public void setLocalZRotation(int layer, float rotation) {
      mQuadInfos[layer].mLocalZRotationValue = rotation;
      // Combines the quad's current Z angle with the layer's local angle, e.g. 0.5 + 0.25 = 0.75
      // radians, the same sum setRotation uses for Z.
      mQuadInfos[layer].mZRotationMatrix = Matrix.CreateRotationZ(this.mRotationValues.Z + rotation);
      calculateRotation(layer);
    }

    /// <summary>
    /// Example: with 4×2 frames, frame (1,1) gives start (0.25,0.5) and end (0.5,1.0); vertex 0
    /// (top-left) gets start and vertex 3 (bottom-right) gets end.
    /// </summary>
    public void setCurrentFrame(int layer, int frameIndexX, int frameIndexY) {
      QuadInfo quadInfo = mQuadInfos[layer];
      float frameWidth = quadInfo.mFrameWidth;
      float frameHeight = quadInfo.mFrameHeight;
      Vector2 start = new Vector2(frameIndexX * frameWidth, frameIndexY * frameHeight);
      Vector2 end = new Vector2((frameIndexX + 1) * frameWidth, (frameIndexY + 1) * frameHeight);
      quadInfo.mVertices[0].TextureCoordinate = start;
      quadInfo.mVertices[1].TextureCoordinate = new Vector2(end.X, start.Y);
      quadInfo.mVertices[2].TextureCoordinate = new Vector2(start.X, end.Y);
      quadInfo.mVertices[3].TextureCoordinate = end;
    }
    
    /// <summary>
    /// Writes mPos directly rather than through Pos; the world matrices are rebuilt by
    /// setRotation's calculateRotation.
    /// </summary>
    public void setPosAndRotation(Vector3 pos, RotateAnimation3D.Axis axis, float rotation) {
      mPos = pos;
      setRotation(axis, rotation);
    }

    private void calculateRotation(int layer) {
      // With XNA's row-vector matrices this applies the X rotation first, then Y, then the layer's
      // Z.
      mQuadInfos[layer].mRotationMatrix = mXRotationMatrix * mYRotationMatrix * mQuadInfos[layer].mZRotationMatrix;
      calculateWorld(layer);
    }

    private void calculateRotation() {
      for (int i = 0; i < mQuadInfos.Count; i++) {
        calculateRotation(i);
      }
    }

    private void calculateScale(int layer) {
      // Z scale stays 1 because the quad is flat in its local XY plane.
      mQuadInfos[layer].mScaleMatrix = Matrix.CreateScale(mScale, mScale, 1f);
      calculateWorld(layer);
    }

    private void calculateScale() {
      for (int i = 0; i < mQuadInfos.Count; i++) {
        calculateScale(i);
      }
    }

    private void calculateWorld(int layer) {
      // The local offset is added to the translation only, so it is neither scaled nor rotated
      // with the quad.
      mQuadInfos[layer].mWorld = mQuadInfos[layer].mScaleMatrix 
          * mQuadInfos[layer].mRotationMatrix
          * Matrix.CreateTranslation(mQuadInfos[layer].mPos + mPos);
    }

    private void calculateWorld() {
      for (int i = 0; i < mQuadInfos.Count; i++) {
        calculateWorld(i);
      }
    }
    
    private void calculateColors() {
      // Tint is multiplied by each brightness, e.g. tint (1,0.5,0.5) at brightness 2 gives
      // (2,1,1).
      Vector3 diffuseColor = mTint * mDiffuseBrightness;
      Vector3 specularColor = mTint * mSpecularBrightness;

      foreach (QuadInfo quadInfo in mQuadInfos) {
        if (quadInfo.mEffect == null) continue;
        quadInfo.mEffect.DirectionalLight0.DiffuseColor = diffuseColor;
        quadInfo.mEffect.DirectionalLight0.SpecularColor = specularColor;
      }
    }

    public void setPos(float x, float y, float z) {
      mPos.X = x;
      mPos.Y = y;
      mPos.Z = z;
      calculateWorld();
    }

    /// <summary>
    /// An axis value outside X, Y and Z returns the X angle.
    /// </summary>
    public float getRotation(RotateAnimation3D.Axis axis) {
      switch (axis) {
        case RotateAnimation3D.Axis.X:
          return mRotationValues.X;

        case RotateAnimation3D.Axis.Y:
          return mRotationValues.Y;

        case RotateAnimation3D.Axis.Z:
          return mRotationValues.Z;
      }

      return mRotationValues.X;
    }

    /// <summary>
    /// A Z change rebuilds every layer's Z matrix with its local angle; every case then recomputes
    /// rotation and world for every layer.
    /// </summary>
    public void setRotation(RotateAnimation3D.Axis axis, float rotation) {
      switch (axis) {
        case RotateAnimation3D.Axis.X:
          mRotationValues.X = rotation;
          this.mXRotationMatrix = Matrix.CreateRotationX(rotation);
          break;

        case RotateAnimation3D.Axis.Y:
          mRotationValues.Y = rotation;
          this.mYRotationMatrix = Matrix.CreateRotationY(rotation);
          break;

        case RotateAnimation3D.Axis.Z:
          mRotationValues.Z = rotation;

          foreach (QuadInfo quadInfo in mQuadInfos) {
            quadInfo.mZRotationMatrix = Matrix.CreateRotationZ(rotation + quadInfo.mLocalZRotationValue);
          }

          break;
      }

      calculateRotation();
    }
  }
}
