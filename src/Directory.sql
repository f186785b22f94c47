CREATE TABLE BackgroundSync (BackgroundSyncID integer primary key not null, UpdatedCount integer, TotalCount integer, UpdatedType integer, FromDate varchar, ToDate varchar);
INSERT INTO BackgroundSync VALUES (1, 0, 0, 1, '2026-01-01', '2026-01-11');
INSERT INTO BackgroundSync VALUES (2, 0, 0, 2, '2026-01-01', '2026-01-11');
