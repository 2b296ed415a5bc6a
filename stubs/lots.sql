-- Sample Lots database (stand-in host data): the tables and columns that the Lots controllers read.
CREATE TABLE InstitutionNew (InstitutionID INTEGER, LookupCode TEXT, InstitutionName TEXT, ADDRESS TEXT, SUBURB TEXT, PHONE TEXT);
CREATE TABLE doctor (DoctorId INTEGER, FirstName TEXT, LastName TEXT, Address TEXT, Suburb TEXT, City TEXT, Postcode TEXT,
  PhoneNumber TEXT, FaxNumber TEXT, PrescriberID TEXT);
CREATE TABLE Title (TitleID INTEGER, Title TEXT);
CREATE TABLE person (personid INTEGER, firstname TEXT, lastname TEXT, birthdate TEXT, gender TEXT, address TEXT, suburb TEXT,
  MedicareNo TEXT, PostCode TEXT, DefaultDoctor INTEGER, InstitutionID INTEGER, TitleID INTEGER, CategoryID INTEGER);
CREATE TABLE Sig (SigCode TEXT, SigInstruction TEXT);
CREATE TABLE Drug (DrugID INTEGER, Schedule TEXT, GenericCode INTEGER, GenericName TEXT, MasterDrugID INTEGER);
CREATE TABLE MultiDrug (MultiDrugID INTEGER, DrugID INTEGER, CPINumber TEXT);
CREATE TABLE Barcode (StockID INTEGER, Barcode TEXT);
CREATE TABLE DrugStrength (MasterDrugID INTEGER, Strength TEXT);
CREATE TABLE Script (ScriptID INTEGER, DrugID INTEGER, MultiDrugID INTEGER, DateDispensed TEXT, Quantity REAL,
  RepeatsTotal INTEGER, RepeatsLeft INTEGER, Deferred INTEGER, PersonID INTEGER, Instructions TEXT,
  OriginalDrugName TEXT, DrugsOwing INTEGER);

INSERT INTO InstitutionNew VALUES (1, 'ROSE', 'Rosewood Lodge', '1 Rose St', 'Parkville', '03 9000 1111');
INSERT INTO InstitutionNew VALUES (2, 'OAKS', 'The Oaks Care', '9 Oak Rd', 'Carlton', '03 9000 2222');

INSERT INTO doctor VALUES (11, 'Anna', 'Van Berg', '5 High St', 'Parkville', 'Melbourne', '3052', '03 9111 0001', '03 9111 0002', '2345678A');
INSERT INTO doctor VALUES (12, 'Tom', 'Lee', '7 Low St', 'Carlton', 'Melbourne', '3053', '03 9222 0001', '', '3456789B');

INSERT INTO Title VALUES (1, 'Mrs');
INSERT INTO Title VALUES (2, 'Mr');

INSERT INTO person VALUES (101, 'Mary', 'Smith', '1940-03-07 00:00:00', 'F', '1 Rose St', 'Parkville', '2123456781', '3052', 11, 1, 1, 4);
INSERT INTO person VALUES (102, 'John', 'Brown', '1938-11-21 00:00:00', 'M', '9 Oak Rd', 'Carlton', '3123456781', '3053', 12, 2, 2, 4);
INSERT INTO person VALUES (103, 'Ivy', 'Green', NULL, 'F', '3 Elm St', 'Fitzroy', '', '3065', 11, NULL, NULL, 4);
INSERT INTO person VALUES (104, 'Carl', 'Staff', '1980-01-01 00:00:00', 'M', '', '', '', '', 0, NULL, NULL, 1);

INSERT INTO Sig VALUES ('1T', 'Take ONE tablet');
INSERT INTO Sig VALUES ('BD', 'twice a day');
INSERT INTO Sig VALUES ('M', 'in the morning');

INSERT INTO Drug VALUES (501, 'S4', 7001, 'Metformin', 901);
INSERT INTO Drug VALUES (502, 'S4', 7002, 'Atorvastatin', 902);
INSERT INTO Drug VALUES (503, 'S8', 7003, 'Oxycodone', 903);
INSERT INTO MultiDrug VALUES (1, 501, '123456');
INSERT INTO MultiDrug VALUES (2, 502, '234567');
INSERT INTO Barcode VALUES (501, '9300000000011');
INSERT INTO Barcode VALUES (502, '9300000000028');
INSERT INTO DrugStrength VALUES (901, '500mg');
INSERT INTO DrugStrength VALUES (902, '20mg');
INSERT INTO DrugStrength VALUES (903, '5mg');

INSERT INTO Script VALUES (1001, 501, 1, '2026-02-03 10:00:00', 60, 5, 3, 0, 101, '1T BD', 'Metformin 500mg tablet', 0);
INSERT INTO Script VALUES (1002, 502, 2, '2026-02-04 11:00:00', 30, 5, 5, -1, 102, '1T M', 'Atorvastatin 20mg tablet', 0);
INSERT INTO Script VALUES (1003, 0, 2, '2026-02-05 09:30:00', 30, 0, 0, 0, 102, '**DELETED 1T', 'Atorvastatin 20mg tablet', 0);
INSERT INTO Script VALUES (1004, 503, NULL, '2026-02-06 14:00:00', 20, 0, 0, 0, 103, '1T BD', 'Oxycodone 5mg tablet', 10);
INSERT INTO Script VALUES (1005, 501, 1, '2025-06-01 10:00:00', 60, 5, 4, 0, 101, '1T BD', 'Metformin 500mg tablet', 0);
