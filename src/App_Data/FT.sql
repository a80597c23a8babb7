CREATE TABLE Users (UserCode INTEGER PRIMARY KEY, UserId TEXT, GroupId TEXT, LoginMode INTEGER, ExchangesAllowed TEXT, NewsVendorId TEXT, NewsCategories TEXT, LoginAllowed TEXT);
CREATE TABLE Templates (TemplateId INTEGER PRIMARY KEY, TemplateName TEXT, SortColumnId TEXT, IsDefault INTEGER);
CREATE TABLE TemplateColumns (TemplateId INTEGER, ColumnId INTEGER, ColumnName TEXT, ColumnOrder INTEGER, Tablet INTEGER, Phone INTEGER);
CREATE TABLE Profiles (ProfileId TEXT PRIMARY KEY, ProfileName TEXT, UserCode INTEGER, TemplateId INTEGER);
CREATE TABLE ProfileScrips (ProfileId TEXT, ScripOrder INTEGER, MarketSegmentId INTEGER, TokenNo INTEGER);
CREATE TABLE Scrips (MarketSegmentId INTEGER, TokenNo INTEGER, ScripName TEXT);
CREATE TABLE Touchline (MarketSegmentId INTEGER, TokenNo INTEGER, ColumnId INTEGER, Value TEXT);
CREATE TABLE Notices (NoticeId INTEGER PRIMARY KEY, GroupId TEXT, NoticeText TEXT);
CREATE TABLE AcceptedNotices (NoticeId INTEGER, UserId TEXT);

INSERT INTO Users VALUES (1, 'TRADER1', 'G1', 1, '1=Y&2=Y', 'V1', 'EQ', 'Y|Y|N'), (2, 'TRADER2', 'G1', 1, '1=Y&2=N', '', '', 'Y|N|N');
INSERT INTO Templates VALUES (1, 'Standard', '31', 1);
INSERT INTO TemplateColumns VALUES (1, 31, 'Scrip', 1, 1, 1), (1, 8, 'LTP', 2, 1, 1), (1, 99, '% Chg', 3, 1, 1),
  (1, 3, 'Buy Price', 4, 1, 0), (1, 6, 'Sell Price', 5, 1, 0), (1, 2, 'Buy Qty', 6, 0, 0), (1, 5, 'Sell Qty', 7, 0, 0);
INSERT INTO Profiles VALUES ('1', 'MyWatch', 1, 1), ('2', 'SoleScrip', 2, 1), ('100', 'Default', NULL, 1);
INSERT INTO ProfileScrips VALUES ('1', 0, 1, 11536), ('1', 1, 1, 1594), ('1', 2, 1, 2885), ('1', 3, 2, 532540),
  ('2', 0, 1, 1594), ('100', 0, 1, 1333), ('100', 1, 2, 500209);
INSERT INTO Scrips VALUES (1, 11536, 'TCS'), (1, 1594, 'INFY'), (1, 2885, 'RELIANCE'), (1, 1333, 'HDFCBANK'), (1, 3045, 'SBIN'),
  (2, 532540, 'TCS BSE'), (2, 500209, 'INFY BSE');
INSERT INTO Touchline VALUES
  (1, 11536, 8, '3450.10'), (1, 11536, 99, '1.25'), (1, 11536, 3, '3450.00'), (1, 11536, 6, '3450.20'),
  (1, 1594, 8, '1520.50'), (1, 1594, 99, '-0.40'), (1, 1594, 3, '1520.45'), (1, 1594, 6, '1520.55'),
  (1, 2885, 8, '2910.00'), (1, 2885, 99, '0.75'), (1, 2885, 3, '2909.90'), (1, 2885, 6, '2910.10'),
  (1, 1333, 8, '1640.30'), (1, 1333, 99, '0.10'), (1, 1333, 3, '1640.25'), (1, 1333, 6, '1640.35'),
  (1, 3045, 8, '815.60'), (1, 3045, 99, '-1.05'), (1, 3045, 3, '815.55'), (1, 3045, 6, '815.65'),
  (2, 532540, 8, '3451.00'), (2, 532540, 99, '1.30'), (2, 532540, 3, '3450.90'), (2, 532540, 6, '3451.10'),
  (2, 500209, 8, '1521.00'), (2, 500209, 99, '-0.35'), (2, 500209, 3, '1520.95'), (2, 500209, 6, '1521.05');
INSERT INTO Notices VALUES (1, 'G1', 'Addendum to the client agreement');
INSERT INTO AcceptedNotices VALUES (1, 'TRADER2');
