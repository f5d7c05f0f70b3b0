/*
 * Shows staff members other than the signed-in worker, each with a role name in place of a role
 * id, and lets that worker delete, edit or add staff. The signed-in Worker comes in through the
 * constructor, is left out of the list and is handed on to EditAddWorkerPage and MainPage.
 * Deleting goes through the page's one context and reloads the list after saving. Each handler
 * catches any exception and shows it in a modal WriteemailErrorWindow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Navigation;
using CRUDpr.DBContext;
using CRUDpr.Windows;
using Xceed.Document.NET;

namespace CRUDpr.Pages
{
    /// <summary>
    /// Логика взаимодействия для WorkersPage.xaml
    /// </summary>
    public partial class WorkersPage : Page
    {
        /// <summary>
        /// One context serves the whole page. The delete handler clears its tracked changes after a
        /// failure so the context can still be used.
        /// </summary>
        private ApplicationContext db = new ApplicationContext();
        /// <summary>
        /// The signed-in worker is excluded from the list and passed to every page this one opens.
        /// </summary>
        private Worker worker;

        public WorkersPage(Worker worker)
        {
            InitializeComponent();
            this.worker = worker;
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                LoadData();
            }
            catch (Exception ex)
            {
                WriteemailErrorWindow writeemailErrorWindow = new WriteemailErrorWindow(ex);
                writeemailErrorWindow.ShowDialog();
            }
        }

        public void LoadData()
        {
            try
            {
                // Rows are flat copies made for display, and roleid holds the role's name, not its
                // id.
                List<Class.InfoWorkerClass> infoWorkerClasses = new List<Class.InfoWorkerClass>();
                foreach (Worker worker in db.worker.Where(x => x.id != this.worker.id).ToList())
                {
                    Class.InfoWorkerClass infoWorker = new Class.InfoWorkerClass();
                    // All roles are read again for each worker. A worker whose roleid matches no
                    // role is not listed.
                    foreach (Role role in db.role)
                    {
                        if (worker.roleid == role.id)
                        {
                            infoWorker.id = worker.id;
                            infoWorker.lastname = worker.lastname;
                            infoWorker.firstname = worker.firstname;
                            infoWorker.patronymic = worker.patronymic;
                            infoWorker.roleid = role.name;
                            infoWorker.phone = worker.phone;
                            infoWorker.email = worker.email;
                            infoWorkerClasses.Add(infoWorker);
                        }
                    }
                }
                WorkerList.ItemsSource = infoWorkerClasses;
            }
            catch (Exception ex)
            {
                WriteemailErrorWindow writeemailErrorWindow = new WriteemailErrorWindow(ex);
                writeemailErrorWindow.ShowDialog();
            }
        }

        private void DeleteButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The selected row only supplies the id used to find the database row to delete.
                Class.InfoWorkerClass infoWorkerClass = WorkerList.SelectedItem as Class.InfoWorkerClass;
                if (infoWorkerClass != null)
                {
                    MessageBoxResult result = MessageBox.Show($"Вы действительно хотете удалить сотрудника - '{infoWorkerClass.lastname}{infoWorkerClass.firstname}{infoWorkerClass.patronymic}'", "Предупреждение",
                    MessageBoxButton.YesNo, MessageBoxImage.Question);
                    // Nothing changes unless the user answers Yes.
                    if (result == MessageBoxResult.Yes)
                    {
                        // Every worker with that id is removed in a single save.
                        List<Worker> workerremove = db.worker.Where(x => x.id == infoWorkerClass.id).ToList();
                        foreach (var worker in workerremove) db.worker.Remove(worker);
                        // If the database refuses the delete, for example because of rows that
                        // refer to this worker, SaveChanges throws, the removal is dropped from the
                        // shared context and the error window opens.
                        db.SaveChanges();
                        // The list is reloaded so the deleted worker leaves it.
                        LoadData();
                    }
                }
                else MessageBox.Show("Чтобы удалить сотрудника, нажмите на элемент в списке");
            }
            catch (Exception ex)
            {
                // Clearing happens for every exception caught here, so the next SaveChanges on
                // this context starts with nothing pending.
                db.ChangeTracker.Clear();
                WriteemailErrorWindow writeemailErrorWindow = new WriteemailErrorWindow(ex);
                writeemailErrorWindow.ShowDialog();
            }
        }

        private void ChangeButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Class.InfoWorkerClass infoWorkerClass = WorkerList.SelectedItem as Class.InfoWorkerClass;
                if (infoWorkerClass != null)
                {
                    // Editing passes the selected row together with the signed-in worker, while
                    // the add handler passes only the signed-in worker.
                    NavigationService.Navigate(new EditAddWorkerPage(infoWorkerClass, this.worker));
                }
                else MessageBox.Show("Чтобы изменить информацию о сотруднике, нажмите на элемент в списке");
            }
            catch (Exception ex)
            {
                WriteemailErrorWindow writeemailErrorWindow = new WriteemailErrorWindow(ex);
                writeemailErrorWindow.ShowDialog();
            }
        }

        private void AddButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                NavigationService.Navigate(new EditAddWorkerPage(worker));
            }
            catch (Exception ex)
            {
                WriteemailErrorWindow writeemailErrorWindow = new WriteemailErrorWindow(ex);
                writeemailErrorWindow.ShowDialog();
            }
        }

        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Going back hands the signed-in worker to MainPage.
                NavigationService.Navigate(new MainPage(worker));
            }
            catch (Exception ex)
            {
                WriteemailErrorWindow writeemailErrorWindow = new WriteemailErrorWindow(ex);
                writeemailErrorWindow.ShowDialog();
            }
        }
    }
}
