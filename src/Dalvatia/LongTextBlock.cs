using System.Windows.Controls;

namespace DalvatiaCal
{
    /// <summary>
    /// A text block for texts too long for one TextBlock (the phone cuts those at 2048 pixels): it shows its text as its content.
    /// </summary>
    public class LongTextBlock : ContentControl
    {
        public string Text { get { return Get(""); } set { Set(value ?? ""); Content = Text; } }
    }
}
