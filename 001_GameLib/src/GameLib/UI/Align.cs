// GameLib.UI: horizontal alignment of lines and elements, and screen anchors of frames.
namespace GameLib.UI
{
	public enum Align
	{
		LEFT,
		CENTER,
		RIGHT
	}

	// value = row * 3 + column; Frame.calcBoundsAndPositions places by it (TOP_LEFT is the default)
	public enum Anchor
	{
		TOP_LEFT,
		TOP_CENTER,
		TOP_RIGHT,
		LEFT,
		CENTER,
		RIGHT,
		BOTTOM_LEFT,
		BOTTOM_CENTER,
		BOTTOM_RIGHT
	}
}
