/*
 * Holds one subtitle entry with a Begin value, an End value and its Text, serializable through its
 * data contract.
 */
namespace TVShow.Models
{
    using System.Runtime.Serialization;

    [DataContract]
    public class SubtitleElem 
    {
        [DataMember]
        public double Begin
        {
            get;
            set;
        }

        [DataMember]
        public double End
        {
            get;
            set;
        }
        [DataMember]
        public string Text
        {
            get;
            set;
        }
    }
}
