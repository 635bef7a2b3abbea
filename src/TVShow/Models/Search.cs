/*
 * Serializable data contract that pairs an Id string with a Title string, both included in
 * serialization.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Net.NetworkInformation;
using System.Runtime.Serialization;

namespace TVShow.Models
{
    [DataContract]
    public class Search
    {
        [DataMember]
        public string Id { get; set; }
        [DataMember]
        public string Title { get; set; }

    }
}
