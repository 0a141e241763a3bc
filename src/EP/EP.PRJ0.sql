-- The empty application: the build makes EP.PRJ0 from this text with sqlite3.
-- info: 'version' (GetDBVersion), 'licence' (ActionCount; absent means 0), 'original' (IsOriginalApp).
CREATE TABLE info (name TEXT PRIMARY KEY, value TEXT);
INSERT INTO info VALUES ('version', '1.2');
INSERT INTO info VALUES ('original', '1');
CREATE TABLE projects (ID INTEGER PRIMARY KEY, parent INTEGER, name TEXT, homepage INTEGER);
INSERT INTO projects VALUES (1, 0, 'Project1', 0);
CREATE TABLE pages (ID INTEGER PRIMARY KEY, project INTEGER, name TEXT, left INTEGER, top INTEGER, width INTEGER, height INTEGER, security INTEGER);
-- page 0 holds the application's global performers
CREATE TABLE performers (page INTEGER, ID INTEGER, parent INTEGER, type TEXT, name TEXT);
-- the application is page 0 performer 0; a page is performer 0 of its page
CREATE TABLE props (page INTEGER, performer INTEGER, idx INTEGER, value TEXT);
CREATE TABLE tasks (ID INTEGER PRIMARY KEY, name TEXT, condition INTEGER);
-- branch 0 = IF, 1 = ELSE; for method -100 the ID is the task it runs
CREATE TABLE actions (ID INTEGER, task INTEGER, branch INTEGER, ord INTEGER, name TEXT, page INTEGER, performer INTEGER, method INTEGER, condition INTEGER);
-- kind 0 value, 1 event data (value = index), 2 performer property, 3 property reference
CREATE TABLE params (action INTEGER, idx INTEGER, kind INTEGER, value TEXT, page INTEGER, performer INTEGER, property INTEGER);
-- a condition compares a performer's property with a constant
CREATE TABLE conditions (ID INTEGER PRIMARY KEY, page INTEGER, performer INTEGER, property INTEGER, op TEXT, value TEXT);
CREATE TABLE handlers (page INTEGER, performer INTEGER, event INTEGER, isaction INTEGER, target INTEGER);
CREATE TABLE users (ID INTEGER PRIMARY KEY, name TEXT, password TEXT, groupid INTEGER, rights INTEGER);
CREATE TABLE userprj (user INTEGER, project INTEGER, rights INTEGER);
CREATE TABLE connections (ID INTEGER, name TEXT, servertype INTEGER, cnnstr TEXT, userpass TEXT, dbpass TEXT, slot INTEGER, slotcnnstr TEXT, slotuserpass TEXT, slotdbpass TEXT);
CREATE TABLE languages (ID INTEGER PRIMARY KEY, name TEXT);
CREATE TABLE appdata (ID INTEGER PRIMARY KEY, owner INTEGER, app INTEGER, data TEXT);
CREATE TABLE config (usedb INTEGER, showlang INTEGER);
INSERT INTO config VALUES (0, 0);
