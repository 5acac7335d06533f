ALTER TABLE Relations ADD COLUMN WithDeclaration BOOLEAN NOT NULL DEFAULT 0;
PRAGMA user_version = 1;
