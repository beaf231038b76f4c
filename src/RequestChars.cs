/*
 * On start, asks the assigned font to render letters and digits into its texture at a fixed set of
 * sizes in the chosen style, so text drawn at those sizes finds its glyphs already present.
 * Nothing happens when no font is assigned. The character sets are static strings shared by every
 * instance.
 */
using UnityEngine;

/// <summary>
/// Request chars.
/// </summary>
public class RequestChars : MonoBehaviour 
{
	/// <summary>
	/// The font.
	/// </summary>
	public Font font;

	/// <summary>
	/// The style.
	/// </summary>
	public FontStyle style;

	/// <summary>
	/// The text letters.
	/// </summary>
	public static string textLetters = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ";

	/// <summary>
	/// The text numbers.
	/// </summary>
	public static string textNumbers = "0123456789";
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start () 
	{
		if (font != null)
		{
			// Each call covers one size: letters and digits at 60, 130, 140, 200 and 54; letters
			// only at 90, 55, 120, 80, 250, 100 and 160; digits only at 105 and 150.
			font.RequestCharactersInTexture (textLetters + textNumbers, 60, style);
			font.RequestCharactersInTexture (textLetters, 90, style);
			font.RequestCharactersInTexture (textLetters, 55, style);
			font.RequestCharactersInTexture (textLetters + textNumbers, 130, style);
			font.RequestCharactersInTexture (textLetters, 120, style);
			font.RequestCharactersInTexture (textLetters, 80, style);
			font.RequestCharactersInTexture (textLetters + textNumbers, 140, style);
			font.RequestCharactersInTexture (textLetters, 250, style);
			font.RequestCharactersInTexture (textLetters + textNumbers, 200, style);
			font.RequestCharactersInTexture (textLetters + textNumbers, 54, style);
			font.RequestCharactersInTexture (textLetters, 100, style);
			font.RequestCharactersInTexture (textNumbers, 105, style);
			font.RequestCharactersInTexture (textLetters, 160, style);
			font.RequestCharactersInTexture (textNumbers, 150, style);
		}
	}
}
