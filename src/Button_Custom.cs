/*
 * Extends the base button so each state change also swaps the sprite and turns the collider on or
 * off.
 */
using UnityEngine;

/// <summary>
/// A button that shows its disabled sprite while disabled and stops taking taps.
/// </summary>
public class Button_Custom : UIButton
{
    public override void SetState(State _state, bool _instant)
    {
        // The base class handles its own state change first, and the sprite name is overridden
        // afterwards.
        base.SetState(_state, _instant);
        UISprite sprite = GetComponent<UISprite>();
        if (sprite != null)
        {
            // Disabled and pressed are checked first, and every other state falls back to the
            // normal sprite. An empty sprite name for a state leaves the current sprite unchanged.
            if (_state == State.Disabled && !string.IsNullOrEmpty(disabledSprite))
                sprite.spriteName = disabledSprite;
            else if (_state == State.Pressed && !string.IsNullOrEmpty(pressedSprite))
                sprite.spriteName = pressedSprite;
            else if (!string.IsNullOrEmpty(normalSprite))
                sprite.spriteName = normalSprite;
        }
        // With the collider off, the button gets no taps while it is disabled.
        Collider col = GetComponent<Collider>();
        if (col != null)
            col.enabled = _state != State.Disabled;
    }
}
