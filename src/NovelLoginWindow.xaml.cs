/*
 * Code-behind for the login window; SetModule makes the module's LoginViewModel the DataContext
 * its bindings read.
 */
using System.Windows;

namespace NovelUserLogin
{
    public partial class NovelLoginWindow : Window
    {
        public NovelLoginWindow()
        {
            InitializeComponent();
        }

        public void SetModule(NovelUserLoginModule module)
        {
            DataContext = module.LoginViewModel;
        }
    }
}
