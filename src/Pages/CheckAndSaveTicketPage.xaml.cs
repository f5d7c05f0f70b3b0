/*
 * Shows a summary of the chosen trip, wagon, seats and passengers before purchase, then stores the
 * passports and tickets and creates a ticket document for each passenger. The constructor only
 * keeps the lists and trip info it is given. Page_Loaded reads them, looks up names through the
 * database context, and builds the passenger rows. BuyButton_Click later walks those rows
 * alongside the saved ticket ids, with passports and tickets paired by list position throughout.
 * ChangeButton_Click hands the same state to an editing page, and every handler shows exceptions
 * in WriteemailErrorWindow as a dialog.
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
    /// Логика взаимодействия для CheckAndSaveTicketPage.xaml
    /// </summary>
    public partial class CheckAndSaveTicketPage : Page
    {
        /// <summary>
        /// One context serves the whole page, so the name lookups on load and the saves on purchase
        /// both go through it.
        /// </summary>
        ApplicationContext db = new ApplicationContext();
        List<Ticket> tickets;
        List<Passport> passport;
        /// <summary>
        /// Filled by Page_Loaded and read again by BuyButton_Click, so buying depends on the page
        /// having loaded first; each row's position is meant to line up with the ticket numbers
        /// built during purchase.
        /// </summary>
        List<PassengerFullInfoClass> passengerFulls = new List<PassengerFullInfoClass>();
        WagonTrainInfoClass wagonTrainInfo;
        TrainPathInfoClass trainPathInfo;
        public CheckAndSaveTicketPage(List<Ticket> tickets, List<Passport> passports, TrainPathInfoClass trainPathInfo, WagonTrainInfoClass wagonTrainInfo)
        {
            InitializeComponent();
            this.tickets = tickets;
            this.passport = passports;
            this.wagonTrainInfo = wagonTrainInfo;
            this.trainPathInfo = trainPathInfo;
        }
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Rebuilt on each load, so returning to this page does not append the same rows
                // again.
                passengerFulls = new List<PassengerFullInfoClass>();
                int count = 1;
                TimeFromBlock.Text = trainPathInfo.TimeGo.ToString();
                DateFromBlock.Text = trainPathInfo.DateGo.ToString();
                StationFromBlock.Text = trainPathInfo.StationStart;
                TimeToBlock.Text = trainPathInfo.TimeCome.ToString();
                DateToBlock.Text = trainPathInfo.DateCome.ToString();
                StationToBlock.Text = trainPathInfo.StationOver;
                // For example, two tickets priced 1500 and 2000 show a total of 3500.
                decimal fullCost = 0;
                foreach (var el in tickets)
                {
                    fullCost += el.price;
                }
                FullCostBlock.Text = fullCost.ToString();
                IdTrainBlock.Text = trainPathInfo.IdTrain.ToString();
                // If several rows match, the last train's carrier name ends up in the block; if
                // none match, the block keeps the text it already had.
                foreach (var tra_st in db.trainstation.Where(x => x.id == trainPathInfo.IdTrain).ToList())
                {
                    foreach (var tra in db.train.Where(x => x.id == tra_st.trainid).ToList())
                    {
                        NameTrainBlock.Text = tra.namecarrier;
                    }
                }
                IdWagonBlock.Text = wagonTrainInfo.IdWagon.ToString();
                ClassWagonBlock.Text = wagonTrainInfo.ClassWagonName;
                SeatAllBlock.Text = "";
                // Seats 12 and 13 give "12 13 ", with a trailing space.
                foreach(var el in tickets)
                {
                    SeatAllBlock.Text += el.seatnumber.ToString() + " ";
                }
                // One row per passenger: passport i goes with ticket i.
                foreach(var item in passport)
                {
                    // Throws when there are fewer tickets than passports; the catch below then
                    // shows the error window, and the list's ItemsSource is never set.
                    var el = tickets[count - 1];
                    // A row is added only when the document type, human type and citizenship
                    // lookups each find a match; if one finds nothing, this passenger gets no row,
                    // but count still advances, so later passports keep their own tickets.
                    foreach (var doct in db.documenttype.Where(x => x.id == item.doctypeid).ToList())
                    {
                        foreach(var human in db.humantype.Where(x => x.id == item.humantypeid).ToList())
                        {
                            foreach (var c in db.citizenship.Where(x => x.id == item.citizenshipid).ToList())
                            {
                                PassengerFullInfoClass passengerFullInfoClass = new PassengerFullInfoClass();
                                passengerFullInfoClass.id = count;
                                passengerFullInfoClass.humantype = human.name;
                                passengerFullInfoClass.lastname = item.lastname;
                                passengerFullInfoClass.firstname = item.firstname;
                                passengerFullInfoClass.patronymic = item.patronymic;
                                passengerFullInfoClass.birth = item.birth;
                                passengerFullInfoClass.numberdoc = item.number;
                                passengerFullInfoClass.gender = item.gender;
                                passengerFullInfoClass.exemption = el.exemption;
                                passengerFullInfoClass.citizenship = c.name;
                                passengerFullInfoClass.doctype = doct.name;
                                passengerFullInfoClass.phone = item.phone;
                                passengerFullInfoClass.numberseat = el.seatnumber;
                                passengerFulls.Add(passengerFullInfoClass);
                            }
                        }
                    }
                    // count drives both the displayed row number and the ticket index.
                    count++;
                }
                PassengerList.ItemsSource = passengerFulls;
            }
            catch (Exception ex)
            {
                WriteemailErrorWindow writeemailError = new WriteemailErrorWindow(ex);
                writeemailError.ShowDialog();
            }
        }

        private void ChangeButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var passengerInfo = PassengerList.SelectedItem as PassengerFullInfoClass;
                if(passengerInfo != null)
                {
                    // The editor receives the selected row together with the same lists and trip
                    // info this page holds.
                    this.NavigationService.Navigate(new EditPassengerPage(tickets, passport, trainPathInfo, wagonTrainInfo, passengerInfo));
                }
                else
                {
                    MessageBox.Show("Чтобы изменить данные пассажира, нажмите на элемент");
                }
            }
            catch (Exception ex)
            {
                WriteemailErrorWindow writeemailError = new WriteemailErrorWindow(ex);
                writeemailError.ShowDialog();
            }
        }

        private void BuyButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // count is the 1-based position of the current passport, and count2 the position
                // of the ticket being scanned.
                int count = 1, count2;
                string number = "";
                foreach (Passport el in passport)
                {
                    // The new id is the current last id plus one; on an empty passport table
                    // the first id is 1.
                    int lastId = db.passport.OrderBy(n => n).LastOrDefault()?.id ?? 0;
                    el.id = lastId + 1;
                    db.passport.Add(el);
                    // Saved before its ticket, so the ticket can reference the stored passport's
                    // id.
                    db.SaveChanges();

                    // Passport number count gets ticket number count only.
                    count2 = 1;
                    foreach (Ticket ticket in tickets)
                    {
                        if (count == count2)
                        {
                            // The passport last in this ordering is taken as the one just saved,
                            // and its id becomes the ticket's passport id.
                            var lastpasp = db.passport.OrderBy(n => n).Last();
                            var lastid = db.ticket.OrderBy(n => n).LastOrDefault()?.id ?? 0;
                            ticket.id = lastid + 1;
                            ticket.passportid = lastpasp.id;
                            db.ticket.Add(ticket);
                            db.SaveChanges();
                            var lasttick = db.ticket.OrderBy(n => n).Last();
                            // Ids collect as a space-separated string in passport order, for
                            // example "41 42 ".
                            number += lasttick.id.ToString() + " ";
                        }
                        count2++;
                    }
                    count++;
                }
                CreateTicketDocClass createTicketDoc = new CreateTicketDocClass();
                // "41 42 " splits into "41", "42" and a trailing empty item, so numberList[pass]
                // matches row pass as long as each passport produced exactly one row.
                var numberList = number.Split(' ');
                int pass = 0;
                foreach(var el in passengerFulls)
                {
                    createTicketDoc.CreateTicketDoc(el, trainPathInfo, wagonTrainInfo, numberList[pass]);
                    pass++;
                }
                // The user returns to the search page only after every document is made; an
                // exception above skips this and leaves the records already saved in place.
                this.NavigationService.Navigate(new SearchTrainPage());
            }
            catch (Exception ex)
            {
                WriteemailErrorWindow writeemailError = new WriteemailErrorWindow(ex);
                writeemailError.ShowDialog();
            }
        }
    }
}
