/*
 * Types a localized line into Label one character at a time. OnEnter clears the label, loads Talk
 * from Key and resets the counters. Each OnUpdate reveals one more character once RealTime.time
 * passes mNextChar. After the full text is shown, it holds for endSecond seconds, clears the
 * label, finishes and sends Finished.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Weldato")]
    public class OpenningLocalizeDialog_perChar : FsmStateAction
    {
        public UILabel Label;
        public FsmInt Key;
        public FsmString Talk;

        int mOffset = 0;
        float mNextChar = 0f;
        private float endSecondTick = 0;
        /// <summary>
        /// At 30 characters per second each character waits 1/30 ≈ 0.033 s; after punctuation it
        /// waits four times that, about 0.133 s.
        /// </summary>
        private float charsPerSecond = 30;
        /// <summary>
        /// Seconds the complete line stays on screen before it is cleared.
        /// </summary>
        private float endSecond = 2;

        public override void OnEnter()
        {
            if (Label != null)
            {
                Label.text = string.Empty;
                if (Key.Value > 0)
                {
                    if (Key.Value == 118462)
                    {
                        Debug.Log("11");
                    }
                    // Talk is loaded only when Label is set and Key is positive; otherwise the
                    // value Talk already holds is typed.
                    Talk.Value = BiLocalization.Get(Key.Value);
                }
            }
            // These resets make re-entering the state start the line over; mNextChar of 0 lets the
            // first character appear on the first update.
            endSecondTick = 0;
            mOffset = 0;
            mNextChar = 0f;
        }


        public override void OnUpdate()
        {
            if (mOffset < Talk.Value.Length)
            {
                if (mNextChar <= RealTime.time)
                {
                    // The clamp keeps the rate at least 1, so the per-character delay stays
                    // positive and at most one second.
                    charsPerSecond = Mathf.Max(1f, charsPerSecond);

                    // Delay = how long of a pause to insert after this letter
                    float delay = 1f / charsPerSecond;
                    char c = Talk.Value[mOffset];
                    if (c == '.' || c == '\n' || c == '!' || c == '?') delay *= 4f;

                    mNextChar = RealTime.time + delay;

                    // Append the next letter
                    if (Label != null)
                    { 
                        // mOffset is incremented before Substring reads it, so with mOffset 0 the
                        // label shows the first character only.
                        Label.text = Talk.Value.Substring(0, mOffset += 1);
                        Debug.Log("Label.text : " + Label.text + "(" + mOffset + "/" + Talk.Value.Length + ")");
                    }
                }
            }
            else
            {
                // Delay before going to next label
                endSecondTick += Time.deltaTime;
                // The hold adds Time.deltaTime, while typing is timed by RealTime.time, so the two
                // phases use different clocks.
                if (endSecondTick >= endSecond)
                {
                    if (Label != null)
                    {
                        Debug.Log("Label.text : " + Label.text + " -> Done(" + mOffset + "/" + Talk.Value.Length + ")");

                        Label.text = string.Empty;
                    }
                    Finish();
                    Fsm.Event(FsmEvent.Finished);
                }
            }
        }
    }
}
