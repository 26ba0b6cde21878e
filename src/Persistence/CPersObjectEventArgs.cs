/*
 * Event arguments that pair what happened to a persisted object (created, saved or deleted) with
 * the CPersObj instance concerned; the DPersObjectEvent delegate takes them as its second
 * parameter.
 */
using System;
using PelnoVex.DORLEVIA.BO;

namespace PelnoVex.DORLEVIA.Persistence {
    public class CPersObjectEventArgs : EventArgs
    {
        private EPersObjectEventType _EventType;
		private CPersObj _PersObject;

        public CPersObj PersObject {
            get { return _PersObject; }
            set { _PersObject = value; }
        }

		public EPersObjectEventType EventType {
            get { return _EventType; }
            set { _EventType = value; }
        }

        public CPersObjectEventArgs(EPersObjectEventType eventType, CPersObj persObj)
        {
            _EventType = eventType;
            _PersObject = persObj;
        }
    }
}
