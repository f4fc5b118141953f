// GameLib.Animation: the target interfaces the animations set their values on.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using GameLib.Scene;

namespace GameLib.Animation {
    /// <summary>
    /// Most targets here are set-only, so an animation writes them without reading them;
    /// AlphaAnimationTarget and the two move targets also expose a getter.
    /// </summary>
    public interface AlphaAnimationTarget {
        float Alpha { get; set; }
    }

    public interface ColorAnimationTarget {
        Color Color { set; }
    }

    public interface UniformScaleAnimationTarget {
        float Scale { set; }
    }

    public interface RotateAnimationTarget2D {
        float Rotation { set; }
    }

    public interface RotateAnimationTarget3D {
        /// <summary>
        /// The 3D rotation is set through a method that names the axis the value applies to.
        /// </summary>
        void setRotation(RotateAnimation3D.Axis axis, float rotation);
    }

    public interface MoveAnimationTarget2D {
        /// <summary>
        /// The move targets return their position as a vector but take new coordinates as separate
        /// floats.
        /// </summary>
        Vector2 Pos { get; }
        void setPos(float x, float y);
    }

    public interface MoveAnimationTarget3D {
        Vector3 Pos { get; }
        void setPos(float x, float y, float z);
    }

    public interface ModelColorAnimationTarget {
        ModelColor Color { set; }
    }

    public interface NumberTickAnimationTarget {
        long NumberValue { set; }
    }

    public interface FilmStripAnimationTarget {
        int CurrentFrame { set; }
    }
}
