-- PPP's own tables in its SQL database, read by PPPDrugStore and PPPScriptTrackerStore.
CREATE TABLE pppdrug (code TEXT, drugcode TEXT, name TEXT);
CREATE TABLE scripttracker (scriptnumber INTEGER, ceased INTEGER);
