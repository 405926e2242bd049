using UnityEngine;

/// <summary>
/// Faded panels are still pixel-perfect, draw calls are all batched, and the code required to do that is minimal.
/// </summary>
[AddComponentMenu("NGUI/Text/Keep Crisp")]
public class CsTextKeepCrisp : MonoBehaviour 
{
	/// <summary>
	/// initialize
	/// </summary>
	void Start()
	{
		TextKeepCrisp();
	}
	
	
	/// <summary>
	/// main update
	/// </summary>
	void Update()
	{
		
	}
	
	
	/// <summary>
	/// How can you make a panel fade out without compromising pixel perfect? And get proper batches?
	/// </summary>
	void TextKeepCrisp()
	{
		// Runs once in Start, so only labels present at that point get the setting.
		UILabel[] lbTexts = gameObject.GetComponentsInChildren<UILabel>();

		if(lbTexts.Length > 0)
		{
			for(int i=0; i<lbTexts.Length; ++i)
			{
				// Always keeps text crisp even when a parent is scaled down during a fade.
				lbTexts[i].keepCrispWhenShrunk = UILabel.Crispness.Always;
				// Rebuilds the label so the new crispness setting takes effect at once.
				lbTexts[i].UpdateNGUIText();
			}
		}
	}
}
