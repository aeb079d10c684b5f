-- The schema of the card program's database that part 002 syncs, standing in for its Jet .mdb file:
-- every table and column that part 002's SQL uses, with the seed rows the sync needs. Declared types give
-- the CLR types the code reads through Mono.Data.Sqlite (INT -> Int32, BIT -> Boolean, DATETIME -> DateTime,
-- TEXT -> String, REAL -> Double, BLOB -> byte[]); AutoNumbers are INTEGER PRIMARY KEY AUTOINCREMENT.
-- Tables read with SELECT * keep their column order. Make an empty database file with:
--   sqlite3 cards.db < stubs/CardDatabase/schema.sql
CREATE TABLE CardTable (RecNo INTEGER PRIMARY KEY AUTOINCREMENT, FrontRecNo INT NOT NULL DEFAULT 0,
  Name TEXT, NameR TEXT, FName TEXT, LName TEXT, FNameR TEXT, LNameR TEXT, CName TEXT, CNameR TEXT,
  HcIndexN INT, HcIndexC INT, NameOrder INT, Prefix TEXT, Assign TEXT, Title TEXT, GroupNo INT,
  OfficialDate DATETIME, CreateDate DATETIME, RecLanguage INT, Creator TEXT,
  Mark1 BIT NOT NULL DEFAULT 0, Mark2 BIT NOT NULL DEFAULT 0, Mark3 BIT NOT NULL DEFAULT 0, Mark4 BIT NOT NULL DEFAULT 0,
  Mark5 BIT NOT NULL DEFAULT 0, Mark6 BIT NOT NULL DEFAULT 0, Mark7 BIT NOT NULL DEFAULT 0, Mark8 BIT NOT NULL DEFAULT 0,
  Rank INT, ImageType INT, RecSide INT, SendCheck1 INT, SendCheck2 INT, SendCheck3 INT, SendCheck4 INT,
  IMAGE1_DATA TEXT, IMAGE2_DATA TEXT, IMAGE1_DEG INT NOT NULL DEFAULT 0, IMAGE2_DEG INT NOT NULL DEFAULT 0,
  [Check] BIT NOT NULL DEFAULT 0, Trash BIT NOT NULL DEFAULT 0, SyncModified BIT NOT NULL DEFAULT 0);
CREATE TABLE VisitTable (RecNo INT, [Date] TEXT, Place TEXT, Subject TEXT, Remark TEXT, [Memo] TEXT);
CREATE TABLE AddressTable (RecNo INT, PageNo INT, Place TEXT, Zip TEXT, Country TEXT,
  Address_1 TEXT, Address_2 TEXT, Address_3 TEXT, Address_4 TEXT, AddressOrder INT NOT NULL DEFAULT 0,
  Tel1 TEXT, Tel2 TEXT, Tel3 TEXT, Tel4 TEXT, Fax TEXT, Email TEXT, Url TEXT, Skype TEXT);
CREATE TABLE ExtendFieldCheckTable (RecNo INT, ExtFieldNo INT, ExtFieldSubNo INT, ExtFieldCheck BIT NOT NULL DEFAULT 0,
  LastModified DATETIME);
CREATE TABLE GroupTable (GroupNo INTEGER PRIMARY KEY AUTOINCREMENT, Name TEXT);
CREATE TABLE RecordTable (ID INTEGER PRIMARY KEY AUTOINCREMENT, RecNo INT, [Date] DATETIME, [Memo] TEXT);
CREATE TABLE ExtendRecordTable (ID INT, Subject TEXT, TimeStampText TEXT, [TimeStamp] DATETIME, KeywordArray TEXT);
CREATE TABLE KeywordTable (KeywordNo INTEGER PRIMARY KEY AUTOINCREMENT, Keyword TEXT, Color INT, LastModified DATETIME);
CREATE TABLE RecordKeywordTable (RecordKeywordID INTEGER PRIMARY KEY AUTOINCREMENT, RecordID INT, KeywordNo INT);
CREATE TABLE M_CARD_INFO (CARDINFOID TEXT, CARDINFOBLOB BLOB, CARDIMAGEBLOB BLOB);
CREATE TABLE SyncTable_Card (SyncID TEXT, RecNo INT, RevisionID TEXT, LastSyncDatetime DATETIME,
  LastModified DATETIME NOT NULL, ModifiedFlag BIT NOT NULL DEFAULT 0, DeleteFlag BIT NOT NULL DEFAULT 0,
  ShareFlag BIT NOT NULL DEFAULT 0, CorrectRequest BIT NOT NULL DEFAULT 0, CorrectStatus INT NOT NULL DEFAULT 0,
  ConflictFlag BIT NOT NULL DEFAULT 0, ServerDeleteFlag BIT NOT NULL DEFAULT 0, SyncModifiedFlag BIT NOT NULL DEFAULT 0);
CREATE TABLE SyncTable_Record (SyncID TEXT, ID INT, RecNo INT NOT NULL, RevisionID TEXT, LastSyncDatetime DATETIME,
  LastModified DATETIME NOT NULL, ModifiedFlag BIT NOT NULL DEFAULT 0, DeleteFlag BIT NOT NULL DEFAULT 0,
  ConflictFlag BIT NOT NULL DEFAULT 0, ServerDeleteFlag BIT NOT NULL DEFAULT 0, SyncModifiedFlag BIT NOT NULL DEFAULT 0);
-- Id 1 holds the card revision, Id 2 the card-detail revision; Id 3 (last-modify time) is made on demand.
CREATE TABLE LastSyncInformation (Id INT PRIMARY KEY, LastRevision TEXT, LastModifyDateTime DATETIME);
INSERT INTO LastSyncInformation (Id, LastRevision) VALUES (1, '0'), (2, '0');
-- The account ([User], GroupName, SyncToken) is set by the card program; the counts come from the cloud.
CREATE TABLE SyncInformation (Id INT PRIMARY KEY, [User] TEXT, GroupName TEXT, SyncToken TEXT,
  MaxCount REAL, Share REAL, AddMobile REAL, Correct REAL, UseCount REAL, UseShare REAL, UseCorrect REAL);
INSERT INTO SyncInformation (Id) VALUES (1);
