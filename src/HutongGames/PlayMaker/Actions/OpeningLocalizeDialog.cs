/*
 * On entry, shows the localized string for Key in Label. The label is changed only when one is
 * assigned and Key is positive; otherwise its text stays as it was.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Weldato")]
    public class OpeningLocalizeDialog : FsmStateAction
    {
        public UILabel Label;
        public FsmInt Key;

        public override void OnEnter()
        {
            if (Label != null)
            {
                if (Key.Value > 0)
                    Label.text = BiLocalization.Get(Key.Value);
            }
        }
    }

}
