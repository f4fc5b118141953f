/*
 * Wraps a loaded XNA Model so it can be placed, scaled, rotated, faded and recolored as one
 * object, including by the animation interfaces it implements. The constructor clones every mesh
 * part's effect into a private BasicEffect grid indexed [mesh][part]. Each setter updates its own
 * cached matrix or value and pushes the result into those effects, so draw only has to set the
 * view and issue the draw calls. Position, scale, rotation and World all feed calculateWorld,
 * which rebuilds every effect's World matrix from the cached pieces.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

using GameLib.Animation;

namespace GameLib.Scene
{
    /// <summary>
    /// 3D 모델을 다룹니다.
    /// </summary>
    public class Model3D : Object3D, MoveAnimationTarget3D, UniformScaleAnimationTarget, RotateAnimationTarget3D, AlphaAnimationTarget, ModelColorAnimationTarget
    {
        #region getter & setter
        /// <summary>
        /// Extra transform applied after this model's own scale, rotation and translation (see
        /// calculateWorld).
        /// </summary>
        public Matrix World
        {
            get { return mWorld; }
            set
            {
                mWorld = value;
                // Rebuilding the translation here is redundant with Pos but harmless; the call
                // that matters is calculateWorld, which folds the new mWorld into every effect.
                mTranslationMatrix = Matrix.CreateTranslation(mPos);
                calculateWorld();
            }
        }

        public Vector3 Pos
        {
            get { return mPos; }
            set
            {
                mPos = value;
                mTranslationMatrix = Matrix.CreateTranslation(mPos);
                calculateWorld();
            }
        }

        public float Scale
        {
            get { return mScale; }
            set
            {
                mScale = value;
                mScaleMatrix = Matrix.CreateScale(mScale);
                calculateWorld();
            }
        }

        /// <summary>
        /// Opacity written to every cloned effect, so it affects only this instance and not other
        /// users of the same Model asset.
        /// </summary>
        public float Alpha
        {
            get { return mAlpha; }
            set
            {
                mAlpha = value;
                foreach (BasicEffect[] effect1 in mEffects)
                {
                    foreach (BasicEffect effect2 in effect1)
                    {
                        effect2.Alpha = mAlpha;
                    }
                }
            }
        }

        /// <summary>
        /// Stores the four light colors and writes them to every effect; the getter returns what
        /// was last set, initially the colors read from the first part of the first mesh.
        /// </summary>
        public ModelColor Color
        {
            get { return mColor; }
            set
            {
                mColor = value;
                foreach (BasicEffect[] effect1 in mEffects)
                {
                    foreach (BasicEffect effect2 in effect1)
                    {
                        effect2.DiffuseColor = value.mDiffuse;
                        effect2.AmbientLightColor = value.mAmbient;
                        effect2.SpecularColor = value.mSpecular;
                        effect2.EmissiveColor = value.mEmissive;
                    }
                }
            }
        }

        #endregion getter & setter

        public Model3D(ContentManager content, string contentName,
            Matrix projection, GraphicsDevice graphics)
        {
            // ContentManager.Load returns the same cached Model for the same name, so several
            // Model3D instances can share these meshes; that is why each instance keeps its own
            // cloned effects.
            mModel = content.Load<Model>(contentName);

            // Absolute bone transforms are copied once; calculateWorld multiplies each mesh's
            // parent bone transform by this object's world matrix.
            mTransforms = new Matrix[mModel.Bones.Count];
            mModel.CopyAbsoluteBoneTransformsTo(mTransforms);

            ModelMeshCollection meshes = mModel.Meshes;
            mEffects = new BasicEffect[meshes.Count][];

            for (int i = 0; i < mEffects.Length; i++)
            {
                ModelMeshPartCollection meshParts = meshes[i].MeshParts;
                mEffects[i] = new BasicEffect[meshParts.Count];

                for (int j = 0; j < mEffects[i].Length; j++)
                {
                    // The cast requires every mesh part to use a BasicEffect; any other effect
                    // type throws InvalidCastException here.
                    mEffects[i][j] = (BasicEffect)meshParts[j].Effect.Clone(graphics);

                    mEffects[i][j].EnableDefaultLighting();
                    mEffects[i][j].Projection = projection;
                }
            }
            // The initial color comes from mEffects[0][0], so the model needs at least one mesh
            // with at least one part.
            mColor = new ModelColor(mEffects[0][0].DiffuseColor, mEffects[0][0].AmbientLightColor,
                mEffects[0][0].SpecularColor, mEffects[0][0].EmissiveColor);
            // Pushes the identity-based world into all effects so the model draws at the origin
            // before any setter is called.
            calculateWorld();
        }

        /// <summary>
        /// Sets the view on each effect, then assigns this instance's effects to the shared mesh
        /// parts right before drawing so another instance's effects are not used; projection and
        /// world were already set elsewhere.
        /// </summary>
        public virtual void draw(GraphicsDevice graphics, Matrix view, BoundingFrustum boundingFrustum)
        {
            ModelMeshCollection meshes = mModel.Meshes;
            for (int i = 0; i < meshes.Count; i++)
            {
                ModelMeshPartCollection parts = meshes[i].MeshParts;
                for (int j = 0; j < parts.Count; j++)
                {
                    mEffects[i][j].View = view;
                    parts[j].Effect = mEffects[i][j];
                }
                meshes[i].Draw();
            }
        }

        public virtual void setPreferPerPixelLighting(bool prefer) 
        {
            foreach (BasicEffect[] effect1 in mEffects)
            {
                foreach (BasicEffect effect2 in effect1)
                {
                    effect2.PreferPerPixelLighting = prefer;
                }
            }
        }

        /// <summary>
        /// Same result as the Pos setter, but changes the existing vector's components in place.
        /// </summary>
        public virtual void setPos(float x, float y, float z)
        {
            mPos.X = x;
            mPos.Y = y;
            mPos.Z = z;
            mTranslationMatrix = Matrix.CreateTranslation(mPos);
            calculateWorld();
        }

        /// <summary>
        /// Returns the last angle stored by setRotation for the axis, in radians, 0 if never set.
        /// </summary>
        public virtual float getRotation(RotateAnimation3D.Axis axis)
        {
            switch (axis)
            {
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
        /// Only the chosen axis's matrix is rebuilt; the other two keep their last values. For
        /// example, after setting X to 0.5 and then Y to 1.0, the combined matrix still contains
        /// the X rotation of 0.5.
        /// </summary>
        public virtual void setRotation(RotateAnimation3D.Axis axis, float rotation)
        {
            switch (axis)
            {
                case RotateAnimation3D.Axis.X:
                    mRotationValues.X = rotation;
                    mXRotationMatrix = Matrix.CreateRotationX(rotation);
                    break;
                case RotateAnimation3D.Axis.Y:
                    mRotationValues.Y = rotation;
                    mYRotationMatrix = Matrix.CreateRotationY(rotation);
                    break;
                case RotateAnimation3D.Axis.Z:
                    mRotationValues.Z = rotation;
                    mZRotationMatrix = Matrix.CreateRotationZ(rotation);
                    break;
            }
            // With XNA's row vectors, X*Y*Z applies the X rotation first, then Y, then Z.
            mRotationMatrix = mXRotationMatrix * mYRotationMatrix * mZRotationMatrix;
            calculateWorld();
        }
        
        /// <summary>
        /// Order is scale, then rotation, then translation, then the extra World transform; e.g.
        /// scale 2, a Y rotation and Pos (10,0,0) rotate the doubled model in place and then move
        /// it by 10 along X.
        /// </summary>
        private void calculateWorld()
        {
            Matrix world = mScaleMatrix * mRotationMatrix * mTranslationMatrix * mWorld;
            ModelMeshCollection meshes = mModel.Meshes;
            for (int i = 0; i < meshes.Count; i++)
            {
                ModelMeshPartCollection parts = meshes[i].MeshParts;
                for (int j = 0; j < parts.Count; j++)
                {
                    // Each mesh's bone transform is applied before the object transform, so meshes
                    // keep their placement relative to one another.
                    mEffects[i][j].World = mTransforms[meshes[i].ParentBone.Index] * world;
                }
            }
        }
        /// <summary>
        /// 만약 3D 모델과 다른 view와 projection matrix를 사용하는 경우 사용.
        /// </summary>
        /// <param name="projection"></param>
        public void setProjection(Matrix projection)
        {
            for (int i = 0; i < mEffects.Length; i++)
                for (int j = 0; j < mEffects[i].Length; j++)
                    mEffects[i][j].Projection = projection;
        }

        /// <summary>
        /// Shared asset from the ContentManager; only its part effects are swapped at draw time.
        /// </summary>
        private Model mModel;
        private Matrix[] mTransforms;
        /// <summary>
        /// Per-instance effect clones, indexed [mesh][part] to match mModel.Meshes and each mesh's
        /// MeshParts.
        /// </summary>
        private BasicEffect[][] mEffects;
        private Matrix mWorld = Matrix.Identity;
        private Matrix mTranslationMatrix = Matrix.Identity;
        private Vector3 mPos = Vector3.Zero;
        private Matrix mScaleMatrix = Matrix.Identity;
        private float mScale = 1.0f;
        private float mAlpha = 1.0f;
        private Matrix mRotationMatrix = Matrix.Identity;
        private Matrix mXRotationMatrix = Matrix.Identity;
        private Matrix mYRotationMatrix = Matrix.Identity;
        private Matrix mZRotationMatrix = Matrix.Identity;
        /// <summary>
        /// Current angle per axis in radians, kept so getRotation can return it without decomposing
        /// the matrix.
        /// </summary>
        private Vector3 mRotationValues = Vector3.Zero;
        private ModelColor mColor;
    }
}
