using System.IO;

namespace PelnoVex.DORLEVIA.Log
{
    /// <summary>
    /// Hängt alle LogEvents an eine bestimmte Textdatei an
    /// </summary>
    public class CLogFile: ILogListener
    {
        // Aktuelle Logdatei
        private string  mFileName;

        //##########################
        // Konstruktor
        //##########################
        public CLogFile()
        {       
            mFileName = null;
        }

        //##########################
        // Get/Set
        //##########################
        // Aktuelle Logdatei
        public string Filename
        {
          set { mFileName = value; }
          get { return mFileName; }
        }

        //##########################
        // Methoden
        //##########################
        // Logevents, die an die Logdatei gesendeten werden, anhängen
        public void handleLogEvent(LogEvent le)
        {
            // wenn keine Logdatei angegeben, return
            // (kein Fehler, da ja das Anhängen an eine 
            // Datei gedacht ist)
            if(mFileName==null)return;

            // Logevent in Datei schreiben
            StreamWriter sw = File.AppendText(mFileName);
            string gesLine = le.Zeitpunkt.ToString("dd.MM.yyyy HH:mm:ss");
            gesLine = gesLine + " " + le.LogType.ToString();
            gesLine = gesLine + "\t" + le.Message;

            sw.WriteLine(gesLine);
            sw.Close();
        }
    }
}
