-- The portfolio database that App.config's ConnString names (PM.mdb): one row a symbol.
-- A row whose dummy is 'save' is left out of the refreshes, and so is one whose dummy is NULL.
CREATE TABLE curval (symbol TEXT PRIMARY KEY, curval REAL, gain REAL, dummy TEXT NOT NULL DEFAULT '', Earn_date TEXT);
