using System;
using Welririx.CDR.Use;
using Welririx.Core;
using Welririx.CDR.Use;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;


namespace Welririx.CDR.Use {
    /// <summary>
    /// Child applet that loads one inspection detail with its log entries and opens the log popup.
    /// </summary>
    public class UseInspectionDetailLogApplet : ChildVisualApplet {
        
        private const string m_DETAIL = "Detail";
        private const string m_DETAILLOG = "DetailLog";
        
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

		public Result InitView(Object oKey)
		{
            Result aResult = Result.Success;
            try {
                // A null key throws here and is reported through the error box.
                string sKey = oKey.ToString();
                IInspectionDetail intApp = (IInspectionDetail)NewComponent ("Welririx.CDR.Use.InspectionDetail");
    			IInspectionDetailLogCollection intAppLogs = (IInspectionDetailLogCollection)NewComponent ("Welririx.CDR.Use.InspectionDetailLogCollection");

                if(intApp != null && intAppLogs != null)
                {
                    CompList.Add(intApp,m_DETAIL);
                    CompList.Add(intAppLogs,m_DETAILLOG);
    				// An empty key still opens the window, with unloaded components; a non-numeric
    				// key throws in Int32.Parse.
    				if(sKey.Length > 0) {
    					intApp.InspectionDetailKey = Int32.Parse(sKey);
                        intAppLogs.InspectionDetail = Int32.Parse(sKey);

                        aResult = intApp.LoadByKey();
                        if(aResult.IsSuccess) {
                            // Logs load only after the detail loads, so a missing detail leaves
                            // the log list unloaded.
                            aResult = intAppLogs.Load();
						}
                    }
                    // The popup opens at a fixed 673 by 536 size even when loading failed.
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
