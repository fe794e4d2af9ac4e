using Welririx.Core;
using Xunit;

namespace Welririx.CDR.Use.Tests
{
	public class SanityTest
	{
		[Fact]
		public void LoadsInspection()
		{
			using (TestDatabase db = new TestDatabase())
			{
				db.Run("INSERT INTO USEAPPLTYPE (APTYPE) VALUES ('RES');\nINSERT INTO USEAPPL (APNO, APTYPEKEY, USEAPPLSTATUS) VALUES ('A-1', 2, 'OPEN');\nINSERT INTO USEINSPTYPE (INSPTYPE, APTYPEKEY) VALUES ('FIN', 2);\nINSERT INTO USEINSP (APUSEKEY, INSPTYPEKEY, SCHEDDTTM) VALUES (2, 2, '2026-12-01 00:00:00');\n");
				IInspection insp = ServerApplication.NewComponent<IInspection>(null);
				insp.InspectionKey = 2;
				Result r = insp.LoadByKey();
				Assert.True(r.IsSuccess && !r.IsNoDataFound, r.ToString());
				Assert.Equal("RES", insp.UseApplication.ApplicationType.ApplicationType);
				Assert.Equal("FIN", insp.InspectionType.Code);
				Assert.Equal(new System.DateTime(2026, 12, 1), insp.ScheduledDateTime);
			}
		}
	}
}
