using System.Windows.Controls;

namespace TVShow
{
    /// <summary>The tile of an episode in the main page's lists (tiltable).</summary>
    public class EpisodeItem : UserControl
    {
    }
}
