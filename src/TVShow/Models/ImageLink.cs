/*
 * Pairs an Image string with a Thumb string, both plain settable properties.
 */
namespace TVShow.Models
{
    public class ImageLink
    {
        public string Image { get; set; }
        public string Thumb { get; set; }
    }

}
