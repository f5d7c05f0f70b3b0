/*
 * Starts the main window by loading a local version XML and asking a release checker for the
 * published releases in the background. Once the window has loaded, it offers to download the
 * newest release if that release is higher than the installed version. The constructor starts
 * ApiSend and stores its task in a field, and Window_Loaded awaits that task before comparing the
 * two version fields, so the comparison never runs on half-filled state.
 */
using CRUDpr.ClassForUpdate;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Xml;

namespace CRUDpr
{
    /// <summary>
    /// Логика взаимодействия для MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        
        #region Ссылки
        private UpdateChecker checker = new UpdateChecker();
        List<Release> releases;
        private System.Version? lastversion;
        private System.Version? version;
        /// <summary>
        /// Starts as a completed task so Window_Loaded can await it even when the constructor never
        /// started ApiSend.
        /// </summary>
        private Task apiSend = Task.CompletedTask;
        #endregion
        #region Переменные для версий
        private readonly string xmlPath = "version.xml";
        #endregion
        public MainWindow()
        {
            InitializeComponent();
            // Without the version file there is nothing to compare against, so shutdown is
            // requested and the release check is never started.
            if(!File.Exists(xmlPath))
            {
                MessageBox.Show("Ошибка! Отсутствует файл версии.", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                Application.Current.Shutdown();
            }
            else apiSend = ApiSend();
        }

        private async Task ApiSend()
        {
            try
            {
                using(HttpClient client = new())
                {
                    client.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/vnd.github.v3+json"));
                    client.DefaultRequestHeaders.Add("User-Agent", ".NET Foundation Repository Reporter");
                    XmlDocument xmlDataDocument = new();
                    xmlDataDocument.Load(xmlPath);
                    this.releases = await checker.ProcessRepositoriesAsync(client,xmlDataDocument);
                    // The first release returned is taken as the newest; a tag like "v1.4.0" loses
                    // its "v" and parses as Version 1.4.0. An empty list leaves lastversion null.
                    if (this.releases.Count > 0) this.lastversion = new System.Version(this.releases[0].Version.Replace("v",""));
                    // The installed version is the text of the first myprogram element in the XML,
                    // parsed the same way.
                    this.version = new System.Version(xmlDataDocument.GetElementsByTagName("myprogram")[0].InnerText.Replace("v", ""));
                }
            }
            catch (Exception ex)
            {
                // Any failure in loading, fetching or parsing opens the error-report dialog, and
                // the version fields may stay unset.
                new Windows.WriteemailErrorWindow(ex).ShowDialog();
            }
        }

        private async void Window_Loaded(object sender, RoutedEventArgs e)
        {
            MainFrame.Navigate(new Pages.AuthPage());
            using (HttpClient client = new())
            {
                client.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/vnd.github.v3+json"));
                client.DefaultRequestHeaders.Add("User-Agent", ".NET Foundation Repository Reporter");
                await apiSend;
                if (IsUpdateAvaliable())
                {
                    if (MessageBox.Show("Доступно обновление! Обновить сейчас?", "Обновление", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                    {
                        try
                        {
                            await checker.GetUpdate(this.lastversion.ToString(), this.releases[0].Zipball_url, client);
                        }
                        catch (Exception ex)
                        {
                            new Windows.WriteemailErrorWindow(ex).ShowDialog();
                        }

                    }
                }
            }
        }
        private bool IsUpdateAvaliable()
        {
            // A lifted comparison of nullable Versions is false when either side is null, so a
            // failed or empty check offers no update; with both set, 1.4.0 > 1.3.2 is true.
            if (this.lastversion > this.version)
                return true;
            else
                return false;
        }
    }
}
