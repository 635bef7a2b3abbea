using System.Windows;
using System.Windows.Controls;

namespace DalvatiaCal
{
    /// <summary>
    /// A text block for texts too long for one TextBlock (the phone cuts those at 2048 pixels): it shows its text a line per TextBlock.
    /// </summary>
    public class LongTextBlock : ContentControl
    {
        public string Text
        {
            get { return Get(""); }
            set
            {
                // Null is stored as an empty string, which still gives one empty line.
                Set(value ?? "");
                // a TextBlock a line, each one under the limit
                var lines = new StackPanel();
                // Splits on '\n' only, so a '\r' from CRLF text stays at the end of each line.
                foreach (var line in Text.Split('\n'))
                    lines.Children.Add(new TextBlock { Text = line, TextWrapping = TextWrapping.Wrap });
                Content = lines;
            }
        }
    }
}
