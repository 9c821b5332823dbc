/*
 * Shows an error screen whose title is chosen from the error type given to the constructor, and
 * closes or minimizes the window from its buttons.
 */
using System.Windows;
using System.Windows.Controls;
using WebCompanionInstaller.Localization;

namespace WebCompanionInstaller.UI
{
    /// <summary>
    /// Interaction logic for ErrorView.xaml
    /// </summary>
    public partial class ErrorView : UserControl
    {
        /// <summary>
        /// Unlike the three English constants below, the uninstall title comes from localized
        /// resources and is read when the control is created.
        /// </summary>
        private string uninstallError = Resource.TITLE_UNINSTALL_ERROR;
        private const string installError = "Installation Error";
        private const string updateError = "Update Error";
        private const string internetError = "Internet Connection Error";
        private ErrorType errorType;

        public ErrorView(ErrorType errorType)
        {
            this.errorType = errorType;
            InitializeComponent();
            // Must follow InitializeComponent, since TitleMessage exists only once the markup has
            // been loaded.
            CustomizeErrorView();
        }

        private void CustomizeErrorView()
        {
            switch (errorType)
            {
                case ErrorType.InstallError:
                    SetMessage(installError);
                    break;
                case ErrorType.UninstallError:
                    SetMessage(uninstallError);
                    break;
                case ErrorType.UpdateError:
                    SetMessage(updateError);
                    break;
                case ErrorType.InternetError:
                    SetMessage(internetError);
                    break;
                // Any other error type leaves the title as the markup defines it.
                default:
                    break;
            }
        }

        private void SetMessage(string msg)
        {
            TitleMessage.Text = msg;
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            // Both close handlers close the application's main window, not necessarily the window
            // that hosts this control.
            Application.Current.MainWindow.Close();
        }

        private void DialogHeader_CloseButtonClicked(object sender, System.EventArgs e)
        {
            Application.Current.MainWindow.Close();
        }

        private void DialogHeader_MinimizeButtonClicked(object sender, System.EventArgs e)
        {
            var win = Window.GetWindow(this);
            win.WindowState = WindowState.Minimized;
        }
    }
}
