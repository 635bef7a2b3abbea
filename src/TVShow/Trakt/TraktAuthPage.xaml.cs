using System.Windows;
using Microsoft.Phone.Controls;
using TVShow.ViewModels;

namespace TVShow.Trakt
{
    /// <summary>Trakt sign-in: the user name and password go with each shout and rating.</summary>
    public partial class TraktAuthPage : PhoneApplicationPage
    {
        public TraktAuthPage()
        {
            InitializeComponent();
        }

        private void Login_Click(object sender, RoutedEventArgs e)
        {
            // The typed name and password are stored unchecked, even when empty, and then the page
            // returns to the one that opened it.
            ViewModelLocator.MainStatic.TraktAccess = new TraktAccess { Username = UserName.Text, Password = Password.Password };
            NavigationService.GoBack();
        }
    }
}
