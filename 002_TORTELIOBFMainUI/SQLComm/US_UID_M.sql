-- BarrierFrame SQLComm: US_UID_M, the UID given to a company, department or member code.
-- The import inserts into it without a column list, so the columns keep this order.
CREATE TABLE IF NOT EXISTS us_uid_m (
	co_code				varchar(10)		NOT NULL,
	code				varchar(10)		NOT NULL,
	uid_kind			varchar(2)		NOT NULL,
	unique_identity		varchar(10)		NOT NULL,
	PRIMARY KEY (co_code, code, uid_kind)
);
