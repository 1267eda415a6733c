-- The price history (PMHist.mdb beside PM.exe): one row a symbol and day.
CREATE TABLE HistVal (Symbol TEXT, F_date TEXT, val REAL, gain REAL);
