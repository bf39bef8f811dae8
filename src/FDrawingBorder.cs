/*
 * Holds a drawing border's colour, thickness and gradient flag and its top and bottom quads. Clone
 * and the copy constructor both go through Copy, which takes all five fields from the model.
 */
using UnityEngine;


public class FDrawingBorder
{
	public Color color;
	public float thickness;
	//Set to false to simplify drawing border
	public bool gradient;
	//Side Quads to draw
	public FDrawingQuad topQuad;
	public FDrawingQuad bottomQuad;

	//public methods-------------------------------------------------------
	public FDrawingBorder(float thickness,Color color, bool gradient)
	{
		this.thickness = thickness;
		this.gradient = gradient;
		this.color = color;

		// The quads start null and are set separately.
		topQuad = bottomQuad = null;
	}

	public FDrawingBorder( FDrawingBorder model)
	{
		Copy(model);
	}

	public FDrawingBorder Clone()
	{
		return new FDrawingBorder(this);
	}

	public void Copy( FDrawingBorder model)
	{
		thickness = model.thickness;
		gradient = model.gradient;
		color = model.color;

		topQuad = model.topQuad;
		bottomQuad = model.bottomQuad;
	}
}
