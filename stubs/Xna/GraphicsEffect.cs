// Stand-in for XNA Framework 3.1: effects (any technique or parameter name answers; nothing is shaded), models and vertices (compile only).
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Microsoft.Xna.Framework.Graphics {
    public class EffectPool { }

    public class Effect : GraphicsResource {
        private EffectTechniqueCollection mTechniques = new EffectTechniqueCollection();
        private EffectParameterCollection mParameters = new EffectParameterCollection();

        internal Effect(GraphicsDevice graphicsDevice) : base(graphicsDevice) { CurrentTechnique = mTechniques[""]; }

        public EffectTechnique CurrentTechnique { get; set; }
        public EffectTechniqueCollection Techniques { get { return mTechniques; } }
        public EffectParameterCollection Parameters { get { return mParameters; } }

        public void Begin() { }
        public void End() { }
        /// <summary>
        /// The clone shares its technique and parameter collections with this effect, so a setting
        /// made on one shows in the other; XNA's Clone gives an effect with its own parameters.
        /// </summary>
        public Effect Clone(GraphicsDevice device) { return (Effect)MemberwiseClone(); }
    }

    public class EffectTechniqueCollection {
        private Dictionary<string, EffectTechnique> mTechniques = new Dictionary<string, EffectTechnique>();
        public EffectTechnique this[string name] {
            get {
                EffectTechnique technique;
                if (!mTechniques.TryGetValue(name, out technique)) {
                    mTechniques[name] = technique = new EffectTechnique();
                }
                return technique;
            }
        }
    }

    public class EffectTechnique {
        private EffectPassCollection mPasses = new EffectPassCollection();
        public EffectPassCollection Passes { get { return mPasses; } }
    }

    public class EffectPassCollection : IEnumerable<EffectPass> {
        /// <summary>
        /// Every technique has exactly one pass in this stub, while in XNA the passes come from the
        /// compiled effect.
        /// </summary>
        private List<EffectPass> mPasses = new List<EffectPass> { new EffectPass() };
        public EffectPass this[int index] { get { return mPasses[index]; } }
        public IEnumerator<EffectPass> GetEnumerator() { return mPasses.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return mPasses.GetEnumerator(); }
    }

    public class EffectPass {
        public void Begin() { }
        public void End() { }
    }

    public class EffectParameterCollection {
        private Dictionary<string, EffectParameter> mParameters = new Dictionary<string, EffectParameter>();
        public int Count { get { return mParameters.Count; } }
        public EffectParameter this[string name] {
            get {
                EffectParameter parameter;
                if (!mParameters.TryGetValue(name, out parameter)) {
                    mParameters[name] = parameter = new EffectParameter();
                }
                return parameter;
            }
        }
    }

    public class EffectParameter {
        private EffectParameterCollection mElements;
        public EffectParameterCollection Elements { get { return mElements ?? (mElements = new EffectParameterCollection()); } }
        /// <summary>
        /// Each SetValue discards its value, so nothing can be read back, whereas XNA stores the
        /// value in the parameter.
        /// </summary>
        public void SetValue(Texture value) { }
        public void SetValue(Vector2 value) { }
        public void SetValue(Vector2[] value) { }
        public void SetValue(float value) { }
        public void SetValue(float[] value) { }
        public void SetValue(int value) { }
    }

    public class BasicDirectionalLight {
        public Vector3 DiffuseColor, SpecularColor;
        public bool Enabled;
    }

    public class BasicEffect : Effect {
        public float Alpha = 1f, SpecularPower;
        public Vector3 AmbientLightColor, DiffuseColor = Vector3.One, EmissiveColor, SpecularColor = Vector3.One;
        public bool PreferPerPixelLighting, TextureEnabled;
        public Texture2D Texture;
        public Matrix Projection = Matrix.Identity, View = Matrix.Identity, World = Matrix.Identity;
        public readonly BasicDirectionalLight DirectionalLight0 = new BasicDirectionalLight(), DirectionalLight1 = new BasicDirectionalLight(),
                                              DirectionalLight2 = new BasicDirectionalLight();

        public BasicEffect(GraphicsDevice device, EffectPool effectPool) : base(device) { }

        public void EnableDefaultLighting() { }
    }

    // Models cannot be loaded here (ContentManager throws), so these only give the 3D classes of GameLib their types.
    public class Model {
        private Model() { }
        public ModelBoneCollection Bones { get { return null; } }
        public ModelMeshCollection Meshes { get { return null; } }
        public void CopyAbsoluteBoneTransformsTo(Matrix[] destinationBoneTransforms) { }
    }

    public class ModelBone {
        public int Index { get { return 0; } }
    }

    public class ModelMesh {
        public BoundingSphere BoundingSphere { get { return new BoundingSphere(); } }
        public ModelEffectCollection Effects { get { return null; } }
        public ModelMeshPartCollection MeshParts { get { return null; } }
        public ModelBone ParentBone { get { return null; } }
        public void Draw() { }
    }

    public class ModelMeshPart {
        public Effect Effect { get; set; }
    }

    public class ModelBoneCollection : ReadOnlyCollection<ModelBone> { private ModelBoneCollection() : base(new ModelBone[0]) { } }
    public class ModelMeshCollection : ReadOnlyCollection<ModelMesh> { private ModelMeshCollection() : base(new ModelMesh[0]) { } }
    public class ModelMeshPartCollection : ReadOnlyCollection<ModelMeshPart> { private ModelMeshPartCollection() : base(new ModelMeshPart[0]) { } }
    public class ModelEffectCollection : ReadOnlyCollection<Effect> { private ModelEffectCollection() : base(new Effect[0]) { } }

    public struct VertexElement { }

    public struct VertexPositionNormalTexture {
        public Vector3 Position, Normal;
        public Vector2 TextureCoordinate;
        /// <summary>
        /// Holds three default elements with no offsets or usages, while XNA's array describes the
        /// position, normal and texture coordinate.
        /// </summary>
        public static readonly VertexElement[] VertexElements = new VertexElement[3];
    }

    public class VertexDeclaration : GraphicsResource {
        public VertexDeclaration(GraphicsDevice graphicsDevice, VertexElement[] elements) : base(graphicsDevice) { }
    }
}
