-- The example's data. Keys start at 2 (0 and 1 mean "none").
INSERT INTO EMPLOYEE (EMPLOYEEID, NAME, ISINSPECTOR) VALUES
	('JSMITH', 'Jane Smith', 'Y'),
	('MBROWN', 'Mark Brown', 'Y'),
	('TCLERK', 'Tom Clerk', 'N'),
	('AGREEN', 'Ann Green', 'N');
-- Jane holds every right of the product; Mark only the residential ones and the inspection statuses;
-- Ann may record final inspections and see and add their code violations, not change them.
INSERT INTO USERRIGHT (EMPLOYEEID, PATH) VALUES
	('JSMITH', 'CDR'),
	('MBROWN', 'CDR/Use/Application Types/RES'),
	('MBROWN', 'CDR/Use/Status Codes/Inspection'),
	('AGREEN', 'CDR/Use/Status Codes'),
	('AGREEN', 'CDR/Use/Application Types/RES/Inspection/FIN/Record Inspection Results/Record Inspection Results'),
	('AGREEN', 'CDR/Use/Application Types/RES/Inspection/FIN/Record Inspection Results/View Code Violations/View Code Violations/View Code Violations'),
	('AGREEN', 'CDR/Use/Application Types/RES/Inspection/FIN/Record Inspection Results/View Code Violations/View Code Violations/Add');
INSERT INTO ADDRESS (STREET, CITY) VALUES
	('12 Elm Street', 'Springfield'),
	('40 Harbour Road', 'Springfield');
INSERT INTO TEMPLATESETUP (PRODUCTFAMILY, SHOWASSET, PROPERTYOPTION) VALUES (1, 'Y', 0);

INSERT INTO USEAPPLTYPE (APTYPE, DESCRIPTION) VALUES
	('RES', 'Residential use'),
	('COM', 'Commercial use');
INSERT INTO USEAPPLSTATUS (CODE, DESCRIPTION, NEXTSTATUS) VALUES
	('OPEN', 'Open', 'INSP'),
	('INSP', 'Under inspection', NULL),
	('ISSUED', 'Issued', NULL);
INSERT INTO USEAPPL (APNO, APTYPEKEY, USEAPPLSTATUS, ADDRKEY, EXPIREDTTM, DESCRIPTION) VALUES
	('A-1001', 2, 'OPEN', 2, NULL, 'Home daycare'),
	('A-1002', 3, 'ISSUED', 3, '2027-06-30 00:00:00', 'Corner shop'),
	('A-1003', 2, 'INSP', 2, '2026-01-31 00:00:00', 'Garage workshop'),
	('A-1004', 3, 'OPEN', 3, NULL, 'Office fit-out');
INSERT INTO PROCESSSTATE (NAME) VALUES ('Intake'), ('Review');
INSERT INTO USEINSPTYPE (INSPTYPE, DESCRIPTION, APTYPEKEY, PROCESSSTATEKEY, EFFDT, EXPDT) VALUES
	('FIN', 'Final inspection', 2, 2, '2020-01-01 00:00:00', NULL),
	('FRM', 'Framing inspection', 2, 3, NULL, NULL),
	('FIRE', 'Fire safety inspection', 3, 2, NULL, NULL),
	('OLD', 'Retired inspection', 2, NULL, '2019-01-01 00:00:00', '2025-01-01 00:00:00'),
	('NEW', 'Inspection from next year', 2, NULL, '2030-01-01 00:00:00', NULL);
INSERT INTO CVSTATUS (CODE, DESCRIPTION, ISOPEN) VALUES
	('OPEN', 'Open', 'Y'),
	('CORR', 'Corrected', 'N');
INSERT INTO USEINSPRESULT (CODE, DESCRIPTION, RESULTACTION, CHECKFORPARTIAL, AUTOCOMPLSTATUS, EFFDT, EXPDT) VALUES
	('PASS', 'Passed', 1, 'N', NULL, NULL, NULL),
	('FAIL', 'Failed', 3, 'N', NULL, NULL, NULL),
	('RESCH', 'Re-inspection needed', 4, 'N', NULL, NULL, NULL),
	('PART', 'Partly done', 1, 'Y', NULL, NULL, NULL),
	('COMP', 'Complied', 2, 'N', 'CORR', NULL, NULL),
	('GONE', 'Retired code', 1, 'N', NULL, '2019-01-01 00:00:00', '2025-01-01 00:00:00'),
	('REINS', 'Re-inspect', 5, 'N', NULL, NULL, NULL),
	('CMPL', 'Complied, status to give', 2, 'N', NULL, NULL, NULL),
	('CPART', 'Partly complied', 2, 'Y', NULL, NULL, NULL),
	('REQ', 'Re-inspection required', 6, 'N', NULL, NULL, NULL);
-- Final inspections allow only the final results; framing has no group (every code); fire shows all.
INSERT INTO FILTERGROUP (NAME, GROUPTYPE, SHOWALLCODE) VALUES
	('Final results', 1, 'N'),
	('Fire results', 1, 'Y');
INSERT INTO FILTERGROUPINSPTYPE (FILTERGROUPKEY, INSPTYPEKEY) VALUES (2, 2), (3, 4);
INSERT INTO USEINSPRESULTGROUPLINK (FILTERGROUPKEY, RESULTCODE) VALUES
	(2, 'PASS'), (2, 'FAIL'), (2, 'RESCH'), (2, 'PART'), (2, 'COMP');
INSERT INTO USEINSP (APUSEKEY, INSPTYPEKEY, TYPENO, RESULT, ASSIGNEDTO, SCHEDDTTM, LOC, ISSCHEDULED, ISASSIGNED, COMMENTS) VALUES
	(2, 2, 1, ' ', 'JSMITH', '2026-12-10 09:00:00', 'Rear yard', 'Y', 'Y', 'Gate code 1234'),
	(2, 3, 1, ' ', 'JSMITH', NULL, 'Garage', 'N', 'Y', ''),
	(3, 4, 1, ' ', 'MBROWN', '2026-12-16 14:00:00', 'Shop floor', 'Y', 'Y', ''),
	(2, 2, 2, 'PASS', 'JSMITH', '2026-11-20 09:00:00', 'Kitchen', 'Y', 'Y', ''),
	(4, 2, 1, ' ', 'JSMITH', '2026-12-18 11:00:00', 'Workshop', 'Y', 'Y', ''),
	(3, 4, 2, ' ', NULL, NULL, 'Storage', 'N', 'N', '');
INSERT INTO CVTYPE (CODE, GROUPNAME, DESCRIPTION, VIOLTEXT, EFFDT, EXPDT) VALUES
	('EXIT', 'Fire', 'Blocked exit', 'Exits shall be kept clear', '2020-01-01 00:00:00', NULL),
	('SMOKE', 'Fire', 'No smoke detector', 'A smoke detector is required in each room', NULL, NULL),
	('STAIR', 'Building', 'Loose stair rail', 'Stair rails shall be firm', NULL, '2025-01-01 00:00:00');
INSERT INTO USEINSPCV (APUSEINSPKEY, CVTYPEKEY, STATUS, STATUSDTTM, VIOLATEDDTTM, LOC, COMMENTS) VALUES
	(4, 2, 'OPEN', '2026-12-01 00:00:00', '2026-12-01 00:00:00', 'Back door', 'Boxes in front of the exit'),
	(7, 3, ' ', NULL, '2026-12-05 00:00:00', 'Store room', 'No detector fitted'),
	(2, 3, 'OPEN', '2026-12-08 00:00:00', '2026-12-08 00:00:00', 'Bedroom', 'Detector missing'),
	(2, 2, 'CORR', '2026-12-09 00:00:00', '2026-11-30 00:00:00', 'Hall', 'Pram moved');
-- Formula handlers that result codes can name (the module ships no handler classes).
INSERT INTO FORMULAHANDLER (HANDLERDISPLAYNAME, CLASSNAME) VALUES
	('Next working day', 'Welririx.CDR.Formulas.NextWorkingDay'),
	('Within thirty days', 'Welririx.CDR.Formulas.WithinThirtyDays');

-- Access items: creating any type code on any application type is defined; creating on an issued
-- application is not.
INSERT INTO ACCESSITEM (PATH)
	SELECT 'CDR/Use/Application Types/' || a.APTYPE || '/Inspection/' || t.INSPTYPE || '/Create Inspection/Create Inspection'
	FROM USEINSPTYPE t, USEAPPLTYPE a;
INSERT INTO ACCESSITEM (PATH)
	SELECT 'CDR/Use/Status Codes/Inspection/Create Inspection/Create/Status/' || CODE FROM USEAPPLSTATUS WHERE CODE <> 'ISSUED';

-- Details: the parking and smoke detector types are guarded by access items; the others have none.
INSERT INTO ACCESSITEM (PATH) VALUES
	('CDR/Use/Application Types/RES/Application Detail/Parking spaces/View'),
	('CDR/Use/Application Types/RES/Inspection/FIN/Inspection Detail/Smoke detectors/View');
INSERT INTO USEAPPLDTLTYPE (APTYPEKEY, DESCRIPTION, ACCESSID) VALUES
	(2, 'Parking spaces', (SELECT ACCESSID FROM ACCESSITEM WHERE PATH LIKE '%/Parking spaces/View')),
	(2, 'Opening hours', NULL),
	(3, 'Floor area', NULL);
INSERT INTO USEAPPLDTL (APUSEKEY, APDTLTYPEKEY, VALUE) VALUES (2, 2, '2'), (2, 3, '8-18');
INSERT INTO USEINSPDTLTYPE (DESCRIPTION, INSPTYPEKEY, DISPLAYORDER, PAGEPATH, CLASSNAME, ACCESSID) VALUES
	('Smoke detectors', 2, 1, 'SmokeDetectors.ascx', 'Welririx.CDR.Use.Details.SmokeDetectors', (SELECT ACCESSID FROM ACCESSITEM WHERE PATH LIKE '%/Smoke detectors/View')),
	('Occupancy count', 2, 2, 'Occupancy.ascx', 'Welririx.CDR.Use.Details.Occupancy', NULL),
	('Sprinklers', 4, 1, 'Sprinklers.ascx', 'Welririx.CDR.Use.Details.Sprinklers', NULL);
INSERT INTO USEINSPDTL (APUSEINSPKEY, APUSEINSPDTLTYPEKEY, VALUE) VALUES (2, 2, '3 working');
INSERT INTO USEINSPDTLLOG (APUSEINSPDTLKEY, LOGDTTM, EMPLOYEEID, TEXT) VALUES
	(2, '2026-12-01 09:30:00', 'JSMITH', 'Counted 3 detectors'),
	(2, '2026-12-02 10:00:00', 'MBROWN', 'Battery replaced in the hall');
