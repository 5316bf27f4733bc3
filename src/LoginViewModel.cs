/*
 * Backs the login window's bindings with the user name, the last error text and a locked flag,
 * each raising PropertyChanged when set. LoginCommand passes the window's PasswordBox to Login,
 * which asks the NovelUserLoginModule singleton to log in and, on success, swaps the login window
 * for the main window. LockUser does the opposite swap.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace NovelUserLogin
{
    public class LoginViewModel : INotifyPropertyChanged
    {
        private string _userName = "";
        private string _errorMessage = "";
        private bool _isLocked;

        public event PropertyChangedEventHandler PropertyChanged;

        public string UserName
        {
            get { return _userName; }
            set { _userName = value; OnPropertyChanged(); }
        }

        public string ErrorMessage
        {
            get { return _errorMessage; }
            set { _errorMessage = value; OnPropertyChanged(); }
        }

        public bool IsLocked
        {
            get { return _isLocked; }
            set { _isLocked = value; OnPropertyChanged(); }
        }

        public ICommand LoginCommand { get; }

        public LoginViewModel()
        {
            LoginCommand = new RelayCommand(Login);
        }

        // 参数是登录窗口的密码框；无论成败都清空它，锁屏时不留密码
        private void Login(object parameter)
        {
            // A non-PasswordBox argument makes this cast throw. A null argument passes the cast,
            // but reading Password on the next call then throws NullReferenceException.
            PasswordBox passwordBox = (PasswordBox)parameter;
            string errMsg = "";
            NovelUserLoginModule module = NovelUserLoginModule.GetInstance();
            // errMsg starts empty and is only shown if the module reports failure, so whatever the
            // module writes into it becomes ErrorMessage.
            if (module.Login(UserName, passwordBox.Password, ref errMsg))
            {
                ErrorMessage = "";
                // Clearing IsLocked here is what undoes the flag that LockUser sets.
                IsLocked = false;
                module.loginWindow.Hide();
                // This relies on the host having set Application.MainWindow; the example host sets
                // it to the workstation window.
                Application.Current.MainWindow.Show();
            }
            else
            {
                ErrorMessage = errMsg;
            }
            passwordBox.Clear();
        }

        // 在总线线程上调用，经界面线程重新显示登录窗口
        public void LockUser()
        {
            // BeginInvoke queues the work and returns at once. Until the UI thread runs it,
            // IsLocked is still false and the windows are unchanged.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                IsLocked = true;
                Application.Current.MainWindow.Hide();
                NovelUserLoginModule.GetInstance().loginWindow.Show();
            }));
        }

        /// <summary>
        /// CallerMemberName supplies the calling property's name, for example "UserName" when
        /// UserName is set, so setters need not pass it.
        /// </summary>
        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
