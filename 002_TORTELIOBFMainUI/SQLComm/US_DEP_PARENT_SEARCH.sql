-- BarrierFrame SQLComm: US_DEP_PARENT_SEARCH, every ancestor of a department with its distance
-- (LEVEL_NO 0 is the department itself; a company has LEVEL_NO 1 pointing at the root '0').
-- The code inserts into it without a column list, so the columns keep this order.
CREATE TABLE IF NOT EXISTS us_dep_parent_search (
	dep_uid				varchar(10)		NOT NULL,
	level_no			integer			NOT NULL,
	l_dep_uid			varchar(10)		NOT NULL,
	PRIMARY KEY (dep_uid, level_no)
);

INSERT INTO us_dep_parent_search (dep_uid, level_no, l_dep_uid)
	VALUES ('0299999999', 0, '0299999999'), ('0299999999', 1, '0')
	ON CONFLICT DO NOTHING;
