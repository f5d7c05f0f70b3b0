/*
 * Signs a worker in by matching the login and password against the worker table. Empty fields are
 * rejected before any query. A match with role id 1 opens MainPage with the worker passed in, and
 * any other match opens MainPage without it. Exceptions are shown in WriteemailErrorWindow.
 */
using CRUDpr.DBContext;
using CRUDpr.Windows;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace CRUDpr.Pages
{
    /// <summary>
    /// Логика взаимодействия для AuthPage.xaml
    /// </summary>
    public partial class AuthPage : Page
    {
        ApplicationContext db = new ApplicationContext();
        public AuthPage()
        {
            InitializeComponent();
        }

        private void EnterButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(LoginBox.Text) || string.IsNullOrWhiteSpace(PasswordBox.Password))
                    MessageBox.Show("Вы не заполнили все поля");
                else
                {
                    // FirstOrDefault gives null when no row matches both values, and the next
                    // branch reports that as a wrong login or password.
                    Worker worker = db.worker.Where(x => x.login == LoginBox.Text && x.password == PasswordBox.Password).FirstOrDefault();
                    if (worker == null)
                        MessageBox.Show("Неверный логин или пароль");
                    else if (worker.roleid == 1)
                        NavigationService.Navigate(new MainPage(worker));
                    else
                        NavigationService.Navigate(new MainPage());
                }
            }
            catch (Exception ex)
            {
                WriteemailErrorWindow window = new WriteemailErrorWindow(ex);
                window.ShowDialog();
            }
        }
    }
}
