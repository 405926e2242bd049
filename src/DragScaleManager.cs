/*
 * Each frame, measures how far this object sits horizontally from addXvalue, which stays 0. The
 * distance is in units of 190 local units, scaled up through every ancestor's localScale. That
 * normalized distance shrinks the OBJPanel child, shifts it toward the centre and fades sprites
 * and labels toward grey. onCenter fires once each time the object enters the zone within half a
 * unit of the centre.
 */
using UnityEngine;

public class DragScaleManager : MonoBehaviour
{
    public Vector3 targetPos;
    public delegate void OnCenter(int state);
    private float addXvalue = 0f;
    public OnCenter onCenter;
    /// <summary>
    /// Latch so onCenter fires on entering the centre zone, not on every frame spent inside it.
    /// </summary>
    private bool onCeneter = false;
    private float xValue;
    /// <summary>
    /// Starts fully transparent, so the first OnColorCheck always differs and paints the children.
    /// </summary>
    Color cor = new Color(0, 0, 0, 0);
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        PosCheck();
    }

    public void PosCheck()
    {
        Vector3 v = this.transform.position;
        float hh = this.transform.position.x - addXvalue;
        float rr = 190;

        Transform w = transform.parent;
        Vector3 u = new Vector3(rr, 0, 0);

        // Multiplies the 190-unit span by each ancestor's localScale to get world units. A single
        // root scale of 0.0025 gives rr = 0.475, so hh = 0.2375 yields xValue 0.5.
        while (w != null)
        {
            u = Vector3.Scale(u, w.localScale);
            w = w.parent;
        }
        rr = u.x;


        xValue = Mathf.Abs(hh / rr);
        //onCenter을 raise한다. 
        OnCenterCheck();
        OnColorCheck(); //콜러 조정.
        // 스케일 조정

        float knee = 1.0f - xValue * (0.1f);
        if (knee < 0)
            knee = 0;
        GameObject per = transform.FindChild("OBJPanel").gameObject;
        per.transform.localScale = new Vector3(knee, knee, 1);


        float yy = 0;

        // The offset grows with the square of the distance and points back toward the centre.
        // xValue 1 on the right (hh > 0) gives x = -10; on the left it gives +10.
        yy = xValue * xValue * 10f;

        if (hh > 0)
            yy *= -1f;

        Vector3 uu = per.transform.localPosition;
        per.transform.localPosition = new Vector3(yy, uu.y, uu.z);
    }

    /// <summary>
    /// on center Check 일정 거리이상 가까워지면 onCenter를 호출. 
    /// </summary>
    void OnCenterCheck()
    {
        if (xValue < 0.5f)
        {
            // onCenter must be assigned before the object first comes within 0.5. It receives the
            // Count of OBJPanel's listener.
            if (onCeneter == false)
            {
                onCeneter = true;
                //select
                onCenter(UIEventListenerSM.Get(this.transform.FindChild("OBJPanel").gameObject).Count);
            }
        }
        else
        {
            onCeneter = false;
        }
    }
    /// <summary>
    /// 색조정. 
    /// </summary>
    void OnColorCheck()
    {
        //양옆으로 갈수록 회색에 가까워짐.
        Color e = new Color(0.5f, 0.5f, 0.5f);
        // Brightness goes from 1 at the centre to 0.5 at one unit and stays 0.5 beyond that. For
        // example, xValue 0.4 gives 0.8.
        if (xValue < 1)
        {
            float rgb = 1f - 0.5f * xValue;
            e = new Color(rgb, rgb, rgb);
        }

        // Children are repainted only when the computed grey changes, not on every frame.
        if (cor != e)
        {
            cor = e;

            GameObject des = transform.GetChild(0).gameObject;

            for (int i = 0; i < des.transform.childCount; i++)
            {
                // GetComponentsInChildren returns every active UISprite and UILabel under the
                // first child, including any on that child itself.
                UISprite[] uiSprites = des.transform.GetComponentsInChildren<UISprite>();
                UILabel[] uiLabels = des.transform.GetComponentsInChildren<UILabel>();
                foreach (UISprite sp in uiSprites)
                {
                    sp.color = cor;
                }
                foreach (UILabel lb in uiLabels)
                {
                    lb.color = cor;
                }
            }
        }
    }
}
