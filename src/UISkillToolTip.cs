/*
 * NGUI tooltip whose SetText sizes the background to the text and places the tooltip at the mouse,
 * kept on screen. Empty text sets mTarget to 0 instead.
 */
using UnityEngine;

public class UISkillToolTip : UITooltip 
{
    public static new UISkillToolTip GetInstance()
    {
        // This casts the shared base mInstance, so it throws InvalidCastException if the live
        // tooltip is a plain UITooltip.
        return (UISkillToolTip)UITooltip.mInstance;
    }

    protected virtual void SetText(string tooltipText)
    {
        if (text != null && !string.IsNullOrEmpty(tooltipText) )
        {
            // mTarget is 1 for a shown tip and 0 for an empty one.
            mTarget = 1;

            if (text != null) 
            {
                text.text = tooltipText;
            }

            mPos = Input.mousePosition;

            // Update the background size
            if (background != null && !background.isAnchored)
            {
                Transform trans = text.transform;
                Vector3 pos = trans.localPosition;
                Vector3 scale = trans.localScale;
                // printedSize is in the label's local units, so it is multiplied by the label's
                // scale.
                mSize = text.printedSize;
                mSize.x *= scale.x;
                mSize.y *= scale.y;

                Vector4 padding = background.border ;
                // A fixed padding of 30 horizontally and 10 vertically is added to the text size.
                mSize.x +=  30f;
                mSize.y +=  10f;

                background.width = Mathf.RoundToInt(mSize.x);
                background.height = Mathf.RoundToInt(mSize.y);
            }

            if (uiCamera != null)
            {
                // Since the screen can be of different than expected size, we want to convert
                // mouse coordinates to view space, respecting the differences.
                mPos.x = Mathf.Clamp01(mPos.x / Screen.width);
                // Mouse pixels become 0..1 viewport values; for example, x 960 on a 1920-wide
                // screen gives 0.5.
                mPos.y = Mathf.Clamp01(mPos.y / Screen.height);

                // UI system is in native resolution. Weighted-out areas are enlarged.
                float val = uiCamera.orthographicSize / mTrans.parent.lossyScale.y;
                // ratio converts UI units to pixels, so scale is the tooltip size as a fraction of
                // the screen.
                float ratio = (Screen.height * 0.5f) / val;
                Vector2 scale = new Vector2(ratio * mSize.x / Screen.width, ratio * mSize.y / Screen.height);
                
                // Limit the tooltip to always be visible
                mPos.x = Mathf.Min(mPos.x, 1f - scale.x);
                // Shifts the tip left so its right edge stays on screen, and up so its bottom,
                // which hangs below the anchor, stays above the screen bottom.
                mPos.y = Mathf.Max(mPos.y, scale.y);

                mTrans.position = uiCamera.ViewportToWorldPoint(mPos);
                mPos = mTrans.localPosition;

                // Rounding the local position to whole units keeps the text on whole-pixel
                // positions.
                mPos.x = Mathf.Round(mPos.x);
                mPos.y = Mathf.Round(mPos.y);
                mTrans.localPosition = mPos;
            }
            else
            {
                // Screen coordinates are simple
                if (mPos.x + mSize.x > Screen.width) mPos.x = Screen.width - mSize.x;
                // Without a UI camera, the same right and bottom limits are applied in pixels,
                // then recentred on the screen middle.
                if (mPos.y - mSize.y < 0f) mPos.y = mSize.y;

                mPos.x -= Screen.width * 0.5f;
                mPos.y -= Screen.height * 0.5f;
            }
        }
        else
        {
            mTarget = 0f;
        }
    }

    void OnDestroy ()
    {
        // Clears the shared instance so GetInstance never returns a destroyed tooltip.
        mInstance = null ;
    }
}
