CREATE INDEX IF NOT EXISTS IX_Files_TrackingId ON Files(TrackingId);
CREATE INDEX IF NOT EXISTS IX_Files_RelationId ON Files(RelationId);
CREATE INDEX IF NOT EXISTS IX_FilesStatus_FileId ON FilesStatus(FileId);
PRAGMA user_version = 3;
