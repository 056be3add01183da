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
            SoldeVex.ZentaRa.Product.Core.DataComponent.ZentaRaEntities ent = parameters.ContainsKey("ent") ? (SoldeVex.ZentaRa.Product.Core.DataComponent.ZentaRaEntities)parameters["ent"] : null;
            SoldeVex.ZentaRa.Product.Core.BusinessComponent.InfotypeMode itypeMode = parameters.ContainsKey("itypeMode") ? (SoldeVex.ZentaRa.Product.Core.BusinessComponent.InfotypeMode)parameters["itypeMode"] : 0;
            bool integrate = parameters.ContainsKey("integrate") ? (bool)parameters["integrate"] : false;
            bool forceAction = parameters.ContainsKey("forceAction") ? (bool)parameters["forceAction"] : false;
            Dictionary<string, object> keyEntity = parameters.ContainsKey("keyEntity") ? (Dictionary<string, object>)parameters["keyEntity"] : new Dictionary<string, object>();
            Dictionary<string, object> dataEntity = parameters.ContainsKey("dataEntity") ? (Dictionary<string, object>)parameters["dataEntity"] : new Dictionary<string, object>();

            //Query Conf
            SoldeVex.ZentaRa.Product.Core.DataContract.MinovaResult minovaResult = new SoldeVex.ZentaRa.Product.Core.DataContract.MinovaResult();
            SoldeVex.ZentaRa.Product.Core.DataContract.MessageResult response = new SoldeVex.ZentaRa.Product.Core.DataContract.MessageResult();
            response.code = "";
            response.text = "";
            response.type = "S";
            minovaResult.message = response;
            minovaResult.success = true;

            if (ent != null)
            {
                if (ent.hr_cust_md_conf.Where(x => x.landscape == landscape && x.md_type == mdType && x.app_cat == "TM").FirstOrDefault() != null)
                {
                    response = ValidateInputWithTimeManagementPolicy(ent, integrate, mdType, itypeMode, keyEntity, dataEntity);
                    if(response.type == "E")
                    {
                        minovaResult.success = false;
                        minovaResult.message = response;
                        parameters["response"] = minovaResult;
                        return;
                    }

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
    }
}
