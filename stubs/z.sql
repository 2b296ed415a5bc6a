-- Sample Z database (stand-in host data): the tables and columns that the Z controllers read.
CREATE TABLE NursingHomes (NursingHomeID TEXT, Code TEXT, Name TEXT, Address TEXT, Suburb TEXT, PhoneNo TEXT);
CREATE TABLE Doctors (DoctorID TEXT, Firstname TEXT, Surname TEXT, Address TEXT, Suburb TEXT, State TEXT, Postcode TEXT,
  PhoneNo TEXT, FaxNo TEXT, PrescriberNo TEXT, Active INTEGER);
CREATE TABLE Clients (ID INTEGER, no INTEGER, firstname TEXT, surname TEXT, birthdate TEXT, sex TEXT, PostalAddress TEXT,
  PostalSuburb TEXT, MedicareNo TEXT, PostalPostcode TEXT, LastDoctorID TEXT, NursingHomeID TEXT, Status TEXT);
CREATE TABLE stock (ID TEXT, ScheduleCode TEXT, GenericCategoryID TEXT);
CREATE TABLE GenericCategories (GenericCategoryID TEXT, Name TEXT, Strength TEXT, Packsize INTEGER);
CREATE TABLE Scripts (ScriptNo INTEGER, ProductDispensedID TEXT, DispensedDate TEXT, Quantity REAL, Repeats INTEGER,
  IsDeferred INTEGER, ClientID INTEGER, Directions TEXT, ProductDescription TEXT, IsOwing INTEGER, Active INTEGER);

INSERT INTO NursingHomes VALUES ('6f1c2a3b-0000-4000-8000-000000000101', '101', 'Banksia House', '2 Banksia Ave', 'Kew', '03 9300 0101');
INSERT INTO NursingHomes VALUES ('6f1c2a3b-0000-4000-8000-000000000102', '102', 'Wattle Grove', '4 Wattle Ct', 'Hawthorn', '03 9300 0102');

INSERT INTO Doctors VALUES ('a1b2c3d4-0000-4000-8000-000000000001', 'Grace', 'Hopper', '1 Navy Rd', 'Kew', 'VIC', '3101', '03 9400 0001', '03 9400 0002', '4567890C', 1);
INSERT INTO Doctors VALUES ('a1b2c3d4-0000-4000-8000-000000000002', 'Alan', 'Turing', '2 Bletchley St', 'Hawthorn', 'VIC', '3122', '03 9400 0003', '', '5678901D', 1);
INSERT INTO Doctors VALUES ('LEGACY-17', 'Old', 'Record', '', '', 'VIC', '', '', '', '', 1);
INSERT INTO Doctors VALUES ('a1b2c3d4-0000-4000-8000-000000000003', 'Retired', 'Doctor', '', '', 'VIC', '', '', '', '', 0);

INSERT INTO Clients VALUES (1, 201, 'Edith', 'Cowan', '1935-08-02 00:00:00', 'F', '2 Banksia Ave', 'Kew', '4123456781', '3101', 'a1b2c3d4-0000-4000-8000-000000000001', '6f1c2a3b-0000-4000-8000-000000000101', 'A');
INSERT INTO Clients VALUES (2, 202, 'Henry', 'Parkes', '1932-05-27 00:00:00', 'M', '4 Wattle Ct', 'Hawthorn', '5123456781', '3122', 'a1b2c3d4-0000-4000-8000-000000000002', '6f1c2a3b-0000-4000-8000-000000000102', 'A');
INSERT INTO Clients VALUES (3, 203, 'Nora', 'Home', '1950-01-15 00:00:00', 'F', '8 Own St', 'Kew', '6123456781', '3101', NULL, NULL, 'A');
INSERT INTO Clients VALUES (4, 204, 'Gone', 'Away', '1930-01-01 00:00:00', 'M', '', '', '', '', NULL, '6f1c2a3b-0000-4000-8000-000000000101', 'I');

INSERT INTO stock VALUES ('c0ffee00-0000-4000-8000-000000000001', 'S4', 'bead0000-0000-4000-8000-000000000001');
INSERT INTO stock VALUES ('c0ffee00-0000-4000-8000-000000000002', 'S8', 'bead0000-0000-4000-8000-000000000002');
INSERT INTO GenericCategories VALUES ('bead0000-0000-4000-8000-000000000001', 'Perindopril', '5mg', 30);
INSERT INTO GenericCategories VALUES ('bead0000-0000-4000-8000-000000000002', 'Morphine', '10mg', 20);

INSERT INTO Scripts VALUES (3001, 'c0ffee00-0000-4000-8000-000000000001', '2026-03-01 09:00:00', 30, 5, 0, 1, 'Take one daily', 'Perindopril 5mg tablet', 0, -1);
INSERT INTO Scripts VALUES (3002, 'c0ffee00-0000-4000-8000-000000000002', '2026-03-02 09:00:00', 20, 0, -1, 2, 'Take one at night', 'Morphine 10mg tablet', -1, -1);
INSERT INTO Scripts VALUES (3003, 'c0ffee00-0000-4000-8000-000000000001', '2026-03-03 09:00:00', 30, 2, 0, 2, 'Take one daily', 'Perindopril 5mg tablet', 0, 0);
INSERT INTO Scripts VALUES (3004, 'c0ffee00-0000-4000-8000-000000000001', '2025-05-01 09:00:00', 30, 5, 0, 1, 'Take one daily', 'Perindopril 5mg tablet', 0, -1);
