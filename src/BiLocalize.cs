/*
 * Fills an NGUI label with the localized string for key when the component wakes, when it is
 * re-enabled, and whenever BiLocalization raises OnLocalize.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(UIWidget))]
public class BiLocalize : MonoBehaviour
{
    public int key = 0; 


    /// <summary>
    /// Localize the widget on enable, but only if it has been started already.
    /// </summary>

    void OnEnable() 
    { 
        if (mStarted) OnLocalize(); 
    }

    /// <summary>
    /// Localize the widget on start.
    /// </summary>

    void Awake()
    {
        mStarted = true;
        BiLocalization.OnLocalize += OnLocalize;
        OnLocalize();
    }
    /// <summary>
    /// Unsubscribing here keeps the static delegate from calling into a destroyed component on the
    /// next reload.
    /// </summary>
    void OnDestroy()
    {
        mStarted = false;
        BiLocalization.OnLocalize -= OnLocalize;
    }

    /// <summary>
    /// Force-localize the widget.
    /// </summary>

    void OnLocalize ()
    {
        if(BiLocalization.isCanUse)
        {
            value = BiLocalization.Get(key);
        }
    }
    #region propety

    /// <summary>
    /// Null or empty strings are ignored, and widgets that are not labels are left untouched.
    /// </summary>
    public string value
    {
        set
        {
            if(!string.IsNullOrEmpty(value))
            {
                UIWidget widget = GetComponent<UIWidget>();

                UILabel lbl = widget as UILabel;

                if(lbl != null)
                {
                    UIInput lblInput = NGUITools.FindInParents<UIInput>(lbl.gameObject);
                    // A label that belongs to an enclosing UIInput gets the text as its
                    // placeholder, so typed input is not overwritten.
                    if (lblInput != null && lblInput.label == lbl)
                    {
                        lblInput.defaultText = value;
                    }
                    else
                    {
                        lbl.text = value;
                    }
                }
            }
        }
    }
    #endregion


    #region debug

    bool mStarted = false;
    #endregion

}
