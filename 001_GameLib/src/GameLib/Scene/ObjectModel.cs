/*
 * Loads a Model and prepares every mesh effect with default lighting and a fixed projection, then
 * draws the model at a given position with optional rotation. Absolute bone transforms are
 * computed once at load and combined with the world matrix per mesh at draw time. Meshes whose
 * bounding sphere lies outside the view frustum are skipped.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace GameLib.Scene
{
	// A 3D object model with default lighting
	public class ObjectModel
	{
		protected Model mModel;
		/// <summary>
		/// One absolute transform per bone, indexed by bone index, as each mesh's ParentBone looks
		/// it up.
		/// </summary>
		protected Matrix[] mTransforms;

		public ObjectModel(ContentManager content, string contentName, Matrix projection)
		{
			mModel = content.Load<Model>(contentName);
			
			mTransforms = new Matrix[mModel.Bones.Count];
			mModel.CopyAbsoluteBoneTransformsTo(mTransforms);

			foreach (ModelMesh mesh in mModel.Meshes) {
				// Every mesh effect must be a BasicEffect, or this foreach cast throws.
				foreach (BasicEffect effect in mesh.Effects) {
					effect.EnableDefaultLighting();
					effect.Projection = projection;
				}
			}
		}
		
		// Whether to use per pixel lighting, for better (slower) light handling
		public void setPreferPerPixelLighting(bool prefer)
		{
			foreach (ModelMesh mesh in mModel.Meshes) {
				foreach (BasicEffect effect in mesh.Effects) {
					effect.PreferPerPixelLighting = prefer;
				}
			}
		}
		
		// Changes the model's colors. 'null' means to not change the correspoding color.
		public void setColors(Vector3? diffuse, Vector3? ambient, Vector3? specular, Vector3? emissive)
		{
			foreach (ModelMesh mesh in mModel.Meshes) {
				foreach (BasicEffect effect in mesh.Effects) {
					if (diffuse != null) {
						effect.DiffuseColor = (Vector3)diffuse;
					}
					if (ambient != null) {
						effect.AmbientLightColor = (Vector3)ambient;
					}
					if (specular != null) {
						effect.SpecularColor = (Vector3)specular;
					}
					if (emissive != null) {
						effect.EmissiveColor = (Vector3)emissive;
					}
				}
			}
		}
		
		public void draw(Vector3 pos, Matrix view, BoundingFrustum boundingFrustum)
		{
			draw(pos, Matrix.Identity, view, boundingFrustum);
		}
		
		public void draw(Vector3 pos, Matrix rotation, Matrix view, BoundingFrustum boundingFrustum)
		{
			// center point always does rotation before translation (i.e. orbit center follows model)
			var world = rotation == Matrix.Identity ? Matrix.CreateTranslation(pos) : (rotation * Matrix.CreateTranslation(pos));
			
			foreach (ModelMesh mesh in mModel.Meshes)
			{
				var sphere = mesh.BoundingSphere;
				// The sphere is moved into world space with the same bone-times-world matrix used
				// for drawing, so culling matches what would be rendered.
				if (!sphere.Transform(mTransforms[mesh.ParentBone.Index] * world).Intersects(boundingFrustum)) {
					continue;
				}
				
				foreach (BasicEffect effect in mesh.Effects)
				{
					// The bone transform comes first so a mesh's offset within the model is
					// applied before the model is placed.
					effect.World = mTransforms[mesh.ParentBone.Index] * world;
					effect.View = view;
				}
				mesh.Draw();
			}
		}
	}
}
