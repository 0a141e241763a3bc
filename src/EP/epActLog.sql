-- The action-log template: the build makes epActLog.mdb from this text with sqlite3.
CREATE TABLE actlog (time TEXT, sender TEXT, performer TEXT, action TEXT);
