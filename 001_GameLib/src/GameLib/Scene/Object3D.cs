// GameLib.Scene: common base of the 3D scene objects (Model3D, TexturedQuad).
namespace GameLib.Scene {
	public abstract class Object3D {
	}
}
