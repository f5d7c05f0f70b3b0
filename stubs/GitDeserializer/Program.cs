// Stand-in for the GitDeserializer updater, another program that is not here. Arguments, as
// UpdateChecker.ZipExtraction passes them: the updates folder, the zip's name, the program's folder.
// It unpacks the zip over the program's folder, waiting while the program that started it still
// holds its files.
using System.IO;
using System.IO.Compression;
using System.Threading;

string zip = Path.Combine(args[0], args[1]);
for (int attempt = 1; ; attempt++)
{
    try
    {
        ZipFile.ExtractToDirectory(zip, args[2], true);
        break;
    }
    catch (IOException) when (attempt < 10)
    {
        Thread.Sleep(1000);
    }
}
