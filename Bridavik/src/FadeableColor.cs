/*
 * Stores an opaque RGB color and returns it with whatever alpha the caller asks for.
 */
using UnityEngine;

public class FadeableColor
{
	Color c;
	public FadeableColor(string hex)
	{
		c = ColorUtil.HexToColor(hex);
	}

	public FadeableColor(float r, float g, float b)
	{
		c = new Color(r, g, b);
	}

	public FadeableColor(Color c)
	{
		this.c = new Color(c.r, c.g, c.b);
	}

	public Color getFade(float a=1f)
	{
		// Color is a struct, so each caller gets its own copy.
		c.a = a;
		return c;
	}
}
