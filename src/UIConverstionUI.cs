/*
 * BallonRoot publishes its GameObject through a static field. GuideDialog plays a list of lines
 * with a typewriter effect through the TutorialController on the same object. Open resets the
 * counters and shows the dialog box, and Update reveals one character at a time. A click completes
 * the current line, and a click on a finished line moves on to the next one until the list ends
 * and the popup closes.
 */
using UnityEngine;
using System.Collections.Generic;


public class BallonRoot : MonoBehaviour {

    /// <summary>
    /// Holds the object of whichever BallonRoot ran Awake last.
    /// </summary>
    public static GameObject go;

    void Awake()
    {
        BallonRoot.go = this.gameObject;
    }
	
}

public class GuideDialog : UIContainer
{
    public List<string> m_LstTalk = new List<string>();
    /// <summary>
    /// Floored at 1 in Update. At 40, each character waits 0.025 seconds. After '.', '!', '?' or a
    /// newline the wait is four times longer, 0.1 seconds.
    /// </summary>
    public float m_charsPerSecond = 40f;
    private int m_IndexTalk = 0;
    private int mOffset = 0;
    private float mNextChar = 0f;
    private TutorialController m_TutorialController;

    public override void Init()
    {
        base.Init();
    }

    public override void Open()
    {
        this.m_TutorialController = base.GetComponent<TutorialController>();
        this.m_TutorialController.SetActiveDialogBox(true);
        this.m_TutorialController.SetTalk(string.Empty);

        this.mOffset = 0;
        this.mNextChar = 0f;
        this.m_IndexTalk = 0;
    }

    public override void Close()
    {
        base.Close();
    }

    void Update()
    {
        // Indexes the current line without a check, so m_LstTalk must not be empty.
        if (this.mOffset < this.m_LstTalk[this.m_IndexTalk].Length)
        {
            if (Input.GetMouseButtonDown(0))
            {
                this.m_TutorialController.SetTalk(this.m_LstTalk[this.m_IndexTalk]);
                this.mOffset = this.m_LstTalk[this.m_IndexTalk].Length;
            }
            else if (this.mNextChar <= RealTime.time)
            {
                m_charsPerSecond = Mathf.Max(1f, this.m_charsPerSecond);
                float delay = 1f / this.m_charsPerSecond;
                char c = this.m_LstTalk[this.m_IndexTalk][this.mOffset];
                if (c == '.' || c == '\n' || c == '!' || c == '?')
                {
                    delay *= 4f;
                }
                this.mNextChar = RealTime.time + delay;

                this.m_TutorialController.SetTalk(this.m_LstTalk[this.m_IndexTalk].Substring(0, ++this.mOffset));
            }
        }
        else if (Input.GetMouseButtonDown(0))
        {
            this.mOffset = 0;
            this.mNextChar = 0f;
            this.m_IndexTalk++;


            if (this.m_IndexTalk == this.m_LstTalk.Count)
            {
                BiSingleton<UIMgr>.Instance.isGuideDoing = false;
                BiSingleton<UIMgr>.Instance.ClosePopUp(this);
            }
        }
    }

    /// <summary>
    /// Opens the sale event popup only if CheckCommentByReachLevel is false and CheckOpen is true.
    /// </summary>
    void OnDestroy()
    {
        if (GameUI.CheckCommentByReachLevel() == false) {
            if (SaleEventUI.CheckOpen() == true) {
                BiSingleton<UIMgr>.Instance.OpenPopUp("SaleEventUI", true);
            }
        }
    }

}
