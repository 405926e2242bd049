using System.Collections.Generic;

/// <summary>
/// Wraps text in NGUI's colour markup ("[rrggbb]text[-]") for the few named colours the messages use.
/// </summary>
public class UIColorManager
{
	public enum colorEnum
	{
		Turquoise,
		orange,
	}

	static UIColorManager inst;

	readonly Dictionary<colorEnum, string> mHexa = new Dictionary<colorEnum, string>()
	{
		{ colorEnum.Turquoise, "40e0d0" },
		{ colorEnum.orange, "ffa500" },
	};

	public static UIColorManager Getinst()
	{
		if (inst == null)
			inst = new UIColorManager();
		return inst;
	}

	/// <summary>
	/// Returns the text in the colour, e.g. ("ID", orange) gives "[ffa500]ID[-]".
	/// </summary>
	public string GetHexaColor(string text, colorEnum color)
	{
		string hexa;
		if (!mHexa.TryGetValue(color, out hexa))
			return text;
		return "[" + hexa + "]" + text + "[-]";
	}
}
