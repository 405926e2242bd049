/*
 * Plays a SoundManager sound in response to NGUI widget events, and the trigger field chooses
 * which event counts. The hover, press, click and select callbacks all check canPlay, while enable
 * and disable play regardless of it. Select events are routed through OnHover. mIsOver remembers
 * the last hover or press state, so repeated identical events under the hover or press triggers do
 * not replay the sound.
 */
using System;
using UnityEngine;

[AddComponentMenu("NGUI/Interaction/New Play Sound")]
///////////////////////////////////////////////////////////////////////////////
// NewUIPlaySound.
///////////////////////////////////////////////////////////////////////////////
public class NewUIPlaySound : MonoBehaviour
{
    // sound id
    public int SoundID;	
    public UIPlaySound.Trigger trigger = UIPlaySound.Trigger.OnClick;

    /// <summary>
    /// Last state seen by OnHover under OnMouseOver, or by OnPress under OnPress; only the branch
    /// that matches the current trigger writes it.
    /// </summary>
    private bool mIsOver = false;	


    //----------------------------------------------------------------------------
    [Range(0f, 1f)]
    public float volume = 1f;

    //----------------------------------------------------------------------------
    [Range(0f, 2f)]
    public float pitch = 1f;

    //----------------------------------------------------------------------------
    /// <summary>
    /// 실행가능한지 프로퍼티.
    /// </summary>
    bool canPlay
    {
        get
        {
            // A disabled component plays nothing, and a UIButton on the same object must be
            // enabled; without a button, only the enabled check applies.
            if (!enabled) return false;

            UIButton btn = GetComponent<UIButton>();
            return (btn == null || btn.isEnabled);
        }
    }
    //----------------------------------------------------------------------------
    // 활성화될 때 재생.
    void OnEnable() 
    {
        if (trigger == UIPlaySound.Trigger.OnEnable)
        {
            _Play(SoundID, volume, pitch);
        }
    }

    //----------------------------------------------------------------------------
    // 비활성화될 때 재생.
    void OnDisable()
    {
        if (trigger == UIPlaySound.Trigger.OnDisable)
        {
            _Play(SoundID, volume, pitch);
        }
    }

    //----------------------------------------------------------------------------
    // 호버.
    void OnHover(bool isOver)
    {
        if (trigger == UIPlaySound.Trigger.OnMouseOver)
        {
            // Ignores a repeated event with the same state, such as two hover-ins with no
            // hover-out between them.
            if (mIsOver == isOver) return;
            mIsOver = isOver;
        }

        if (canPlay && ((isOver && trigger == UIPlaySound.Trigger.OnMouseOver) ||
            (!isOver && trigger == UIPlaySound.Trigger.OnMouseOut)))
        {
            _Play(SoundID, volume, pitch);
        }
    }

    //----------------------------------------------------------------------------
    // 프레스.
    void OnPress(bool isPressed)
    {
        if (trigger == UIPlaySound.Trigger.OnPress)
        {
            if (mIsOver == isPressed) return;
            mIsOver = isPressed;
        }

        if (canPlay && ((isPressed && trigger == UIPlaySound.Trigger.OnPress) ||
            (!isPressed && trigger == UIPlaySound.Trigger.OnRelease)))
        {
            _Play(SoundID, volume, pitch);
        }
    }

    //----------------------------------------------------------------------------
    // 클릭.
    void OnClick()
    {
        if (canPlay && trigger == UIPlaySound.Trigger.OnClick)
        {
            _Play(SoundID, volume, pitch);
        }
    }

    //----------------------------------------------------------------------------
    // 셀렉트.
    void OnSelect(bool isSelected)
    {
        // A deselect is always forwarded as a hover-out, but a select is forwarded as a hover-in
        // only under the controller scheme, so with mouse or touch, selection alone never plays.
        if (canPlay && (!isSelected || UICamera.currentScheme == UICamera.ControlScheme.Controller))
        {
            OnHover(isSelected);
        }
    }

    //----------------------------------------------------------------------------
    public void Play()
    {
        _Play(SoundID, volume, pitch);
    }

    //----------------------------------------------------------------------------
    public void _Play(int soundid, float volume, float pitch)
    {
        // Queued with no source object, so SoundManager's dungeon distance check never drops UI
        // sounds.
        BiSingleton<SoundManager>.Instance.Play(SoundID, null);
    }
}
