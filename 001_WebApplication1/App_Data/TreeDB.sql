-- The table of the TreeDB example (002_OboutTreeDB), for SQLite: TreeDB's default column names, and its root row
-- (the one row without a parent; the example's tree shows the rows below it).
CREATE TABLE tree (
  NodeID TEXT PRIMARY KEY,
  ParentID TEXT NULL,
  NodeHTML TEXT,
  NodeIcon TEXT,
  NodeLevel TEXT,
  Expanded TEXT,
  NodePosition INTEGER
);
INSERT INTO tree VALUES ('root', NULL, 'Root', '', '0', '', 0);
