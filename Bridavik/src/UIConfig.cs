/*
 * Shared FadeableColor values built from hex strings; Detail fades its title, author and
 * description text through them.
 */
using UnityEngine;

internal class UIConfig {
	public static FadeableColor whiteColor = new FadeableColor("#ffffff");
	public static FadeableColor bridavikColor = new FadeableColor("#36b8b7");
	public static FadeableColor textColor = new FadeableColor("#a8a8a8");
}
