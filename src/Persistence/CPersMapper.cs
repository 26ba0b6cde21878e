/*
 * Abstract base for per-type mappers that save, create, fetch and delete persistent business
 * objects in a table named by the subclass; each mapper keeps a reference to the CPersManager that
 * coordinates them.
 */
using System;
using System.Collections;
using PelnoVex.DORLEVIA.BO;

namespace PelnoVex.DORLEVIA.Persistence
{
    /// <summary>
    /// Jedes persistent speicherbare Objekt hat eine eigene Ableitung von diesem Typ.
    /// Übergeordnete Steuerung über den CPersManager.
    /// </summary>
    [Serializable]
    public abstract class CPersMapper
    {
        /// <summary>
        /// Null after the parameterless constructor until PersManager is assigned.
        /// </summary>
        private CPersManager mPersMan;

        protected abstract string getTableName();
        public abstract void save(CPersObj persObj);
        public abstract CPersObj create();
        /// <summary>
        /// Takes the filter and the ordering as SQL text fragments.
        /// </summary>
        public abstract ArrayList fetch(string sqlWhere, string sqlOrderBy);
        public abstract void delete(CPersObj persObj);

        //##################################
        // Konstruktor
        //##################################
        public CPersMapper()
        {
            mPersMan = null;
        }

        /// <summary>
        /// Has no effect on the mapper or its arguments.
        /// </summary>
        public void handleEvent(object sender, Object obj)
        {
        }

        public CPersMapper(CPersManager persMan)
        {
            mPersMan = persMan;
        }

        //##################################
        // Eigenschaften - get/set
        //##################################
        public CPersManager PersManager
        {
            get { return mPersMan; }
            set { mPersMan = value; }
        }

        //##################################
        // allg. Methoden
        //##################################
        public virtual string getWhereClause(CPersObj persObj)
        {
            // The base returns null, meaning no where clause for the object; subclasses may
            // override to build one.
            return null;
        }
    }
}
