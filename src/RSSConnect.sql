-- Database schema for the OLEDB database type (built into RSSConnect.MDB by the build) and
-- for the SQL Server stand-in. Text compares without regard to case, as Access does.

CREATE TABLE tblFeeds (
    RowID INTEGER PRIMARY KEY AUTOINCREMENT,
    Title TEXT COLLATE NOCASE,
    Date TEXT COLLATE NOCASE,
    Link TEXT COLLATE NOCASE,
    Description TEXT COLLATE NOCASE,
    Indexed INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE tblIndex (
    Word TEXT COLLATE NOCASE,
    FeedsRowIDs TEXT
);
CREATE INDEX tblIndexWord ON tblIndex (Word);
