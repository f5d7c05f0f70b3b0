/*
 * Shows the wagons of one chosen train trip grouped by wagon class, lets the user pick a wagon and
 * enter passenger counts, and passes both on to the passenger page. The trip given to the
 * constructor drives everything: Page_Loaded reveals the class panels its class name mentions,
 * then LoadData builds one display record per wagon from the database context held in a field and
 * binds the records to the visible list boxes. Each record carries free seats laid out as text
 * rows, a service list and a summed cost. Each class's next button hands its list box selection to
 * nextpage, which validates the three count boxes before navigating. Each method except the
 * constructor wraps its work in a try whose catch shows the exception in an error window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CRUDpr.Class;
using CRUDpr.DBContext;
using CRUDpr.Windows;
using System.Windows;
using System.Windows.Controls;

namespace CRUDpr.Pages
{
    public partial class ChooseSeatWagonPage : Page
    {
        /// <summary>
        /// One context serves every query this page makes for its whole lifetime, and each query is
        /// materialized with ToList before the loops continue.
        /// </summary>
        ApplicationContext db = new ApplicationContext();
        /// <summary>
        /// The trip chosen on the previous page; its IdTrain and DateGo select wagons and tickets,
        /// and it is passed on unchanged to AddPassengerPage.
        /// </summary>
        TrainPathInfoClass selectedItem;
        public ChooseSeatWagonPage(TrainPathInfoClass selectedItem)
        {
            InitializeComponent();
            this.selectedItem = selectedItem;
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // These are separate substring tests, not else-if, so one class name can reveal
                // several panels, and a name matching none leaves every panel hidden.
                if (selectedItem.ClassWagonName.Contains("C"))
                {
                    CPanel.Visibility = Visibility.Visible;
                    C.Visibility = Visibility.Visible;
                }
                if (selectedItem.ClassWagonName.Contains("Плацкарт"))
                {
                    PlacPanel.Visibility = Visibility.Visible;
                    Plac.Visibility = Visibility.Visible;
                }
                if (selectedItem.ClassWagonName.Contains("Купе"))
                {
                    KupePanel.Visibility = Visibility.Visible;
                    Kupe.Visibility = Visibility.Visible;
                }
                if (selectedItem.ClassWagonName.Contains("СВ"))
                {
                    CBPanel.Visibility = Visibility.Visible;
                    CB.Visibility = Visibility.Visible;
                }
                if (selectedItem.ClassWagonName.Contains("Люкс"))
                {
                    LuxPanel.Visibility = Visibility.Visible;
                    Lux.Visibility = Visibility.Visible;
                }
                // Runs after the panels are shown because LoadData binds only list boxes that are
                // visible at that moment.
                LoadData();
            }
            catch (Exception ex)
            {
                WriteemailErrorWindow wemail = new WriteemailErrorWindow(ex);
                wemail.ShowDialog();
            }
        }

        /// <summary>
        /// Builds one WagonTrainInfoClass per trainwagon row of the trip and binds them per class;
        /// a trainwagon row whose wagonid matches no wagon row adds no entry, since all filling
        /// happens inside the inner loop.
        /// </summary>
        public void LoadData()
        {
            try
            {
                var wagonlist = new List<WagonTrainInfoClass>();
                // trainwagon rows are matched by their trainstationid against the trip's IdTrain;
                // below, x is the trainwagon row and y is its wagon definition.
                foreach (var x in db.trainwagon.Where(x => x.trainstationid == selectedItem.IdTrain).ToList())
                {
                    var wagontraininfo = new WagonTrainInfoClass();
                    foreach (var y in db.wagon.Where(w => w.id == x.wagonid).ToList())
                    {
                        //номер вагона
                        wagontraininfo.IdWagon = x.id;

                        //номер занятых мест
                        var countbusyseats = db.ticket.Where(z => z.trainstationid == x.trainstationid && z.datego == selectedItem.DateGo
                        && z.trainwagonid == x.id && z.datego >= DateOnly.FromDateTime(DateTime.Now.Date)).Count();
                        // Tickets count as sold when their travel date is today or later.
                        int[] arrSeat = new int[countbusyseats];
                        // Same filter as the count above: the count sizes arrSeat and this list
                        // fills it. Tickets count only for the trip's date and only for dates from
                        // today on.
                        var seatnumber = db.ticket.Where(z => z.trainstationid == x.trainstationid && z.datego == selectedItem.DateGo
                        && z.trainwagonid == x.id && z.datego >= DateOnly.FromDateTime(DateTime.Now.Date)).ToList();
                        if (countbusyseats != 0)//есть проданные места
                        {
                            // One is subtracted per ticket row, so this counts tickets rather than
                            // distinct seat numbers.
                            wagontraininfo.SeatsAll = x.seats - countbusyseats;
                            int i = 0;
                            foreach (var z in seatnumber)
                            {
                                arrSeat[i] = z.seatnumber;
                                i++;
                            }
                            bool seatbusy = false;
                            string showseatnumber = "";
                            int cRows = 0;
                            // The layout rule, shared with the branch below, works as follows.
                            // When seats is a multiple of 4, seats form four rows of seats/4, so
                            // 36 seats break after 9, 18, 27 and 36. Otherwise they form two rows
                            // split after seat seats/2, so 54 seats break after 27, and 37 seats
                            // break after 18, leaving 19 in the second row.
                            for (int j = 0; j < x.seats; j++)//j - номер текущего места
                            {
                                // cRows counts every seat, sold or free, so rows stay aligned to
                                // seat numbers. A row ends at its last seat, free or sold.
                                cRows++;

                                // Linear search of the sold numbers for the 1-based seat j+1;
                                // seatbusy is reset on each miss, so it reflects only the current
                                // seat. Sold numbers outside 1..seats never match and are simply
                                // not shown.
                                for (int p = 0; p < arrSeat.Length; p++)//p счетчик массива проданных мест
                                {
                                    //проверка на проданое место
                                    if (j + 1 == arrSeat[p])
                                    {
                                        seatbusy = true;
                                        break;
                                    }
                                    else
                                        seatbusy = false;
                                }
                                // A free seat prints its number followed by a space, or by a
                                // newline when it ends a row.
                                if (!seatbusy)
                                {
                                    //перенос с новой строки
                                    if (x.seats % 4 == 0)
                                    {
                                        if (cRows == x.seats / 4)
                                        {
                                            showseatnumber = showseatnumber + (j+1).ToString() + "\n";
                                            cRows = 0;
                                        }
                                        else
                                            showseatnumber = showseatnumber + (j+1).ToString() + " ";
                                    }
                                    else
                                    {
                                        if (j == (x.seats / 2) - 1)
                                            showseatnumber = showseatnumber + (j+1).ToString() + "\n";
                                        else
                                            showseatnumber = showseatnumber + (j+1).ToString() + " ";
                                    }
                                }
                                else if (x.seats % 4 == 0 ? cRows == x.seats / 4 : j == (x.seats / 2) - 1)
                                {
                                    //проданное место закрывает строку
                                    showseatnumber = showseatnumber + "\n";
                                    cRows = 0;
                                }
                            }
                            // Example: 8 seats with seat 3 sold gives rows of 2 and the text "1
                            // 2\n4\n5 6\n7 8\n", ending in a newline.
                            wagontraininfo.NumberSeats = showseatnumber;
                        }
                        else//нет проданных мест на вагоне
                        {
                            wagontraininfo.SeatsAll = x.seats;
                            string showseatnumber = "";
                            // Same layout with every seat free; cRows is scoped to this loop. A
                            // seat count of zero yields an empty string.
                            for (int j = 0, cRows = 0; j < x.seats; j++)
                            {
                                cRows++;
                                if (x.seats % 4 == 0)
                                {
                                    if (cRows == x.seats / 4)
                                    {
                                        showseatnumber = showseatnumber + (j+1).ToString() + "\n";
                                        cRows = 0;
                                    }
                                    else
                                        showseatnumber = showseatnumber + (j+1).ToString() + " ";
                                }
                                else
                                {
                                    if (j == (x.seats / 2) - 1)
                                        showseatnumber = showseatnumber + (j+1).ToString() + "\n";
                                    else
                                        showseatnumber = showseatnumber + (j+1).ToString() + " ";
                                }
                            }
                            wagontraininfo.NumberSeats = showseatnumber;
                        }

                        //класс и доп.услуги вагона
                        decimal cost = 0;
                        // Inside these lambdas x is the lambda's own parameter, not the trainwagon
                        // row of the outer loop. The cost starts from the class cost, and the last
                        // matching row's name is kept.
                        var class_ = db.classofwagon.Where(x => x.id == y.classofwagonid).ToList();
                        foreach (var p in class_)
                        {
                            wagontraininfo.ClassWagonName = p.name;
                            cost += p.cost;
                        }
                        var serviceclass_ = db.classofservice.Where(x => x.id == y.classofserviceid).ToList();
                        foreach (var p in serviceclass_)
                            wagontraininfo.ClassServiceName = p.name;
                        // Each linked service appends its name plus a trailing space and adds the
                        // wagonservice row's cost, not a value from the service row. For example,
                        // a class cost of 1000 with two links costing 200 and 150 gives 1350.
                        var servicelist = db.wagonservice.Where(x => x.wagonid == y.id).ToList();
                        foreach (var p in servicelist)
                        {
                            var service = db.service.Where(x => x.id == p.serviceid).ToList();
                            foreach (var j in service)
                            {
                                wagontraininfo.Services = wagontraininfo.Services + j.name + " ";
                                cost += p.cost;
                            }
                        }
                        wagontraininfo.Cost = cost;
                        wagonlist.Add(wagontraininfo);
                    }
                }
                // Filtering here uses exact name equality, while Page_Loaded used substring tests,
                // so a wagon whose class name differs from these five literals is built but shown
                // in no list.
                if(CListBox.Visibility == Visibility.Visible)
                    CListBox.ItemsSource = wagonlist.Where(x => x.ClassWagonName == "C").ToList();
                if (PlacListBox.Visibility == Visibility.Visible)
                    PlacListBox.ItemsSource = wagonlist.Where(x => x.ClassWagonName == "Плацкарт").ToList();
                if (KupeListBox.Visibility == Visibility.Visible)
                    KupeListBox.ItemsSource = wagonlist.Where(x => x.ClassWagonName == "Купе").ToList();
                if (CBListBox.Visibility == Visibility.Visible)
                    CBListBox.ItemsSource = wagonlist.Where(x => x.ClassWagonName == "СВ").ToList();
                if (LuxListBox.Visibility == Visibility.Visible)
                    LuxListBox.ItemsSource = wagonlist.Where(x => x.ClassWagonName == "Люкс").ToList();
            }
            catch (Exception ex)
            {
                WriteemailErrorWindow wemail = new WriteemailErrorWindow(ex);
                wemail.ShowDialog();
            }
        }
        /// <summary>
        /// Reads the adult, child and baby boxes and navigates with the given wagon. Checks run in
        /// this order: digits only, then at least one box filled, then a wagon chosen, so the wagon
        /// prompt appears only once the counts are valid.
        /// </summary>
        public void nextpage(WagonTrainInfoClass selected)
        {            
            try
            {
                // All returns true for an empty string, so blank boxes pass here and are caught by
                // the next check; whitespace-only text fails here because spaces are not digits.
                if (!AdultBox.Text.All(char.IsDigit) || !ChildBox.Text.All(char.IsDigit) || !BabyBox.Text.All(char.IsDigit))
                {
                    MessageBox.Show("Вы неправильно заполнили поля кол-ва пассажиров");
                }
                else if (String.IsNullOrWhiteSpace(AdultBox.Text) && String.IsNullOrWhiteSpace(ChildBox.Text) 
                    && String.IsNullOrWhiteSpace(BabyBox.Text))
                {
                    MessageBox.Show("Вы не заполнили ни одно из полей кол-ва пассажиров");
                }
                else
                {
                    // Empty boxes count as zero, so entering 0 everywhere passes validation and
                    // navigates with no passengers. A digit string too large for an int makes
                    // Convert.ToInt32 throw, and the catch below reports it.
                    int countadult = 0, countchild = 0, countbaby = 0;
                    if (AdultBox.Text != "")
                        countadult = Convert.ToInt32(AdultBox.Text);
                    if (ChildBox.Text != "")
                        countchild = Convert.ToInt32(ChildBox.Text);
                    if (BabyBox.Text != "")
                        countbaby = Convert.ToInt32(BabyBox.Text);
                    if (selected != null)
                    {
                        //передаем выбранный вагон и количество пассажиров
                        NavigationService.Navigate(new AddPassengerPage(selected, selectedItem, countadult, countchild, countbaby));
                    }
                    else
                        MessageBox.Show("Чтобы выбрать вагон, нажмите на элемент");

                }
            }
            catch (Exception ex)
            {
                WriteemailErrorWindow wemail = new WriteemailErrorWindow(ex);
                wemail.ShowDialog();
            }
        }

        private void CNextStepButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // as yields null when nothing is selected, which nextpage turns into a prompt to
                // pick a wagon; the other class buttons below do the same with their own list
                // boxes.
                var selected = CListBox.SelectedItem as WagonTrainInfoClass;
                nextpage(selected);
            }
            catch (Exception ex)
            {
                WriteemailErrorWindow wemail = new WriteemailErrorWindow(ex);
                wemail.ShowDialog();
            }
        }
        private void PlacNextStepButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var selected = PlacListBox.SelectedItem as WagonTrainInfoClass;
                nextpage(selected);
            }
            catch (Exception ex)
            {
                WriteemailErrorWindow wemail = new WriteemailErrorWindow(ex);
                wemail.ShowDialog();
            }
        }

        private void KupeNextStepButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var selected = KupeListBox.SelectedItem as WagonTrainInfoClass;
                nextpage(selected);
            }
            catch (Exception ex)
            {
                WriteemailErrorWindow wemail = new WriteemailErrorWindow(ex);
                wemail.ShowDialog();
            }
        }
        private void CBNextStepButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var selected = CBListBox.SelectedItem as WagonTrainInfoClass;
                nextpage(selected);
            }
            catch (Exception ex)
            {
                WriteemailErrorWindow wemail = new WriteemailErrorWindow(ex);
                wemail.ShowDialog();
            }
        }

        private void LuxNextStepButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var selected = LuxListBox.SelectedItem as WagonTrainInfoClass;
                nextpage(selected);
            }
            catch (Exception ex)
            {
                WriteemailErrorWindow wemail = new WriteemailErrorWindow(ex);
                wemail.ShowDialog();
            }
        }

        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // GoBack throws when there is no back entry, and the catch below shows that in the
                // error window.
                NavigationService.GoBack();
            }
            catch (Exception ex)
            {
                WriteemailErrorWindow wemail = new WriteemailErrorWindow(ex);
                wemail.ShowDialog();
            }
        }
    }
}
