/*
 * Edits one passenger of a ticket order that is held in memory. The passports and tickets lists
 * come in through the constructor, are changed in place, and are passed to CheckAndSaveTicketPage
 * together with the route and wagon info. The db context only supplies lookup lists for the combo
 * boxes; nothing is written to the database here. Page_Loaded fills the form from passengerInfo,
 * CatchError checks it, and SaveButton_Click applies the changes when the code is 0.
 */
using CRUDpr.Class;
using CRUDpr.DBContext;
using CRUDpr.Windows;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Navigation;

namespace CRUDpr.Pages
{
    /// <summary>
    /// Логика взаимодействия для EditPassengerPage.xaml
    /// </summary>
    public partial class EditPassengerPage : Page
    {
        ApplicationContext db = new ApplicationContext();
        /// <summary>
        /// Its id is the passenger's 1-based position in both the passports and tickets lists, and
        /// SaveButton_Click uses it to find the entries to change.
        /// </summary>
        PassengerFullInfoClass passengerInfo;
        List<Ticket> tickets;
        List<Passport> passports;
        TrainPathInfoClass trainPathInfo;
        WagonTrainInfoClass wagonTrainInfo;
        public EditPassengerPage(List<Ticket> tickets, List<Passport> passports, TrainPathInfoClass trainPathInfo, WagonTrainInfoClass wagonTrainInfo, PassengerFullInfoClass passengerInfo)
        {
            InitializeComponent();
            this.passengerInfo = passengerInfo;
            this.tickets = tickets;
            this.passports = passports;
            this.trainPathInfo = trainPathInfo;
            this.wagonTrainInfo = wagonTrainInfo;
            // The calendar shows no dates later than the moment the page was created.
            BirthPicker.DisplayDateEnd = DateTime.Now;
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only the passenger's current human type is loaded, so the box holds a single
                // item that index 0 selects. If no name matches, the box stays empty.
                HumanTypeBox.ItemsSource = db.humantype.Where(x => x.name == passengerInfo.humantype).ToList();
                HumanTypeBox.SelectedIndex = 0;
                LastNameBox.Text = passengerInfo.lastname;
                FirstNameBox.Text = passengerInfo.firstname;
                PatronymicBox.Text = passengerInfo.patronymic;
                // The DateOnly birth date becomes a DateTime at midnight for the picker.
                BirthPicker.SelectedDate = passengerInfo.birth.ToDateTime(TimeOnly.MinValue);
                if (passengerInfo.gender == "м")
                    ManCheck.IsChecked = true;
                else
                    FemCheck.IsChecked = true;
                ExemptionBox.ItemsSource = db.exemption.ToList();
                // Find looks up the exemption by the key in passengerInfo.exemption. If no row has
                // that key, Find returns null and nothing is selected.
                ExemptionBox.SelectedItem = db.exemption.Find(passengerInfo.exemption);
                // As with HumanTypeBox, the list is narrowed to the passenger's current
                // citizenship.
                CitizenshipBox.ItemsSource = db.citizenship.Where(x => x.name == passengerInfo.citizenship).ToList();
                CitizenshipBox.SelectedIndex = 0;
                DocumentTypeBox.ItemsSource = db.documenttype.ToList();
                // If several document types share the name, the last one stays selected.
                foreach (var item in db.documenttype.Where(x => x.name == passengerInfo.doctype).ToList())
                {
                    DocumentTypeBox.SelectedItem = item;
                }
                NumberDocBox.Text = passengerInfo.numberdoc;
                // Only the "Взрослый" type shows and loads a phone, and CatchError requires a
                // phone only for that type.
                if (passengerInfo.humantype != "Взрослый")
                    PhonePanel.Visibility = Visibility.Hidden;
                else
                    PhoneBox.Text = passengerInfo.phone;
            }
            catch (Exception ex)
            {
                WriteemailErrorWindow window = new WriteemailErrorWindow(ex);
                window.ShowDialog();
            }
        }

        /// <summary>
        /// Returns 1 for a blank required field or selection, and 5, 3 or 4 for an adult's phone
        /// that is missing, contains a non-digit, or does not start with 7. Returns 0 when the form
        /// is valid, and 6 after showing the error window if an exception occurs.
        /// </summary>
        public int CatchError()
        {
            try
            {
                // With nothing selected in HumanTypeBox, this cast yields null and reading name
                // throws, so the method ends in the catch and returns 6.
                string name = (HumanTypeBox.SelectedItem as HumanType).name;
                if (string.IsNullOrWhiteSpace(LastNameBox.Text) || string.IsNullOrWhiteSpace(FirstNameBox.Text) || string.IsNullOrWhiteSpace(NumberDocBox.Text) ||
                    ManCheck.IsChecked == false && FemCheck.IsChecked == false || !BirthPicker.SelectedDate.HasValue || CitizenshipBox.SelectedIndex == -1 || DocumentTypeBox.SelectedIndex == -1
                    || HumanTypeBox.SelectedIndex == -1)
                {
                    return 1;
                }
                if (name == "Взрослый")
                {
                    if (string.IsNullOrWhiteSpace(PhoneBox.Text))
                    {
                        return 5;
                    }
                    if (!PhoneBox.Text.All(char.IsDigit))
                    {
                        return 3;
                    }
                    if (!PhoneBox.Text.StartsWith("7"))
                    {
                        return 4;
                    }
                    return 0;
                }
                else
                {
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

        private void SaveButton_Click(object sender, RoutedEventArgs e)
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
                    case 6:
                        MessageBox.Show("Произошла ошибка");
                        break;
                    case 0:
                        int i = 1;
                        // Counts from 1 to reach the entry at position passengerInfo.id. The
                        // tickets loop below uses the same count, so both lists must keep
                        // passengers in the same order.
                        foreach (Passport passport in passports)
                        {
                            if (i == this.passengerInfo.id)
                            {
                                passport.lastname = LastNameBox.Text;
                                passport.firstname = FirstNameBox.Text;
                                if(PatronymicBox.Text != null)
                                    passport.patronymic = PatronymicBox.Text;
                                passport.birth = DateOnly.FromDateTime(BirthPicker.SelectedDate.Value);
                                if (ManCheck.IsChecked == true)
                                    passport.gender = "м";
                                else
                                    passport.gender = "ж";
                                passport.number = NumberDocBox.Text;
                                passport.doctypeid = (DocumentTypeBox.SelectedItem as DocumentType).id;
                                // PhoneBox is copied even when its panel is hidden, so a non-adult
                                // passenger gets whatever text the box holds.
                                passport.phone = PhoneBox.Text;
                            }
                            i++;
                        }
                        i = 1;
                        foreach (Ticket ticket in tickets)
                        {
                            if (i == this.passengerInfo.id)
                            {
                                // With no exemption selected, the ticket keeps its existing
                                // exemption and price.
                                if (ExemptionBox.SelectedIndex != -1)
                                {
                                    ticket.exemption = (ExemptionBox.SelectedItem as Exemption).id;
                                    // The price is the wagon cost minus the discount percentage: a
                                    // cost of 1000 with discount 25 gives 1000 - 1000 * 25 / 100 =
                                    // 750.
                                    ticket.price = wagonTrainInfo.Cost - wagonTrainInfo.Cost * (ExemptionBox.SelectedItem as Exemption).discount / 100;
                                }
                            }
                            i++;
                        }
                        MessageBox.Show("Данные изменены");
                        // Passes on the same list objects, so the next page sees the edits made
                        // above.
                        this.NavigationService.Navigate(new CheckAndSaveTicketPage(tickets, passports, trainPathInfo, wagonTrainInfo));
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
