using System.Windows.Controls;

namespace DalvatiaCal
{
    /// <summary>
    /// A text block for texts too long for one TextBlock (the phone cuts those at 2048 pixels).
    /// </summary>
    public class LongTextBlock : Control
    {
        public string Text { get { return Get(""); } set { Set(value ?? ""); } }
    }
}
