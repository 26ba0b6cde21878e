/*
 * Acts as the central registry of persistence. It maps each object type to its CPersMapper and
 * routes create, save, delete and where-clause requests to the mapper of the object's exact
 * runtime type. After each completed create, save or delete it raises PersObjectEvent. It also
 * holds the IDbSchema that the mappers reach through their PersManager, and shutdown closes its
 * connection.
 */
using System;
using System.Collections;
using PelnoVex.DORLEVIA.BO;

namespace PelnoVex.DORLEVIA.Persistence
{
    /// <summary>
    /// Übergeordnete Steuerung der Persistenz: hält die Datenbank und je Typ
    /// eines persistenten Objekts den zuständigen CPersMapper.
    /// </summary>
    public class CPersManager
    {
        private IDbSchema mDbSchema;
        /// <summary>
        /// The table is keyed by Type; lookups use GetType(), so a subclass finds no mapper
        /// registered only for its base class.
        /// </summary>
        private Hashtable mMappers;

        public event DPersObjectEvent PersObjectEvent;

        //##################################
        // Konstruktor
        //##################################
        public CPersManager()
        {
            mDbSchema = null;
            mMappers = new Hashtable();
        }

        //##################################
        // Eigenschaften - get/set
        //##################################
        public IDbSchema DbSchema
        {
            get { return mDbSchema; }
            set { mDbSchema = value; }
        }

        //##################################
        // allg. Methoden
        //##################################
        public void addMapper(Type persObjType, CPersMapper mapper)
        {
            // The back-reference is set before storing, so the mapper can reach DbSchema.
            // Registering a type again replaces the earlier mapper.
            mapper.PersManager = this;
            mMappers[persObjType] = mapper;
        }

        public CPersMapper getMapper(Type persObjType)
        {
            CPersMapper mapper = (CPersMapper)mMappers[persObjType];
            // A Hashtable returns null for a missing key. That case becomes an exception naming
            // the type, which the tests check for "CPosition".
            if (mapper == null)
            {
                throw new Exception("Für den Typ " + persObjType.Name + " ist kein Persistence-Mapper registriert!");
            }
            return mapper;
        }

        public CPersObj create(Type persObjType)
        {
            CPersObj persObj = getMapper(persObjType).create();
            persObj.PersManager = this;
            onPersObjectEvent(EPersObjectEventType.Created, persObj);
            return persObj;
        }

        public void save(CPersObj persObj)
        {
            // Validation runs first, so an invalid object never reaches the mapper. The event
            // fires only after the mapper returned without throwing.
            persObj.validate();
            getMapper(persObj.GetType()).save(persObj);
            onPersObjectEvent(EPersObjectEventType.Saved, persObj);
        }

        public void delete(CPersObj persObj)
        {
            getMapper(persObj.GetType()).delete(persObj);
            onPersObjectEvent(EPersObjectEventType.Deleted, persObj);
        }

        public string getWhereClause(CPersObj persObj)
        {
            return getMapper(persObj.GetType()).getWhereClause(persObj);
        }

        public void shutdown()
        {
            // With no schema set there is nothing to close.
            if (mDbSchema != null)
            {
                mDbSchema.closeDbCon();
            }
        }

        private void onPersObjectEvent(EPersObjectEventType eventType, CPersObj persObj)
        {
            // Without subscribers, no event arguments are created.
            if (PersObjectEvent != null)
            {
                PersObjectEvent(this, new CPersObjectEventArgs(eventType, persObj));
            }
        }
    }
}
