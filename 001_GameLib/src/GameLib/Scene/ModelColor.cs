// GameLib.Scene: the four lighting colours of a 3D model.
using Microsoft.Xna.Framework;

namespace GameLib.Scene {
	public struct ModelColor {
		public Vector3 mDiffuse;
		public Vector3 mAmbient;
		public Vector3 mSpecular;
		public Vector3 mEmissive;

		public ModelColor(Vector3 diffuse, Vector3 ambient, Vector3 specular, Vector3 emissive) {
			mDiffuse  = diffuse;
			mAmbient  = ambient;
			mSpecular = specular;
			mEmissive = emissive;
		}
	}
}
