/*
 * Opens a popup window showing one inspection detail and its log entries, loaded by the key passed
 * to InitView. Both components are registered in CompList before loading, so the window still
 * opens when the key is empty or a load fails.
 */
using System;
using Welririx.CDR.Use;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;


namespace Welririx.CDR.Use {
    public class UseInspectionDetailLogApplet : ChildVisualApplet {
        
        private const string m_DETAIL = "Detail";
        private const string m_DETAILLOG = "DetailLog";
        
        /// <summary>
        /// Adds nothing to the base defaults beyond showing exceptions in an error box.
        /// </summary>
        protected override Result SetDefaultValues() {
            Result aResult = Result.Success;
            try {
                aResult = base.SetDefaultValues();
            }
            catch (Exception ex) {
				OpenErrorBox(ex);
			}
            return aResult;
        }

		/// <summary>
		/// oKey must be non-null and, when not empty, an integer string; otherwise the exception is
		/// caught and shown in an error box. The log collection loads only after the detail has
		/// loaded successfully.
		/// </summary>
		public Result InitView(Object oKey)
		{
            Result aResult = Result.Success;
            try {
                string sKey = oKey.ToString();
                IInspectionDetail intDetail = (IInspectionDetail)NewComponent ("Welririx.CDR.Use.InspectionDetail");
    			IInspectionDetailLogCollection intDetailLogs = (IInspectionDetailLogCollection)NewComponent ("Welririx.CDR.Use.InspectionDetailLogCollection");

                if(intDetail != null && intDetailLogs != null)
                {
                    CompList.Add(intDetail,m_DETAIL);
                    CompList.Add(intDetailLogs,m_DETAILLOG);
    				if(sKey.Length > 0) {
    					intDetail.InspectionDetailKey = Int32.Parse(sKey);
                        intDetailLogs.InspectionDetail = Int32.Parse(sKey);

                        aResult = intDetail.LoadByKey();
                        if(aResult.IsSuccess) {
                            aResult = intDetailLogs.Load();
						}
                    }
                    OpenWindow(this.PagePath + "/UseInspectionDetailLog.aspx", 673, 536);
                }
            }
			catch (Exception ex)
			{
				OpenErrorBox(ex);
			}

			return aResult;
		}
    }
}
