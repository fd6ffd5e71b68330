/*
 * Text box overlay whose show and hide calls do nothing and whose Text always returns a fixed
 * sample string.
 */
namespace MyPlugin
{
public class XamlTextBoxOverlay
{
public void ShowTextBox(float x, float y, float width, float height, string backgroundColor, string borderColor, float fontSize, string fontFamily, string fontColor)
{
}

public void HideTextBox()
{
}

public string Text
{
    get { return "Design-time data"; }
}
}
}
