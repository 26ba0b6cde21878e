/*
 * Holds the application's persistence manager and a configurable null date, and passes shutdown on
 * to the manager when one has been assigned.
 */
using System;
using System.Windows.Forms;
using PelnoVex.DORLEVIA.Persistence;

namespace PelnoVex.DORLEVIA.App
{
    /// <summary>
    /// Base class for an application.
    /// </summary>
    public class CApplication
    {
        private CPersManager _PersMan;
        private DateTime _DtNull;

        public DateTime DtNull
        {
            get { return _DtNull; }
            set { _DtNull = value; }
        }


        public CApplication()
        {
            // Tick 0 is DateTime.MinValue, the same value CDbSchemaSqlServer.strip(DateTime)
            // writes as SQL NULL.
            _DtNull = new DateTime(0);
        }

        public virtual void shutdown()
        {
            if (_PersMan != null)
            {
                _PersMan.shutdown();
            }
        }

        public CPersManager PersManager
        {
            set { _PersMan = value; }
            get { return _PersMan; }
        }
    }
}
