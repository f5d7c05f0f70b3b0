/*
 * Lets a user pick departure and arrival stations and a travel date, then lists the trains on that
 * route with their cheapest wagon price, wagon classes and free seats, and passes the chosen one
 * to the seat page. The station boxes copy their names into text blocks. The search button turns
 * those names into station ids, builds a TrainPathInfoClass for each matching route row and calls
 * SearchCost for its totals. SearchCost reports back through the fields seatsall, costall and
 * classwagonname, and it reads the shared trainPath and trainPathInfos, so those must be set
 * before each call. Every handler catches any exception and shows it in a modal
 * WriteemailErrorWindow.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.Json;
using System.Windows;
using System.Windows.Controls;
using CRUDpr.Class;
using CRUDpr.DBContext;
using CRUDpr.Windows;

namespace CRUDpr.Pages
{
    /// <summary>
    /// Логика взаимодействия для SearchTrainPage.xaml
    /// </summary>
    public partial class SearchTrainPage : Page
    {
        /// <summary>
        /// One context serves the whole page, so the station lists and all later queries share its
        /// tracked entities.
        /// </summary>
        private ApplicationContext db = new ApplicationContext();
        /// <summary>
        /// These three fields hold the results of SearchCost: the free seats summed over the
        /// train's wagons, the price of each wagon, and the distinct class names. SearchCost resets
        /// all three at its start.
        /// </summary>
        private int seatsall = 0;
        private List<decimal> costall = new List<decimal>();
        private string classwagonname = "";
        /// <summary>
        /// Holds the trains found by the last search. It is recreated on every search, and
        /// SearchCost reads it to skip trains already added.
        /// </summary>
        List<TrainPathInfoClass> trainPathInfos;
        /// <summary>
        /// The route entry being built. SearchCost reads its IdTrain, so IdTrain must be set before
        /// the call.
        /// </summary>
        private TrainPathInfoClass trainPath;

        public SearchTrainPage()
        {
            InitializeComponent();

            // Both boxes start with every station, and LoadData later narrows each one.
            FromBox.ItemsSource = db.station.ToList();
            ToBox.ItemsSource = db.station.ToList();
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The calendar shows dates from today up to two months ahead.
                DateGoPicker.DisplayDateStart = DateTime.Now;
                DateGoPicker.DisplayDateEnd = DateTime.Now.AddMonths(2);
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
                // Each box drops the station picked in the other, so departure and arrival can't
                // be the same. Replacing ItemsSource keeps a box's selection, because the page's one
                // context hands back the same Station objects.
                if (FromBox.SelectedIndex != -1) ToBox.ItemsSource = db.station.Where(x => x.name != (FromBox.SelectedItem as Station).name).ToList();
                if (ToBox.SelectedIndex != -1) FromBox.ItemsSource = db.station.Where(x => x.name != (ToBox.SelectedItem as Station).name).ToList();
            }
            catch (Exception ex)
            {
                WriteemailErrorWindow writeemailErrorWindow = new WriteemailErrorWindow(ex);
                writeemailErrorWindow.ShowDialog();
            }
        }

        private void FromBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // The name copied here is what the search button matches to find the departure
                // station id.
                FromBlock.Text = (FromBox.SelectedItem as Station).name;
                LoadData();
            }
            catch (Exception ex)
            {
                WriteemailErrorWindow writeemailErrorWindow = new WriteemailErrorWindow(ex);
                writeemailErrorWindow.ShowDialog();
            }
        }

        private void ToBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // toBlock only shows the name, while the search reads ToBox.Text to find the
                // arrival station.
                toBlock.Text = (ToBox.SelectedItem as Station).name;
                LoadData();
            }
            catch (Exception ex)
            {
                WriteemailErrorWindow writeemailErrorWindow = new WriteemailErrorWindow(ex);
                writeemailErrorWindow.ShowDialog();
            }
        }

        /// <summary>
        /// Totals are written into fields rather than returned. Every wagon row of the train
        /// idtrain is walked on each call, so the totals describe the whole train.
        /// </summary>
        public void SearchCost(int idtrain, int idtrainwag)
        {
            try
            {
                seatsall = 0;
                int tickets = 0;
                int end = 0;
                decimal costtrain = 0;
                classwagonname = "";
                costall = new List<decimal>();
                bool skip = false;

                // If a result for the same train is already collected, the totals are left
                // reset: classwagonname stays empty and the caller drops this entry, so each
                // train is added once.
                if (trainPathInfos.Count > 0)
                {
                    foreach (var x in trainPathInfos)
                    {
                        if (x.IdTrain == trainPath.IdTrain)
                        {
                            skip = true;
                            break;
                        }
                    }
                }
                if (!skip)
                {
                    foreach (TrainWagon trainwagon in db.trainwagon.Where(x => x.trainstationid == idtrain).ToList())
                    {
                        foreach (Wagon wag in db.wagon.Where(x => x.id == trainwagon.wagonid).ToList())
                        {
                            foreach (ClassOfWagon classOfWagon in db.classofwagon.Where(x => x.id == wag.classofwagonid).ToList())
                            {
                                costtrain += classOfWagon.cost;
                                // A class name is appended only if it is not already one of the
                                // collected names, with a trailing space after each name.
                                if (!(" " + classwagonname).Contains(" " + classOfWagon.name + " ")) classwagonname = classwagonname + classOfWagon.name + " ";
                            }
                            foreach (WagonService wagonService in db.wagonservice.Where(x => x.wagonid == wag.id).ToList())
                            {
                                costtrain += wagonService.cost;
                            }
                            // costall gets one price per wagon: its class cost plus all its
                            // service costs. For example, a class cost of 1000 with services of
                            // 200 and 300 gives 1500. costtrain is then reset for the next wagon.
                            costall.Add(costtrain);
                            costtrain = 0;
                            // Counts tickets sold for this wagon on the picked date, today
                            // included; tickets for earlier days are not counted.
                            tickets = db.ticket.Where(x => x.trainwagonid == trainwagon.id && x.datego == DateOnly.FromDateTime(DateGoPicker.SelectedDate.Value) &&
                            x.datego >= DateOnly.FromDateTime(DateTime.Now.Date)).Count();
                            // Seats are summed over every row of this train that uses the same
                            // wagon, and then this row's sold tickets are taken off. For example,
                            // 36 seats with 4 tickets adds 32.
                            if (tickets != 0)
                            {
                                // end keeps the last wagon id counted, so a following row with
                                // that same wagon neither adds its seats again nor subtracts its
                                // tickets.
                                if (end != wag.id)
                                {
                                    foreach (TrainWagon tw in db.trainwagon.Where(x => x.trainstationid == idtrain && x.wagonid == wag.id).ToList()) seatsall += tw.seats;
                                    seatsall -= tickets;
                                    end = wag.id;
                                }
                            }
                            else
                            {
                                if (end != wag.id)
                                {
                                    foreach (TrainWagon tw in db.trainwagon.Where(x => x.trainstationid == idtrain && x.wagonid == wag.id).ToList()) seatsall += tw.seats;
                                    end = wag.id;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WriteemailErrorWindow writeemailErrorWindow = new WriteemailErrorWindow(ex);
                writeemailErrorWindow.ShowDialog();
            }
        }

        private void SearshTrainButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // All three inputs are required. Otherwise only a message is shown and the
                // previous list stays.
                if (FromBox.SelectedIndex != -1 && ToBox.SelectedIndex != -1 && DateGoPicker.SelectedDate != null)
                {
                    TrainList.Visibility = Visibility.Visible;
                    // A new list is made for each search. SearchCost's repeat check reads it, so
                    // it must exist before the first call.
                    trainPathInfos = new List<TrainPathInfoClass>();
                    int iddep = 0;
                    int idtar = 0;
                    // Ids are found by matching names: FromBlock.Text for departure and ToBox.Text
                    // for arrival. If a name matches no station, its id stays 0.
                    foreach (var station in db.station.ToList())
                    {
                        if (station.name == FromBlock.Text) iddep = station.id;
                        if (station.name == ToBox.Text) idtar = station.id;
                    }
                    // Each route row from departure to arrival is a candidate train. A route with
                    // no wagon rows never reaches SearchCost and is not listed.
                    foreach (TrainStation trains in db.trainstation.Where(x => x.departurestation == iddep && x.targetstation == idtar).ToList())
                    {
                        trainPath = new TrainPathInfoClass();

                        // The same trainPath object is filled again for every wagon row, and it is
                        // added at most once, because the repeat check in SearchCost then finds
                        // its own train and skips.
                        foreach (TrainWagon wag in db.trainwagon.Where(x => x.trainstationid == trains.id).ToList())
                        {
                            // IdTrain must be set before SearchCost runs, because its repeat check
                            // compares against it.
                            trainPath.IdTrain = trains.id;
                            trainPath.TimeGo = TimeOnly.FromDateTime(trains.timestart.DateTime);
                            trainPath.TimeCome = TimeOnly.FromDateTime(trains.timefinish.DateTime);
                            trainPath.DateGo = DateOnly.FromDateTime((DateTime)DateGoPicker.SelectedDate);
                            // datecome is an offset in days: a picked day 10 with datecome 1 gives
                            // arrival on day 11.
                            trainPath.DateCome = DateOnly.FromDateTime(((DateTime)DateGoPicker.SelectedDate).AddDays(trains.datecome));
                            trainPath.StationStart = FromBlock.Text;
                            trainPath.StationOver = ToBox.Text;
                            SearchCost(trains.id, wag.id);
                            // An empty class name means SearchCost skipped this train or found no
                            // wagon class, so nothing is added.
                            if (classwagonname != "")
                            {
                                // The cheapest wagon price is shown as the train's cost.
                                trainPath.Cost = costall.Min();
                                trainPath.ClassWagonName = classwagonname;
                                trainPath.Seats = seatsall;
                                trainPathInfos.Add(trainPath);
                            }
                        }
                    }

                    // For today, only trains leaving later than the current time are shown; for
                    // example, at 14:30 a 14:00 train is hidden. The filter is a deferred query
                    // that runs when the list binds.
                    if (DateGoPicker.SelectedDate == DateTime.Now.Date)
                    {
                        TrainList.ItemsSource = trainPathInfos.Where(x => x.TimeGo > TimeOnly.FromDateTime(DateTime.Now));
                    }
                    else
                    {
                        TrainList.ItemsSource = trainPathInfos;
                    }
                }
                else MessageBox.Show("Вы не заполнили все графы");
            }
            catch (Exception ex)
            {
                WriteemailErrorWindow writeemailErrorWindow = new WriteemailErrorWindow(ex);
                writeemailErrorWindow.ShowDialog();
            }
        }

        private void ChooseTrainButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                TrainPathInfoClass trainPathInfo = TrainList.SelectedItem as TrainPathInfoClass;
                if (trainPathInfo != null)
                {
                    // The chosen entry, with its dates, stations, classes, seats and price, goes
                    // to the seat page.
                    NavigationService.Navigate(new ChooseSeatWagonPage(trainPathInfo));
                }
                else MessageBox.Show("Чтобы перейти дальше, нажмите на элемент");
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
                NavigationService.Navigate(new MainPage());
            }
            catch (Exception ex)
            {
                WriteemailErrorWindow writeemailErrorWindow = new WriteemailErrorWindow(ex);
                writeemailErrorWindow.ShowDialog();
            }
        }
    }
}
