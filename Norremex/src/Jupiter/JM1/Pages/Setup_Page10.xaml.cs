using System.Windows.Controls;

namespace Norremex.Jupiter.JM1.Pages
{
    public partial class Setup_Page10 : Page
    {
        public Setup_Page10()
        {
            InitializeComponent();
        }
    }
}
