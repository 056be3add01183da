// Stand-in for the ZentaRa product's data context: one in-memory database shared by every instance in the process.
using System;
using System.Collections;
using System.Collections.Generic;

namespace SolreraIS.ZentaRa.Product.Core.DataComponent
{
    public class base_cust_parameter
    {
        public string param { get; set; }
        public string val1 { get; set; }
    }

    public class hr_cust_md_conf
    {
        public string landscape { get; set; }
        public string md_type { get; set; }
        public string app_cat { get; set; }
    }

    public class ZentaRaEntities
    {
        private static readonly Dictionary<Type, IList> sets = new Dictionary<Type, IList>();
        internal static readonly Dictionary<string, List<Dictionary<string, object>>> masterData = new Dictionary<string, List<Dictionary<string, object>>>();

        public List<base_cust_parameter> base_cust_parameter
        {
            get { return Set<base_cust_parameter>(); }
        }

        public List<hr_cust_md_conf> hr_cust_md_conf
        {
            get { return Set<hr_cust_md_conf>(); }
        }

        // the rows of one entity type, views included
        public List<T> Set<T>()
        {
            if (!sets.ContainsKey(typeof(T)))
            {
                sets[typeof(T)] = new List<T>();
            }
            return (List<T>)sets[typeof(T)];
        }

        // the rows of one master-data table, a field name to its value each
        public List<Dictionary<string, object>> MasterData(string mdType)
        {
            if (!masterData.ContainsKey(mdType))
            {
                masterData[mdType] = new List<Dictionary<string, object>>();
            }
            return masterData[mdType];
        }
    }
}
