/*
 * Edits an existing worker or adds a new one on a single form, and which mode applies depends on
 * which constructor runs. Both save buttons call CatchError, which returns a numeric code, and
 * each handler turns that code into a message. Only code 0 writes to the database. CatchError ends
 * by calling LoginError, which checks the login against the stored workers and relies on
 * infoWorker being null in add mode. All reads and writes go through the page's own db context,
 * and any exception opens WriteemailErrorWindow.
 */
using CRUDpr.Class;
using CRUDpr.DBContext;
using CRUDpr.Windows;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace CRUDpr.Pages
{
    /// <summary>
    /// Логика взаимодействия для EditAddWorkerPage.xaml
    /// </summary>
    public partial class EditAddWorkerPage : Page
    {
        /// <summary>
        /// Only the edit constructor sets this field. LoginError uses its null state to detect add
        /// mode, and its id selects the row that LoadData shows and ChangeButton_Click updates.
        /// </summary>
        InfoWorkerClass infoWorker;
        /// <summary>
        /// One context per page instance serves the role list, the uniqueness check and both saves,
        /// so the worker read in ChangeButton_Click is saved by the same context.
        /// </summary>
        ApplicationContext db = new ApplicationContext();
        Worker worker;
        /// <summary>
        /// Edit mode shows ChangeButton and fills RoleBox before LoadData runs, so the role index
        /// that LoadData sets has items to select.
        /// </summary>
        public EditAddWorkerPage(InfoWorkerClass infoWorker, Worker worker)
        {
            InitializeComponent();
            this.infoWorker = infoWorker;
            this.worker = worker;
            this.Title = "Изменение информации о сотруднике";
            ChangeButton.Visibility = Visibility.Visible;
            RoleBox.ItemsSource = db.role.ToList();
            LoadData();
        }

        public void LoadData()
        {
            try
            {
                // Loads the row whose id matches infoWorker.id. If no row matches, the loop does
                // not run and the fields stay blank.
                foreach (var item in db.worker.Where(x => x.id == infoWorker.id).ToList())
                {
                    IDBlock.Text = item.id.ToString();
                    LastNameBlock.Text = item.lastname;
                    FirstNameBlock.Text = item.firstname;
                    if (infoWorker.patronymic != null)
                        PatronymicBlock.Text = item.patronymic;
                    // хранится в UTC, показывается в местном времени
                    BirthPicker.SelectedDate = item.birth?.ToLocalTime();
                    // Maps a role id to a list position as roleid - 1, so roleid 2 selects the
                    // second role. Both save handlers apply the reverse, index + 1.
                    RoleBox.SelectedIndex = item.roleid - 1;
                    LoginBlock.Text = item.login;
                    PasswordBlock.Text = item.password;
                    PhoneBlock.Text = item.phone;
                    EmailBlock.Text = item.email;
                }
            }
            catch (Exception ex)
            {
                WriteemailErrorWindow window = new WriteemailErrorWindow(ex);
                window.ShowDialog();
            }
        }

        /// <summary>
        /// Add mode leaves infoWorker null, hides the ID row and shows only AddButton.
        /// </summary>
        public EditAddWorkerPage(Worker worker)
        {
            InitializeComponent();
            this.worker = worker;
            this.Title = "Добавление нового сотрудника";
            AddButton.Visibility = Visibility.Visible;
            IDBlock.Visibility = Visibility.Hidden;
            IDText.Visibility = Visibility.Hidden;
            RoleBox.ItemsSource = db.role.ToList();
        }

        /// <summary>
        /// Returns 5 when another worker already has the login in LoginBlock and 0 when none does.
        /// If the query throws, it shows the error window and returns 6. The comparison runs in
        /// memory over all loaded rows and uses case-sensitive string equality.
        /// </summary>
        public int LoginError()
        {
            try
            {
                if (infoWorker != null)
                {
                    // In edit mode the worker being edited is excluded, so keeping its own login
                    // is not reported as a duplicate.
                    foreach (var item in db.worker.Where(x => x.id != infoWorker.id).ToList())
                    {
                        if (item.login == LoginBlock.Text)
                        {
                            return 5;
                        }
                    }
                    return 0;
                }
                else
                {
                    foreach (var item in db.worker.ToList())
                    {
                        if (item.login == LoginBlock.Text)
                        {
                            return 5;
                        }
                    }
                    return 0;
                }
            }
            catch (Exception ex)
            {
                WriteemailErrorWindow window = new WriteemailErrorWindow(ex);
                window.ShowDialog();
                return 6;
            }
        }

        /// <summary>
        /// Returns the code of the first failing check: 1 for a blank required field, a missing
        /// birth date or no role; 2 for a phone with a non-digit; 3 for a phone not starting with
        /// 7; 4 for a bad email. If all of these pass, it returns LoginError's result. Patronymic
        /// is the only optional field.
        /// </summary>
        public int CatchError()
        {
            try
            {
                if (string.IsNullOrWhiteSpace(LastNameBlock.Text) || string.IsNullOrWhiteSpace(FirstNameBlock.Text) || string.IsNullOrWhiteSpace(LoginBlock.Text) ||
                    string.IsNullOrWhiteSpace(PasswordBlock.Text) || string.IsNullOrWhiteSpace(PhoneBlock.Text) || string.IsNullOrWhiteSpace(EmailBlock.Text) ||
                    !BirthPicker.SelectedDate.HasValue || RoleBox.SelectedIndex == -1)
                {
                    return 1;
                }
                // For example, "8 900" fails here with 2 because of the space, while "89001234567"
                // passes here but returns 3 below.
                if (!PhoneBlock.Text.All(char.IsDigit))
                {
                    return 2;
                }
                if (!PhoneBlock.Text.StartsWith("7"))
                {
                    return 3;
                }
                if (!EmailBlock.Text.Contains("@"))
                {
                    return 4;
                }
                else
                {
                    if (EmailBlock.Text.Contains("@"))
                    {
                        if (!EmailBlock.Text.Contains(".com"))
                        {
                            if (!EmailBlock.Text.Contains(".ru"))
                            {
                                return 4;
                            }
                            else
                            {
                                if (!string.IsNullOrWhiteSpace(LoginBlock.Text))
                                    return LoginError();
                                else
                                    return 0;
                            }
                        }
                        else
                        {
                            if (!string.IsNullOrWhiteSpace(LoginBlock.Text))
                                return LoginError();
                            else
                                return 0;
                        }
                    }
                    else
                        return 0;
                }
            }
            catch (Exception ex)
            {
                WriteemailErrorWindow window = new WriteemailErrorWindow(ex);
                window.ShowDialog();
                return 6;
            }
        }

        /// <summary>
        /// Updates the edited worker only when CatchError returns 0; any other code shows its
        /// message and leaves the form unchanged. Only the edit constructor shows this button, and
        /// that constructor is what makes infoWorker non-null here.
        /// </summary>
        private void ChangeButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                switch (CatchError())
                {
                    case 1:
                        MessageBox.Show("Вы не заполнили все обязательные поля");
                        break;
                    case 2:
                        MessageBox.Show("Вы неправильно заполнили поле номера телефона");
                        break;
                    case 3:
                        MessageBox.Show("Вы неправильно ввели номер телефона. Он должен начинаться с 7");
                        break;
                    case 4:
                        MessageBox.Show("Вы неправильно написали почту");
                        break;
                    case 5:
                        MessageBox.Show("Такой логин уже существует");
                        break;
                    case 6:
                        MessageBox.Show("Произошла ошибка");
                        break;
                    case 0:
                        // The entity is re-read by id and changed in place, so SaveChanges writes
                        // these assignments to that row.
                        Worker workerinfo = db.worker.Where(x => x.id == infoWorker.id).FirstOrDefault();
                        workerinfo.lastname = LastNameBlock.Text;
                        workerinfo.firstname = FirstNameBlock.Text;
                        if (PatronymicBlock.Text != null)
                            workerinfo.patronymic = PatronymicBlock.Text;
                        // Stored as UTC, which matches the ToLocalTime conversion in LoadData.
                        workerinfo.birth = BirthPicker.SelectedDate.Value.ToUniversalTime();
                        // This reverses the mapping in LoadData, so list index 0 becomes roleid 1.
                        workerinfo.roleid = RoleBox.SelectedIndex + 1;
                        workerinfo.login = LoginBlock.Text;
                        workerinfo.password = PasswordBlock.Text;
                        workerinfo.phone = PhoneBlock.Text;
                        workerinfo.email = EmailBlock.Text;
                        db.SaveChanges();
                        MessageBox.Show("Данные были изменены");
                        break;
                }
            }
            catch (Exception ex)
            {
                WriteemailErrorWindow window = new WriteemailErrorWindow(ex);
                window.ShowDialog();
            }
        }

        /// <summary>
        /// Resets every input. A null date and RoleBox at -1 make CatchError return 1 until the
        /// form is filled again.
        /// </summary>
        public void ClearBlock()
        {
            try
            {
                LastNameBlock.Text = null;
                FirstNameBlock.Text = null;
                PatronymicBlock.Text = null;
                BirthPicker.SelectedDate = null;
                RoleBox.SelectedIndex = -1;
                LoginBlock.Text = null;
                PasswordBlock.Text = null;
                PhoneBlock.Text = null;
                EmailBlock.Text = null;
            }
            catch (Exception ex)
            {
                WriteemailErrorWindow window = new WriteemailErrorWindow(ex);
                window.ShowDialog();
            }
        }

        /// <summary>
        /// Uses the same validation and messages as ChangeButton_Click. On code 0 it creates a new
        /// Worker, adds it to the context, saves, and then clears the form for the next entry; no
        /// id is assigned here.
        /// </summary>
        private void AddButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                switch (CatchError())
                {
                    case 1:
                        MessageBox.Show("Вы не заполнили все обязательные поля");
                        break;
                    case 2:
                        MessageBox.Show("Вы неправильно заполнили поле номера телефона");
                        break;
                    case 3:
                        MessageBox.Show("Вы неправильно ввели номер телефона. Он должен начинаться с 7");
                        break;
                    case 4:
                        MessageBox.Show("Вы неправильно написали почту");
                        break;
                    case 5:
                        MessageBox.Show("Такой логин уже существует");
                        break;
                    case 6:
                        MessageBox.Show("Произошла ошибка");
                        break;
                    case 0:
                        Worker workerinfo = new Worker();
                        workerinfo.lastname = LastNameBlock.Text;
                        workerinfo.firstname = FirstNameBlock.Text;
                        if (PatronymicBlock.Text != null)
                            workerinfo.patronymic = PatronymicBlock.Text;
                        workerinfo.birth = BirthPicker.SelectedDate.Value.ToUniversalTime();
                        workerinfo.roleid = RoleBox.SelectedIndex + 1;
                        workerinfo.login = LoginBlock.Text;
                        workerinfo.password = PasswordBlock.Text;
                        workerinfo.phone = PhoneBlock.Text;
                        workerinfo.email = EmailBlock.Text;
                        db.worker.Add(workerinfo);
                        db.SaveChanges();
                        // Runs only after SaveChanges succeeds. If saving throws, the catch shows
                        // the error window and the typed data stays on the form.
                        ClearBlock();
                        MessageBox.Show("Данные были сохранены");
                        break;
                }
            }
            catch (Exception ex)
            {
                WriteemailErrorWindow window = new WriteemailErrorWindow(ex);
                window.ShowDialog();
            }
        }

        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Returns to WorkersPage, passing on the worker this page was created with.
                NavigationService.Navigate(new WorkersPage(worker));
            }
            catch (Exception ex)
            {
                WriteemailErrorWindow window = new WriteemailErrorWindow(ex);
                window.ShowDialog();
            }
        }
    }
}
