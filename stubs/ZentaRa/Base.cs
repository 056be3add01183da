// Stand-in for the ZentaRa product's business components, over the in-memory ZentaRaEntities.
using System;
using System.Collections.Generic;
using System.Linq;
using SolreraIS.ZentaRa.Product.Core.BusinessComponent;
using SolreraIS.ZentaRa.Product.Core.DataComponent;
using SolreraIS.ZentaRa.Product.Core.DataContract;

namespace SolreraIS.ZentaRa.Product.Core.BusinessComponent
{
    public class Base
    {
        public ZentaRaEntities Db { get; set; }
        public SolreraTransaction SolreraTransaction { get; set; }

        public Base()
        {
            Db = new ZentaRaEntities();
        }

        public void SolreraBeginTransaction()
        {
            SolreraTransaction = new SolreraTransaction();
        }

        public void SolreraCloseTransaction()
        {
            SolreraTransaction = null;
        }
    }

    public class SolreraTransaction
    {
        // row count of each master-data table when the transaction began
        private Dictionary<string, int> counts;

        public SolreraTransaction()
        {
            counts = ZentaRaEntities.masterData.ToDictionary(t => t.Key, t => t.Value.Count);
        }

        public void Commit()
        {
        }

        // removes the master-data rows written since the transaction began
        public void Rollback()
        {
            foreach (KeyValuePair<string, List<Dictionary<string, object>>> table in ZentaRaEntities.masterData)
            {
                int count = counts.ContainsKey(table.Key) ? counts[table.Key] : 0;
                table.Value.RemoveRange(count, table.Value.Count - count);
            }
        }
    }
}

namespace SolreraIS.ZentaRa.Product.HR.BusinessComponent
{
    public class HR_Core : Base
    {
        public HR_Core(string landscape, string userId)
        {
        }

        // adds a copy of fields to the md type's table; each key_<name> in keys names a key field, which may not be null
        public void InsertMasterData(string mdType, Dictionary<string, object> keys, Dictionary<string, object> fields, bool is_key_st, bool is_key_in, ref SolreraResult result)
        {
            foreach (string key in keys.Keys)
            {
                object value;
                fields.TryGetValue(key.Substring("key_".Length), out value);
                if (value == null)
                {
                    throw new InvalidOperationException(mdType + ": key field " + key + " is null");
                }
            }
            Db.MasterData(mdType).Add(new Dictionary<string, object>(fields));
        }
    }
}
