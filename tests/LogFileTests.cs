/*
 * Checks that CLogFile drops events while no Filename is set. Once a Filename is set, it appends
 * one line per event ending in the type, a tab and the message.
 */
using System.IO;
using PelnoVex.DORLEVIA.Log;
using Xunit;

namespace PelnoVex.DORLEVIA.Tests
{
    public class LogFileTests
    {
        [Fact]
        public void LogFileAppendsOneLinePerEventOnlyWhenNamed()
        {
            // GetTempFileName creates an empty file, so exactly two lines prove the first event
            // was not written.
            string datei = Path.GetTempFileName();
            CLogFile log = new CLogFile();
            log.handleLogEvent(new LogEvent(this, LogTypes.Info, "ohne Datei"));
            log.Filename = datei;
            log.handleLogEvent(new LogEvent(this, LogTypes.Warning, "erste"));
            log.handleLogEvent(new LogEvent(this, LogTypes.Error, "zweite"));
            string[] zeilen = File.ReadAllLines(datei);
            File.Delete(datei);
            Assert.Equal(2, zeilen.Length);
            Assert.EndsWith(" Warning\terste", zeilen[0]);
            Assert.EndsWith(" Error\tzweite", zeilen[1]);
        }
    }
}
