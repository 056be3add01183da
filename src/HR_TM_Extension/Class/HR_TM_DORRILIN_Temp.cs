/*
 * Runs time-management checks on a record before it is saved. CheckValidationTM unpacks the shared
 * parameter dictionary and confirms that a TM configuration row exists for the landscape and
 * master-data type. It then calls ValidateInputWithTimeManagementPolicy, which returns a
 * MessageResult of type S, E or W. An error, or a warning with action "1" when forceAction is
 * false, is written back as a failed MinovaResult under "response". Otherwise parameters is left
 * unchanged.
 */
using System.Collections.Generic;
using System.Linq;

namespace DORRILIN.ZentaRa.Extended.HR.TM
{
    public partial class HR_TM_DORRILIN_Temp
    {
        /// <summary>
        /// fungsi ini digunakan untuk validasi di action SAVE pada FE
        /// </summary>        
        public virtual void CheckValidationTM(ref Dictionary<string, object> parameters)
        {
            //Parameters
            string mdType = parameters.ContainsKey("mdType") ? (string)parameters["mdType"] : "";
            string landscape = parameters.ContainsKey("landscape") ? (string)parameters["landscape"] : "";
            SolreraIS.ZentaRa.Product.Core.DataComponent.ZentaRaEntities ent = parameters.ContainsKey("ent") ? (SolreraIS.ZentaRa.Product.Core.DataComponent.ZentaRaEntities)parameters["ent"] : null;
            // A missing itypeMode counts as Insert, so the overlap check in the policy method
            // still runs.
            SolreraIS.ZentaRa.Product.Core.BusinessComponent.InfotypeMode itypeMode = parameters.ContainsKey("itypeMode") ? (SolreraIS.ZentaRa.Product.Core.BusinessComponent.InfotypeMode)parameters["itypeMode"] : SolreraIS.ZentaRa.Product.Core.BusinessComponent.InfotypeMode.Insert;
            bool integrate = parameters.ContainsKey("integrate") ? (bool)parameters["integrate"] : false;
            bool forceAction = parameters.ContainsKey("forceAction") ? (bool)parameters["forceAction"] : false;
            Dictionary<string, object> keyEntity = parameters.ContainsKey("keyEntity") ? (Dictionary<string, object>)parameters["keyEntity"] : new Dictionary<string, object>();
            Dictionary<string, object> dataEntity = parameters.ContainsKey("dataEntity") ? (Dictionary<string, object>)parameters["dataEntity"] : new Dictionary<string, object>();

            //Query Conf
            SolreraIS.ZentaRa.Product.Core.DataContract.MinovaResult minovaResult = new SolreraIS.ZentaRa.Product.Core.DataContract.MinovaResult();
            SolreraIS.ZentaRa.Product.Core.DataContract.MessageResult response = new SolreraIS.ZentaRa.Product.Core.DataContract.MessageResult();
            response.code = "";
            response.text = "";
            response.type = "S";
            minovaResult.message = response;
            minovaResult.success = true;

            if (ent != null)
            {
                // Only the existence of a matching config row matters. Without one, or without
                // ent, no validation happens.
                if (ent.hr_cust_md_conf.Where(x => x.landscape == landscape && x.md_type == mdType && x.app_cat == "TM").FirstOrDefault() != null)
                {
                    response = ValidateInputWithTimeManagementPolicy(ent, integrate, mdType, itypeMode, keyEntity, dataEntity);
                    if(response.type == "E")
                    {
                        minovaResult.success = false;
                        minovaResult.message = response;
                        // Writing the result into the ref dictionary is the only way the caller
                        // learns of a failure. On success "response" is never set, so it keeps any
                        // earlier value or stays absent.
                        parameters["response"] = minovaResult;
                        return;
                    }

                    // A warning with action "1" blocks the save only while forceAction is false.
                    // The same input with forceAction true passes this point.
                    if (response.action == "1" && !forceAction)
                    {
                        minovaResult.success = false;
                        minovaResult.message = response;
                        parameters["response"] = minovaResult;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// aturan TM: tanggal mulai tidak boleh setelah tanggal akhir (E), periode yang tumpang tindih pada insert minta konfirmasi (W, action 1)
        /// </summary>
        public virtual SolreraIS.ZentaRa.Product.Core.DataContract.MessageResult ValidateInputWithTimeManagementPolicy(SolreraIS.ZentaRa.Product.Core.DataComponent.ZentaRaEntities ent, bool integrate, string mdType, SolreraIS.ZentaRa.Product.Core.BusinessComponent.InfotypeMode itypeMode, Dictionary<string, object> keyEntity, Dictionary<string, object> dataEntity)
        {
            // Starts as a success with an empty action, so a record that passes both checks
            // returns type "S".
            SolreraIS.ZentaRa.Product.Core.DataContract.MessageResult response = new SolreraIS.ZentaRa.Product.Core.DataContract.MessageResult();
            response.code = "";
            response.text = "";
            response.type = "S";
            response.action = "";

            // Missing fields become empty strings. An empty end_date sorts before any non-empty
            // start_date, so the next check reports an error.
            string emp_id = dataEntity.ContainsKey("emp_id") ? (string)dataEntity["emp_id"] : "";
            string start_date = dataEntity.ContainsKey("start_date") ? (string)dataEntity["start_date"] : "";
            string end_date = dataEntity.ContainsKey("end_date") ? (string)dataEntity["end_date"] : "";

            // Ordinal comparison follows date order only when both strings share a fixed-width,
            // year-first format such as yyyyMMdd. Example: start "20240301" against end "20240131"
            // compares greater and returns an error.
            if (string.CompareOrdinal(start_date, end_date) > 0)
            {
                response.type = "E";
                response.text = "Start date " + start_date + " is after end date " + end_date;
                return response;
            }

            // Overlap means the existing start is on or before the new end and the existing end is
            // on or after the new start. An existing range of 20240101–20240131 overlaps a new
            // range of 20240131–20240215, because shared boundary days count. The check is skipped
            // in any mode other than Insert.
            if (itypeMode == SolreraIS.ZentaRa.Product.Core.BusinessComponent.InfotypeMode.Insert
                && ent.MasterData(mdType).Any(x => (string)x["emp_id"] == emp_id && string.CompareOrdinal((string)x["start_date"], end_date) <= 0 && string.CompareOrdinal((string)x["end_date"], start_date) >= 0))
            {
                response.type = "W";
                // The action "1" marks this warning as one that CheckValidationTM stops on unless
                // forceAction is set.
                response.action = "1";
                response.text = "Employee " + emp_id + " already has " + mdType + " data overlapping " + start_date + " - " + end_date + ", save anyway?";
            }
            return response;
        }
    }
}
