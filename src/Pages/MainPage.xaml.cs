/*
 * Acts as the start menu in two modes. The parameterless constructor hides the worker button and
 * keeps ticket creation, while the constructor that takes a Worker hides the create button and
 * keeps that worker for WorkersPage. Exit returns to AuthPage.
 */
using CRUDpr.DBContext;
using CRUDpr.Windows;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace CRUDpr.Pages
{
    /// <summary>
    /// Логика взаимодействия для MainPage.xaml
    /// </summary>
    public partial class MainPage : Page
    {
        ApplicationContext db = new ApplicationContext();
        Worker worker;
        public MainPage()
        {
            InitializeComponent();
            WorkerButton.Visibility = Visibility.Hidden;
        }
        public MainPage(Worker worker)
        {
            InitializeComponent();
            this.worker = worker;
            CreateButton.Visibility = Visibility.Hidden;
        }

        private void WorkerButton_Click(object sender, RoutedEventArgs e)
        {
            NavigationService.Navigate(new WorkersPage(worker));
        }

        private void ExitButton_Click(object sender, RoutedEventArgs e)
        {
            NavigationService.Navigate(new AuthPage());
        }

        private void CreateButton_Click(object sender, RoutedEventArgs e)
        {
            NavigationService.Navigate(new SearchTrainPage());
        }

        private void ErrorButton_Click(object sender, RoutedEventArgs e)
        {
            int[] massif = new int[] { 2,4,6,3};
            try
            {
                // The loop runs to massif.Length + 2, so at i = 3 reading massif[4] throws
                // IndexOutOfRangeException, and the catch shows it in the error window.
                for (int i = 0; i < massif.Length + 2; i++)
                {
                    massif[i] = massif[i+1];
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
