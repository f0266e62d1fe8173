/*
 * Keeps buttons in named groups in which at most one button is selected, and shows a normal,
 * selected or disabled sprite for each. Each button registers in the static s_groups table in
 * Awake and leaves it in OnDestroy. Selecting one through the select setter, for example by
 * pressing it, first deselects every selected member of its group, then notifies onSelected
 * listeners.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Change the state of some widgets based on the state of this button.
/// </summary>
public class UIButtonAction : MonoBehaviour {
    public delegate void EventSelected(UIButtonAction c);

    /// <summary>
    /// Group to determine single select.
    /// </summary>
    public string group;

    public UISprite SpriteNormal;

    public UISprite SpriteSelected;

    public UISprite SpriteDisabled;


    public event EventSelected onSelected;

    bool _selected = false;

    bool _disabled = false;

    /// <summary>
    /// group ==> [UIButtonAction]
    /// </summary>
    public static Dictionary<string, List<UIButtonAction>> s_groups = new Dictionary<string, List<UIButtonAction>>();

    /// <summary>
    /// Notify the list of button that we need to control.
    /// </summary>
    public static void AddGroupButton(UIButtonAction btn) {
        // Remove then Add keeps a button listed once per group, even if it registers again.
        if (!s_groups.ContainsKey(btn.group)) {
            s_groups.Add(btn.group, new List<UIButtonAction>());
        }
        s_groups[btn.group].Remove(btn);
        s_groups[btn.group].Add(btn);
    }

    public static void RemoveGroupButton(UIButtonAction btn) {
        if(s_groups.ContainsKey(btn.group)) {
            s_groups[btn.group].Remove(btn);
            // An empty group is dropped, so GetSelected on that name returns null.
            if (s_groups[btn.group].Count == 0) {
                s_groups.Remove(btn.group);
            }
        }
    }

    public static UIButtonAction GetSelected(string group) {
        if (s_groups.ContainsKey(group)) {
            List<UIButtonAction> btns = s_groups[group];
            foreach (UIButtonAction btn in btns) {
                if (btn.select) {
                    return btn;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Close other button list and change the state of widgets attached with this.
    /// </summary>
    public bool select {
        get {
            return _selected;
        }
        set {
            // A disabled button refuses selection but can still be deselected.
            if (_disabled && value) {
                return;
            }
            if (value) {
                // The group must already be registered, which Awake does; deselecting the others
                // sets value false, so their setters skip this loop and do not recurse.
                List<UIButtonAction> btns = s_groups[group];
                foreach (UIButtonAction btn in btns) {
                    if (btn.select) {
                        btn.select = false;
                    }
                }
            }
            _selected = value;
            // The disabled sprite is optional; the normal and selected sprites are required, and
            // at most one of the two is shown.
            if(SpriteDisabled != null)
                SpriteDisabled.gameObject.SetActive(_disabled);
            SpriteNormal.gameObject.SetActive(!_disabled && !_selected);
            SpriteSelected.gameObject.SetActive(!_disabled && _selected);

            // Fires each time select is set true, even when the button was already selected.
            if (_selected && onSelected != null) {
                onSelected(this);
            }
        }
    }

    /// <summary>
    /// We can not select a btn that has been disabled.
    /// </summary>
    public bool disable {
        get {
            return _disabled;
        }
        set {
            _disabled = value;
            if (SpriteDisabled != null)
                SpriteDisabled.gameObject.SetActive(_disabled);

            SpriteNormal.gameObject.SetActive(!_disabled && !_selected);
            SpriteSelected.gameObject.SetActive(!_disabled && _selected);

            if (_disabled) {
                // Disabling also clears the selection, which applies the sprites once more.
                select = false;
            }
        }
    }


    #region MonoBehaviour Interface

    public virtual void Awake() {
        AddGroupButton(this);
        // Starts unselected so the sprites match the initial state.
        select = false;
    }

    public virtual void OnDestroy() {
        RemoveGroupButton(this);
        onSelected = null;
    }

    #endregion

    #region UIButtonAction Interface

    public virtual void OnPress(bool state) {
        if(state) {
            select = true;
        }
    }
    #endregion

}
