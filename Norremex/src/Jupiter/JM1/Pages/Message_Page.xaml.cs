/*
 * Shows a one-button message inside the additional frame. The constructor stores the title,
 * content and button text, the Loaded handler copies them into the controls, and the button click
 * closes the frame. Global.Config.AdditionalFrameVisibility is the shared switch that opens and
 * closes it.
 */
namespace Norremex.Jupiter.JM1.Pages {
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Animation;

    public partial class Message_Page : Page {
        private string title = "";
        private string content = "";
        private string button = "OK";
        public Message_Page(string title, string content, string button) {
            InitializeComponent();
            this.title = title;
            this.content = content;
            this.button = button;
            Global.Config.AdditionalFrameVisibility = Visibility.Visible;
        }


        private void Page_Loaded(object sender, RoutedEventArgs e) {
            Log.ToConsole(LogMsgType.Incoming, "Message_Page Loaded");
            // An empty content string collapses the content text block, so no blank gap appears
            // under the title.
            if (content.Equals("")) {
                txtContent.Visibility = System.Windows.Visibility.Collapsed;
            }
            txtTitle.Text = title;
            txtContent.Text = content;
            btnOK.Content = button;
            // The button gets focus so that Enter dismisses the message without the mouse.
            btnOK.Focus();
            Global.Config.AdditionalFrameVisibility = Visibility.Visible;
        }

        private void btn_OK_Click(object sender, RoutedEventArgs e) {
            Global.Config.AdditionalFrameVisibility = Visibility.Collapsed;
        }

    }
}
