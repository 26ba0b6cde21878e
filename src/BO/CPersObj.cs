/*
 * Base class for stored business records. It identifies a record by the values of its primary-key
 * properties, which it reads by reflection. Saving, deleting and building the WHERE clause are
 * handed to a CPersManager, which must be assigned first. After a save or delete succeeds, each
 * registered IObserver receives a CMessage. Equality, hash code and Caption are all built from the
 * same key values, so subclasses must override getPkPropertyNames. The manager and the observer
 * list are not serialized, so a deserialized copy has neither until they are set again.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Xml.Serialization;
using PelnoVex.DORLEVIA.Persistence;

namespace PelnoVex.DORLEVIA.BO
{
	[Serializable]
	public class CPersObj : IObservable
	{
		[NonSerialized()]
		[XmlIgnore()]
		private CPersManager mPersManager;

		[NonSerialized()]
		[XmlIgnore()]
		private ArrayList mObservers;

		private bool mIsPersistent;

		private int mVersionLocal;
		private int mVersionMaster;
		private bool mIsDeleted;
		private DateTime mDtUpdate;

		public DateTime DtUpdate
		{
			get { return mDtUpdate; }
			set { mDtUpdate = value; }
		}

		public bool IsDeleted
		{
			get { return mIsDeleted; }
			set { mIsDeleted = value; }
		}

		public int VersionMaster
		{
			get { return mVersionMaster; }
			set { mVersionMaster = value; }
		}

		public int VersionLocal
		{
			get { return mVersionLocal; }
			set { mVersionLocal = value; }
		}

		public CPersObj()
		{
			mPersManager = null;
			mObservers = null;
			mVersionLocal = 0;
			mVersionMaster = 0;
			mIsDeleted = false;
		}

		public Boolean IsPersistent
		{
			get { return mIsPersistent; }
			set { mIsPersistent = value; }
		}

        /// <summary>
        /// The base returns null, and getPkValues reads Length on the result. Every subclass used
        /// with Equals, GetHashCode or Caption must therefore override this.
        /// </summary>
        public virtual string[] getPkPropertyNames() {
            return null;
        }
        
        public Hashtable getPkValues()
        {
			MemberInfo mi;
			PropertyInfo pi;
			string pn;
			
			Hashtable pkAndValues=new Hashtable();
            String[] pkPropertyNames = getPkPropertyNames();	//array of primary key field names
            for (int i = 0; i < pkPropertyNames.Length; i++)
            {
                pn = pkPropertyNames[i];
				// Each name must match a public property: an unknown name makes the index throw,
				// and a public field fails the cast below.
				mi=GetType().GetMember(pn)[0];
				pi=(PropertyInfo)mi;
				// Add throws if the array holds the same name twice.
				pkAndValues.Add(pn,pi.GetValue(this,null));
			}
            return pkAndValues;
		}
		protected void dispatchMessage(object obj) {
            if (mObservers != null) {
                IEnumerator it = mObservers.GetEnumerator();
				IObserver obs;
                while (it.MoveNext()) {
                    obs = (IObserver) it.Current;
                    obs.handleEvent(this,obj);
                }
            }
        }
		/// <summary>
		/// Creates the list on first use and skips observers already present, so each is notified
		/// at most once per message.
		/// </summary>
		public void addObserver(IObserver obs) {
            if (mObservers == null) {
				mObservers=new ArrayList();
			}
            if (!mObservers.Contains(obs)) {
				mObservers.Add(obs);
			}
		}
		public void removeObserver(IObserver obs) {
            if (mObservers != null) {
                mObservers.Remove(obs);
            }
		}

        [XmlIgnore()]
        public virtual CPersManager PersManager
        {
            get
            {
                return mPersManager;
            }
            set
            {
                mPersManager = value;
            }
        }

		/// <summary>
		/// Observers are notified only after the manager call, so if saving throws, no observer
		/// hears of it.
		/// </summary>
		public virtual void save() {
            if (mPersManager == null) {
                throw new Exception("Der Persistence-Manager in dem Objekt " + this.GetType().Name + " ist nicht gesetzt!");
            }
			mPersManager.save(this);
            dispatchMessage(new CMessage(this, DorleviaMessageType.ObjektGespeichert, null, this));
		}

		public virtual void delete() {
            if (mPersManager == null)
            {
                throw new Exception("Der Persistence-Manager in dem Objekt " + this.GetType().Name + " ist nicht gesetzt!");
            }
            mPersManager.delete(this);
            dispatchMessage(new CMessage(this, DorleviaMessageType.ObjektGeloescht, null, this));
		}

		public virtual void validate() {
			//no validation-action per default
		}
		/// <summary>
		/// Two records are equal when they have the same runtime type and every key value of this
		/// object equals the matching key value of the other. Key values must be non-null.
		/// </summary>
		public override bool Equals(object obj)
		{
			if(obj==null){
				return false;
			}
			if(this.GetType()!=obj.GetType()){
				return false;
			}
			CPersObj pObj=(CPersObj) obj;
			Hashtable pkValues = getPkValues();
			Hashtable opkValues = pObj.getPkValues();
			foreach( string key in pkValues.Keys ){
				if (!pkValues[key].Equals(opkValues[key])){
					return false;
				}
			}
			return true;
		}
		/// <summary>
		/// Sums the hash codes of the key values, so equal keys give equal hashes; for example, key
		/// hashes 3 and 5 give 8.
		/// </summary>
		public override int GetHashCode()
		{
			int hashcode=0;
			Hashtable pkValues = getPkValues();
			foreach( string key in pkValues.Keys ){
				hashcode=hashcode+pkValues[key].GetHashCode();
			}
			return hashcode;
		}
        [XmlIgnore()]
        public virtual string Caption
        {
            get
            {
                // For a type Order with key Id 5 this yields Order (Id: 5). With several keys,
                // their order follows the Hashtable and is not fixed.
                String strPK="";
				Hashtable pkValues = getPkValues();
				foreach( string key in pkValues.Keys ){
                    if (strPK.Length > 0)
                    {
                        strPK += ", ";
                    }
                    strPK = strPK + key + ": " + pkValues[key];
                }
                return (this.GetType().Name + " (" + strPK + ")");
            }
        }
        
        [XmlIgnore()]
        public String WhereClause
        {
            get
            {
                if (PersManager != null)
                {
                    return PersManager.getWhereClause(this);
                }
                else
                {
                    return null;
                }
            }
        }
	}
	
}
