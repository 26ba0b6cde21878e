/*
 * Carries one log entry: severity, message, sender and creation time, plus a numeric rank and a
 * display label derived from the severity. The timestamp is taken from DateTime.Now in both
 * constructors and can be overwritten through Zeitpunkt.
 */
using System;

namespace PelnoVex.DORLEVIA.Log
{
    public class LogEvent
    {
        private LogTypes mLogType;
        private string mMsg;
        private DateTime mDateTime;
        private object mSender;

        /// <summary>
        /// Ranks severities from 1 for Debug to 5 for Error so levels can be compared as numbers;
        /// Unbestimmt and any other value give 0.
        /// </summary>
        public int Nr
        {
            get
            {
                switch (mLogType)
                {
                    case LogTypes.Debug:          return 1;
                    case LogTypes.DetailedInfo:   return 2;
                    case LogTypes.Info:           return 3;
                    case LogTypes.Warning:        return 4;
                    case LogTypes.Error:          return 5;
                }
                return 0;
            }
        }

        /// <summary>
        /// Severity Unbestimmt, an empty message and no sender, so Nr is 0 and ToString returns
        /// "unbestimmt".
        /// </summary>
        public LogEvent()
        {
            mLogType = LogTypes.Unbestimmt;
            mMsg = "";
            mDateTime = DateTime.Now;
            mSender = null;
        }

        public LogEvent(object sender, LogTypes logType, string message)
        {
            mLogType = logType;
            mMsg = message;
            mDateTime = DateTime.Now;
            mSender = sender;
        }

        /// <summary>
        /// Returns the severity label, not the message; CLogFile writes LogType.ToString() instead,
        /// which gives the enum member name such as DetailedInfo rather than "Detailed Info".
        /// </summary>
        public override string ToString()
        {
            switch (mLogType)
            {
                case LogTypes.Debug:          return "Debug";
                case LogTypes.DetailedInfo:   return "Detailed Info";
                case LogTypes.Info:           return "Info";
                case LogTypes.Warning:        return "Warning";
                case LogTypes.Error:          return "Error";
            }

            return "unbestimmt";
        }

        public LogTypes LogType
        {
            get { return mLogType; }
            set { mLogType = value; }
        }

        public string Message
        {
            get { return mMsg; }
            set { mMsg = value; }
        }

        public DateTime Zeitpunkt
        {
            get { return mDateTime; }
            set { mDateTime = value; }
        }

        public object Sender
        {
            get { return mSender; }
            set { mSender = value; }
        }
    }
}
