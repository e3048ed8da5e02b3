using System.Windows.Controls;

namespace Norremex.Jupiter.JM1.Pages
{
    public partial class Setup_Page9 : Page
    {
        public Setup_Page9()
        {
            InitializeComponent();
        }
    }
}
