-- BarrierFrame SQLComm: BF_DEPARTMENT_M, the policy set and priority of a company or department.
-- The console inserts into it without a column list, so the columns keep this order.
CREATE TABLE IF NOT EXISTS bf_department_m (
	dep_uid				varchar(10)		NOT NULL,
	policyset_id		integer,
	priority_id			integer,
	PRIMARY KEY (dep_uid)
);
