CREATE TABLE IF NOT EXISTS Relations (
	Id TEXT NOT NULL PRIMARY KEY,
	PartnerIln TEXT,
	PartnerName TEXT,
	Direction TEXT,
	DocumentType TEXT,
	DocumentVersion TEXT,
	DocumentStandard TEXT,
	DocumentTest TEXT,
	Description TEXT,
	Test TEXT,
	Form TEXT DEFAULT '',
	Encoding TEXT NOT NULL DEFAULT 'UTF-8',
	Activity BOOLEAN NOT NULL DEFAULT 0,
	Directory TEXT,
	WithDeclaration BOOLEAN NOT NULL DEFAULT 0);
CREATE TABLE IF NOT EXISTS Files (
	Id INTEGER NOT NULL PRIMARY KEY,
	TrackingId TEXT,
	RelationId TEXT REFERENCES Relations(Id),
	FilePath TEXT,
	FileName TEXT);
CREATE INDEX IF NOT EXISTS IX_Files_TrackingId ON Files(TrackingId);
CREATE TABLE IF NOT EXISTS FilesStatus (
	FileId INTEGER NOT NULL REFERENCES Files(Id),
	Time DATETIME NOT NULL,
	Status TEXT NOT NULL,
	StatusDescription TEXT,
	PRIMARY KEY (FileId, Time, Status));
