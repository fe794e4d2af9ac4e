/*
 * Configures the shared inspection schedule applet for use inspections. It supplies the CompList
 * ID, the IInspection component type, an 800 by 581 window, a title and the schedule page path,
 * and leaves all scheduling behaviour to InspectionScheduleBaseApplet.
 */
namespace Welririx.CDR.Use
{
    using System;
    using Welririx.Core;
    using Welririx.UI.Web.Controls;
    using Welririx.CDR;

	public class UseInspectionScheduleApplet : Welririx.CDR.InspectionScheduleBaseApplet
	{
         #region Private Constants for UseInspection Applet

        private const string m_UseInspection = "Inspection";

        #endregion Private Constants for UseInspection Applet

        #region Overriden Properties

        protected override string CompListID
        {
            // The base applet reads this as the CompList ID of its inspection component.
            get { return m_UseInspection; }
        }

        protected override Type ComponentType
        {
            get { return typeof(IInspection); }
        }
        protected override int Height
        {
            get { return 581; }
        }

        protected override string Title
        {
            get { return "Schedule Use Inspections"; }
        }

        protected override string ViewPage
        {
            // The page path joins base.PagePath with the page file name.
            get { return base.PagePath +
                "/UseInspectionSchedule.aspx"; }
        }
        protected override int Width
        {
            get { return 800; }
        }

        #endregion Overriden Properties

	}
}
