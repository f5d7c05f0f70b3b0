using System;
using System.Collections.Generic;
using System.Management;


namespace CRUDpr.Class
{
    public class GetInfoCompClass
    {
        /// <summary>
        /// This returns one trimmed string per WMI instance. For "Capacity" it returns a single
        /// summed entry in megabytes instead. If the class name is not a simple identifier, the
        /// list is empty.
        /// </summary>
        public static List<string> GetHardwareInfo(string WIN32_Class, string ClassItemField)
        {
            // определим список, в который будем возвращать результат
            List<string> result = new List<string>();

            // имя класса должно быть простым идентификатором
            if (!System.Text.RegularExpressions.Regex.IsMatch(WIN32_Class ?? "", @"^\w+$"))
                return result;

            // Используем объект ManagementObjectSearcher с указанием наименования класса
            ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM " + WIN32_Class);

            //объём памяти - отдельный случай
            int capacity = 0;

            // проверим поле, если Capacity, то суммируем объём,
            // иначе просто получим значения в цикле и закинем в List
            switch (ClassItemField)
            {
                case ("Capacity"):
                    // Each instance is rounded to MB before summing; for example, 8589934592 bytes
                    // gives 8192.
                    foreach (ManagementObject obj in searcher.Get())
                        // преобразуем полученные байты в мегабайты
                        capacity += Convert.ToInt32(Math.Round(Convert.ToDouble(obj[ClassItemField]) / 1024 / 1024));
                    break;
                default:
                    // Convert.ToString turns a null property value into an empty string, so Trim
                    // never sees null.
                    foreach (ManagementObject obj in searcher.Get())
                        // добавляем полученные результаты в список и удаляем пробелы в начале и конце
                        result.Add(Convert.ToString(obj[ClassItemField]).Trim());
                    break;
            }

            // With no instances, this still adds one entry, "0 Мб".
            if (ClassItemField == "Capacity")
                result.Add(capacity.ToString() + " Мб");
            return result;
        }


    }
}
