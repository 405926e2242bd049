/*
 * Drives the tutorial overlay. Awake finds the dialog, NPC illustration, finger pointer and
 * next-button children, and the public methods show or hide them and set the dialog text and
 * finger position. The block sprites darken the screen around a focus rectangle: ReSet lays them
 * out as a three by three grid whose centre cell, index 4, sits exactly on m_fouceRect.
 * SetActiveDialogBox calls ReSet every time, so a changed m_fouceRect takes effect on its next
 * call.
 */
using UnityEngine;

public class TutorialController : TextureLoader
{


    public UISprite[] m_BlockBg;

    private UISprite m_DialogBox = null;
    private UILabel m_Talk = null;
    private UITexture m_NpcIlust = null;
    private UITexture m_FingerSp = null;
    private UITexture m_DialogEnter = null;
    private GameObject m_BtnNext = null;
    /// <summary>
    /// x and y are used as the left and top edge of the centre cell. The rect must stay inside the
    /// 2000 square centred on the origin, or the outer cells get negative sizes.
    /// </summary>
    public Rect m_fouceRect = new Rect(635f, -84f, 60f, 60f);

    public GameObject m_LeftAnchor = null;
    public GameObject m_RightAnchor = null;

    void OnDestroy()
    {
        this.m_NpcIlust = null;
        this.m_FingerSp = null;
        this.m_DialogEnter = null;
    }

	/// <summary>
	/// The child paths are fixed. If one is missing, FindChild returns null and the GetComponent
	/// call throws, leaving the later references unset.
	/// </summary>
	void Awake()
	{
        this.m_DialogBox = transform.FindChild("Bottom/dialogbase").GetComponent<UISprite>();
        this.m_Talk = transform.FindChild("Bottom/dialogbase/Label").GetComponent<UILabel>();
        this.m_NpcIlust = transform.FindChild("Bottom/Ilust0").GetComponent<UITexture>();
        this.m_FingerSp = transform.FindChild("FingerPanel/Finger").GetComponent<UITexture>();
        this.m_DialogEnter = transform.FindChild("Bottom/DialogEnter").GetComponent<UITexture>();
        this.m_BtnNext = transform.FindChild("Bottom/BtnNext").gameObject;
    }

    void Start()
    {
    }

	void Update()
	{

        }

    /// <summary>
    /// Unlike SetActiveDialogBox, this also toggles the finger and the block sprites, and it does
    /// not call ReSet.
    /// </summary>
    public void InDungeon(bool bactive)
    {
        this.m_DialogBox.gameObject.SetActive(bactive);
        this.m_Talk.gameObject.SetActive(bactive);
        this.m_NpcIlust.gameObject.SetActive(bactive);
        this.m_FingerSp.gameObject.SetActive(bactive);
        this.m_DialogEnter.gameObject.SetActive(bactive);
        this.m_BtnNext.gameObject.SetActive(bactive);
        for(int i = 0; i < this.m_BlockBg.Length; ++i)
        {
            this.m_BlockBg[i].gameObject.SetActive(bactive);
        }
    }
    public void BlockActive(bool bactive)
    {
        for( int i = 0;  i < this.m_BlockBg.Length; ++i )
        {
            this.m_BlockBg[i].gameObject.SetActive(bactive);
        }
    }
    /// <summary>
    /// Needs at least nine entries in m_BlockBg, and every cell gets black at alpha 0.1. With the
    /// default rect (635, -84, 60, 60), cell 0 sits at (-1000, 1000) and is 1635 by 1084, cell 1
    /// sits at (635, 1000) and is 60 by 1084, and cell 2 sits at (695, 1000) and is 305 by 1084.
    /// The middle row is placed at y -84 with height 60, and the bottom row at y -144 with height
    /// 856.
    /// </summary>
    public void ReSet()
    {
        for (int i = 0; i < 9; ++i)
        {
            if (i == 4)
            { 
                m_BlockBg[i].color = new Color(0.0f, 0.0f, 0.0f, 0.1f);
            }

            else
            {
                m_BlockBg[i].color = new Color(0.0f, 0.0f, 0.0f, 0.1f);
            }

        }


        m_BlockBg[4].transform.localPosition = new Vector3(m_fouceRect.left, m_fouceRect.top, 0f);
        m_BlockBg[4].width = (int)m_fouceRect.width;
        m_BlockBg[4].height = (int)m_fouceRect.height;

        //0
        m_BlockBg[0].transform.localPosition = new Vector3(-1000.0f, 1000.0f, 0f);
        m_BlockBg[0].width = (2000 + (int)m_fouceRect.left) - 1000;
        m_BlockBg[0].height = (2000 - (int)m_fouceRect.top) - 1000;

        //1
        m_BlockBg[1].transform.localPosition = new Vector3(m_fouceRect.left, m_BlockBg[0].transform.localPosition.y, 0f);
        m_BlockBg[1].width = (int)m_fouceRect.width;
        m_BlockBg[1].height = (2000 - (int)m_fouceRect.top) - 1000;

        //2
        m_BlockBg[2].transform.localPosition = new Vector3(m_BlockBg[1].transform.localPosition.x + m_BlockBg[1].width, 1000f, 0f);
        // The right column takes whatever width remains of 2000, so the widths 1635 + 60 + 305 and
        // the heights 1084 + 60 + 856 each sum to 2000. Cells 5 and 8 reuse this width.
        m_BlockBg[2].width = 2000 - m_BlockBg[0].width - m_BlockBg[1].width;
        m_BlockBg[2].height = (2000 - (int)m_fouceRect.top) - 1000;

        //3
        m_BlockBg[3].transform.localPosition = new Vector3(-1000f, m_BlockBg[0].transform.localPosition.y - m_BlockBg[0].height, 0f);
        m_BlockBg[3].width = m_BlockBg[0].width;
        m_BlockBg[3].height = (int)m_fouceRect.height;

        //5
        m_BlockBg[5].transform.localPosition = new Vector3(m_fouceRect.right, m_BlockBg[3].transform.localPosition.y, 0f);
        m_BlockBg[5].width = m_BlockBg[2].width;
        m_BlockBg[5].height = (int)m_fouceRect.height;

        //6
        m_BlockBg[6].transform.localPosition = new Vector3(-1000.0f, m_BlockBg[0].transform.localPosition.y - m_BlockBg[0].height - m_BlockBg[3].height, 0f);
        m_BlockBg[6].width = m_BlockBg[0].width;
        m_BlockBg[6].height = 2000 - m_BlockBg[0].height - m_BlockBg[3].height;

        //7
        m_BlockBg[7].transform.localPosition = new Vector3(m_BlockBg[1].transform.localPosition.x, m_BlockBg[6].transform.localPosition.y, 0f);
        m_BlockBg[7].width = (int)m_fouceRect.width;
        m_BlockBg[7].height = 2000 - m_BlockBg[0].height - m_BlockBg[3].height;

        //8
        m_BlockBg[8].transform.localPosition = new Vector3(m_BlockBg[2].transform.localPosition.x, m_BlockBg[6].transform.localPosition.y, 0f);
        m_BlockBg[8].width = m_BlockBg[5].width;
        m_BlockBg[8].height = 2000 - m_BlockBg[0].height - m_BlockBg[3].height;
    }

    /// <summary>
    /// Leaves the finger alone, so call SetActiveFinger separately.
    /// </summary>
    public void SetActiveDialogBox( bool bActive )
	{
        this.m_DialogBox.gameObject.SetActive(bActive);
        this.m_Talk.gameObject.SetActive(bActive);
        this.m_NpcIlust.gameObject.SetActive(bActive);
        this.m_DialogEnter.gameObject.SetActive(bActive);
        this.m_BtnNext.gameObject.SetActive(bActive);
        ReSet();
	}

    public void SetTalk(string talk)
    {
        this.m_Talk.text = talk;
    }

	public void SetFingerPostion(float x, float y)
	{
		this.m_FingerSp.gameObject.transform.localPosition = new Vector3 (x, y, 0);
	}

	public void SetActiveFinger(bool bActive)
	{
		this.m_FingerSp.gameObject.SetActive( bActive );
	}
}
