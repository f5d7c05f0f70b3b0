/*
 * Collects the details of each passenger in one order, one form at a time, for a wagon and trip
 * chosen earlier, and turns each into a Passport and a Ticket. The constructor lays out the
 * passenger types in humantypes. After that, passports.Count marks the passenger on screen, and
 * LoadPassenger, CatchError and NextButton_Click all index humantypes by it. Each valid Next adds
 * to both lists, then either shows a blank form or, after the last passenger, passes the lists to
 * CheckAndSaveTicketPage.
 */
using CRUDpr.Class;
using CRUDpr.DBContext;
using CRUDpr.Windows;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace CRUDpr.Pages
{
    /// <summary>
    /// Логика взаимодействия для AddPassengerPage.xaml
    /// </summary>
    public partial class AddPassengerPage : Page
    {
        ApplicationContext db = new ApplicationContext();
        WagonTrainInfoClass wagonTrainInfo;
        TrainPathInfoClass trainPathInfo;
        // типы пассажиров по порядку ввода: взрослые, затем дети, затем младенцы
        List<int> humantypes = new List<int>();
        /// <summary>
        /// tickets and passports grow together in NextButton_Click, so the entries at one index
        /// describe one passenger. LoadPassenger also reads tickets to leave out seats already
        /// taken.
        /// </summary>
        List<Ticket> tickets = new List<Ticket>();
        List<Passport> passports = new List<Passport>();
        public AddPassengerPage(WagonTrainInfoClass wagonTrainInfo, TrainPathInfoClass trainPathInfo, int countadult, int countchild, int countbaby)
        {
            InitializeComponent();
            this.wagonTrainInfo = wagonTrainInfo;
            this.trainPathInfo = trainPathInfo;
            // Ids 1, 2 and 3 are humantype ids. For 2 adults, 1 child and no babies the list is
            // [1, 1, 2], so the third form is for a child. With all counts zero the list is empty,
            // and the first index in LoadPassenger throws, which Page_Loaded shows in its error
            // window.
            humantypes.AddRange(Enumerable.Repeat(1, countadult));
            humantypes.AddRange(Enumerable.Repeat(2, countchild));
            humantypes.AddRange(Enumerable.Repeat(3, countbaby));
            BirthPicker.DisplayDateEnd = DateTime.Now;
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The lookup boxes are filled first, then the first form is shown. Any exception
                // here, such as a failed query, goes to WriteemailErrorWindow and does not escape
                // the handler.
                ExemptionBox.ItemsSource = db.exemption.ToList();
                CitizenshipBox.ItemsSource = db.citizenship.ToList();
                DocumentTypeBox.ItemsSource = db.documenttype.ToList();
                LoadPassenger();
            }
            catch (Exception ex)
            {
                WriteemailErrorWindow window = new WriteemailErrorWindow(ex);
                window.ShowDialog();
            }
        }

        public void LoadPassenger()
        {
            int humantypeid = humantypes[passports.Count];
            // Only the one matching human type is offered and preselected, so the type follows the
            // passenger's position, not the user's choice.
            HumanTypeBox.ItemsSource = db.humantype.Where(x => x.id == humantypeid).ToList();
            HumanTypeBox.SelectedIndex = 0;
            // Only adults (type 1) get a phone field, which matches the phone checks in
            // CatchError. Hidden keeps the panel's space in the layout.
            if (humantypeid == 1)
                PhonePanel.Visibility = Visibility.Visible;
            else
                PhonePanel.Visibility = Visibility.Hidden;
            // свободные места вагона, кроме занятых прежними пассажирами заказа
            SeatBox.ItemsSource = wagonTrainInfo.NumberSeats.Split(new[] { ' ', '\n' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(int.Parse).Where(seat => !tickets.Any(t => t.seatnumber == seat)).ToList();
            // The seat list above splits the wagon's numbers on spaces and newlines, so "1 2\n5"
            // gives 1, 2, 5. If an earlier passenger took seat 2, this one is offered 1 and 5.
            LastNameBox.Text = null;
            FirstNameBox.Text = null;
            PatronymicBox.Text = null;
            BirthPicker.SelectedDate = null;
            ManCheck.IsChecked = false;
            FemCheck.IsChecked = false;
            ExemptionBox.SelectedIndex = -1;
            CitizenshipBox.SelectedIndex = -1;
            DocumentTypeBox.SelectedIndex = -1;
            NumberDocBox.Text = null;
            PhoneBox.Text = null;
        }

        /// <summary>
        /// Returns 0 when the form may be saved and 1 when a required field is missing. For adults
        /// it returns 5, 3 or 4 for a phone that is empty, has a non-digit (a leading '+' gives 3)
        /// or does not start with 7. The first failing check decides. The gender test means neither
        /// box is ticked, since &amp;&amp; binds tighter than ||.
        /// </summary>
        public int CatchError()
        {
            if (string.IsNullOrWhiteSpace(LastNameBox.Text) || string.IsNullOrWhiteSpace(FirstNameBox.Text) || string.IsNullOrWhiteSpace(NumberDocBox.Text) ||
                ManCheck.IsChecked == false && FemCheck.IsChecked == false || !BirthPicker.SelectedDate.HasValue || CitizenshipBox.SelectedIndex == -1 || DocumentTypeBox.SelectedIndex == -1
                || HumanTypeBox.SelectedIndex == -1 || SeatBox.SelectedIndex == -1)
            {
                return 1;
            }
            if (humantypes[passports.Count] == 1)
            {
                if (string.IsNullOrWhiteSpace(PhoneBox.Text))
                    return 5;
                if (!PhoneBox.Text.All(char.IsDigit))
                    return 3;
                if (!PhoneBox.Text.StartsWith("7"))
                    return 4;
            }
            return 0;
        }

        private void NextButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                switch (CatchError())
                {
                    case 1:
                        MessageBox.Show("Вы не заполнили все обязательные поля");
                        break;
                    case 3:
                        MessageBox.Show("Вы неправильно заполнили поле номера телефона");
                        break;
                    case 4:
                        MessageBox.Show("Вы неправильно ввели номер телефона. Он должен начинаться с 7");
                        break;
                    case 5:
                        MessageBox.Show("Вы не заполнили поле с номером телефона");
                        break;
                    case 0:
                        Passport passport = new Passport();
                        passport.humantypeid = humantypes[passports.Count];
                        passport.lastname = LastNameBox.Text;
                        passport.firstname = FirstNameBox.Text;
                        passport.patronymic = PatronymicBox.Text;
                        passport.birth = DateOnly.FromDateTime(BirthPicker.SelectedDate.Value);
                        // CatchError ensured at least one box is ticked; if both are ticked, the
                        // man's value wins.
                        if (ManCheck.IsChecked == true)
                            passport.gender = "м";
                        else
                            passport.gender = "ж";
                        passport.number = NumberDocBox.Text;
                        passport.citizenshipid = (CitizenshipBox.SelectedItem as Citizenship).id;
                        passport.doctypeid = (DocumentTypeBox.SelectedItem as DocumentType).id;
                        passport.phone = PhoneBox.Text;
                        Exemption exemption = ExemptionBox.SelectedItem as Exemption;
                        Ticket ticket = new Ticket();
                        ticket.trainwagonid = wagonTrainInfo.IdWagon;
                        ticket.trainstationid = trainPathInfo.IdTrain;
                        ticket.seatnumber = (int)SeatBox.SelectedItem;
                        // With no exemption chosen the item is null, so the ticket records
                        // exemption 0 and no discount.
                        ticket.exemption = exemption?.id ?? 0;
                        ticket.datego = trainPathInfo.DateGo;
                        // The discount is a percentage: Cost 2000 with discount 25 gives 2000 -
                        // 2000 * 25 / 100 = 1500.
                        ticket.price = wagonTrainInfo.Cost - wagonTrainInfo.Cost * (exemption?.discount ?? 0) / 100;
                        passports.Add(passport);
                        tickets.Add(ticket);
                        // After the last passenger both lists go to the check page. Otherwise the
                        // form resets, and the next passenger's type and free seats follow from
                        // the longer lists.
                        if (passports.Count == humantypes.Count)
                            NavigationService.Navigate(new CheckAndSaveTicketPage(tickets, passports, trainPathInfo, wagonTrainInfo));
                        else
                            LoadPassenger();
                        break;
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
