/// <summary>
/// Declares the touch, multi-touch and render-layer interfaces, plus enums for label alignment,
/// resolution-level picking, spacer direction, and line drawing caps and joints.
/// </summary>
public interface FCapturedTouchableInterface
{
	int touchPriority { get; }
}

public interface FMultiTouchableInterface
{
	void HandleMultiTouch(FTouch[] touches);
}

public interface FRenderableLayerInterface
{
	void Update(int depth);
	void PostUpdate();
}

public enum FLabelAlignment
{
	Center,
	Left,
	Right,
	Custom
}

public enum FResolutionLevelPickDimension
{
	Shortest,
	Longest
}

public enum FResolutionLevelPickMode
{
	Upwards,
	Downwards,
	Closest
}

public enum FSpacerType
{
	Horizontal,
	Vertical
}

/// <summary>
/// NONE is 0, the default cap style.
/// </summary>
public enum FTDrawingCapStyle
{
	NONE,
	ROUND,
	SQUARE,
	TRIANGLE,
	ARROW
}

public enum FTDrawingJointStyle
{
	MITER,
	ROUND,
	BEVEL
}
