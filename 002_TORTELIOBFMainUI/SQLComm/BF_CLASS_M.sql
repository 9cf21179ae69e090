-- BarrierFrame SQLComm: BF_CLASS_M, the classes (groups of users and computers inside a department).
CREATE TABLE IF NOT EXISTS bf_class_m (
	class_id			varchar(10)		NOT NULL,
	dep_uid				varchar(10),
	class_name			varchar(64),
	policyset_id		integer,
	priority_id			integer,
	CONSTRAINT "PK_BF_CLASS_M" PRIMARY KEY (class_id)
);
