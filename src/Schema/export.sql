-- PPP's export tables, written by the Agent.DL stores.
CREATE TABLE facility (code TEXT, id INTEGER, name TEXT, guid TEXT);
CREATE TABLE doctor (code TEXT, id INTEGER, name TEXT, address TEXT, address2 TEXT, suburb TEXT, postcode TEXT,
  state TEXT, phonenumber TEXT, faxnumber TEXT, registrationnumber TEXT);
CREATE TABLE patient (patientid INTEGER, type TEXT, title TEXT, firstname TEXT, lastname TEXT, address TEXT,
  suburb TEXT, postcode TEXT, state TEXT, phonenumer TEXT, faxnumber TEXT, worknumer TEXT, dob TEXT, gender TEXT,
  facilitycode TEXT, ward TEXT, medicarecardno TEXT, concessionno TEXT, safetynetno TEXT, repatno TEXT,
  doctorcode TEXT, status TEXT);
CREATE TABLE script (scriptnumber INTEGER, datedispensed TEXT, datescripted TEXT, patientid INTEGER,
  previousscriptnumber INTEGER, drugcode TEXT, genericcode TEXT, qty REAL, numofrepeats INTEGER, dispenseno INTEGER,
  facilitycode TEXT, direction1 TEXT, direction2 TEXT, direction3 TEXT, isdeferred INTEGER, iscancelled INTEGER,
  isowing INTEGER, drugname TEXT, barcode TEXT, form TEXT, austr TEXT, schedule TEXT, packsize INTEGER,
  altname TEXT, strength TEXT, pppdrugcode TEXT);
