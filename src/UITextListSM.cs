using UnityEngine;

/// <summary>
/// The chat window's text list: NGUI's UITextList, which keeps the last paragraphHistory lines
/// and shows them on its label.
/// </summary>
public class UITextListSM : UITextList
{
}
