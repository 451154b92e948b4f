/*
 * Tracks a value with a maximum and a regen rate, and mirrors it into an optional filled Image and
 * a "current / max" Text. The comparison operators compare the current value to a number; + and -
 * change the bar in place, clamp it to 0..max and refresh the display.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

[Serializable]
public class GuiBar {
    Image image;
    Text text = null;
    public float current_value, max_value, regen_amount;

    public GuiBar(int value, Image image = null, Text text = null) {
        max_value = current_value = value;
        this.image = image;
        this.text = text;
        update_gui();
    }

    public static bool operator <=(GuiBar bar, float operand) {
        return bar.current_value <= operand;
    }
    public static bool operator >=(GuiBar bar, float operand) {
        return bar.current_value >= operand;
    }
    public static bool operator >(GuiBar bar, float operand) {
        return bar.current_value > operand;
    }
    public static bool operator <(GuiBar bar, float operand) {
        return bar.current_value < operand;
    }

    public static GuiBar operator +(GuiBar bar, float amount) {

        // The bar itself is changed and returned, so health += x updates the shared object: with
        // max 100 and current 95, adding 10 gives 100.
        bar.current_value = Mathf.Clamp(bar.current_value + amount, 0, bar.max_value);
        bar.update_gui();
        return bar;
    }
    public static GuiBar operator -(GuiBar bar, float amount) {
        return bar + -amount;
    }

    void update_gui() {
        if (image && image.type == Image.Type.Filled)
            image.fillAmount = current_value / max_value;
        if (text != null)
            text.text = ((int)current_value) + " / " + ((int)max_value);
    }
}
