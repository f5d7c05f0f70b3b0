/*
 * Shows an error dialog that lets the user report an exception by email. The exception message is
 * displayed, the user types a description and a reply address, SendError_Click validates them, and
 * Send builds the message and hands it to SendEmailAsync for SMTP delivery. The subject carries
 * the user's address and basic hardware names, and the body carries the exception message and the
 * description. A successful send closes the dialog with a true result, while a failed one keeps it
 * open behind an error box.
 */
using CRUDpr.Class;
using Microsoft.EntityFrameworkCore.Metadata;
using MimeKit;
using System;
using System.Linq;
using System.Net.Mail;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace CRUDpr.Windows
{
    /// <summary>
    /// Логика взаимодействия для WriteemailErrorWindow.xaml
    /// </summary>
    public partial class WriteemailErrorWindow : Window
    {
        /// <summary>
        /// Kept so Send can put the original exception message into the email body.
        /// </summary>
        Exception ex;
        public WriteemailErrorWindow(Exception ex)
        {
            InitializeComponent();
            MainTB.Text = ex.Message;
            this.ex = ex;
        }
        public async Task SendEmailAsync(string message, string subject)
        {
            try
            {
                using(var emailMessage = new MimeMessage())
                {
                    emailMessage.From.Add(new MailboxAddress("", "sender.account@mail.example"));
                    emailMessage.To.Add(new MailboxAddress("", "support.inbox@mail.example"));
                    emailMessage.Subject = subject;

                    emailMessage.Body = new TextPart(MimeKit.Text.TextFormat.Plain)
                    {
                        Text = message
                    };
                    using (var client = new MailKit.Net.Smtp.SmtpClient())
                    {
                        // Connect, authenticate, send and disconnect must run in this order on one
                        // client; the connection on port 25 is upgraded with STARTTLS before the
                        // credentials are sent.
                        await client.ConnectAsync("smtp.mail.ru", 25, MailKit.Security.SecureSocketOptions.StartTls);
                        await client.AuthenticateAsync("sender.account@mail.example", "<SMTP_PASSWORD>");
                        // ConfigureAwait(false) lets the rest of the method resume off the UI
                        // thread, which is fine because only the SMTP client is touched
                        // afterwards.
                        await client.SendAsync(emailMessage).ConfigureAwait(false);
                        await client.DisconnectAsync(true);
                    }
                }
            }
            catch(Exception e)
            {
                // Rethrowing lets Send's handler report the failure to the user.
                throw;
            }
        }
        public async void Send(string richText)
        {
            try
            {
                string comp = EmailTB.Text + ",";
                string message = ex.Message + "\nОписание проблемы: " + richText;
                comp += GetInfoCompClass.GetHardwareInfo("Win32_Processor", "Name")[0] + ",";
                comp += GetInfoCompClass.GetHardwareInfo("Win32_VideoController", "Name")[0] + ",";
                comp += GetInfoCompClass.GetHardwareInfo("Win32_DiskDrive", "Caption")[0];
                await SendEmailAsync(message, comp);
                MessageBox.Show("Сообщение отправлено");
                // Setting DialogResult on a window shown with ShowDialog makes that call return
                // true.
                this.DialogResult = true;
                this.Close();
            }
            catch (Exception e)
            {
                MessageBox.Show("Сообщение не отправлено: " + e.Message, "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        private void SendError_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var richtext = new TextRange(ErrorDescriptionRTB.Document.ContentStart, ErrorDescriptionRTB.Document.ContentEnd).Text;
                if (string.IsNullOrWhiteSpace(richtext))
                    MessageBox.Show("Опишите проблему");
                else if (string.IsNullOrWhiteSpace(EmailTB.Text))
                    MessageBox.Show("Вы не заполнили поле с почтой");
                else if (!EmailTB.Text.Contains("@"))
                    MessageBox.Show("Вы неправильно написали почту");
                else if (EmailTB.Text.Contains("@"))
                {
                    if (!EmailTB.Text.Contains(".com"))
                    {
                        if (!EmailTB.Text.Contains(".ru"))
                            MessageBox.Show("Вы неправильно написали почту");
                        else
                            Send(richtext);
                    }
                    else
                        Send(richtext);
                }
            }
            catch (Exception ex)
            {
                throw;
            }
        }
    }
}
