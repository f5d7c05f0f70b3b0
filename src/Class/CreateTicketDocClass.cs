/*
 * Builds a passenger's ticket as a Word .docx file in the user's Documents folder, then tells the
 * user it was saved there. CreateTicketDoc reads the train, wagon, seat, departure, arrival and
 * passenger fields from the three info objects and turns them into paragraphs: one bold 16pt
 * heading, then 14pt body text, all in Times New Roman. The document is built in memory in that
 * order and written once by Save at the end.
 */
using System;
using Xceed.Words.NET;

namespace CRUDpr.Class
{
    public class CreateTicketDocClass
    {
        public void CreateTicketDoc(PassengerFullInfoClass passenger,TrainPathInfoClass trainPathInfo, 
            WagonTrainInfoClass wagonTrainInfo, string idTicket) 
        {
            // The ticket id goes into the file name, so id "42" gives ticket42.docx; the same id
            // always maps to the same path.
            string docPath = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments), "ticket" + idTicket + ".docx");

            Xceed.Document.NET.Formatting heading1 = new() {
                FontFamily = new Xceed.Document.NET.Font("Times New Roman"), Size = 16, Position = 40, FontColor = System.Drawing.Color.Black, Bold = true };

            Xceed.Document.NET.Formatting text = new()
            {
                FontFamily = new Xceed.Document.NET.Font("Times New Roman"),Size = 14};
            // The document stays in memory until doc.Save() below writes it to docPath.
            DocX doc = DocX.Create(docPath);
            var paragraph = doc.InsertParagraph("Электронный билет №" + idTicket, false, heading1);
            paragraph.Alignment = Xceed.Document.NET.Alignment.left;
            doc.InsertParagraph($"Поезд №{trainPathInfo.IdTrain}" + Environment.NewLine, false, text);
            doc.InsertParagraph($"Вагон №{wagonTrainInfo.IdWagon}" + Environment.NewLine, false, text);
            doc.InsertParagraph($"Место №{passenger.numberseat}" + Environment.NewLine, false, text);
            doc.InsertParagraph($"Отправление:" + Environment.NewLine, false, text);

            // Departure details, the arrival label and arrival details share one paragraph,
            // separated by line breaks.
            string p = (
                $"Время - {trainPathInfo.TimeGo}, дата - {trainPathInfo.DateGo}, станция - {trainPathInfo.StationStart}" + Environment.NewLine +
                $"Прибытие:" + Environment.NewLine +
                $"Время - {trainPathInfo.TimeCome}, дата - {trainPathInfo.DateCome}, станция - {trainPathInfo.StationOver}" + Environment.NewLine);
            doc.InsertParagraph(p, false, text);

            doc.InsertParagraph($"Данные пассажира:" + Environment.NewLine, false, text);
            p = (
                passenger.doctype + Environment.NewLine +
                $"{passenger.humantype}: {passenger.lastname} {passenger.firstname} {passenger.patronymic}, дата рождения - {passenger.birth}, телефон - {passenger.phone}"
                );
            doc.InsertParagraph(p, false, text);
            doc.Save();
            // The message appears only after Save has returned.
            System.Windows.MessageBox.Show("Билет №" + idTicket + " был загружен в папку \"Документы\" ");
        }

    }
}
